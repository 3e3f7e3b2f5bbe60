using UnityEngine;

/// <summary>
/// OnAppearEnd is not overridden, so the base version pauses the proxy and starts hunting.
/// </summary>
public class FrogController : CatcherBaseController
{
	public override void OnAppearStart ()
	{
		// set animations
		CatcherAnimator.CrossFade ("zaba_skok", 0.1f);
	}

	public override void OnDisappearStart ()
	{
		CatcherAnimator.CrossFade ("zaba_skok", 0.1f);
	}

	protected override void CatcherFinished()
	{ 
		LevelController.instance.DeactivateFrog ();
	}

	protected override void DefaultProperties ()
	{
		base.DefaultProperties ();

		// HeadLookAtDisableDelay is not set here, so the base value of 1.0 applies.
		EatenLimit = 15;
		TongueSpeed = 7.0f;	// w sekundach czas przemieszczenia sie
		BugSeekInterval = 1.0f; // w sekundach co jaki czas powtarzac
		BugSeekRadius = 10;
		InactivePeriod = 2.0f; // w sekundach persentable zatrzymanej
	}
}
