using System.Collections.Generic;
using UnityEngine;

// Shake is simple, you have position and rotation oscillators and a duration
// You can start as many of these as you want, and they are timed individually (rather than continually restarting like in UE4 with their CameraShake Anim system)
// Oscillators can be told to offset randomly upon shake start or to always start at zero effect
// You can specify if you want to move in cameraspace or worldspace (currently limited to camera and action cam)
// You can also scale each instance of a shake

public class CameraModifier_CameraShake : CameraModifier
{
	/// <summary>
	/// Holds structs, so any change to an element must be written back into the list after it is
	/// made.
	/// </summary>
	private List<CameraShakeInstance> ActiveShakes = new List<CameraShakeInstance>();

	//////////////////////////////////////////////////////////////////////////

	protected static float InitializeOffset(CameraShake.FOscillator Param)
	{
		// Returns a starting phase in radians, in [0, 2π). Any other enum value falls back to 0.
		switch (Param.InitialOffset)
		{
			case CameraShake.EInitialOscillatorOffset.EOO_OffsetRandom:
				return Random.Range(0.0f, 1.0f) * 2 * Mathf.PI; // 2 PI to get a full circle :)

			case CameraShake.EInitialOscillatorOffset.EOO_OffsetZero:
				return 0;
		}

		return 0;
	}

	/// <summary>
	/// Restarts an existing instance in place. PlaySpace keeps the value from when the instance was
	/// added.
	/// </summary>
	protected void ReinitShake(int ActiveShakeIdx, float Scale)
	{
		CameraShakeInstance Inst = ActiveShakes[ActiveShakeIdx];

		// Update anything scale related
		Inst.Scale = Scale;

		// Reinit all timers back if you have a single instance set
		CameraShake Shake = ActiveShakes[ActiveShakeIdx].SourceShake;
		// A duration of 0 leaves the timer at 0, so ModifyCamera drops the instance on its next
		// pass.
		if (Shake.OscillationDuration != 0.0f)
		{
			Inst.OscillatorTimeRemaining = Shake.OscillationDuration;

			// If it's already blending out, place it on the same blendin/out scale so there's no popping
			if (Inst.bBlendingOut)
			{
				Inst.bBlendingOut = false;
				Inst.bBlendingIn = true;
				// Keeps the blend level continuous. Example: blend-out 0.2, blend-in 0.1, 0.05 s
				// into blend-out gives a blend-out level of 0.75. The blend-in time becomes 0.1 ×
				// 0.75 = 0.075, which is also 0.75.
				Inst.CurrentBlendInTime = (Inst.SourceShake.OscillationBlendInTime * (1.0f - (Inst.CurrentBlendOutTime / Inst.SourceShake.OscillationBlendOutTime)));
				Inst.CurrentBlendOutTime = 0.0f;
			}
		}

		// Inst is a copy of the struct, so the changes reach the list only through this write.
		ActiveShakes[ActiveShakeIdx] = Inst;
	}

	protected CameraShakeInstance InitializeShake(CameraShake NewShake, float Scale, GameplayCamera.ECameraAnimPlaySpace PlaySpace)
	{
		CameraShakeInstance Inst = new CameraShakeInstance();
		// This is a reference to the shared asset, not a copy. Add and Remove match instances by
		// this reference.
		Inst.SourceShake = NewShake;
		Inst.SourceShake.OscillationDuration = NewShake.OscillationDuration;
		Inst.SourceShake.OscillationBlendInTime = NewShake.OscillationBlendInTime;
		Inst.SourceShake.OscillationBlendOutTime = NewShake.OscillationBlendOutTime;

		Inst.SourceShake.RotOscillation = NewShake.RotOscillation;
		Inst.SourceShake.PosOscillation = NewShake.PosOscillation;
		Inst.SourceShake.FovOscillation = NewShake.FovOscillation;

		Inst.Scale = Scale;

		if (NewShake.OscillationDuration != 0.0f)
		{
			// Initialize random offsets to start at a random point in their oscillation wave
			Inst.RotSinOffset.x = InitializeOffset(NewShake.RotOscillation.Pitch);
			Inst.RotSinOffset.y = InitializeOffset(NewShake.RotOscillation.Yaw);
			Inst.RotSinOffset.z = InitializeOffset(NewShake.RotOscillation.Roll);

			Inst.PosSinOffset.x = InitializeOffset(NewShake.PosOscillation.x);
			Inst.PosSinOffset.y = InitializeOffset(NewShake.PosOscillation.y);
			Inst.PosSinOffset.z = InitializeOffset(NewShake.PosOscillation.z);

			Inst.SizeSinOffset = InitializeOffset(NewShake.FovOscillation);

			Inst.OscillatorTimeRemaining = NewShake.OscillationDuration;
			// With a blend-in time of 0 the shake starts at full strength.
			if (NewShake.OscillationBlendInTime > 0.0f)
			{
				// Blend in
				Inst.bBlendingIn = true;
				Inst.CurrentBlendInTime = 0.0f;
			}
		}

		Inst.PlaySpace = PlaySpace;

		return Inst;
	}

	/// <summary>
	/// Null shakes are ignored. A single-instance shake that is already active is restarted instead
	/// of added again.
	/// </summary>
	public void AddCameraShake(CameraShake NewShake, float Scale, GameplayCamera.ECameraAnimPlaySpace PlaySpace = GameplayCamera.ECameraAnimPlaySpace.CAPS_CameraLocal)
	{
		if (NewShake != null)
		{
			if (NewShake.bSingleInstance)
			{
				// Search for an existing instance
				int OldShakeIdx = ActiveShakes.FindIndex(s => s.SourceShake == NewShake);
				if (OldShakeIdx != -1)
				{
					ReinitShake(OldShakeIdx, Scale);
					return;
				}
			}

			// Either we allow multiple instances or didn't find it, so add this new one!
			ActiveShakes.Add(InitializeShake(NewShake, Scale, PlaySpace));
		}
	}

	public void RemoveCameraShake(CameraShake Shake)
	{
		// Removes only the first instance that uses this asset. Further instances of the same
		// shake stay active.
		int bFound = ActiveShakes.FindIndex(s => s.SourceShake == Shake);
		if (bFound != -1)
		{
			ActiveShakes.RemoveAt(bFound);
		}
	}

	public void RemoveAllCameraShakes()
	{
		ActiveShakes.Clear();
	}

	/// Formerly Virtual GetWeight() function
	protected float GetShakeScale(CameraShakeInstance ShakeInst)
	{
		// Example: Scale 2 with Alpha 0.5 gives 1.
		return ShakeInst.Scale * this.Alpha;
	}

	//////////////////////////////////////////////////////////////////////////

	/// Updates Oscillator Instance and returns Amplitude this frame
	private float UpdateFOscillator(ref CameraShake.FOscillator Osc, ref float CurrentOffset)
	{
		// Zero amplitude also freezes the phase for that axis.
		if (Osc.Amplitude != 0.0f)
		{
			// The phase grows by Frequency radians per second. With Frequency 1, one cycle takes
			// about 6.28 s.
			CurrentOffset += GameplayTime.DeltaTime * Osc.Frequency;
			return Osc.Amplitude * Mathf.Sin(CurrentOffset);
		}

		return 0.0f;
	}

	/** Updates a specific playing shake instance. */
	protected void UpdateCameraShake(ref CameraShakeInstance Shake, ref GameplayCamera.FPOV OutPOV)
	{
		//////////////////////////////////////////////////////////////////////////

		if (Shake.SourceShake == null)
			return;

		float ScaleWithBlend = GetShakeScale(Shake);
		// While the scale or Alpha is 0, the timers do not advance, so the shake pauses rather
		// than runs out.
		if (ScaleWithBlend <= 0.0f)
			return;

		//////////////////////////////////////////////////////////////////////////

		// Update Oscillator Timer and handle blends and instance lifetime
		if (Shake.OscillatorTimeRemaining > 0.0f)
		{
			Shake.OscillatorTimeRemaining -= GameplayTime.DeltaTime;
			Shake.OscillatorTimeRemaining = Mathf.Max(0.0f, Shake.OscillatorTimeRemaining);
		}

		if (Shake.bBlendingIn)
		{
			Shake.CurrentBlendInTime += GameplayTime.DeltaTime;
		}

		if (Shake.bBlendingOut)
		{
			Shake.CurrentBlendOutTime += GameplayTime.DeltaTime;
		}

		// Mark whether or not this instance needs to be removed
		bool bRemove = false;

		if (Shake.OscillatorTimeRemaining <= 0.0f)
		{
			bRemove = true;
		}
		else if (Shake.OscillatorTimeRemaining < Shake.SourceShake.OscillationBlendOutTime)
		{
			// Start blending out (includes support for instantaneous fade out)
			Shake.bBlendingOut = true;
			// Sets the blend-out so it finishes exactly when the timer does. Example: blend-out
			// 0.2, 0.05 s remaining gives 0.15, a level of 0.25.
			Shake.CurrentBlendOutTime = Shake.SourceShake.OscillationBlendOutTime - Shake.OscillatorTimeRemaining;
		}

		if (Shake.bBlendingIn && Shake.CurrentBlendInTime > Shake.SourceShake.OscillationBlendInTime)
		{
			// Done blending in (includes support for instantaneous blend in)
			Shake.bBlendingIn = false;
		}

		if (Shake.bBlendingOut && Shake.CurrentBlendOutTime > Shake.SourceShake.OscillationBlendOutTime)
		{
			// Remove me when completely faded out!
			Shake.CurrentBlendOutTime = Shake.SourceShake.OscillationBlendOutTime;
			bRemove = true;
		}

		// Figure out overall blend
		float BlendInPct = Shake.bBlendingIn ? Shake.CurrentBlendInTime / Shake.SourceShake.OscillationBlendInTime : 1.0f;
		float BlendOutPct = Shake.bBlendingOut ? 1.0f - (Shake.CurrentBlendOutTime / Shake.SourceShake.OscillationBlendOutTime) : 1.0f;
		// Where blend-in and blend-out overlap, the weaker of the two wins.
		float OverallBlendPct = Mathf.Min(BlendInPct, BlendOutPct);

		//////////////////////////////////////////////////////////////////////////

		if (bRemove)
		{
			// Ignoring start/end time.  We want to REMOVE it from the list
			return;
		}

		//////////////////////////////////////////////////////////////////////////

		// Update Offsets used to calculate their oscillator values

		//Scale can change dynamically at runtime.  Make sure we don't set it if 0 in case of div by 0.
		//Kind of a hack, but should be fine.  We don't want to change the timer back!
		float ScaleTimesBlend = GetShakeScale(Shake) * OverallBlendPct;
		// Returning here skips the phase updates, so the oscillators hold their position.
		if (ScaleTimesBlend <= 0.0f)
			return;

		Vector3 PosOffset = UnityEngine.Vector3.zero;
		PosOffset.x = UpdateFOscillator(ref Shake.SourceShake.PosOscillation.x, ref Shake.PosSinOffset.x);
		PosOffset.y = UpdateFOscillator(ref Shake.SourceShake.PosOscillation.y, ref Shake.PosSinOffset.y);
		PosOffset.z = UpdateFOscillator(ref Shake.SourceShake.PosOscillation.z, ref Shake.PosSinOffset.z);
		PosOffset *=  ScaleTimesBlend;

		Vector3 RotOffset;
		RotOffset.x = UpdateFOscillator(ref Shake.SourceShake.RotOscillation.Pitch, ref Shake.RotSinOffset.x) * ScaleTimesBlend;
		RotOffset.y = UpdateFOscillator(ref Shake.SourceShake.RotOscillation.Yaw, ref Shake.RotSinOffset.y) * ScaleTimesBlend;
		RotOffset.z = UpdateFOscillator(ref Shake.SourceShake.RotOscillation.Roll, ref Shake.RotSinOffset.z) * ScaleTimesBlend;

		// Applying offsets with scaled blendin/out

		if(Shake.PlaySpace == GameplayCamera.ECameraAnimPlaySpace.CAPS_CameraLocal)
		{
			// Only the position offset depends on PlaySpace. The rotation offset is applied the
			// same way in both branches.
			OutPOV.Position += (OutPOV.Rotation * PosOffset);
			OutPOV.Rotation = Quaternion.Euler(RotOffset) * OutPOV.Rotation;
		}
		else
		{
			OutPOV.Position += PosOffset;
			OutPOV.Rotation = Quaternion.Euler(RotOffset) * OutPOV.Rotation;
		}

		// The FOV offset is applied in both play spaces.
		OutPOV.Fov += ScaleTimesBlend * UpdateFOscillator(ref Shake.SourceShake.FovOscillation, ref Shake.SizeSinOffset);
	}

	//////////////////////////////////////////////////////////////////////////

	/** update: final camera processing. */
	public override bool ModifyCamera(GameplayCamera Camera, ref GameplayCamera.FPOV OutPOV)
	{
		UpdateAlpha(Camera);
		base.ModifyCamera(Camera, ref OutPOV);

		// Returning here means shakes are neither advanced nor removed while the modifier is faded
		// out.
		if (this.Alpha <= 0.0f)
			return false;

		if(ActiveShakes.Count > 0)
		{
			// Update Shakes
			for (int i = 0; i < ActiveShakes.Count; i++)
			{
				var shakeInst = ActiveShakes[i];
				UpdateCameraShake(ref shakeInst, ref OutPOV);
				// Writes the updated struct copy back into the list.
				ActiveShakes[i] = shakeInst;
			}

			//Remove old and null shakes and update the end time in case the instance has changed
			for (int i = ActiveShakes.Count-1; i >= 0; i--)
			{
				var shakeInst = ActiveShakes[i];
				if(shakeInst.SourceShake == null || shakeInst.OscillatorTimeRemaining <= 0.0f)
				{
					// The loop runs backwards so that RemoveAt does not skip the next element.
					ActiveShakes.RemoveAt(i);
				}
			}
		}

		return false;
	}

	//////////////////////////////////////////////////////////////////////////

	public struct CameraShakeInstance
	{
		/// Shake pattern asset
		public CameraShake SourceShake;
		/// Time remaining to play Shake, in seconds.
		public float OscillatorTimeRemaining;

		/// <summary>
		/// The SinOffset fields are the current phase of each axis in radians. The blend times
		/// count up from 0.
		/// </summary>
		public bool bBlendingIn;
		public float CurrentBlendInTime;
		public bool bBlendingOut;
		public float CurrentBlendOutTime;
		public Vector3 PosSinOffset;
		public Vector3 RotSinOffset;
		public float SizeSinOffset;
		public float Scale;

		public GameplayCamera.ECameraAnimPlaySpace PlaySpace;
	};


}
