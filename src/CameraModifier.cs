using UnityEngine;

// Base of the camera modifiers GameplayCamera runs each frame, after its camera anims
// (CameraModifier_CameraShake, CameraModifier_CameraTilt).

public class CameraModifier
{
	//////////////////////////////////////////////////////////////////////////

	/// Current weight of this modifier, 0..1. Subclasses scale their effect by it.
	public float Alpha = 1.0f;

	/// The weight Alpha moves toward in UpdateAlpha.
	public float TargetAlpha = 1.0f;

	/// Seconds Alpha takes to go from 0 to 1 (in) and from 1 to 0 (out). 0 means at once.
	public float AlphaInTime = 0.0f;
	public float AlphaOutTime = 0.0f;

	//////////////////////////////////////////////////////////////////////////

	public virtual void Init()
	{
	}

	/// <summary>
	/// Changes the point of view in place. Returning true stops GameplayCamera from running the
	/// modifiers after this one this frame.
	/// </summary>
	public virtual bool ModifyCamera(GameplayCamera Camera, ref GameplayCamera.FPOV OutPOV)
	{
		return false;
	}

	/// Moves Alpha toward TargetAlpha on gameplay time.
	public void UpdateAlpha(GameplayCamera Camera)
	{
		if (Alpha < TargetAlpha)
		{
			Alpha = AlphaInTime > 0.0f ? Mathf.Min(Alpha + GameplayTime.DeltaTime / AlphaInTime, TargetAlpha) : TargetAlpha;
		}
		else if (Alpha > TargetAlpha)
		{
			Alpha = AlphaOutTime > 0.0f ? Mathf.Max(Alpha - GameplayTime.DeltaTime / AlphaOutTime, TargetAlpha) : TargetAlpha;
		}
	}
}
