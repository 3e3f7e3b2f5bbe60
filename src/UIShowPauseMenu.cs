/*
 * Sends OnClick to this object's components when the app pauses while the object is active.
 */
using UnityEngine;

public class UIShowPauseMenu : MonoBehaviour 
{
	void OnApplicationPause (bool bPaused)
	{
		if (gameObject.activeInHierarchy && bPaused)
			SendMessage ("OnClick");
	}
}
