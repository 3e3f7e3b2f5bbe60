using UnityEngine;

/// <summary>
/// What the head and the tongue controllers share: a bone posed by an effect (0..1) that moves
/// toward its target value, and the transform it is aimed at.
/// </summary>
public abstract class BoneEffectController : MonoBehaviour
{
	public Transform Bone;
	public Transform TargetTransform;

	protected float Effect;
	float EffectTarget;
	float EffectSpeed;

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

	protected virtual void Update()
	{
		Effect = Mathf.MoveTowards(Effect, EffectTarget, EffectSpeed * Time.deltaTime);
	}
}
