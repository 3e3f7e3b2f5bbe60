// One test a job (J01-J18, each a thing the game offers from the start program): each drives the
// game as the start program does (its scenes, frames and typed commands) and checks what a player
// sees or what is saved.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives each fact through typed command lines: "wait" advances game time, while "click", "use",
/// "type", "tilt", "pause" and "resume" act as a player would. Facts that need saved progress set
/// GameSettings before StartGame or PlayLevel, so the scenes read those values when they load.
/// WaitUntil and Play do the polling: they step time by 0.1 s, run a per-step action and stop once
/// a condition holds, and the fact fails if it never does. Checks read on-screen labels, saved
/// settings, audio state and the loaded scene. Each fact starts from GameTest's reset state, and
/// its Dispose fails the fact if the engine logged any error.
/// </summary>
public class JobTests : GameTest
{
	/// <summary>
	/// Names of the two playlist controllers, looked up through InstanceByName whenever a fact
	/// checks which clip is playing.
	/// </summary>
	const string Menu = "PlaylistController_MainMenu", InGame = "PlaylistController_InGame";

	static PlaylistController Playlist(string name) { return PlaylistController.InstanceByName(name); }

	/// <summary>
	/// Keeps only bugs on active objects whose bIsAlive is set; ToList takes a snapshot, so later
	/// changes to Engine.Live while a caller loops over the result do not reach it.
	/// </summary>
	static IEnumerable<BugController> LiveBugs() {
		return Engine.Live.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<BugController>()).Where(b => b != null && b.bIsAlive).ToList();
	}

	/// <summary>
	/// Unlike LiveBugs, this does not filter on activeInHierarchy, so leaves on inactive objects
	/// count too.
	/// </summary>
	static Leaf[] Leaves() { return Engine.Live.Select(g => g.GetComponent<Leaf>()).Where(l => l != null).ToArray(); }

	/// <summary>
	/// Names come in Engine.Live order, which is why the facts sort them before comparing.
	/// </summary>
	static string[] Materials() { return Leaves().Select(l => l.LeafRenderer.material.name).ToArray(); }

	static void Swat(BugController bug) { Run("use flyswat " + bug.name); }

	// Steps of 0.1 s until done (at most maxSeconds; each call runs the action first).
	static bool WaitUntil(Func<bool> done, float maxSeconds, Action each = null) {
		// With maxSeconds 6 this checks 60 times, waiting 0.1 s after each miss; the action runs
		// before every check.
		for (int i = 0; i < maxSeconds * 10; ++i) {
			each?.Invoke();
			if (done()) {
				return true;
			}
			Run("wait 0.1");
		}
		// One more check after the last wait, without the action, so a condition reached during
		// the final step still counts.
		return done();
	}

	// Plays on until done, swatting the bugs that swat picks (default: all but bees) every 0.5 s;
	// returns the HUD messages shown, in order.
	static List<string> Play(Func<bool> done, Func<BugController, bool> swat = null, float maxSeconds = 150f) {
		// By default bees are spared, because swatting a bee costs score and a bee life (see J10).
		swat = swat ?? (b => !(b is BeeController));
		List<string> seen = new List<string>();
		int step = 0;
		Assert.True(WaitUntil(done, maxSeconds, () => {
			string m = Label("Message");
			// A message is recorded only when it differs from the last one recorded, so a label
			// that stays up for many steps appears once; the same text shown again after another
			// message appears again.
			if (m != null && (seen.Count == 0 || seen[seen.Count - 1] != m)) {
				seen.Add(m);
			}
			// step counts 0.1 s steps, so this swats every fifth step, once per 0.5 s. It does not
			// swat once done holds, which leaves the awaited state as it was found.
			if (step++ % 5 == 0 && !done()) {
				foreach (BugController b in LiveBugs().Where(swat)) {
					// The list was taken before this pass, so a bug that has died since then is
					// skipped.
					if (b.bIsAlive) {
						Swat(b);
					}
				}
			}
		}), "the level did not get there in time");
		return seen;
	}

	/// <summary>
	/// Angle between two unit quaternions as 2·acos(|dot|). The absolute value is needed because q
	/// and −q are the same rotation. Min clamps rounding just above 1, which would make Acos return
	/// NaN. Example: two rotations 30° apart about one axis give dot = cos 15° ≈ 0.966, and 2 × 15°
	/// = 30°.
	/// </summary>
	static float Degrees(Quaternion a, Quaternion b) {
		float dot = Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w);
		return 2f * (float)Math.Acos(Math.Min(1f, dot)) * 180f / (float)Math.PI;
	}

	/// <summary>
	/// Starts a level from whatever menu is showing and waits past the loading scene. J14 shows the
	/// level in place 3 s after a load begins.
	/// </summary>
	static void Load(int level) {
		UISelectLevelManager.PlayLevel(level);
		Run("wait 3");
	}

	[Fact]
	public void J01_StartUp_LoadingScreenThenMenuWithInputHeldAndMenuMusic() {
		Engine.LoadFirstScene();
		// At 0.8 s the loading scene is still up and drawing its "loading" texture; by 1.1 s the
		// menu has loaded behind a black overlay that is still fading.
		Run("wait 0.8");
		Assert.Equal(GameSettings.LevelLoading, Engine.LoadedSceneName);
		Assert.Contains(GUI.Draws, d => d.texture.name == "loading");
		Run("wait 0.3");
		Assert.Equal(GameSettings.LevelMainMenu, Engine.LoadedSceneName);
		Assert.Contains(GUI.Draws, d => d.texture.name == "black" && d.color.a > 0f);
		// This first click falls while menu input is still held, so the main menu does not open;
		// after 2 s the overlay is gone and the same click works.
		Run("click Btn_Start");
		Assert.Null(Label("MainMenuLabel"));
		Run("wait 2");
		Assert.Empty(GUI.Draws);
		Run("click Btn_Start");
		Assert.Equal("Main Menu", Label("MainMenuLabel"));
		Assert.Equal("menu_01_loop_01_stereo", Playlist(Menu).CurrentClip);
	}

	[Fact]
	public void J02_TitleAndMainMenu_NavigationInterstitialAndQuit() {
		// The counter is read at the start, so only requests made during this fact count.
		int ads = AdNetwork.InterstitialRequests;
		StartGame();
		Assert.Equal(ads + 1, AdNetwork.InterstitialRequests);
		Run("click Btn_Start");
		Assert.Null(Label("TitleLabel"));
		// Pairs of a page's button suffix and the label that shows the page is open; the
		// level-select page's back button is Btn_LevelSelectBack.
		foreach (var m in new[] { ("Store", "StoreLabel"), ("Leaderboard", "LeaderboardLabel"), ("Play", "PageLabel"), ("Settings", "SettingsLabel") }) {
			Run("click Btn_" + m.Item1);
			Assert.NotNull(Label(m.Item2));
			Assert.Null(Label("MainMenuLabel"));
			Run("click Btn_" + (m.Item1 == "Play" ? "LevelSelect" : m.Item1) + "Back");
			Assert.Equal("Main Menu", Label("MainMenuLabel"));
		}
		// Only clicked; passing here means they logged no engine error, which Dispose checks.
		Run("click Btn_Facebook", "click Btn_Twitter", "click Btn_WWW");

		// With ads removed by purchase, reloading the main menu must not raise the interstitial
		// count past the single request made at startup.
		GameSettings.AdsDisabledDueToPurchase = true;
		Run("click Btn_Play");
		Loading.LoadLevel(GameSettings.LevelMainMenu);
		Run("wait 3");
		Assert.Equal("Tap Start", Label("TitleLabel"));
		Assert.Equal(ads + 1, AdNetwork.InterstitialRequests);
		Run("click Btn_Start", "click Btn_Quit");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void J03_LevelSelect_PagesLocksScoresThumbnailsAndStartsAFlower() {
		GameSettings.UnlockedMaxLevel = 7;
		GameSettings.SetLevelScore(6, 1234);
		StartGame();
		Run("click Btn_Start", "click Btn_Play");
		// Page 2 starts at level 5, so slot 2 is level 6 (with its best of 1234), slot 3 is level
		// 7 (the highest unlocked), and slot 4 is level 8, shown as locked.
		Assert.Equal("1/6", Label("PageLabel"));
		Assert.False(Shown("Btn_NavigateLeft"));
		Assert.Equal("TUT", Label("Level1"));
		Run("click Btn_NavigateRight");
		Assert.Equal("2/6", Label("PageLabel"));
		Assert.True(Shown("Btn_NavigateLeft"));
		Assert.Equal(new[] { true, true, true, false, false }, Enumerable.Range(1, 5).Select(i => Shown("Btn_Level" + i)));
		Assert.Equal("8", Label("LockedLevel4"));
		Assert.Equal("6", Label("Level2"));
		Assert.Equal("1234", Label("Best2"));
		Assert.Equal("thumbnail_zonkil", Find("Thumbnail2").GetComponent<AtlaserSprite>().SpriteName);
		// Four more pages reach 6/6, where slot 1 is level 25, slot 2 holds the credits, and slot
		// 3 is empty.
		Run("click Btn_NavigateRight", "click Btn_NavigateRight", "click Btn_NavigateRight", "click Btn_NavigateRight");
		Assert.Equal("6/6", Label("PageLabel"));
		Assert.False(Shown("Btn_NavigateRight"));
		Assert.Equal("CRED", Label("Level2"));
		Assert.False(Shown("Btn_Level3") || Shown("Locked3"));

		// A level past the list loads nothing and leaves CurrentLevel at 0.
		UISelectLevelManager.PlayLevel(27);
		Run("wait 1");
		Assert.Equal(GameSettings.LevelMainMenu, Engine.LoadedSceneName);
		Assert.Equal(0, GameSettings.CurrentLevel);
		// Four pages back reach page 2, where slot 2 is level 6.
		Run("click Btn_NavigateLeft", "click Btn_NavigateLeft", "click Btn_NavigateLeft", "click Btn_NavigateLeft", "click Btn_Level2");
		Assert.Equal(6, GameSettings.CurrentLevel);
		// Going back after choosing a level does not cancel the load: the menu stays on page 2,
		// and level 6's scene arrives within 3 s.
		Run("click Btn_LevelSelectBack");
		Assert.Equal("2/6", Label("PageLabel"));
		Run("wait 3");
		Assert.Equal(GameSettings.LevelZonkilName, Engine.LoadedSceneName);
	}

	[Fact]
	public void J04_Settings_TogglesMuteUnlockResetAndAmbientInALevel() {
		StartGame();
		Run("click Btn_Start", "click Btn_Settings", "click Btn_MusicEnabled", "click Btn_SoundEnabled");
		Assert.True(Shown("Btn_MusicDisabled") && Shown("Btn_SoundDisabled"));
		Assert.False(Shown("Btn_MusicEnabled") || Shown("Btn_SoundEnabled"));
		Assert.True(MasterAudio.PlaylistsMuted && MasterAudio.MixerMuted);
		Assert.False(GameSettings.IsMusicEnabled || GameSettings.IsSFxEnabled);
		Run("click Btn_UnlockAll");
		Assert.Equal(GameSettings.LAST_PLAYABLE_LEVEL, GameSettings.UnlockedMaxLevel);
		// Resetting prefs also clears mutes and unlocks, not only the saved values checked before
		// it.
		Run("click Btn_ResetPrefs");
		Assert.Equal(0, GameSettings.UnlockedMaxLevel);
		Assert.True(GameSettings.IsMusicEnabled && GameSettings.IsSFxEnabled);
		Assert.False(MasterAudio.PlaylistsMuted || MasterAudio.MixerMuted);

		Load(6);
		// With music turned off in the pause menu, the playlists are muted but the ambient loop is
		// among the playing sounds. Turning music back on removes the loop from them.
		Run("wait 1", "click Btn_Pause", "click Btn_MusicEnabled");
		Assert.True(MasterAudio.PlaylistsMuted);
		Assert.Contains("tlo_loop_01_stereo", MasterAudio.PlayingSounds);
		Run("click Btn_MusicDisabled");
		Assert.DoesNotContain("tlo_loop_01_stereo", MasterAudio.PlayingSounds);
	}

	[Fact]
	public void J05_Store_UnpaidCreditsNothingPaidCreditsEachItem() {
		GameSettings.Clovers = 30;
		StartGame();
		Run("click Btn_Start", "click Btn_Store");
		Assert.Equal("30", Label("CloversCount"));
		// Billing answers "not paid" (set in GameTest's constructor), so none of these purchases
		// credits anything.
		Run("click Btn_Buy250", "click Btn_RemoveAds", "click Btn_Restore");
		Assert.Equal("30", Label("CloversCount"));
		Assert.Equal(30, GameSettings.Clovers);
		Assert.False(GameSettings.AdsDisabledDueToPurchase);

		Billing.AnswerPaidForTests(true);
		// 30 + 25 + 75 + 250 = 380.
		Run("click Btn_Buy25", "click Btn_Buy75", "click Btn_Buy250");
		Assert.Equal("380", Label("CloversCount"));
		Assert.Equal(380, GameSettings.Clovers);
		Run("click Btn_RemoveAds", "click Btn_UnlockAllLevels");
		Assert.True(GameSettings.AdsDisabledDueToPurchase);
		Assert.Equal(GameSettings.LAST_PLAYABLE_LEVEL, GameSettings.UnlockedMaxLevel);
	}

	[Fact]
	public void J06_Leaderboard_HighScoreNameDialogThenRowsBestFirst() {
		// Bob's score is submitted before the level, so Ann's result must sort below it.
		LeaderboardManager.instance.SubmitScorePC("Bob", 1000000);
		PlayLevel(1);
		Play(() => Shown("Btn_Break"));
		Run("click Btn_Break", "wait 0.1");
		// Both sides use the same format, so the check does not depend on the culture's group
		// separator. For example, 1000000 formats with two group separators.
		string total = GameSettings.GetLevelScore(1).ToString("0,000,000");
		Assert.Equal(total, Label("HighScore"));
		// Accept stays hidden until a name has been typed.
		Assert.False(Shown("Btn_Accept"));
		Run("type NameInput Ann");
		Run("click Btn_Accept");
		Assert.False(Shown("NewHighScorePopup"));
		Run("click Btn_NextLevel", "click Btn_AfterExit", "wait 3", "click Btn_Start", "click Btn_Leaderboard");
		Transform grid = Find("Grid").transform;
		string[] rows = Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponent<UILeaderboardEntry>())
			.Select(e => e.EntryNumLabel.text + " " + e.PlayerNameLabel.text + " " + e.ScoreLabel.text).ToArray();
		Assert.Equal(new[] { "1. Bob " + 1000000.ToString("0,000,000"), "2. Ann " + total }, rows);
	}

	[Fact]
	public void J07_LevelFlow_StagesFinalStageCompleteUnlockAndSummary() {
		PlayLevel(1);
		Assert.Equal("Level 1", Label("Message"));
		// GO! must follow the "Level 1" message within 6 s; chlorophyll reads 5% 1.05 s later.
		Assert.True(WaitUntil(() => Label("Message") == "GO!", 6));
		Run("wait 1.05");
		Assert.Equal("5%", Label("Chlorophyll"));
		// BeesLeft only shows in the final stage, where three bee lives remain.
		List<string> seen = Play(() => Label("BeesLeft") != null);
		Assert.Equal("3", Label("BeesLeft"));
		// The final stage: a bee and a hornet; the hornets, left alone, end at their path's end.
		Play(() => LiveBugs().Any(b => b is BeeController) && LiveBugs().Any(b => b.bugType == BugController.EBugType.Hornet), b => false, 10);
		// Neither final wait swats anything, so the level must end on its own.
		seen.AddRange(Play(() => Shown("SummaryTitle"), b => false));
		string[] expected = { "Stage 1 Complete", "Stage 2", "GET READY!", "GO!", "Stage 2 Complete", "Stage 3",
			"GET READY!", "GO!", "Stage 3 Complete", "Stage 4", "GET READY!", "Level 1 Complete" };
		// Checks that the expected messages appear in this order, allowing any others in between.
		int at = 0;
		foreach (string m in seen) {
			if (at < expected.Length && m == expected[at]) {
				++at;
			}
		}
		Assert.True(at == expected.Length, "messages: " + string.Join(" | ", seen));
		Assert.Equal(2, GameSettings.UnlockedMaxLevel);
		Assert.Equal("Level 1 Complete", Label("SummaryTitle"));
	}

	[Fact]
	public void J08_BugsAndLeaves_EatenFlowerWiltsAlarmsAndFails() {
		PlayLevel(1);
		string[] at90 = null;
		float buyShownAt = -1f;
		HashSet<string> sounds = new HashSet<string>();
		// The bugs are never swatted, so the flower loses health until the level fails within 90
		// s. Each step collects playing sounds, snapshots leaf materials the first time health is
		// at or below 90%, and records health when the buy button first shows.
		Assert.True(WaitUntil(() => Shown("DeathLabel"), 90, () => {
			sounds.UnionWith(MasterAudio.PlayingSounds);
			LevelController level = LevelController.instance;
			if (at90 == null && level.HealthPct <= 0.9f) {
				at90 = Materials();
			}
			if (buyShownAt < 0f && Shown("Btn_BuyHealth")) {
				buyShownAt = level.HealthPct;
			}
		}));
		// Sorted, so the check does not depend on leaf order.
		Assert.Equal(new[] { "leaf_h0_d0", "leaf_h0_d0", "leaf_h0_d0", "leaf_h0_d1" }, at90.OrderBy(s => s));
		Assert.InRange(buyShownAt, 0f, 0.3f);
		Assert.Contains("kwiatek_wiednie", sounds);
		Assert.Contains("kwiatek_alarm", sounds);
		Assert.Equal("Level failed", Label("DeathLabel"));
		Assert.Null(Label("Score"));
		Assert.Equal("gameover_01_stereo", Playlist(InGame).CurrentClip);
		Assert.Equal(new[] { "leaf_h3_d0", "leaf_h3_d0", "leaf_h3_d0", "leaf_h3_d3" }, Materials().OrderBy(s => s));
	}

	[Fact]
	public void J09_Weapons_EachCostsCloversButtonsRefreshCatchersHunt() {
		// 38 clovers cover each purchase below: flyswat 1 (to 37), spray 2 (to 35), gas 5 (to 30),
		// frog 10 (to 20) and chameleon 20 (to 0).
		GameSettings.Clovers = 38;
		PlayLevel(1);
		Assert.True(new[] { "Chameleon", "Frog", "Gas", "Spray", "FlySwat" }.All(w => Shown("Btn_" + w)));
		foreach (var (weapon, left) in new[] { ("flyswat", "37"), ("spray", "35"), ("gas", "30") }) {
			Assert.True(WaitUntil(() => LiveBugs().Any(), 10));
			BugController ant = LiveBugs().First();
			Run("use " + weapon + " " + ant.name);
			Assert.Equal(left, Label("Clovers"));
			Assert.True(WaitUntil(() => !ant.bIsAlive, 2), weapon + " did not kill");
		}
		Run("click Btn_Frog");
		Assert.Equal("20", Label("Clovers"));
		Assert.True(Shown("Frog") && Shown("Btn_Chameleon"));
		Assert.False(Shown("Btn_Frog"));
		Run("click Btn_Chameleon");
		Assert.Equal("0", Label("Clovers"));
		Assert.True(Shown("Chameleon"));
		// At 0 clovers even the flyswat button hides.
		Assert.False(Shown("Btn_Chameleon") || Shown("Btn_FlySwat"));
		// Swatting a leaf with no clovers left takes nothing. The score rise afterwards can only
		// come from the frog and chameleon, since nothing swats.
		Run("use flyswat Leaf1");
		Assert.Equal(0, GameSettings.Clovers);
		int score = LevelController.instance.Score;
		Assert.True(WaitUntil(() => LevelController.instance.Score > score, 30), "the catchers ate nothing");
	}

	[Fact]
	public void J10_Score_GainsMultiplierAndBeesCostScoreLivesAndTheLevel() {
		PlayLevel(1);
		List<string> scores = new List<string>();
		while (scores.Count < 3) {
			Assert.True(WaitUntil(() => LiveBugs().Any(), 10));
			Swat(LiveBugs().First());
			scores.Add(Label("Score"));
		}
		// Running score after each of the first three kills: the third kill already counts double.
		Assert.Equal(new[] { "1", "2", "4" }, scores);
		Assert.Equal("x2", Label("Multiplier"));
		Play(() => Label("BeesLeft") != null && LiveBugs().Any(b => b is BeeController));
		Assert.Equal("x5", Label("Multiplier"));
		int before = LevelController.instance.Score;
		Swat(LiveBugs().First(b => b is BeeController));
		// A swatted bee takes 50 points, with the score never going below 0.
		Assert.Equal(Math.Max(0, before - 50), LevelController.instance.Score);
		Assert.Equal("2", Label("BeesLeft"));
		for (int i = 0; i < 2; ++i) {
			Assert.True(WaitUntil(() => LiveBugs().Any(b => b is BeeController), 5));
			Swat(LiveBugs().First(b => b is BeeController));
		}
		Assert.Equal("0", Label("BeesLeft"));
		// With no bee lives left, the level fails within 4 s.
		Assert.True(WaitUntil(() => Shown("DeathLabel"), 4));
	}

	[Fact]
	public void J11_BuyHealth_TenCloversRestoreFullHealthAndLeaves() {
		GameSettings.Clovers = 15;
		PlayLevel(1);
		Assert.True(WaitUntil(() => Shown("Btn_BuyHealth"), 60));
		// At least one leaf must show damage before buying, so the later all-healthy check is
		// meaningful.
		Assert.Contains(Materials(), m => m != "leaf_h0_d0");
		Run("click Btn_BuyHealth");
		Assert.Equal("5", Label("Clovers"));
		Assert.Equal(5, GameSettings.Clovers);
		// A range rather than 1000, since bugs may bite between the purchase and this read.
		Assert.InRange(LevelController.instance.FlowerHealth, 975, 1000);
		Assert.False(Shown("Btn_BuyHealth"));
		Assert.All(Materials(), m => Assert.Equal("leaf_h0_d0", m));
	}

	[Fact]
	public void J12_Hurt_OneStingPerTwoSecondsWithIndicator() {
		PlayLevel(1);
		LevelController level = LevelController.instance;
		level.SetHurt();
		Run("wait 0.1");
		Assert.Equal("Stung!", Label("HurtIndicator"));
		Assert.Contains("blad", MasterAudio.PlayingSounds);
		// A second sting within 2 s is not counted.
		level.SetHurt();
		Assert.Equal(1, level.HurtCount);
		Run("wait 2");
		Assert.Null(Label("HurtIndicator"));
		level.SetHurt();
		Assert.Equal(2, level.HurtCount);
	}

	[Fact]
	public void J13_Summary_CountsUpSavesBestAddsCloversThenAfterLevelMenu() {
		// A best of 1 is set first so the level's score beats it and is saved.
		GameSettings.SetLevelScore(6, 1);
		PlayLevel(6);
		Play(() => Shown("SummaryTitle"));
		int score = LevelController.instance.Score;
		Assert.Equal("Level 6 Complete", Label("SummaryTitle"));
		Assert.True(Shown("Btn_Break"));
		// While the summary counts up, the next-level button and the total stay hidden; they show
		// once counting ends, within 30 s.
		Assert.False(Shown("Btn_NextLevel") || Shown("TotalScore"));
		Assert.True(WaitUntil(() => Shown("Btn_NextLevel"), 30));
		Assert.Equal("Killed Bugs:  " + score + " pts", Label("KilledBugs"));
		Assert.Equal("Flower Health:  100 %", Label("FlowerHealth"));
		Assert.Equal("Stings:  - 0 pts", Label("Stings"));
		Assert.Equal("Difficulty Bonus:  + 7", Label("DifficultyBonus"));
		Assert.Equal("Health Bonus:  + 2", Label("HealthBonus"));
		// With no stings the total equals the kill points, since the bonuses below go to clovers,
		// not points.
		Assert.Equal("Total Score:  " + score + " pts", Label("TotalScore"));
		Assert.Equal(score, GameSettings.GetLevelScore(6));
		// 9 clovers are the difficulty bonus 7 plus the health bonus 2.
		Assert.Equal(9, GameSettings.Clovers);
		Run("click Btn_NextLevel");
		Assert.Equal(7, GameSettings.CurrentLevel);
		Assert.Equal("Ready?", Label("AfterLevelLabel"));
	}

	[Fact]
	public void J14_PauseMenu_StopsTimeRestartsExitsAndBackgroundAsksAnAd() {
		PlayLevel(1);
		Run("click Btn_Pause");
		Assert.Equal("Paused", Label("PausedLabel"));
		Vector3 butterfly = Find("Butterfly").transform.position;
		Run("wait 1");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(butterfly, Find("Butterfly").transform.position);
		Run("click Btn_Resume", "wait 0.1");
		Assert.Null(Label("PausedLabel"));
		Assert.NotEqual(butterfly, Find("Butterfly").transform.position);

		int ads = AdNetwork.InterstitialRequests;
		// "pause" and "resume" send the game to the background and back. Coming back asks for
		// exactly one interstitial.
		Run("pause");
		Assert.Equal("Paused", Label("PausedLabel"));
		Run("resume");
		Assert.Equal(ads + 1, AdNetwork.InterstitialRequests);
		// Restart passes through the loading scene, which is up at 0.8 s and replaced by level 1
		// by 3 s.
		Run("click Btn_Restart", "wait 0.8");
		Assert.Equal(GameSettings.LevelLoading, Engine.LoadedSceneName);
		Run("wait 2.2");
		Assert.Equal(GameSettings.LevelGuzmaniaName, Engine.LoadedSceneName);
		Assert.Equal("Level 1", Label("Message"));
		Run("click Btn_Pause", "click Btn_Exit", "wait 3");
		Assert.Equal("Tap Start", Label("TitleLabel"));
	}

	[Fact]
	public void J15_Tutorial_PanelsPauseBothClocksAndFollowTheFirstBug() {
		PlayLevel(0);
		Assert.True(WaitUntil(() => Shown("TutorialPanel0"), 3));
		// The tutorial panel stops both the engine clock and gameplay time.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0f, GameplayTime.TimeScale);
		// The next panel asked for after the sequence's delay, counted while time stands.
		Find("TutorialIntro").GetComponent<UITutorialSequence>().ShowNextTutorialDelayed();
		// The delay still runs while both clocks are at 0: the panel stays at 0.5 s and is gone by
		// 1.1 s.
		Run("wait 0.5");
		Assert.True(Shown("TutorialPanel0"));
		Run("wait 0.6");
		Assert.False(Shown("TutorialPanel0"));
		Assert.Equal(1f, GameplayTime.TimeScale);
		Assert.True(WaitUntil(() => Label("Message") == "Tutorial", 1));
		Assert.True(WaitUntil(() => Shown("TutorialPanel1"), 15));
		Assert.True(Shown("TutorialAnt"));
		Assert.Equal(0f, Time.timeScale);
		// Next resumes time, but the hit panel waits for the ant to be hit.
		Run("click Btn_TutorialNext1");
		Assert.False(Shown("TutorialPanel2"), "the hit's panel shows before the bug is hit");
		Assert.Equal(1f, Time.timeScale);
		Run("use spray TutorialAnt", "wait 0.2");
		Assert.True(Shown("TutorialPanel2"));
		Assert.Equal(0f, GameplayTime.TimeScale);
		// A second hit while the panel shows sends no second message: the panel stays.
		Run("use flyswat TutorialAnt");
		Assert.True(Shown("TutorialPanel2"));
		Run("click Btn_TutorialNext2");
		Play(() => Label("Message") == "Stage 2");
		Assert.False(Shown("TutorialPanel1") || Shown("TutorialPanel2"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void J16_Camera_TiltShakeAnimsAndTheTimelineFade() {
		GameSettings.AccelerationSnapshot = new Vector3(0f, 0f, -1f);
		PlayLevel(6);
		Transform cam = GameplayCamera.instance.transform;
		// Tilt: calibrated at the stage's start as the device is held then.
		Run("tilt 0.5 0 -0.866");
		Assert.True(WaitUntil(() => Label("Message") == "GO!", 6));
		Run("wait 0.5");
		Assert.True(Degrees(cam.rotation, LevelScene.CameraRotation) < 0.05f);
		// Going back to flat is now a 30° tilt from the calibrated pose, which turns the camera
		// more than 1°.
		Run("tilt 0 0 -1", "wait 1");
		Assert.True(Degrees(cam.rotation, LevelScene.CameraRotation) > 1f);
		// Restores the calibrated pose and waits for the camera to settle, so any movement in the
		// shake check comes from the kills.
		Run("tilt 0.5 0 -0.866", "wait 2");

		// The third kill in a row shakes the camera, which then settles back.
		for (int kills = 0; kills < 3; ++kills) {
			Assert.True(WaitUntil(() => LiveBugs().Any(), 10));
			Swat(LiveBugs().First());
		}
		float moved = 0f;
		// Samples every 0.03 s for 0.3 s and keeps the largest offset from the base position.
		for (int i = 0; i < 10; ++i) {
			Run("wait 0.03");
			moved = Math.Max(moved, (cam.position - LevelScene.CameraPosition).magnitude);
		}
		Assert.True(moved > 0.001f);
		Run("wait 0.5");
		Assert.Equal(LevelScene.CameraPosition, cam.position);
		Assert.Equal(LevelScene.CameraFov, GameplayCamera.instance.camera.fieldOfView);

		// Camera anims (public calls: nothing in the game plays one).
		LevelController level = LevelController.instance;
		AnimationClip a = new AnimationClip { name = "cam_a", length = 2f }, b = new AnimationClip { name = "cam_b", length = 2f };
		// With a 0.5 s blend out, stopping the anim leaves it running at 0.2 s, and the camera has
		// dropped it by 0.6 s.
		CameraAnim animA = level.PlayCameraAnim(a, BlendOutTime: 0.5f, bLoop: true);
		Assert.Same(animA, GameplayCamera.instance.FindExistingCameraAnimInst(a));
		level.StopCameraAnim(a);
		Run("wait 0.2");
		Assert.False(animA.bFinished);
		Run("wait 0.4");
		Assert.Null(GameplayCamera.instance.FindExistingCameraAnimInst(a));
		animA = level.PlayCameraAnim(a, bLoop: true);
		CameraAnim animB = level.PlayCameraAnim(b, bLoop: true);
		// Stopping by type finishes only the anim for clip a; StopAllCameraAnims finishes the
		// rest.
		level.StopCameraAnimByType(a);
		Assert.True(animA.bFinished && !animB.bFinished);
		level.StopAllCameraAnims();
		Assert.True(animB.bFinished);

		// The timeline's fade event darkens the screen before the end-level event.
		Play(() => GUI.Draws.Any(d => d.texture.name == "fade_black"));
		// The fade must come before the end-level event: the timeline has run less than 9 s and
		// the summary is not yet shown.
		Assert.True(level.LevelSequence.RunningTime < 9f);
		Assert.False(Shown("SummaryTitle"));
		GameSettings.AccelerationSnapshot = new Vector3(0f, 0f, -1f);
	}

	[Fact]
	public void J17_Music_MenuFlowerIntroLoopBossWinAndCredits() {
		StartGame();
		PlaylistController menu = Playlist(Menu), game = Playlist(InGame);
		Assert.Equal("menu_01_loop_01_stereo", menu.CurrentClip);
		UISelectLevelManager.PlayLevel(6);
		// The start clip plays 0.2 s after the level scene loads and gives way to the loop 2 s
		// later, while the menu playlist is silent.
		Assert.True(WaitUntil(() => Engine.LoadedSceneName == GameSettings.LevelZonkilName, 3));
		Run("wait 0.2");
		Assert.Equal("ingame_02_start_01_stereo", game.CurrentClip);
		Run("wait 2");
		Assert.Equal("ingame_02_loop_01_stereo", game.CurrentClip);
		Assert.Null(menu.CurrentClip);
		// The final stage (BeesLeft shown, GO! given) switches the in-game playlist to another
		// start clip.
		Play(() => Label("BeesLeft") != null && Label("Message") == "GO!");
		Assert.Equal("ingame_03_start_01_stereo", game.CurrentClip);
		Play(() => Shown("SummaryTitle"));
		Assert.Equal("win_01_stereo", game.CurrentClip);
		Run("click Btn_Break", "click Btn_NextLevel", "click Btn_AfterExit", "wait 3");
		Assert.Equal("menu_01_loop_01_stereo", menu.CurrentClip);
		Assert.Null(game.CurrentClip);
		Load(GameSettings.LevelCreditsId);
		Assert.Equal(GameSettings.LevelCreditsName, Engine.LoadedSceneName);
		Assert.Equal("ingame_01_loop_01_stereo", game.CurrentClip);
		Assert.Null(menu.CurrentClip);
	}

	[Fact]
	public void J18_SmallBehaviours_WidgetsSceneryDebugSkipAndLeaves() {
		StartGame();
		Assert.False(Shown("SettingsLabel"));
		Run("click Btn_Start");
		Transform icon = Find("CloverIcon").transform;
		Quaternion turned = icon.localRotation;
		Run("wait 1");
		// The clover icon turns by 25° to 35° in one second.
		Assert.InRange(Degrees(turned, icon.localRotation), 25f, 35f);
		DailyClovers daily = Find("DailyClovers").GetComponent<DailyClovers>();
		daily.SetCloversCount(5);
		daily.SetDay(3);
		Assert.Equal("5", Label("DailyCloversCount"));
		Assert.Equal("Day 3", Label("DailyDay"));
		Assert.False(Shown("DailyToday"));
		daily.SetToday();
		daily.SetDone(true);
		Assert.True(Shown("DailyToday") && Shown("DailyDone"));
		Assert.False(Shown("DailyDay"));
		// Read twice to show the instance is kept. After Load(6), the same object is still alive
		// and shown.
		iOSGate gate = iOSGate.instance;
		Assert.Same(gate, iOSGate.instance);

		Load(6);
		// Every ant heads for Leaf1, the leaf that idles after a bug attaches.
		SpawnController ants = Find("Spawn_Ant_Red").GetComponent<SpawnController>();
		ants.spawnRandomList = ants.spawnRandomList.Where(s => s.targetLeaf.name == "Leaf1").ToArray();
		Assert.True(gate != null && Shown("_iOSGate"));
		Transform head = Find("FlowerHead").transform;
		Vector3 toCamera = (GameplayCamera.instance.transform.position - head.position).normalized;
		// A dot product above 0.999 means the head faces the camera within about 2.6°.
		Assert.True(Vector3.Dot(head.rotation * Vector3.forward, toCamera) > 0.999f);
		Transform butterfly = Find("Butterfly").transform;
		Vector3 from = butterfly.position;
		Run("wait 0.5");
		Assert.True((butterfly.position - from).magnitude > 1f);
		// The butterfly moves over 1 unit in 0.5 s while staying at height 4, to 3 decimal places.
		Assert.Equal(4f, butterfly.position.y, 3);

		Assert.Equal("Level 6", Label("Message"));
		// Jumping the level timeline to 4.4 s brings GET READY! within 0.6 s, instead of waiting
		// out the intro.
		Find("DebugControlLevel").GetComponent<DebugControlLevel>().SetAnimTime(4.4f);
		Assert.True(WaitUntil(() => Label("Message") == "GET READY!", 0.6f));

		Assert.True(WaitUntil(() => LiveBugs().Any(), 5));
		BugController ant = LiveBugs().First();
		Assert.True(ant.bIsVisible);
		// Fetched before the swat with inactive children included. The dust plays on the swat and
		// stops within 0.6 s.
		ParticleSystem dust = LevelController.instance.FlySwatGO.GetComponentInChildren<ParticleSystem>(true);
		Swat(ant);
		Assert.True(dust.isPlaying);
		Run("wait 0.6");
		Assert.False(dust.isPlaying);

		Leaf leaf = Find("Leaf1").GetComponent<Leaf>();
		// Every spawn now targets Leaf1, so an ant soon attaches there and starts
		// lisc_siada_legacy; lisc_buja_legacy then begins to blend in within 2 s.
		Assert.True(WaitUntil(() => leaf.animation["lisc_siada_legacy"].enabled, 20));
		Assert.False(leaf.animation["lisc_buja_legacy"].enabled);
		Run("wait 2");
		Assert.True(leaf.animation["lisc_buja_legacy"].enabled && leaf.animation["lisc_buja_legacy"].weight > 0f);
	}
}
