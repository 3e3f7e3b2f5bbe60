/*
 * Handles frog animation events with positional jump and eating sounds and a non-positional idle
 * voice, and forwards the eat event to EatUp. The frog is found on the same object if unassigned.
 */
using UnityEngine;

public class FrogAnimationEventHandler : MonoBehaviour
{
	public FrogController Frog;

	//////////////////////////////////////////////////////////////////////////

	void Start ()
	{
		if (Frog == null)
		{
			Frog = GetComponent<FrogController>();
		}
	}

	//////////////////////////////////////////////////////////////////////////

	void FrogSoundJump ()
	{
		MasterAudio.PlaySound3DAtVector3AndForget ("skok", Frog.cachedTransform.position);
	}

	void FrogSoundIdle ()
	{
		MasterAudio.PlaySoundAndForget ("zaba_glos");
	}

	void FrogSoundEat ()
	{
		MasterAudio.PlaySound3DAtVector3AndForget ("zaba_jedzenie", Frog.cachedTransform.position);
	}

	void FrogEatUp ()
	{
		Frog.EatUp();
	}
}
