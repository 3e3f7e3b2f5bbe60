/*
 * Freezes game time while a menu is enabled and restores it when the menu is disabled.
 */
using UnityEngine;

public class UIMenu_Base : BaseMonoBehaviour
{
	protected override void OnEnable()
	{
		base.OnEnable();
		Time.timeScale = 0.0f;	
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		Time.timeScale = 1.0f;
	}

	void OnRestart()
	{
		// Time is restored before a scene is loaded so the next scene does not start frozen.
		Time.timeScale = 1.0f;
        MasterAudio.StopPlaylist("PlaylistController_InGame");

		UISelectLevelManager.PlayLevel(GameSettings.CurrentLevel);		
	}

	void OnExit()
	{
		Time.timeScale = 1.0f;
        MasterAudio.StopPlaylist("PlaylistController_InGame");
        
		Loading.LoadLevel(GameSettings.LevelMainMenu);
	}
}
