using UnityEngine;

/// <summary>
/// Moves Bone (the tongue tip) from its rest position toward Translation, weighted by the effect
/// (0..1). Translation follows TargetTransform while one is set.
/// </summary>
public class SingleBoneController : BoneEffectController
{
	public Vector3 Translation;		// world position the bone reaches at effect 1

	Vector3 RestLocalPosition;

	void Awake()
	{
		if (Bone != null)
			RestLocalPosition = Bone.localPosition;
	}

	protected override void Update()
	{
		base.Update();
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
