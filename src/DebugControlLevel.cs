/*
 * Debug helper that, when SetForceAnimTime is on, jumps the level sequence timeline to
 * ForceAnimTime 0.1 s after Start.
 */
using UnityEngine;

//////////////////////////////////////////////////////////////////////////

public class DebugControlLevel : BaseMonoBehaviour
{
#region References
	public GameObject LevelAnimationGO;
#endregion
	
#region Parameters	
	public bool SetForceAnimTime = false;
	public float ForceAnimTime;
#endregion

#region Start, Enable, Disable, Destroy, Default, Initialize
	protected override void Start ()
	{
		base.Start ();
		
		// Nasty hack !
		if( SetForceAnimTime )
		{
			SetTimer(SetForceAnimTimeTimer, 0.1f);
		}
	}
	
#endregion

#region Methods
	private void SetForceAnimTimeTimer()
	{
		SetAnimTime();
	}

	/// <summary>
	/// A Time of zero or less falls back to ForceAnimTime, so the default -1 uses the inspector
	/// value. Nothing happens without a level sequence.
	/// </summary>
	public void SetAnimTime(float Time = -1)
	{
		if (LevelController.instance.LevelSequence != null)
		{
			Debug.Log(this + " Set Level AnimTime: " + (Time > 0 ? Time : ForceAnimTime));
			float t = Time > 0 ? Time : ForceAnimTime;
			LevelController.instance.LevelSequence.SkipTimelineTo(t);
		}
	}	
#endregion
}
