using UnityEngine;
using System.Collections.Generic;

//////////////////////////////////////////////////////////////////////////

public class CatcherBaseController : BaseMonoBehaviour {
	
	#region References
	public Animator CatcherAnimator;
	public Animator CatcherProxyAnimator;
	/// <summary>
	/// Set by HuntTimer. EatUp and CheckTongueReachedTimer read it without a null check.
	/// </summary>
	BugController TargetBug;

	public HeadLookController HeadController;
	public SingleBoneController TongueController;
	#endregion

	#region Parameters
	protected float TongueSpeed;
	protected float BugSeekInterval;
	protected float BugSeekRadius;
	protected float InactivePeriod;
	protected float HeadLookAtDisableDelay;
	#endregion
	/// <summary>
	/// A value of 0 or less means the catcher never leaves on its own.
	/// </summary>
	protected int EatenLimit;
	protected int EatenCount;
	#region Start, Enable, Disable, Default, Initialize
	/// <summary>
	/// Derived catchers call this first and then override the values.
	/// </summary>
	protected override void DefaultProperties ()
	{
		base.DefaultProperties ();

		EatenLimit = 1;
		TongueSpeed = 9.0f;	// w sekundach czas przemieszczenia sie
		BugSeekInterval = 1.0f; // w sekundach co jaki czas powtarzac
		BugSeekRadius = 10;
		InactivePeriod = 2.0f; // w sekundach persentable zatrzymanej
		HeadLookAtDisableDelay = 1.0f;

	}
	protected override void OnEnable ()
	{
		base.OnEnable ();
		// Clears leftover timers and the eaten count, so every enable starts a fresh run.
		Reset ();
	}
	#endregion

	public void Reset ()
	{
		ClearAllTimers ();
		EatenCount = 0;
		HeadController.SetEffect (0, 0);
		TongueController.SetEffect (0, 0);
	}

	/// <summary>
	/// Retries every BugSeekInterval until a target exists. The "Eat" trigger then leads to EatUp
	/// through an animation event.
	/// </summary>
	protected void HuntTimer ()
	{
		TargetBug = FindTarget ();
		if (TargetBug == null)
			SetTimer (HuntTimer, BugSeekInterval);
		else {
			CatcherAnimator.SetTrigger ("Eat");
			HeadController.TargetTransform = TargetBug.cachedTransform;
			HeadController.SetEffect (1.0f, 3.0f);
		}


	}

	public void EatUp(){
		if (TargetBug.bIsAlive) {
			TongueController.TargetTransform = TargetBug.cachedTransform;
			TongueController.SetEffect (1.0f, TongueSpeed);

			// The animator stays paused while the tongue travels. CheckTongueReturnedTimer resumes
			// it.
			CatcherAnimator.speed = 0;

			// Polls about 30 times a second until the tongue arrives.
			SetTimer (CheckTongueReachedTimer, 0.033f, true);
		} else {
			SetTimer (DisableHeadLookAt, HeadLookAtDisableDelay);
			SetTimer (HuntTimer, InactivePeriod);
		}
	}
		

	void CheckTongueReachedTimer ()
	{
		if (TongueController.GetEffect () >= 1.0f) {
			// zabij robala
			TongueController.Translation = TongueController.TargetTransform.position;
			TongueController.TargetTransform = null;
			TongueController.SetEffect (0, TongueSpeed);


			// The bug may die while the tongue is travelling. Only live bugs count toward
			// EatenLimit.
			if (TargetBug.bIsAlive) {
				// zlicz zjedzone robale
				EatenCount++;
				TargetBug.TakeDamage (BugController.DamageType.Catcher);
				
			}

			ClearTimer (CheckTongueReachedTimer);
			SetTimer (CheckTongueReturnedTimer, 0.033f, true);

		}
	}

	void CheckTongueReturnedTimer(){
		if (TongueController.GetEffect () <= 0 ) {
			
			ClearTimer (CheckTongueReturnedTimer);

			CatcherAnimator.speed = 1;

			// Once the limit is reached, the catcher leaves after 1 s instead of hunting again.
			if (EatenLimit > 0 && EatenCount >= EatenLimit) {
				// schowaj chameleona
				EatenCount = 0;

				// disable after a delay
				SetTimer(StartDisappearTimer, 1);

			} else {

				SetTimer (DisableHeadLookAt, HeadLookAtDisableDelay);
				SetTimer (HuntTimer, InactivePeriod);
				
			}

		}
	}

	/// <summary>
	/// Resuming the proxy animator plays the exit, whose events lead to OnDisappearEnd and then
	/// CatcherFinished.
	/// </summary>
	void StartDisappearTimer()
	{
		// after last tongue launch
		CatcherProxyAnimator.speed = 1.0f;		
		// sets exit animation
		DisableHeadLookAt ();
	}
	void DisableHeadLookAt(){

		HeadController.SetEffect (0, 2.0f);
	}

	protected virtual void CatcherFinished()
	{ 
	}

	//////////////////////////////////////////////////////////////////////////

	BugController FindTarget ()
	{
		// Add valid targets to list
		List<BugController> EatingTargets = new List<BugController>();
		// Bugs that are eating are preferred. Other valid, visible bugs are used only when none
		// are eating.
		List<BugController> NotEatingTargets = new List<BugController>();	// Used if there are no bugs that are eating already to avoid no targets situation
		foreach(var bug in LevelController.Bugs)
		{
			// Valid and visible catcher target
			if(bug.bIsValidCatcherTarget && bug.bIsVisible)
			{
				// Preferably we're eating bug that has already eaten at least once (since such bugs should spread faster as they had consumed poison)
				if(bug.bIsEating)
				{
					EatingTargets.Add(bug);
				}
				// There's no eating bugs now, however since we want to avoid the situation that someone bug would be not targeted, we will be targeting those bugs instead.
				else
				{
					NotEatingTargets.Add(bug);
				}
			}
		}

		// If we have some bugs that are eating right now, try targeting one of them
		if(EatingTargets.Count > 0)
		{
			// Return single bug
			if(EatingTargets.Count == 1)
			{
				return EatingTargets[0];
			}
			// Return one of the bugs at random
			else
			{
				// The integer Random.Range excludes the upper bound, so the index is always valid.
				return EatingTargets[Random.Range(0, EatingTargets.Count)];
			}
		}
		// There are only bugs that are not eating, to avoid no targets situation, target them
		else if(NotEatingTargets.Count > 0)
		{
			// Return single bug
			if(NotEatingTargets.Count == 1)
			{
				return NotEatingTargets[0];
			}
			// Return one of the bugs at random
			else
			{
				return NotEatingTargets[Random.Range(0, NotEatingTargets.Count)];
			}
		}

		return null;
	}

	//////////////////////////////////////////////////////////////////////////

	public void JumpIn (){
		// Starts the entry animation. OnAppearEnd then pauses it and begins hunting after 0.5 s.
		CatcherProxyAnimator.speed = 1;
		CatcherProxyAnimator.SetTrigger("Start");
	}

	// jest w dwoch miejscach
	public virtual void OnAppearStart ()
	{
	}

	public virtual void OnAppearEnd ()
	{
		// Holds the proxy at the end of its entry until StartDisappearTimer resumes it.
		CatcherProxyAnimator.speed = 0;

		SetTimer (HuntTimer, 0.5f);
	}

	public virtual void OnDisappearStart ()
	{
	}

	public virtual void OnDisappearEnd ()
	{
		CatcherProxyAnimator.speed = 0;
		CatcherFinished ();
	}
}
