using UnityEngine;

[AddComponentMenu("Misc/RestartParticleOnEnable")]
public class RestartParticleOnEnable : MonoBehaviour {


	/// <summary>
	/// Stopping on disable makes re-enabling replay from the start, child systems included.
	/// </summary>
	void OnDisable () 
	{
		//just to be safe for particles starting later
		if (particleSystem != null)
		{
			particleSystem.Stop(true);			
		}
	}

	void OnEnable () 
	{
		if (particleSystem != null)
		{
			particleSystem.Play(true);			
		}
	}

}
