using UnityEngine;

//////////////////////////////////////////////////////////////////////////

/// <summary>
/// A bee eats only when allowed: StageController allows it while no boss or dragonfly is alive and
/// calls TryToEat when the bee reaches its action waypoint.
/// </summary>
public class BeeController : BugController
{
	bool bCanEat;

	public void SetCanEat(bool bEat)
	{
		bCanEat = bEat;
	}

	public void TryToEat()
	{
		if (bCanEat)
			StartEating();
	}

#region Overrides
	protected override void Died(DamageType KillDamageType)
	{
		base.Died(KillDamageType);

		LevelController.instance.KilledBee();
	}

	protected override void ReachedDestination()
	{
		if (AutoKillAfterPathEnd)
			base.ReachedDestination();
		else
			TryToEat();
	}
#endregion
}
