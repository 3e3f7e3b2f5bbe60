using UnityEngine;

/// <summary>
/// Moves Bone (the tongue tip) from its rest position toward Translation, weighted by the effect
/// (0..1). Translation follows TargetTransform while one is set.
/// </summary>
public class SingleBoneController : MonoBehaviour
{
	public Transform Bone;
	public Transform TargetTransform;
	public Vector3 Translation;		// world position the bone reaches at effect 1

	float Effect;
	float EffectTarget;
	float EffectSpeed;

	Vector3 RestLocalPosition;

	void Awake()
	{
		if (Bone != null)
			RestLocalPosition = Bone.localPosition;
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
		if (TargetTransform != null)
			Translation = TargetTransform.position;
	}

	void LateUpdate()
	{
		if (Bone == null)
			return;

		Vector3 rest = Bone.parent != null ? Bone.parent.TransformPoint(RestLocalPosition) : RestLocalPosition;
		Bone.position = Vector3.Lerp(rest, Translation, Effect);
	}
}
