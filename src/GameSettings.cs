/*
 * Holds the fixed level ids and scene names, and wraps the saved progress and options in
 * PlayerPrefs keys, so each read falls back to a default until something is written. Booleans go
 * through GetBool and SetBool as ints. Setting the music or sound option also mutes or unmutes
 * MasterAudio and tells the running level through NotifyLevel. ResetToFactorySettings depends on
 * the getters returning their defaults once the keys are deleted.
 */
using UnityEngine;

/// <summary>
/// Level ids, scene names and the player's saved settings and progress (PlayerPrefs).
/// </summary>
public static class GameSettings
{
	#region ---------------------------- Level ids -----------------------------------
	public const int LevelTutorialId = 0;
	public const int LevelGuzmaniaId = 1;
	public const int LevelGuzmania2Id = 2;
	public const int LevelGuzmania3Id = 3;
	public const int LevelGuzmania4Id = 4;
	public const int LevelGuzmania5Id = 5;
	public const int LevelZonkilId = 6;
	public const int LevelZonkil2Id = 7;
	public const int LevelZonkil3Id = 8;
	public const int LevelZonkil4Id = 9;
	public const int LevelZonkil5Id = 10;
	public const int LevelLiliaId = 11;
	public const int LevelLilia2Id = 12;
	public const int LevelLilia3Id = 13;
	public const int LevelLilia4Id = 14;
	public const int LevelLilia5Id = 15;
	public const int LevelStorczykId = 16;
	public const int LevelStorczyk2Id = 17;
	public const int LevelStorczyk3Id = 18;
	public const int LevelStorczyk4Id = 19;
	public const int LevelStorczyk5Id = 20;
	public const int LevelZinniaId = 21;
	public const int LevelZinnia2Id = 22;
	public const int LevelZinnia3Id = 23;
	public const int LevelZinnia4Id = 24;
	public const int LevelZinnia5Id = 25;
	public const int LevelCreditsId = 26;

	/// <summary>
	/// The playable ids run from 0 to 26 with no gaps, which is 27 levels counting the tutorial and
	/// the credits.
	/// </summary>
	public const int FIRST_PLAYABLE_LEVEL_ID = LevelTutorialId;
	public const int LAST_PLAYABLE_LEVEL = LevelCreditsId;
	#endregion //-- Level ids

	#region ---------------------------- Scene names -----------------------------------
	public const string LevelMainMenu = "LevelMainMenu";
	public const string LevelLoading = "LevelLoading";
	public const string LevelTutorialName = "LevelTutorial";
	public const string LevelGuzmaniaName = "LevelGuzmania";
	public const string LevelZonkilName = "LevelZonkil";
	public const string LevelLiliaName = "LevelLilia";
	public const string LevelStorczykName = "LevelStorczyk";
	public const string LevelZinniaName = "LevelZinnia";
	public const string LevelCreditsName = "LevelCredits";
	#endregion //-- Scene names

	#region ---------------------------- Saved progress -----------------------------------
	/// <summary>
	/// A new player starts with no clovers, at the tutorial, with only the tutorial unlocked.
	/// </summary>
	public static int Clovers {
		get { return PlayerPrefs.GetInt("Clovers", 0); }
		set { PlayerPrefs.SetInt("Clovers", value); }
	}

	public static int CurrentLevel {
		// With no saved key, a new player starts at the tutorial, id 0.
		get { return PlayerPrefs.GetInt("CurrentLevel", LevelTutorialId); }
		set { PlayerPrefs.SetInt("CurrentLevel", value); }
	}

	public static int UnlockedMaxLevel {
		get { return PlayerPrefs.GetInt("UnlockedMaxLevel", LevelTutorialId); }
		set { PlayerPrefs.SetInt("UnlockedMaxLevel", value); }
	}

	public static int GetLevelScore(int LevelId) {
		// Each level has its own key; for example, level 3 uses "LevelScore3". A level that has
		// never been scored reads 0.
		return PlayerPrefs.GetInt("LevelScore" + LevelId, 0);
	}

	public static void SetLevelScore(int LevelId, int Score) {
		PlayerPrefs.SetInt("LevelScore" + LevelId, Score);
	}

	public static bool AdsDisabledDueToPurchase {
		get { return GetBool("AdsDisabledDueToPurchase", false); }
		set { SetBool("AdsDisabledDueToPurchase", value); }
	}
	#endregion //-- Saved progress

	#region ---------------------------- Options -----------------------------------
	/// <summary>
	/// Mutes or unmutes the music playlists; during a level the level picks music or ambient.
	/// </summary>
	public static bool IsMusicEnabled {
		get { return GetBool("MusicEnabled", true); }
		set {
			SetBool("MusicEnabled", value);
			// The mute flag is the inverse of the option, so enabling music unmutes the playlists.
			MasterAudio.PlaylistsMuted = !value;
			NotifyLevel();
		}
	}

	public static bool IsSFxEnabled {
		get { return GetBool("SFxEnabled", true); }
		set {
			SetBool("SFxEnabled", value);
			MasterAudio.MixerMuted = !value;
			NotifyLevel();
		}
	}

	public static bool IsCameraTiltEnabled {
		// There is no setter here; the option reads true until something writes the key.
		get { return GetBool("CameraTiltEnabled", true); }
	}

	/// <summary>
	/// Device acceleration at the last calibration; not saved. Starts as a device lying flat.
	/// </summary>
	public static Vector3 AccelerationSnapshot = new Vector3(0f, 0f, -1f);

	/// <summary>
	/// Forgets everything saved and applies the default audio settings again.
	/// </summary>
	public static void ResetToFactorySettings() {
		PlayerPrefs.DeleteAll();
		// After DeleteAll the getters return their defaults (true). Assigning them back runs the
		// setters, which save those defaults, unmute MasterAudio and notify the level.
		IsMusicEnabled = IsMusicEnabled;
		IsSFxEnabled = IsSFxEnabled;
	}
	#endregion //-- Options

	private static void NotifyLevel() {
		LevelController level = LevelController.instance;
		// With no level instance, only the saved value and the MasterAudio mute change.
		if (level != null) {
			level.OnAudioSettingChanged();
		}
	}

	private static bool GetBool(string Key, bool Default) {
		// Values are stored as 1 or 0. Any non-zero int reads as true, and a missing key reads as
		// Default.
		return PlayerPrefs.GetInt(Key, Default ? 1 : 0) != 0;
	}

	private static void SetBool(string Key, bool Value) {
		PlayerPrefs.SetInt(Key, Value ? 1 : 0);
	}
}
