// The menu scenes (startup, loading, main menu, credits) and the "Loading" resource, built from
// the game's own components and wired as the scene files would wire them.
using UnityEngine;

static class Scenes
{
	/// <summary>
	/// Each scene name is tied to a builder method of this class, and the level scenes are
	/// registered through LevelScene.Register. The "Loading" resource is tied to LoadingPrefab,
	/// which returns the object to use for that name.
	/// </summary>
	public static void Register() {
		Engine.RegisterScene("LevelStartup", Startup);
		Engine.RegisterScene(GameSettings.LevelLoading, LoadingScene);
		Engine.RegisterScene(GameSettings.LevelMainMenu, MainMenu);
		LevelScene.Register();
		Engine.RegisterScene(GameSettings.LevelCreditsName, Credits);
		Engine.RegisterResource("Loading", LoadingPrefab);
	}

	/// <summary>
	/// The startup scene builds the audio object and its two playlist controllers. Only the
	/// main-menu playlist gets a song here; the in-game one is given none.
	/// </summary>
	static void Startup() {
		GameObject audio = B.Obj("MasterAudio");
		audio.AddComponent<MasterAudio>();
		// The audio object is kept through later scene loads, so the playlists and MasterAudio
		// stay alive after this scene is left.
		Object.DontDestroyOnLoad(audio);
		PlaylistController menu = B.Add<PlaylistController>("PlaylistController_MainMenu", audio);
		menu.Songs.Add("menu_01_loop_01_stereo");
		B.Add<PlaylistController>("PlaylistController_InGame", audio);
		B.Add<OnApplicationPause_ScreenAdCaller>("OnApplicationPause_ScreenAdCaller");
		B.Add<LoadMenu>("LoadMenu");
	}

	static void LoadingScene() {
		B.Add<PostLoader>("PostLoader");
	}

	/// <summary>
	/// The loading object is returned as a plain Object to fit RegisterResource. The loading circle
	/// texture alone takes an extra argument, and the font is a new Font built with no font data.
	/// </summary>
	static Object LoadingPrefab() {
		GameObject go = B.Obj("Loading");
		Loading loading = go.AddComponent<Loading>();
		loading.blackTexture = B.Tex("black");
		loading.loadingTexture = B.Tex("loading");
		loading.loadingCircle = B.Tex("loading_circle", 64);
		loading.textFont = new Font();
		return go;
	}

	/// <summary>
	/// The main menu builds six panels under UIRoot, then deactivates every panel except the title
	/// and settings at the end of the method.
	/// </summary>
	static void MainMenu() {
		B.Add<AtlaserUICamera>("UICamera");
		B.Add<MenuMusic>("MenuMusic");
		GameObject ui = B.Obj("UIRoot");

		// All panels are made before any button, because buttons point at panels built later. For
		// example, the title's start button needs the main panel.
		GameObject title = B.Obj("TitleScreen", ui);
		GameObject main = B.Obj("MainMenu", ui);
		GameObject select = B.Obj("LevelSelect", ui);
		GameObject settings = B.Obj("Settings", ui);
		GameObject store = B.Obj("Store", ui);
		GameObject board = B.Obj("Leaderboard", ui);

		// Title
		title.AddComponent<UITitleScreen>();
		B.Label("TitleLabel", title, "Tap Start");
		B.Nav("Btn_Start", title, main, title);
		B.Button("Btn_MoreApps", title, title, "OnBtnMoreApps");
		B.Button("Btn_QuitTitle", title, title, "OnBtnQuit");

		// Main menu
		UIMainMenu mainMenu = main.AddComponent<UIMainMenu>();
		// The leaderboard and store are handed to UIMainMenu instead of being reached through Nav
		// buttons. Their buttons below send messages to the main panel.
		mainMenu.LeaderboardMenu = board;
		mainMenu.ShopMenu = store;
		B.Label("MainMenuLabel", main, "Main Menu");
		B.Nav("Btn_Play", main, select, main);
		B.Nav("Btn_Settings", main, settings, main);
		B.Button("Btn_Store", main, main, "OnBtnShowShopMenu");
		B.Button("Btn_Leaderboard", main, main, "OnBtnShowLeaderboarMenu");
		B.Button("Btn_Facebook", main, main, "OnBtnFacebook");
		B.Button("Btn_Twitter", main, main, "OnBtnTwitter");
		B.Button("Btn_WWW", main, main, "OnBtnWWW");
		B.Button("Btn_Quit", main, main, "OnBtnQuit");
		B.Add<Rotator>("CloverIcon", main);
		DailyClovers daily = B.Add<DailyClovers>("DailyClovers", main);
		daily.CloversLabel = B.Label("DailyCloversCount", daily.gameObject, "1");
		daily.DayLabel = B.Label("DailyDay", daily.gameObject, "Day 1");
		daily.TodayLabel = B.Label("DailyToday", daily.gameObject, "Today");
		// The today label and the done indicator start inactive.
		daily.TodayLabel.gameObject.SetActive(false);
		daily.DoneIndicator = B.Obj("DailyDone", daily.gameObject);
		daily.DoneIndicator.SetActive(false);

		// Level select: five slots a page
		UISelectLevelManager sel = select.AddComponent<UISelectLevelManager>();
		// Each array holds one entry per slot, so the loop fills index i with the objects for slot
		// i+1. For example, i = 0 makes "Slot1", "Btn_Level1" sending "OnButtonLevel1", "Locked1"
		// and "Best1".
		sel.LevelIconsEnabled = new GameObject[5];
		sel.LevelLabelEnabled = new AtlaserUILabel[5];
		sel.LevelIconsDisabled = new GameObject[5];
		sel.LevelLabelDisabled = new AtlaserUILabel[5];
		sel.LevelScoreLabel = new AtlaserUILabel[5];
		sel.LevelThumbnails = new AtlaserSprite[5];
		sel.LevelScorePanel = new GameObject[5];
		for (int i = 0; i < 5; ++i) {
			GameObject slot = B.Obj("Slot" + (i + 1), select);
			sel.LevelIconsEnabled[i] = B.Button("Btn_Level" + (i + 1), slot, select, "OnButtonLevel" + (i + 1));
			// Each label is a child of its own icon or panel: the enabled label sits under the
			// button, the locked label under the locked object, and the best-score label under the
			// score panel.
			sel.LevelLabelEnabled[i] = B.Label("Level" + (i + 1), sel.LevelIconsEnabled[i]);
			sel.LevelIconsDisabled[i] = B.Obj("Locked" + (i + 1), slot);
			sel.LevelLabelDisabled[i] = B.Label("LockedLevel" + (i + 1), sel.LevelIconsDisabled[i]);
			sel.LevelScorePanel[i] = B.Obj("ScorePanel" + (i + 1), slot);
			sel.LevelScoreLabel[i] = B.Label("Best" + (i + 1), sel.LevelScorePanel[i]);
			sel.LevelThumbnails[i] = B.Add<AtlaserSprite>("Thumbnail" + (i + 1), slot);
		}
		sel.PageLabel = B.Label("PageLabel", select);
		sel.Btn_NavigateLeft = B.Button("Btn_NavigateLeft", select, select, "OnButtonNavigateLeft");
		sel.Btn_NavigateRight = B.Button("Btn_NavigateRight", select, select, "OnButtonNavigateRight");
		B.Nav("Btn_LevelSelectBack", select, main, select);

		// Settings: the saved audio settings apply in its Start, so it is set up once and hidden
		// by DisableOnStart.
		UISettingManager set = settings.AddComponent<UISettingManager>();
		settings.AddComponent<DisableOnStart>();
		B.Label("SettingsLabel", settings, "Settings");
		// The buttons come in pairs. The "Enabled" button sends the Disable message and the
		// "Disabled" button sends the Enable message, so each one sends the message that switches
		// the setting away from the state in its name.
		set.Btn_MusicEnabled = B.Button("Btn_MusicEnabled", settings, settings, "DisableMusic");
		set.Btn_MusicDisabled = B.Button("Btn_MusicDisabled", settings, settings, "EnableMusic");
		set.Btn_SoundEnabled = B.Button("Btn_SoundEnabled", settings, settings, "DisableSFx");
		set.Btn_SoundDisabled = B.Button("Btn_SoundDisabled", settings, settings, "EnableSFx");
		B.Button("Btn_UnlockAll", settings, settings, "OnButtonUnlockAllLevels");
		B.Button("Btn_ResetPrefs", settings, settings, "OnButtonResetPrefs");
		B.Nav("Btn_SettingsBack", settings, main, settings);

		// Store
		UIStoreController shop = store.AddComponent<UIStoreController>();
		B.Label("StoreLabel", store, "Store");
		shop.CloversCountLabel = B.Label("CloversCount", store);
		B.Button("Btn_Buy25", store, store, "OnBtnBuyClovers25");
		shop.Buy25CloversCostLabel = B.Label("Buy25Cost", store, "25 clovers 0.99");
		B.Button("Btn_Buy75", store, store, "OnBtnBuyClovers75");
		shop.Buy75CloversCostLabel = B.Label("Buy75Cost", store, "75 clovers 1.99");
		B.Button("Btn_Buy250", store, store, "OnBtnBuyClovers250");
		shop.Buy250CloversCostLabel = B.Label("Buy250Cost", store, "250 clovers 4.99");
		GameObject removeAds = B.Button("Btn_RemoveAds", store, store, "OnBtnRemoveAds");
		// Only the remove-ads and unlock-all buttons give their colliders to the store controller.
		// The other buy buttons hand over only their cost labels.
		shop.RemoveAdsCostBtnCollider = removeAds.AddComponent<SphereCollider>();
		shop.RemoveAdsCostLabel = B.Label("RemoveAdsCost", store, "Remove ads 1.99");
		GameObject unlock = B.Button("Btn_UnlockAllLevels", store, store, "OnBtnUnlockAllLevels");
		shop.UnlockAllLevelsBtnCollider = unlock.AddComponent<SphereCollider>();
		shop.UnlockAllLevelsCostLabel = B.Label("UnlockAllLevelsCost", store, "Unlock all levels 2.99");
		B.Button("Btn_Restore", store, store, "OnBtnRestoreComletedTransations");
		B.Nav("Btn_StoreBack", store, main, store);

		// Leaderboard with its row prefabs
		UILeaderboard lb = board.AddComponent<UILeaderboard>();
		B.Label("LeaderboardLabel", board, "Leaderboard");
		lb.Panel = B.Add<AtlaserDraggablePanel>("Panel", board);
		// The grid is made a child of the draggable panel.
		lb.Grid = B.Add<AtlaserGrid>("Grid", lb.Panel.gameObject);
		// Each call to RowPrefab builds a separate row. The entry prefab is stored as its
		// UILeaderboardEntry component, while the failed-to-load prefab is stored as the
		// GameObject.
		lb.EntryPrefabItem = RowPrefab("LeaderboardEntry").GetComponent<UILeaderboardEntry>();
		lb.FailedToLoadPrefabItem = RowPrefab("LeaderboardFailed");
		lb.FailedToLoadPrefabItem.GetComponent<UILeaderboardEntry>().bClampPlayerName = false;	// the error text is not a name
		// The loading row is built inline and has no UILeaderboardEntry: it holds only the drag
		// contents and a fixed label.
		GameObject loadingRow = B.Obj("LeaderboardLoading");
		loadingRow.AddComponent<AtlaserDragPanelContents>();
		B.Label("LoadingLabel", loadingRow, "Loading...");
		lb.EntriesLoadingPrefabItem = Engine.MakePrefab(loadingRow);
		B.Nav("Btn_LeaderboardBack", board, main, board);

		// Settings is left active so its Start runs, and DisableOnStart then hides it. The title
		// panel is the only one left showing.
		main.SetActive(false);
		select.SetActive(false);
		store.SetActive(false);
		board.SetActive(false);
	}

	/// <summary>
	/// The row gets drag contents and a UILeaderboardEntry with its number, name and score labels.
	/// The method returns what Engine.MakePrefab gives back, not the row it built.
	/// </summary>
	static GameObject RowPrefab(string name) {
		GameObject row = B.Obj(name);
		row.AddComponent<AtlaserDragPanelContents>();
		UILeaderboardEntry entry = row.AddComponent<UILeaderboardEntry>();
		entry.EntryNumLabel = B.Label("EntryNum", row);
		entry.PlayerNameLabel = B.Label("PlayerName", row);
		entry.ScoreLabel = B.Label("EntryScore", row);
		return Engine.MakePrefab(row);
	}

	static void Credits() {
		B.Add<AtlaserUICamera>("UICamera");
		B.Add<CreditsMusic>("CreditsMusic");
		// The menu component only receives the button's OnExit: enabled, its OnEnable would stop
		// time while the loading screen still fades out on scaled time.
		GameObject menu = B.Obj("CreditsMenu");
		menu.AddComponent<UIMenu_Base>().enabled = false;
		B.Label("CreditsLabel", menu, "Credits: thanks for playing!");
		B.Button("Btn_CreditsBack", menu, menu, "OnExit");
	}
}
