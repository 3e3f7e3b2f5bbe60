/*
 * Toggles music and sound effects in GameSettings and mirrors each flag onto a pair of enabled and
 * disabled button objects. The buttons are refreshed on enable and after every toggle or reset.
 */
using UnityEngine;


public class UISettingManager : MonoBehaviour
{
	public GameObject Btn_MusicEnabled;
	public GameObject Btn_MusicDisabled;
	public GameObject Btn_SoundEnabled;
	public GameObject Btn_SoundDisabled;
	
	
	// Use this for initialization
    void Start()
    {                
        // Writes each setting back through its own property setter, so whatever the setter does
        // runs once at start with the stored value.
        GameSettings.IsSFxEnabled = GameSettings.IsSFxEnabled;
        GameSettings.IsMusicEnabled = GameSettings.IsMusicEnabled;
    }

    void OnEnable()
    {
        UpdateUI();
    }

    void EnableSFx()
    {
        GameSettings.IsSFxEnabled = true;

        UpdateUI();
    }

    void DisableSFx()
    {
        GameSettings.IsSFxEnabled = false;

        UpdateUI();
    }

    void EnableMusic()
    {
        GameSettings.IsMusicEnabled = true;

        UpdateUI();
    }

    void DisableMusic()
    {
        GameSettings.IsMusicEnabled = false;

        UpdateUI();
    }

	void UpdateUI()
	{
		// Unity's object-to-bool check skips buttons that are unassigned or destroyed.
		if(Btn_MusicEnabled)
		{
			Btn_MusicEnabled.SetActive(GameSettings.IsMusicEnabled);
		}
		
		if(Btn_MusicDisabled)
		{
			Btn_MusicDisabled.SetActive(!GameSettings.IsMusicEnabled);
		}
		
		if(Btn_SoundEnabled)
		{
			Btn_SoundEnabled.SetActive(GameSettings.IsSFxEnabled);
		}

		if(Btn_SoundDisabled)
		{
			Btn_SoundDisabled.SetActive(!GameSettings.IsSFxEnabled);
        }
    }

    void OnButtonUnlockAllLevels()
    {
        // Nothing on this screen shows unlock state, so no UpdateUI call follows.
        GameSettings.UnlockedMaxLevel = GameSettings.LAST_PLAYABLE_LEVEL;
    }

    void OnButtonResetPrefs()
    {        
        GameSettings.ResetToFactorySettings();
        UpdateUI();
    }
}
