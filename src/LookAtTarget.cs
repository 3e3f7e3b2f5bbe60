/*
 * After each frame's Update, turns this object to face objectToLookAt, so it follows a target that
 * moved during that frame.
 */
using UnityEngine;

public class LookAtTarget : MonoBehaviour {

	public GameObject objectToLookAt;

	void LateUpdate () {
		Vector3 currentPosition = transform.position;
		Vector3 targetPosition = objectToLookAt.transform.position;
		Vector3 lookVector = targetPosition - currentPosition;
		Quaternion rotation = Quaternion.LookRotation ( lookVector );

		transform.rotation = rotation;
	
	}
}
