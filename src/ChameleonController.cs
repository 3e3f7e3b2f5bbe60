/*
 * Chameleon catcher that sets its own cross-fades for walking in, idling and walking out. It eats
 * up to 40 bugs before leaving, and has the level controller deactivate it when its disappear
 * animation ends.
 */
using UnityEngine;


public class ChameleonController : CatcherBaseController
{
	#region Overrides
	
	public override void OnAppearStart ()
	{
		// set animations
		CatcherAnimator.CrossFade ("kamel_idzie", 0.1f);
	}

	public override void OnAppearEnd ()
	{
		// The base stops the proxy animator and starts hunting after 0.5 s.
		base.OnAppearEnd ();

		CatcherAnimator.CrossFade ("kamel_idle", 0.3f);
	}

	public override void OnDisappearStart ()
	{
		CatcherAnimator.CrossFade ("kamel_idzie 0", 0.1f);
	}
	protected override void CatcherFinished()
	{ 
		LevelController.instance.DeactivateChameleon ();
	}
	#endregion

	#region Overriden Start, Default, OnChameleonCollision

	protected override void DefaultProperties ()
	{
		base.DefaultProperties ();

		EatenLimit = 40;
		TongueSpeed = 7.0f;	// w sekundach czas przemieszczenia sie
		BugSeekInterval = 1.0f; // w sekundach co jaki czas powtarzac
		BugSeekRadius = 10;
		InactivePeriod = 1.0f; // w sekundach persentable zatrzymanej
		HeadLookAtDisableDelay = 0.5f;
	}

	#endregion
}
