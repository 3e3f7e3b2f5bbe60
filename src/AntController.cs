/*
 * Ant version of a bug that moves at speed 1 and repeats a movement sound every 0.1 s once it has
 * a path. It stops that sound on arrival, then triggers its eat animation, and on death plays a
 * death sound.
 */
using UnityEngine;

//////////////////////////////////////////////////////////////////////////

public class AntController : BugController
{
#region Overrides
	protected override void DefaultProperties ()
	{
		base.DefaultProperties ();

		// Common
		Speed = 1.0f;
	}

	protected override void Died(DamageType KillDamageType)
	{
		base.Died(KillDamageType);

		MasterAudio.PlaySound3DAtVector3AndForget("robal_dead", cachedTransform.position);

		// Without this, the repeating timer started in OnSetPath would keep playing movement
		// sounds after death.
		ClearTimer(PlayMovementSound);
	}

	protected override void OnSetPath()
	{
		base.OnSetPath();

		// Start repeating sound
		SetTimer(PlayMovementSound, 0.1f, true);
	}

	protected override void PlayMovementSound()
	{
		MasterAudio.PlaySound3DAtVector3AndForget("mrowka_ruch", cachedTransform.position);
	}

	protected override void ReachedDestination()
	{
		base.ReachedDestination();

		// Stop playing sound
		ClearTimer(PlayMovementSound);

		// Play animation
		SetAnimatorTrigger("Eat");
	}

#endregion
}
