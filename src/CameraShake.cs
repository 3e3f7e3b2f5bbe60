using UnityEngine;

using System;

/// <summary>
/// Serializable so shakes can be edited inside the components that hold them.
/// </summary>
[Serializable]
public class CameraShake
{
	/// <summary>
	/// Default enum values are the first member, so new oscillators start at a random offset.
	/// </summary>
	public enum EInitialOscillatorOffset
	{
		//Start with a random offset (more organic feeling) (default).
		EOO_OffsetRandom,

		//Always start at 0, 0
		EOO_OffsetZero,
	}

	/** Whether to allow multiple instances of this camera shake or only a single instance of this camera shake. */
	public bool bSingleInstance;

	/** Duration of this shake. */
	public float OscillationDuration;

	/** Blend in time from 0.0 alpha to full alpha. */
	public float OscillationBlendInTime = 0.1f;//An inspired value ;)

	/** Blend out time from full alpha back to zero. */
	public float OscillationBlendOutTime = 0.2f;//An inspired value ;)

	/** Parameters of rotation oscillation. */
	public ROscillator RotOscillation;

	/** Parameters of location oscillation. */
	public VOscillator PosOscillation;

	/** Parameters of fov oscillation. */
	public FOscillator FovOscillation;

	/// <summary>
	/// This is a class, not a struct, so every instance that uses the asset shares the same
	/// oscillator objects.
	/// </summary>
	[Serializable]
	public class ROscillator
	{
		/** Parameters of pitch oscillation. */
		public FOscillator Pitch;

		/** Parameters of yaw oscillation. */
		public FOscillator Yaw;

		/** Parameters of roll oscillation. */
		public FOscillator Roll;
	};

	/// <summary>
	/// Zero Amplitude on an axis disables that axis entirely.
	/// </summary>
	[Serializable]
	public class VOscillator
	{
		/** Location oscillation parameters along the X axis. */
		public FOscillator x;

		/** Location oscillation parameters along the Y axis. */
		public FOscillator y;

		/** Location oscillation parameters along the Z axis. */
		public FOscillator z;
	}
	/** Scalar oscillation description. */
	[Serializable]
	public class FOscillator
	{
		/** Oscillation amplitude. */
		public float Amplitude;

		/** Oscillation frequency, in Hertz (cycles per second). */
		public float Frequency;

		/** How to initialize oscillator offset: random or always 0. Default is random. */
		public EInitialOscillatorOffset InitialOffset;
	};
}
