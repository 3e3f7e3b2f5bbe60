using UnityEngine;

// Originally made for PN

public class CameraModifier_CameraTilt : CameraModifier
{
	//////////////////////////////////////////////////////////////////////////

	private Vector2 AccelDeadZone = Vector2.one * 0.0f;

	/// <summary>
	/// The x value is negative, so pitch goes opposite to acceleration y. Example: y = 0.5 gives -2
	/// degrees.
	/// </summary>
	private Vector2 TiltAnglesMax = new Vector2(-4.0f, 4.0f);

	private Vector3 AccelerationPrevious;
	/// <summary>
	/// With 0.5, Lerp takes the midpoint of the current and previous filtered values.
	/// </summary>
	private const float AccelSmoothing = 0.5f; // Larger values mean slower changes.
	private const float AccelLowPass = 0.1f;   // Larger values mean more filtering.

	private Matrix4x4 CalibrationMatrix;

	//////////////////////////////////////////////////////////////////////////

	public override void Init()
	{
		CalibrateAccelerometer();
	}

	private void CalibrateAccelerometer()
	{
		// The inverse maps the stored snapshot onto (0,0,-1), so holding the device as it was in
		// the snapshot reads as no tilt.
		Quaternion rotateQuaternion = Quaternion.FromToRotation(new Vector3(0.0f, 0.0f, -1.0f), GameSettings.AccelerationSnapshot);
		Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, rotateQuaternion, new Vector3(1.0f, 1.0f, 1.0f));
		CalibrationMatrix = matrix.inverse;
	}

	private Vector3 FixAcceleration(Vector3 accelerator)
	{
		return CalibrationMatrix.MultiplyVector(accelerator);
	}

	//////////////////////////////////////////////////////////////////////////

	public override bool ModifyCamera(GameplayCamera Camera, ref GameplayCamera.FPOV OutPOV)
	{
		UpdateAlpha(Camera);
		base.ModifyCamera(Camera, ref OutPOV);

		if (this.Alpha <= 0.0f || !GameSettings.IsCameraTiltEnabled)
			return false;

		// Calculate input
		Vector3 accelVector = GetInputAcceleration();

		// Degree of tilt based on multiplied acceleration vector
		Vector3 rotationAmount = new Vector3(accelVector.y * TiltAnglesMax.x, accelVector.x * TiltAnglesMax.y , 0);
		// Multiplying on the right applies the tilt about the camera's own axes.
		OutPOV.Rotation *= Quaternion.Euler(rotationAmount);

		return false;
	}

	private Vector3 GetInputAcceleration()
	{
		// Low pass filter to smooth out accelerometer data. Check out the Accelerometer Low Pass UI Guide for more info
		Vector3 fixedAcceleration = FixAcceleration(Input.acceleration);

		// Check deadzone threshold
		fixedAcceleration.x = Mathf.Abs(fixedAcceleration.x) > AccelDeadZone.x ? fixedAcceleration.x : 0;
		// With a dead zone of 0, every nonzero value passes.
		fixedAcceleration.y = Mathf.Abs(fixedAcceleration.y) > AccelDeadZone.y ? fixedAcceleration.y : 0;
		
		// Apply low pass filter
		fixedAcceleration.x = fixedAcceleration.x * AccelLowPass + AccelerationPrevious.x * (1.0f - AccelLowPass);
		fixedAcceleration.y = fixedAcceleration.y * AccelLowPass + AccelerationPrevious.y * (1.0f - AccelLowPass);

		// Smooth by averaging current and previous acceleration
		Vector3 smoothedAccel = Vector3.Lerp(fixedAcceleration, AccelerationPrevious, AccelSmoothing);
		// The filtered value is stored, not the smoothed one, so the next frame's filter is based
		// on it.
		AccelerationPrevious = fixedAcceleration;

		return smoothedAccel;
	}
}
