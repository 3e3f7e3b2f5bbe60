/*
 * Shows a text message on a label or hides it; Awake starts it hidden.
 */
using UnityEngine;

public class MessageArea : MonoBehaviour {

	public AtlaserUILabel Label;

	// Use this for initialization
	void Awake () {
		HideMessage();		
	}
	
	public void ShowMessage(string message)
	{
		Label.text = message;
		Label.SetHidden(false);
	}
	
	public void HideMessage()
	{
		Label.SetHidden(true);
	}
}
