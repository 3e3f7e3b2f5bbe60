/*
 * Steps through tutorial panels one at a time. Each ShowNextTutorial call hides the current panel,
 * skips null entries and shows the next; when PauseGame is set it stops both Unity time and
 * GameplayTime while a panel is up. The delayed variant first waits TutorialDelay seconds. Past
 * the last panel the index stays at the list length and further calls show nothing.
 */
using UnityEngine;
using System.Collections;

public class UITutorialSequence : MonoBehaviour
{
	public bool AutoStart = true;
	public GameObject[] TutorialList;
	public float TutorialDelay;
	public bool PauseGame = true; // pause the game when tutorial active

	int CurrentTutorial = -1;

	void Start()
	{
		if (AutoStart)
		{
			if ((TutorialList == null) || (TutorialList.Length == 0))
			{
				return;
			}
			ShowNextTutorialDelayed();
		}
	}

	public void ShowNextTutorialDelayed()
	{
		if (TutorialDelay > 0f)
		{
			StartCoroutine(BeginTutorial());
		}
		else
		{
			ShowNextTutorial();
		}
	}

	IEnumerator BeginTutorial()
	{
		// Counted in real time: a shown panel may have stopped the clock.
		for (float waited = 0f; waited < TutorialDelay; waited += Time.unscaledDeltaTime)
			yield return null;
		ShowNextTutorial();
	}

	public void ShowNextTutorial()
	{
		// CurrentTutorial starts at -1, so the first call hides nothing.
		if ((CurrentTutorial >= 0) && (CurrentTutorial < TutorialList.Length) && (TutorialList[CurrentTutorial] != null))
		{
			TutorialList[CurrentTutorial].SetActive(false);
			if (PauseGame)
			{
				Time.timeScale = 1f;
				GameplayTime.TimeScale = 1f;
			}
		}
		CurrentTutorial++;
		CurrentTutorial = Mathf.Clamp(CurrentTutorial, 0, TutorialList.Length);
		while ((CurrentTutorial < TutorialList.Length) && (TutorialList[CurrentTutorial] == null))
		{
			CurrentTutorial++;
		}
		if ((CurrentTutorial < TutorialList.Length) && (TutorialList[CurrentTutorial] != null))
		{
			MasterAudio.PlaySoundAndForget("kwiatek_levelup");
			TutorialList[CurrentTutorial].SetActive(true);
			if (PauseGame)
			{
				Time.timeScale = 0f;
				GameplayTime.TimeScale = 0;
			}
		}
	}
}
