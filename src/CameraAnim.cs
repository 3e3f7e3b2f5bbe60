using UnityEngine;

// One playing camera animation clip, owned by GameplayCamera, which advances it and adds its
// offset to the camera's point of view every LateUpdate.

public class CameraAnim
{
	//////////////////////////////////////////////////////////////////////////

	public AnimationClip AnimClip;
	public float PlayRate = 1.0f;
	public float Scale = 1.0f;
	public float BlendInTime;
	public float BlendOutTime;
	public bool bLoop;

	/// Current time in the clip, in clip seconds.
	public float CurTime;

	/// Blend-in/out weight times Scale, as applied this frame.
	public float CurrentBlendWeight;

	/// Set once the anim has run out or was stopped; GameplayCamera then drops it.
	public bool bFinished;

	public GameplayCamera.ECameraAnimPlaySpace PlaySpace = GameplayCamera.ECameraAnimPlaySpace.CAPS_CameraLocal;

	/// Gameplay seconds the blend-in has run.
	private float CurBlendInTime;

	/// Gameplay seconds left to play. Unused (bHasEnd false) for a loop without duration.
	private float RemainingTime;
	private bool bHasEnd;

	/// The object the clip is sampled onto (GameplayCamera keeps it, with a Camera on it).
	public GameObject SampleObject;

	/// The clip's pose at CurTime, relative to the camera's base pose.
	private Vector3 PosOffset = Vector3.zero;
	private Quaternion RotOffset = Quaternion.identity;
	private float FovOffset;

	//////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// Starts (or restarts) the clip. Duration > 0 plays that many gameplay seconds (looping or
	/// holding at the end as bLoop says); else a loop plays until stopped and a non-loop to the
	/// clip's end.
	/// </summary>
	public void Play(AnimationClip Clip, float Rate, float InScale, float InBlendInTime, float InBlendOutTime, bool bInLoop, bool bRandomStartTime, float Duration)
	{
		AnimClip = Clip;
		PlayRate = Rate;
		Scale = InScale;
		BlendInTime = InBlendInTime;
		BlendOutTime = InBlendOutTime;
		bLoop = bInLoop;
		bFinished = false;
		CurBlendInTime = 0.0f;

		float Length = Clip != null ? Clip.length : 0.0f;
		CurTime = bRandomStartTime ? Random.Range(0.0f, Length) : 0.0f;

		if (Duration > 0.0f)
		{
			bHasEnd = true;
			RemainingTime = Duration;
		}
		else if (!bLoop && PlayRate > 0.0f)
		{
			bHasEnd = true;
			RemainingTime = (Length - CurTime) / PlayRate;
		}
		else
		{
			bHasEnd = false;
		}

		UpdateWeight();
		SampleClip();
	}

	public void SetPlaySpace(GameplayCamera.ECameraAnimPlaySpace Space)
	{
		PlaySpace = Space;
	}

	/// Immediate finishes at once; else it blends out over BlendOutTime (unless already closer
	/// to its end).
	public void Stop(bool bImmediate)
	{
		if (bImmediate || BlendOutTime <= 0.0f)
		{
			bFinished = true;
			CurrentBlendWeight = 0.0f;
			return;
		}

		if (!bHasEnd || RemainingTime > BlendOutTime)
		{
			bHasEnd = true;
			RemainingTime = BlendOutTime;
		}
	}

	//////////////////////////////////////////////////////////////////////////

	/// Advances by GameplayTime.DeltaTime (clip time by DeltaTime x PlayRate).
	public void Update()
	{
		if (bFinished)
			return;

		float DeltaTime = GameplayTime.DeltaTime;
		float Length = AnimClip != null ? AnimClip.length : 0.0f;

		CurTime += DeltaTime * PlayRate;
		if (bLoop && Length > 0.0f)
		{
			CurTime %= Length;
			if (CurTime < 0.0f)
				CurTime += Length;
		}
		else
		{
			CurTime = Mathf.Clamp(CurTime, 0.0f, Length);
		}

		CurBlendInTime += DeltaTime;

		if (bHasEnd)
		{
			RemainingTime -= DeltaTime;
			if (RemainingTime <= 0.0f)
			{
				bFinished = true;
				CurrentBlendWeight = 0.0f;
				return;
			}
		}

		UpdateWeight();
		SampleClip();
	}

	private void UpdateWeight()
	{
		float BlendInPct = (BlendInTime > 0.0f && CurBlendInTime < BlendInTime) ? CurBlendInTime / BlendInTime : 1.0f;
		// Blending out over the last BlendOutTime seconds before the end.
		float BlendOutPct = (bHasEnd && BlendOutTime > 0.0f && RemainingTime < BlendOutTime) ? RemainingTime / BlendOutTime : 1.0f;
		CurrentBlendWeight = Mathf.Min(BlendInPct, BlendOutPct) * Scale;
	}

	/// Samples the clip at CurTime onto SampleObject from its rest pose (no move, no turn, a field
	/// of view of 0): what the clip sets there is the camera's offset from its base pose, the
	/// field of view keyed as an offset.
	private void SampleClip()
	{
		if (AnimClip == null || SampleObject == null)
			return;

		Transform SampleTransform = SampleObject.transform;
		Camera SampleCamera = SampleObject.GetComponent<Camera>();
		SampleTransform.localPosition = Vector3.zero;
		SampleTransform.localRotation = Quaternion.identity;
		SampleCamera.fieldOfView = 0.0f;

		AnimClip.SampleAnimation(SampleObject, CurTime);

		PosOffset = SampleTransform.localPosition;
		RotOffset = SampleTransform.localRotation;
		FovOffset = SampleCamera.fieldOfView;
	}

	/// Adds this anim's weighted offset to the point of view.
	public void ApplyToView(ref GameplayCamera.FPOV OutPOV)
	{
		if (bFinished || CurrentBlendWeight <= 0.0f)
			return;

		Vector3 Pos = PosOffset * CurrentBlendWeight;
		Quaternion Rot = Quaternion.Slerp(Quaternion.identity, RotOffset, CurrentBlendWeight);

		if (PlaySpace == GameplayCamera.ECameraAnimPlaySpace.CAPS_CameraLocal)
		{
			OutPOV.Position += OutPOV.Rotation * Pos;
			OutPOV.Rotation = OutPOV.Rotation * Rot;
		}
		else
		{
			OutPOV.Position += Pos;
			OutPOV.Rotation = Rot * OutPOV.Rotation;
		}

		OutPOV.Fov += FovOffset * CurrentBlendWeight;
	}
}
