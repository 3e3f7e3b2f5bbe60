/*
 * Handles chameleon animation events by playing a fall sound and a positional eating sound, and
 * forwarding the eat event to EatUp. If no chameleon is assigned, it is taken from the same
 * object.
 */
using UnityEngine;

public class ChameleonAnimationEventHandler : MonoBehaviour
{
	public ChameleonController Chameleon;

	//////////////////////////////////////////////////////////////////////////

	void Start ()
	{
		if (Chameleon == null)
		{
			Chameleon = GetComponent<ChameleonController>();
		}
	}

	//////////////////////////////////////////////////////////////////////////

	void ChameleonSoundMove ()
	{
		MasterAudio.PlaySound ("upadek");
	}

	void ChameleonSoundEat ()
	{
		MasterAudio.PlaySound3DAtVector3AndForget ("zaba_jedzenie", Chameleon.cachedTransform.position);
	}

	void ChameleonEatUp ()
	{
		Chameleon.EatUp();
	}
}
