/*
 * Shortens a leaderboard row's player name with an ellipsis, once each time the row is enabled.
 */
using UnityEngine;

public class UILeaderboardEntry : MonoBehaviour 
{
	public AtlaserUILabel EntryNumLabel;
	public AtlaserUILabel PlayerNameLabel;
	public AtlaserUILabel ScoreLabel;
	
	private bool bDoneClamp = false;
	public bool bClampPlayerName = true;
	
	void OnEnable()
	{
		bDoneClamp = false;
	}
	
	void Update() 
	{
		if (bClampPlayerName && !bDoneClamp)
		{
			// This is done in Update, not OnEnable, because the creator sets the name after
			// Instantiate has already run OnEnable.
			PlayerNameLabel.ClampText("...");
			bDoneClamp = true;
		}
	}
}
