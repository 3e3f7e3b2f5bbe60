/*
 * Fills one daily reward entry with a clover count, a done marker, and either a "Day N" label or a
 * today label.
 */
using UnityEngine;

public class DailyClovers : MonoBehaviour
{
	public AtlaserUILabel CloversLabel;
	public AtlaserUILabel DayLabel;
	public AtlaserUILabel TodayLabel;
	public GameObject DoneIndicator;
	
//////////////////////////////////////////////////////////////////////////

	public void SetDay(int Day)
	{
		// SetDay and SetToday toggle the same two labels, so the last call decides which shows.
		DayLabel.text = "Day " + Day;
		DayLabel.gameObject.SetActive(true);
		TodayLabel.gameObject.SetActive(false);
	}

	public void SetCloversCount(int Count)
	{
		CloversLabel.text = Count.ToString();
	}

	public void SetToday()
	{
		DayLabel.gameObject.SetActive(false);
		TodayLabel.gameObject.SetActive(true);
	}
	
	public void SetDone(bool Done)
	{
		DoneIndicator.SetActive(Done);
	}
}
