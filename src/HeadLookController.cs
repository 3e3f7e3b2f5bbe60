using UnityEngine;

/// <summary>
/// Turns Bone from its rest rotation toward TargetTransform, weighted by the effect (0..1).
/// </summary>
public class HeadLookController : BoneEffectController
{
	Quaternion RestLocalRotation;
	Quaternion LookRotation = Quaternion.identity;

	void Awake()
	{
		if (Bone != null)
			RestLocalRotation = Bone.localRotation;
	}

	void LateUpdate()
	{
		if (Bone == null)
			return;

		Quaternion rest = Bone.parent != null ? Bone.parent.rotation * RestLocalRotation : RestLocalRotation;
		// Without a target the last look direction is kept, so the head still eases back.
		if (TargetTransform != null && TargetTransform.position != Bone.position)
			LookRotation = Quaternion.LookRotation(TargetTransform.position - Bone.position);

		Bone.rotation = Quaternion.Slerp(rest, LookRotation, Effect);
	}
}
