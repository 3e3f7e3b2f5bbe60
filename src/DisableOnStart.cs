/*
 * Deactivates its own GameObject on its first Start.
 */
using UnityEngine;

public class DisableOnStart : MonoBehaviour
{
	//////////////////////////////////////////////////////////////////////////

	void Start ()
	{
		gameObject.SetActive (false);
	}
}
