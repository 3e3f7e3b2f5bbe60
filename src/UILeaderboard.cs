/*
 * Fills a scrolling grid with leaderboard rows. Enabling the object clears the grid, shows a
 * loading row and asks LeaderboardManager for scores. The callback clears the grid again and
 * builds either ranked rows or one failure row that carries the error text. Both paths reposition
 * the grid and then, one frame later, reset the draggable panel's scroll position through
 * ResetPosition.
 */
using UnityEngine;
using System.Collections;

public class UILeaderboard : MonoBehaviour 
{
	public UILeaderboardEntry EntryPrefabItem;
	public GameObject EntriesLoadingPrefabItem;
	public GameObject FailedToLoadPrefabItem;
	public AtlaserGrid Grid;
	public AtlaserDraggablePanel Panel;


	public int LeaderboardMaxEntryCount = 10;

	/// <summary>
	/// Set in Start; ResetPosition leaves the panel alone until this is true.
	/// </summary>
	private bool initialized = false;
	
	void Start()
	{
		initialized = true;
	}

	void OnEnable()
	{
		// Without these four references nothing is built and no scores are requested;
		// FailedToLoadPrefabItem may still be missing.
		if (Grid != null && EntryPrefabItem != null && EntriesLoadingPrefabItem != null && Panel != null)
		{
			// Clean up old items
			if (Grid.transform.childCount > 0)
			{
				// Destroy only takes effect at the end of the frame, so each child is also
				// deactivated to hide it at once.
				for (int i = Grid.transform.childCount - 1; i >= 0 ; --i)
				{
					Grid.transform.GetChild(i).gameObject.SetActive(false);
					Destroy(Grid.transform.GetChild(i).gameObject);
				}
			}
			
			// Add the loading entry
			GameObject GO = Instantiate(EntriesLoadingPrefabItem) as GameObject;
			GO.transform.parent = Grid.transform;
			GO.transform.localPosition = Vector3.forward * -0.1f;
			GO.GetComponent<AtlaserDragPanelContents>().draggablePanel = Panel;
			
			Grid.Reposition();
			StartCoroutine(ResetPosition());
			
			// Fetch the leaderboard
			LeaderboardManager mgr = LeaderboardManager.instance;
			if (mgr != null)
			{
				// The callback may arrive after this object was disabled, which
				// OnRetriveLeaderboardEntries checks before touching the grid.
				mgr.RetrieveLeaderboardScores(OnRetriveLeaderboardEntries);
			}       			
		}
	}

	void OnRetriveLeaderboardEntries(LeaderboardEntry[] entries, bool bSuccess, string errorMessage)
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		
		// Clean up old items
		if (Grid.transform.childCount > 0)
		{
			for (int i = Grid.transform.childCount - 1; i >= 0 ; --i)
			{
				Grid.transform.GetChild(i).gameObject.SetActive(false);
				Destroy(Grid.transform.GetChild(i).gameObject);
			}
		}
		
		if (bSuccess)
		{			
			
			// At most LeaderboardMaxEntryCount rows are built, and ranks are 1-based, so index 0
			// shows "1.".
			for (int i = 0; i < entries.Length && i < LeaderboardMaxEntryCount; ++i)
			{
				GameObject LeaderboardItem = Instantiate(EntryPrefabItem.gameObject) as GameObject;
				LeaderboardItem.transform.parent = Grid.transform;
				LeaderboardItem.transform.localPosition = Vector3.forward * -0.1f;
				LeaderboardItem.GetComponent<AtlaserDragPanelContents>().draggablePanel = Panel;
				UILeaderboardEntry entry = LeaderboardItem.GetComponent<UILeaderboardEntry>();
				entry.EntryNumLabel.text = (i+1).ToString() + ".";
				entry.PlayerNameLabel.text = entries[i].PlayerName;						
				// The format "0,000,000" pads to seven digits with group separators: 12345 shows
				// as 0,012,345, while 12345678 keeps all its digits as 12,345,678.
				entry.ScoreLabel.text = entries[i].Score.ToString("0,000,000");			
			}
		}
		else if (FailedToLoadPrefabItem != null)
		{
			GameObject LeaderboardItem = Instantiate(FailedToLoadPrefabItem.gameObject) as GameObject;
			LeaderboardItem.transform.parent = Grid.transform;
			LeaderboardItem.transform.localPosition = Vector3.forward * -0.1f;
			LeaderboardItem.GetComponent<AtlaserDragPanelContents>().draggablePanel = Panel;
			
			// Change the player name label to the error
			UILeaderboardEntry entry = LeaderboardItem.GetComponent<UILeaderboardEntry>();
			if (entry != null)
			{
				entry.PlayerNameLabel.text = errorMessage;
				entry.PlayerNameLabel.rawText = errorMessage;
				entry.PlayerNameLabel.bDirty = true;
			}						
		}
		
		Grid.Reposition();
		StartCoroutine(ResetPosition());
	}

	IEnumerator ResetPosition()
	{
		// Waits one frame so the rows added and destroyed this frame are in place before the panel
		// resets.
		yield return null;
		
		if (initialized && Panel != null)
		{
			Panel.ResetPosition();
		}
	} 
}
