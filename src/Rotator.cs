using UnityEngine;

public class Rotator : MonoBehaviour {

	public Vector3 RotationAxis = Vector3.up;
	public float RotationSpeed = 30;

	Quaternion InitialRotation;
	// Use this for initialization
	void Awake () {
		// Captured once, so each enable restarts from the same pose.
		InitialRotation = transform.localRotation;
	}

	void OnEnable () {
		transform.localRotation = InitialRotation;
	}
	
	// Update is called once per frame
	void Update () {
		Rotate(RealTime.deltaTime);
	}

	void Rotate(float deltaTime)
	{
		// Degrees per second about the local axis; the default 30 gives one full turn every 12 s.
		transform.Rotate(RotationAxis, RotationSpeed * deltaTime);
	}
}
