/*
 * Keeps the accept button hidden on enable and shows it whenever the input text is non-empty after
 * a change.
 */
using UnityEngine;

public class UILeaderboardNameValidator : MonoBehaviour 
{
	public UIInput Input;
	public GameObject AcceptButton;



	void OnEnable()
	{
		if (AcceptButton != null)
		{
			AcceptButton.SetActive(false);
		}
	}
	
	void OnInputChanged()
	{
		if (AcceptButton != null && Input != null)
		{
            Debug.Log("NameLabel: " + Input.text);
			AcceptButton.SetActive(!string.IsNullOrEmpty(Input.text));
		}
	}
}
