/*
 * Shows a score for name entry; submitting a non-empty name sends it with the stored score to
 * LeaderboardManager and hides the dialog.
 */
using UnityEngine;

public class UILeaderboardEntryDialog : MonoBehaviour
{
	public AtlaserUILabel ScoreLabel;
	public UIInput Input;

	private int Score;

	void OnBtnClose()
	{
		gameObject.SetActive(false);
	}

	void OnSubmitScore()
	{
		if (!string.IsNullOrEmpty(Input.text))
		{
			LeaderboardManager.instance.SubmitScorePC(Input.text, Score);
			gameObject.SetActive(false);
		}
	}

	public void ShowDialog(int Score)
	{
		this.Score = Score;
		ScoreLabel.text = Score.ToString("0,000,000");
		gameObject.SetActive(true);
	}
}
