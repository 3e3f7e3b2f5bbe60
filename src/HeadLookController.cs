using UnityEngine;

/// <summary>
/// Turns Bone from its rest rotation toward TargetTransform, weighted by the effect (0..1).
/// </summary>
public class HeadLookController : MonoBehaviour
{
	public Transform Bone;
	public Transform TargetTransform;

	float Effect;
	float EffectTarget;
	float EffectSpeed;

	Quaternion RestLocalRotation;
	Quaternion LookRotation = Quaternion.identity;

	void Awake()
	{
		if (Bone != null)
			RestLocalRotation = Bone.localRotation;
	}

	/// <summary>
	/// The effect moves toward target by speed per second; speed 0 or less sets it at once.
	/// </summary>
	public void SetEffect(float target, float speed)
	{
		EffectTarget = target;
		EffectSpeed = speed;
		if (speed <= 0)
			Effect = target;
	}

	public float GetEffect()
	{
		return Effect;
	}

	void Update()
	{
		Effect = Mathf.MoveTowards(Effect, EffectTarget, EffectSpeed * Time.deltaTime);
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
