// Rules, branches and error paths the jobs rest on, driven through the game's own classes as the
// scenes join them (PlayLevel, then the game's public members, clicks and typed commands), or on a
// tiny object set where a rule is local to one class.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Bug = BugController.EBugType;
using Dmg = BugController.DamageType;

public class RuleTests : GameTest
{
	const float Step = 1f / 30f;

	static LevelController Level { get { return LevelController.instance; } }

	static void Frames(int count) {
		for (int i = 0; i < count; ++i) {
			Engine.Frame(Step);
		}
	}

	// Runs frames until cond holds, at most seconds of game time.
	static bool WaitUntil(Func<bool> cond, float seconds) {
		for (int i = 0; i < seconds * 30f; ++i) {
			if (cond()) {
				return true;
			}
			Engine.Frame(Step);
		}
		return cond();
	}

	static void WaitForGo() {
		Assert.True(WaitUntil(() => Label("Message") == "GO!", 12f), "no GO!");
	}

	static Leaf Leaf(int i) { return Find("Leaf" + i).GetComponent<Leaf>(); }

	static string Material(int i) { return Find("Leaf" + i).GetComponent<Renderer>().material.name; }

	static BugController[] Alive(params Bug[] types) {
		return LevelController.Bugs.Where(b => b.bIsAlive && b.gameObject.activeInHierarchy && types.Contains(b.bugType)).ToArray();
	}

	// A bug of the level's own classes, spawned on a path (or standing still without one), visible
	// to the catchers.
	static BugController NewBug(Bug type, BezierPath path = null) {
		GameObject go = new GameObject("Test" + type);
		go.AddComponent<VisibilityHelper>();
		go.AddComponent<Renderer>();
		BugController bug = type == Bug.Bee ? go.AddComponent<BeeController>() : go.AddComponent<BugController>();
		bug.bugType = type;
		bug.Respawn(path);
		return bug;
	}

	static BezierPath Path(string name, params Vector3[] points) {
		BezierPath path = new GameObject(name).AddComponent<BezierPath>();
		path.Points = points;
		return path;
	}

	// The level's timeline skipped to just before the final stage (DebugControlLevel's own call),
	// and played on from there if a stage's pause point holds it.
	static void SkipToFinalStage() {
		Find("DebugControlLevel").GetComponent<DebugControlLevel>().SetAnimTime(7.4f);
		Level.LevelSequence.Play();
		WaitForGo();
	}

	// ---------------------------------------------------------------- weapons and clovers

	[Fact]
	public void WeaponsSpendCloversOnlyWhenThereAreEnough() {
		GameSettings.Clovers = 4;
		PlayLevel(6);
		Assert.Equal("4", Label("Clovers"));
		Assert.False(Shown("Btn_Gas"));
		Assert.False(Shown("Btn_Frog"));
		Assert.False(Shown("Btn_Chameleon"));
		Assert.True(Shown("Btn_Spray"));

		// Gas costs 5: nothing is deducted or saved, the gas still goes off.
		Run("use gas Leaf1");
		Assert.Equal(4, GameSettings.Clovers);
		Assert.Equal("4", Label("Clovers"));
		Assert.True(Level.bIsGasInUse);
		Assert.True(Find("PS_Gas").GetComponent<ParticleSystem>().isPlaying);

		// Spray costs 2 and is charged once while it is in use.
		Run("use spray Leaf2", "use spray Leaf2");
		Assert.Equal(2, GameSettings.Clovers);
		Run("use flyswat Leaf3");
		Assert.Equal(1, GameSettings.Clovers);
		Run("wait 3.5");
		Assert.False(Level.bIsGasInUse);
		Assert.False(Level.bIsSprayInUse);
		Assert.False(Shown("Btn_Spray"));
		Assert.True(Shown("Btn_FlySwat"));
		Run("use flyswat Leaf3", "wait 0.6", "use flyswat Leaf3");
		Assert.Equal(0, GameSettings.Clovers);
		Assert.Equal("0", Label("Clovers"));
		Run("wait 0.6");
		Assert.False(Shown("Btn_FlySwat"));
	}

	// Keeps one visible bug in reach until the catcher leaves; returns its kills.
	static int KillsBeforeLeaving(string catcher) {
		Run("click Btn_" + catcher);
		int kills = 0;
		BugController prey = null;
		Assert.True(WaitUntil(() => {
			if (prey == null || !prey.bIsAlive) {
				kills += prey == null ? 0 : 1;
				prey = NewBug(Bug.Slug);
			}
			return !Shown(catcher);
		}, 150f), catcher + " did not leave");
		prey.TakeDamage(Dmg.FlySwat);		// the one it left
		return kills;
	}

	[Fact]
	public void CatchersLeaveAfterTheirKillsTheFrogFifteenTheChameleonForty() {
		GameSettings.Clovers = 30;
		PlayLevel(6);
		// The timeline stopped before the first stage: the test's bugs are the only prey.
		Find("LevelSequence").SetActive(false);
		Assert.Equal(15, KillsBeforeLeaving("Frog"));
		Assert.Equal(40, KillsBeforeLeaving("Chameleon"));
	}

	// ---------------------------------------------------------------- score and bees

	[Fact]
	public void ScoreMultiplierStepsAndBeePenalty() {
		PlayLevel(6);
		Camera cam = GameplayCamera.instance.GetComponent<Camera>();
		int[] scores = { 1, 2, 4, 6, 9, 12, 15, 18, 21, 26, 31 };
		int[] multipliers = { 1, 1, 2, 2, 3, 3, 3, 3, 3, 5, 5 };
		for (int k = 0; k < scores.Length; ++k) {
			NewBug(Bug.Ant_Black).TakeDamage(Dmg.FlySwat);
			Assert.Equal(scores[k], Level.Score);
			Assert.Equal(multipliers[k], Level.ScoreMultiplier);
			Assert.Equal(multipliers[k] > 1 ? "x" + multipliers[k] : null, Label("Multiplier"));
			Assert.Equal(scores[k].ToString(), Label("Score"));
			// A step shakes the camera; other kills do not.
			bool shook = false;
			for (int f = 0; f < 16; ++f) {
				Frames(1);
				shook |= cam.fieldOfView != LevelScene.CameraFov || cam.transform.position != LevelScene.CameraPosition;
			}
			Assert.Equal(k == 2 || k == 4 || k == 9, shook);
		}

		NewBug(Bug.Rootworm_Red).TakeDamage(Dmg.FlySwat);
		Assert.Equal(31 + 75, Level.Score);
		// A bee takes 10 x multiplier, keeps the multiplier, and the score stops at 0.
		NewBug(Bug.Bee).TakeDamage(Dmg.FlySwat);
		Assert.Equal(56, Level.Score);
		Assert.Equal(5, Level.ScoreMultiplier);
		NewBug(Bug.Bee).TakeDamage(Dmg.Catcher);
		Assert.Equal(6, Level.Score);
		NewBug(Bug.Bee).TakeDamage(Dmg.FlySwat);
		Assert.Equal(0, Level.Score);
		NewBug(Bug.Ant_Black).TakeDamage(Dmg.FlySwat);
		Assert.Equal(5, Level.Score);

		// Bees killed before the final stage cost no bee life.
		SkipToFinalStage();
		Assert.Equal("3", Label("BeesLeft"));
	}

	// ---------------------------------------------------------------- flower health

	[Fact]
	public void LowHealthWarnsAndNoHealthFailsOnTheNextFlowerTick() {
		PlayLevel(6);
		// Before GO! leaf damage does not reach the flower.
		int before = Level.FlowerHealth;
		Leaf(1).TakeDamage(300);
		Assert.Equal(before, Level.FlowerHealth);

		WaitForGo();
		Assert.Equal(1000, Level.FlowerHealth);
		Leaf(1).TakeDamage(700);
		Assert.Equal(300, Level.FlowerHealth);
		Assert.False(Shown("Btn_BuyHealth"));
		Assert.DoesNotContain("kwiatek_alarm", MasterAudio.PlayingSounds);
		Leaf(2).TakeDamage(1);
		Assert.True(Shown("Btn_BuyHealth"));
		Assert.Contains("kwiatek_alarm", MasterAudio.PlayingSounds);

		Leaf(3).TakeDamage(5000);
		Assert.Equal(0, Level.FlowerHealth);
		Assert.True(AtlaserUICamera.eventHandler.CanProcessInput);
		float chlorophyll = Level.ChlorophyllPct;
		Assert.True(WaitUntil(() => !AtlaserUICamera.eventHandler.CanProcessInput, 1.1f), "no failure on the tick");
		Assert.False(Shown("DeathLabel"));
		Assert.True(WaitUntil(() => Shown("DeathLabel"), 2.1f));
		Assert.False(Shown("Score"));
		Assert.True(AtlaserUICamera.eventHandler.CanProcessInput);
		Run("wait 2");
		Assert.Equal(chlorophyll, Level.ChlorophyllPct);
	}

	[Fact]
	public void BuyHealthIsRefusedWithoutTenClovers() {
		GameSettings.Clovers = 9;
		PlayLevel(11);
		WaitForGo();
		Leaf(3).TakeDamage(800);
		Assert.True(Shown("Btn_BuyHealth"));
		Run("click Btn_BuyHealth");
		Assert.Equal(200, Level.FlowerHealth);
		Assert.Equal(9, GameSettings.Clovers);
		Assert.True(Shown("Btn_BuyHealth"));
	}

	[Fact]
	public void LeafMaterialFollowsLeafDamageAndFlowerHealth() {
		PlayLevel(6);
		WaitForGo();
		// columns: the leaf's own damage (400 > 300 > 200 > 100); rows: the flower's health
		// (80% / 60% / 40% / 20%)
		Leaf(1).TakeDamage(100);
		Assert.Equal("leaf_h0_d1", Material(1));
		Assert.Equal("leaf_h0_d0", Material(2));
		Leaf(1).TakeDamage(99);
		Assert.Equal("leaf_h0_d1", Material(1));
		Leaf(1).TakeDamage(1);
		Assert.Equal("leaf_h0_d2", Material(1));
		Assert.DoesNotContain("kwiatek_wiednie", MasterAudio.PlayingSounds);

		Leaf(2).TakeDamage(201);
		Assert.Equal(599, Level.FlowerHealth);
		Assert.Equal("leaf_h1_d2", Material(1));
		Assert.Equal("leaf_h1_d2", Material(2));
		Assert.Equal("leaf_h1_d0", Material(3));
		Assert.Contains("kwiatek_wiednie", MasterAudio.PlayingSounds);

		Leaf(3).TakeDamage(400);
		Assert.Equal("leaf_h3_d3", Material(3));
		Assert.Equal("leaf_h3_d0", Material(4));
		Assert.Equal("leaf_h3_d2", Material(1));
	}

	// ---------------------------------------------------------------- camera shake

	[Fact]
	public void CameraShakeBlendsInAndOutAndASingleInstanceRestarts() {
		PlayLevel(6);
		GameplayCamera camera = GameplayCamera.instance;
		Camera cam = camera.GetComponent<Camera>();
		CameraShake shake = camera.GetComponent<GameplayCameraShakes>().GetShake(GameplayCameraShakes.EShakeType.EST_ScoreMultiplier2);
		CameraShake.FOscillator[] oscillators = { shake.RotOscillation.Pitch, shake.RotOscillation.Yaw, shake.RotOscillation.Roll,
			shake.PosOscillation.x, shake.PosOscillation.y, shake.PosOscillation.z, shake.FovOscillation };
		foreach (CameraShake.FOscillator o in oscillators) {
			o.InitialOffset = CameraShake.EInitialOscillatorOffset.EOO_OffsetZero;
		}
		float a = shake.FovOscillation.Amplitude, f = shake.FovOscillation.Frequency;
		float d = shake.OscillationDuration, blendIn = shake.OscillationBlendInTime, blendOut = shake.OscillationBlendOutTime;
		Action play = () => camera.PlayCameraShakeByType(GameplayCameraShakes.EShakeType.EST_ScoreMultiplier2, 1f, GameplayCamera.ECameraAnimPlaySpace.CAPS_CameraLocal);

		// Alone: fov = base + a sin(f t) x min(t / blendIn, remaining / blendOut, 1).
		play();
		int frames = (int)Math.Round(d / Step);
		for (int k = 1; k <= frames + 2; ++k) {
			Frames(1);
			float t = k * Step;
			float blend = Math.Max(0f, Math.Min(1f, Math.Min(t / blendIn, (d - t) / blendOut)));
			float expected = k >= frames ? 0f : a * blend * (float)Math.Sin(f * t);
			Assert.True(Math.Abs(cam.fieldOfView - LevelScene.CameraFov - expected) < 2e-3f, k + ": fov " + cam.fieldOfView + ", offset " + expected);
			Assert.True((cam.transform.position - LevelScene.CameraPosition).magnitude < 0.08f * a);
		}
		Assert.Equal(LevelScene.CameraPosition, cam.transform.position);
		Assert.Equal(LevelScene.CameraFov, cam.fieldOfView);

		// Played again while blending out: the one instance restarts from its blend level (no
		// pop, no second instance) and runs a whole duration more.
		play();
		int outFrames = frames - 3;
		Frames(outFrames);
		float phase = outFrames * Step * f;
		float level = (cam.fieldOfView - LevelScene.CameraFov) / (a * (float)Math.Sin(phase));
		Assert.InRange(level, 0.4f, 0.75f);
		play();
		Frames(1);
		float next = (cam.fieldOfView - LevelScene.CameraFov) / (a * (float)Math.Sin(phase + Step * f));
		Assert.InRange(next, level, 0.99f);
		float late = 0f;
		for (int k = outFrames + 2; k <= outFrames + frames + 2; ++k) {
			Frames(1);
			float offset = Math.Abs(cam.fieldOfView - LevelScene.CameraFov);
			Assert.True(offset <= a + 1e-3f, "frame " + k + ": two instances? " + offset);
			if (k >= frames + 1 && k <= outFrames + frames - 4) {
				late = Math.Max(late, offset);
			}
		}
		Assert.True(late > 0.5f * a, "the restarted shake ended with the first one");
		Assert.Equal(LevelScene.CameraFov, cam.fieldOfView);
		Assert.Equal(LevelScene.CameraPosition, cam.transform.position);
	}

	// ---------------------------------------------------------------- stages and spawns

	[Fact]
	public void AStageEndsByItsSpawnCountOrByFullChlorophyll() {
		PlayLevel(6);
		WaitForGo();
		SpawnController ants = Find("Spawn_Ant_Red").GetComponent<SpawnController>();
		SpawnController caterpillars = Find("Spawn_Caterpillar").GetComponent<SpawnController>();
		// Stage 1: its three ants killed as they come end it well before the flower is full.
		for (int i = 0; i < 3; ++i) {
			Assert.True(WaitUntil(() => Alive(Bug.Ant_Red).Length > 0, 4f), "ant " + (i + 1) + " did not come");
			Assert.NotEqual("Stage 1 Complete", Label("Message"));
			Run("use flyswat RedAnt");
		}
		Assert.True(WaitUntil(() => Label("Message") == "Stage 1 Complete", 0.5f));
		Assert.True(Level.ChlorophyllPct < 0.5f);
		Assert.Empty(Alive(Bug.Ant_Red));

		// Stage 2: nobody is killed; once the flower is full no more bugs come, and the stage
		// ends when the last live ones die, though fewer came than the counts.
		WaitForGo();
		int antsCame = 0, caterpillarsCame = 0;
		ants.OnEntitySpawned += (c, b) => antsCame++;
		caterpillars.OnEntitySpawned += (c, b) => caterpillarsCame++;
		Assert.True(WaitUntil(() => Level.ChlorophyllPct >= 1f, 22f));
		Run("wait 2");
		Assert.NotEqual("Stage 2 Complete", Label("Message"));
		Assert.Equal(1, antsCame);
		Assert.Equal(1, caterpillarsCame);
		Assert.True(ants.CurrentBug.bIsAlive && caterpillars.CurrentBug.bIsAlive);
		ants.CurrentBug.TakeDamage(Dmg.FlySwat);
		Run("wait 2.5");
		Assert.NotEqual("Stage 2 Complete", Label("Message"));
		Assert.Equal(1, antsCame);
		caterpillars.CurrentBug.TakeDamage(Dmg.FlySwat);
		Assert.True(WaitUntil(() => Label("Message") == "Stage 2 Complete", 0.5f));
	}

	[Fact]
	public void ASpawnListSendsEachDefinitionsOwnBugAndAStopHoldsPastTheLastDeath() {
		PlayLevel(6);
		SpawnController.SpawnDefinition ant = Find("Spawn_Ant_Red").GetComponent<SpawnController>().spawnRandomList[0];
		SpawnController.SpawnDefinition caterpillar = Find("Spawn_Caterpillar").GetComponent<SpawnController>().spawnRandomList[0];
		caterpillar.DrawScale = 2f;
		SpawnController spawns = Spawns();
		spawns.spawnRandomList = new[] { ant, caterpillar };
		spawns.minTime = spawns.maxTime = 0.1f;
		Dictionary<Bug, Vector3> scales = new Dictionary<Bug, Vector3>();
		int came = 0;
		spawns.OnEntitySpawned += (c, b) => { scales[b.bugType] = b.transform.localScale; came++; };
		spawns.StartSpawning(null);
		// Both kinds come, each at its own scale.
		for (int i = 0; i < 20 && scales.Count < 2; ++i) {
			Assert.True(WaitUntil(() => spawns.CurrentBug.bIsAlive, 1f));
			spawns.CurrentBug.TakeDamage(Dmg.FlySwat);
		}
		Assert.Equal(Vector3.one, scales[Bug.Ant_Red]);
		Assert.Equal(Vector3.one * 2f, scales[Bug.Caterpillar]);

		// Stopped while its bug lives: that bug's death ends the spawning.
		Assert.True(WaitUntil(() => spawns.CurrentBug.bIsAlive, 1f));
		spawns.StopSpawning();
		Assert.False(spawns.IsFinished);
		spawns.CurrentBug.TakeDamage(Dmg.FlySwat);
		int before = came;
		Frames(30);
		Assert.Equal(before, came);
		Assert.True(spawns.IsFinished);
	}

	[Fact]
	public void AHornetAtItsWaypointWithTheBeeMutedStingsNothing() {
		PlayLevel(6);
		Level.stageController.beeSpawn.bMute = true;
		Level.stageController.dragonflySpawns = new StageController.CStageBossSpawn[0];
		SkipToFinalStage();
		Assert.True(WaitUntil(() => Label("Message") == "Level 6 Complete", 40f));
	}

	[Fact]
	public void TheFinalStageRunsBossesOrDragonfliesAndBeesDoNotEndIt() {
		PlayLevel(7);
		SkipToFinalStage();
		Bug[] kinds = { Bug.Hornet, Bug.Dragonfly };
		Bug? chosen = null;
		for (int i = 0; i < 2; ++i) {
			Assert.True(WaitUntil(() => Alive(kinds).Length > 0, 6f), "no boss or dragonfly");
			BugController boss = Alive(kinds)[0];
			chosen = chosen ?? boss.bugType;
			Assert.Equal(chosen, boss.bugType);
			boss.TakeDamage(Dmg.FlySwat);
			Assert.NotEqual("Level 7 Complete", Label("Message"));
		}
		BugController bee = Alive(Bug.Bee).Single();
		Assert.True(WaitUntil(() => Label("Message") == "Level 7 Complete", 1.5f));
		Assert.True(bee.bIsAlive);
		Assert.Empty(Alive(kinds));

		// The 60:40 choice, on stage controllers of its own: either kind, never both.
		int bosses = 0, dragonflies = 0;
		for (int i = 0; i < 60; ++i) {
			SpawnController boss, dragonfly;
			StageController stage = FinalStage(true, true, out boss, out dragonfly);
			stage.StartStage(3);
			Assert.NotEqual(boss.IsFinished, dragonfly.IsFinished);
			bosses += boss.IsFinished ? 0 : 1;
			dragonflies += dragonfly.IsFinished ? 0 : 1;
		}
		Assert.True(bosses > 0 && dragonflies > 0, bosses + " bosses, " + dragonflies + " dragonflies");
		SpawnController b, df;
		FinalStage(true, false, out b, out df).StartStage(3);
		Assert.False(b.IsFinished);
		FinalStage(false, true, out b, out df).StartStage(3);
		Assert.False(df.IsFinished);
	}

	static StageController FinalStage(bool bosses, bool dragonflies, out SpawnController boss, out SpawnController dragonfly) {
		StageController stage = new GameObject("TestStage").AddComponent<StageController>();
		stage.stageSpawns = new StageController.CStageSpawn[0];
		stage.beeSpawn = new StageController.CStageBossSpawn { controller = Spawns(), bMute = true };
		boss = Spawns();
		dragonfly = Spawns();
		stage.bossSpawns = bosses ? new[] { new StageController.CStageBossSpawn { controller = boss } } : new StageController.CStageBossSpawn[0];
		stage.dragonflySpawns = dragonflies ? new[] { new StageController.CStageBossSpawn { controller = dragonfly } } : new StageController.CStageBossSpawn[0];
		foreach (StageController.CStageBossSpawn s in stage.bossSpawns.Concat(stage.dragonflySpawns)) {
			s.stages[0].delay = 1000f;
		}
		return stage;
	}

	static SpawnController Spawns() {
		SpawnController c = new GameObject("TestSpawns").AddComponent<SpawnController>();
		c.spawnRandomList = new SpawnController.SpawnDefinition[0];
		return c;
	}

	// ---------------------------------------------------------------- summary

	static readonly Bug[] Pests = ((Bug[])Enum.GetValues(typeof(Bug))).Where(t => t != Bug.Bee).ToArray();

	// Plays a level to its summary's end (the count run through): each normal stage loses
	// `damage` health at GO!, every bug but the bees is swatted as it comes.
	void PlayToSummary(int level, int damage, int percent, string bonus, int clovers) {
		if (Level == null) {
			PlayLevel(level);
		} else {
			Run("click Btn_SummaryRestart", "click Btn_AfterExit", "wait 3");
			GameSettings.UnlockedMaxLevel = level;
			UISelectLevelManager.PlayLevel(level);
			Run("wait 3");
		}
		int before = GameSettings.Clovers;
		for (int stage = 0; stage < 4; ++stage) {
			WaitForGo();
			if (stage < 3) {
				Leaf(stage + 1).TakeDamage(damage);
			}
			string end = stage < 3 ? "Stage " + (stage + 1) + " Complete" : "Level " + level + " Complete";
			Assert.True(WaitUntil(() => {
				foreach (BugController bug in Alive(Pests)) {
					bug.TakeDamage(Dmg.FlySwat);
				}
				return Label("Message") == end;
			}, 25f), "no " + end);
		}
		Assert.True(WaitUntil(() => Shown("Btn_NextLevel"), 25f), "the summary did not count to its end");
		Assert.Equal(percent, Level.FlowerHealthScore);
		Assert.Equal(bonus, Label("HealthBonus"));
		Assert.Equal(clovers, GameSettings.Clovers - before);
		Resummarise(level, bonus, clovers, false);
	}

	// The summary shown again for a level id: counted through (unless counted is false), then
	// broken off.
	static void Resummarise(int currentLevel, string bonus, int clovers, bool counted = true) {
		GameObject summary = Find("SummaryMenu");
		GameSettings.CurrentLevel = currentLevel;
		foreach (bool breakOff in counted ? new[] { false, true } : new[] { true }) {
			summary.SetActive(false);
			summary.SetActive(true);
			int before = GameSettings.Clovers;
			if (breakOff) {
				Run("click Btn_Break");
			}
			Assert.True(WaitUntil(() => Shown("Btn_NextLevel"), 25f));
			Assert.Equal(bonus, Label("HealthBonus"));
			Assert.Equal(bonus != "No Health Bonus", Shown("HealthBonusClover"));
			Assert.Equal(clovers, GameSettings.Clovers - before);
		}
	}

	[Fact]
	public void SummaryHealthBonusByLevelGroup() {
		// 75%: levels 10-29 pay their group index less one; 5-9 pay 1; 0-4 need 100.
		PlayToSummary(10, 250, 75, "Health Bonus:  + 2", 11 + 2);
		Resummarise(4, "No Health Bonus", 5);
		Resummarise(9, "Health Bonus:  + 1", 10 + 1);

		// 100%: every group's top tier (5-9 counted through is J13's).
		PlayToSummary(1, 0, 100, "Health Bonus:  + 1", 2 + 1);
		Resummarise(5, "Health Bonus:  + 2", 6 + 2, false);
		Resummarise(15, "Health Bonus:  + 4", 16 + 4);

		// 50%: only levels 10-29 pay, their index less two; under 50% nothing.
		PlayToSummary(12, 500, 50, "Health Bonus:  + 1", 13 + 1);
		Resummarise(9, "No Health Bonus", 10);
		PlayToSummary(20, 600, 40, "No Health Bonus", 21);
	}

	[Fact]
	public void SummaryTotalLosesFivePerStingAndKeepsAHigherBest() {
		GameSettings.SetLevelScore(6, 100);
		PlayLevel(6);
		NewBug(Bug.Rootworm_Red).TakeDamage(Dmg.FlySwat);
		Level.SetHurt();
		// Counted through, then broken off: 15 less 5 for the sting, and the best of 100 stays.
		foreach (bool breakOff in new[] { false, true }) {
			Level.SummaryMenu.SetActive(false);
			Level.SummaryMenu.SetActive(true);
			if (breakOff) {
				Run("click Btn_Break");
			}
			Assert.True(WaitUntil(() => Shown("Btn_NextLevel"), 25f));
			Assert.Equal("Total Score:  10 pts", Label("TotalScore"));
			Assert.Equal(100, GameSettings.GetLevelScore(6));
		}
	}

	// ---------------------------------------------------------------- loading

	[Fact]
	public void LoadingHoldsTheNewSceneUntilTheScreenIsBlack() {
		StartGame();
		Run("click Btn_Start", "click Btn_Play");
		Assert.True(AtlaserUICamera.Click(Find("Btn_Level1")));
		Loading loading = Engine.Live.First(go => go.name == "Loading").GetComponent<Loading>();
		FieldInfo operation = typeof(Loading).GetField("loadingLevelOperation", BindingFlags.Instance | BindingFlags.NonPublic);
		string scene = Engine.LoadedSceneName;
		int held = 0, switches = 0;
		for (int frame = 0; ; ++frame) {
			Assert.True(frame < 150, "the loading did not end");
			Frames(1);
			AsyncOperation op = operation.GetValue(loading) as AsyncOperation;
			bool changed = Engine.LoadedSceneName != scene;
			if (changed) {
				// A scene changes only under a black screen.
				Assert.Equal(1f, Blackout());
				scene = Engine.LoadedSceneName;
				switches++;
			} else if (op != null && scene == GameSettings.LevelLoading) {
				Assert.False(op.isDone);
				held++;
			}
			if (switches == 2 && Blackout() == 0f) {
				break;
			}
			AtlaserUICamera ui = AtlaserUICamera.eventHandler;
			// (The new scene's UI camera takes input from its activation until the loader's next
			// update blocks it: one frame's gap, under a black screen, left out here.)
			Assert.True(ui == null || !ui.CanProcessInput || changed, "input open at frame " + frame + " in " + scene);
		}
		Assert.Equal(GameSettings.LevelTutorialName, scene);
		Assert.Equal(2, switches);
		Assert.True(held >= 5, "held " + held + " frames");
		Assert.True(AtlaserUICamera.eventHandler.CanProcessInput);

		// Asked for while the tutorial's panel holds the clock stopped, a load still runs.
		Assert.True(WaitUntil(() => Shown("TutorialPanel0"), 2f));
		Assert.Equal(0f, Time.timeScale);
		Loading.LoadLevel(GameSettings.LevelMainMenu);
		Assert.True(WaitUntil(() => Engine.LoadedSceneName == GameSettings.LevelMainMenu, 3f));
	}

	// The loading screen's blackout this frame (0 when it draws none).
	static float Blackout() {
		GUIDraw draw = GUI.Draws.FirstOrDefault(d => d.texture.name == "black");
		return draw != null ? draw.color.a : 0f;
	}

	// ---------------------------------------------------------------- leaderboard

	static string[] Rows(string label) {
		Transform grid = Find("Grid").transform;
		return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).gameObject).Where(go => go.activeSelf)
			.Select(go => go.GetComponentsInChildren<AtlaserUILabel>().First(l => l.name == label).text).ToArray();
	}

	static void ReopenLeaderboard() {
		Run("click Btn_LeaderboardBack", "click Btn_Leaderboard");
	}

	[Fact]
	public void LeaderboardTableRules() {
		PlayerPrefs.SetString("Leaderboard", "Ann\t12\nnot a row");
		StartGame();
		Run("click Btn_Start", "click Btn_Leaderboard");
		Assert.Equal(new[] { Strings.FAILED_TO_RETRIEVE_DATA }, Rows("PlayerName"));
		Assert.Equal(new[] { "" }, Rows("EntryScore"));

		// Unreadable counts as empty: any score enters and starts the table anew.
		LeaderboardManager board = LeaderboardManager.instance;
		Assert.True(board.CheckNewHighScorePC(1));
		Assert.False(board.CheckNewHighScorePC(0));
		board.SubmitScorePC("Bo", 5);
		ReopenLeaderboard();
		Assert.Equal(new[] { "Bo" }, Rows("PlayerName"));

		// A full table: only a higher score than its last enters.
		for (int i = 1; i <= 9; ++i) {
			board.SubmitScorePC("P" + i, i * 10);
		}
		Assert.False(board.CheckNewHighScorePC(5));
		Assert.True(board.CheckNewHighScorePC(6));
		board.SubmitScorePC("Low", 5);
		ReopenLeaderboard();
		Assert.Equal("Bo", Rows("PlayerName").Last());
		board.SubmitScorePC("Hi", 6);
		ReopenLeaderboard();
		string[] names = Rows("PlayerName");
		Assert.Equal(10, names.Length);
		Assert.Equal("P9", names[0]);
		Assert.Equal("Hi", names[9]);
		Assert.DoesNotContain("Bo", names);
		Assert.DoesNotContain("Low", names);
		Assert.Equal("0,000,006", Rows("EntryScore")[9]);
		Assert.Equal("10.", Rows("EntryNum")[9]);
	}

	[Fact]
	public void AnEmptyLeaderboardNameSubmitsNothing() {
		PlayLevel(6);
		NewBug(Bug.Slug).TakeDamage(Dmg.FlySwat);
		// The summary, its count broken off, offers the new high score.
		Level.SummaryMenu.SetActive(true);
		Run("click Btn_Break", "wait 0.1");
		Assert.Equal("0,000,002", Label("HighScore"));
		Assert.False(Shown("Btn_Accept"));
		Run("type NameInput Ann");
		Assert.True(Shown("Btn_Accept"));
		Run("type NameInput ");
		Assert.False(Shown("Btn_Accept"));
		Find("NewHighScorePopup").SendMessage("OnSubmitScore");
		Assert.True(Shown("NewHighScorePopup"));
		LeaderboardEntry[] entries = null;
		LeaderboardManager.instance.RetrieveLeaderboardScores((e, ok, error) => entries = e);
		Assert.Empty(entries);
	}

	// ---------------------------------------------------------------- small rules

	[Fact]
	public void TimerCallbacksMayClearOrResetTheirOwnTimer() {
		BaseMonoBehaviour timers = new GameObject("Timers").AddComponent<BaseMonoBehaviour>();
		int cleared = 0, reset = 0, slowed = 0;
		bool oneShotActive = true, repeatActive = false;
		Action clearSelf = null, resetSelf = null, slowSelf = null;
		clearSelf = () => { if (++cleared == 3) timers.ClearTimer(clearSelf); };
		resetSelf = () => { reset++; oneShotActive = timers.IsTimerActive(resetSelf); timers.SetTimer(resetSelf, 0.5f); };
		slowSelf = () => { slowed++; repeatActive = timers.IsTimerActive(slowSelf); timers.SetTimer(slowSelf, 0.375f, true); };
		timers.SetTimer(clearSelf, 0.25f, true);
		timers.SetTimer(resetSelf, 0.25f);
		timers.SetTimer(slowSelf, 0.25f, true);

		// One clearing all: a timer due in the same pass is not called.
		BaseMonoBehaviour other = new GameObject("Other").AddComponent<BaseMonoBehaviour>();
		int first = 0, second = 0;
		other.SetTimer(() => { first++; other.ClearAllTimers(); }, 0.25f);
		other.SetTimer(() => second++, 0.25f, true);

		for (int i = 0; i < 20; ++i) {
			Engine.Frame(0.125f);
		}
		Assert.Equal(3, cleared);
		Assert.False(timers.IsTimerActive(clearSelf));
		Assert.Equal(5, reset);			// 0.25, then every 0.5: 0.75, 1.25, 1.75, 2.25
		Assert.False(oneShotActive);
		Assert.Equal(7, slowed);		// 0.25, then every 0.375 up to 2.5
		Assert.True(repeatActive);
		Assert.Equal(1, first);
		Assert.Equal(0, second);
	}

	[Fact]
	public void BezierPathEvaluateCarriesIntoTheLinkedPath() {
		BezierPath a = Path("A", Vector3.zero, new Vector3(10f, 0f, 0f));
		BezierPath b = Path("B", new Vector3(10f, 0f, 0f), new Vector3(10f, 0f, 5f));
		BezierPath c = Path("C", new Vector3(10f, 0f, 5f), new Vector3(0f, 0f, 5f));
		a.NextPath = b;
		b.NextPath = c;
		BezierPath.BezierPathPoint p = new BezierPath.BezierPathPoint();
		Action<BezierPath, float, BezierPath, float, Vector3, Vector3> check = (path, t, onPath, fraction, position, forward) => {
			path.Evaluate(t, ref p);
			Assert.Same(onPath, p.currentPath);
			Assert.Equal(fraction, p.distanceFromStart, 3);
			Assert.True((p.position - position).magnitude < 1e-3f, t + ": " + p.position);
			Assert.True((p.rotation * Vector3.forward - forward).magnitude < 1e-3f, t + ": facing " + (p.rotation * Vector3.forward));
		};
		Vector3 x = new Vector3(1f, 0f, 0f), z = new Vector3(0f, 0f, 1f);
		check(a, 0.5f, a, 0.5f, new Vector3(5f, 0f, 0f), x);
		check(a, 1.2f, b, 0.4f, new Vector3(10f, 0f, 2f), z);		// 2 of B's 5
		check(a, 1.8f, c, 0.3f, new Vector3(7f, 0f, 5f), -x);		// past B, 3 of C's 10
		check(a, 4f, c, 1f, new Vector3(0f, 0f, 5f), -x);			// stops at the end of the chain
		check(c, 1.5f, c, 1f, new Vector3(0f, 0f, 5f), -x);
		b.NextPath = b;												// a loop carries round
		check(b, 1.5f, b, 0.5f, new Vector3(10f, 0f, 2.5f), z);

		// A cubic segment is measured along the curve: its middle by length is its middle.
		BezierPath arc = Path("Arc", Vector3.zero, new Vector3(0f, 0f, 3f), new Vector3(10f, 0f, 3f), new Vector3(10f, 0f, 0f));
		arc.Evaluate(0.5f, ref p);
		Assert.True((p.position - new Vector3(5f, 0f, 2.25f)).magnitude < 0.05f, "middle " + p.position);
		Assert.True(arc.Length > 10f && arc.Length < 16f, "length " + arc.Length);
	}

	[Fact]
	public void BugDamageByTypeAndAutoKillAtThePathEnd() {
		PlayLevel(6);
		foreach (var hits in new[] { (Dmg.Spray, 4), (Dmg.Gas, 3), (Dmg.FlySwat, 1), (Dmg.Hornet, 1), (Dmg.Catcher, 1) }) {
			BugController bug = NewBug(Bug.Slug);
			for (int i = 1; i < hits.Item2; ++i) {
				bug.TakeDamage(hits.Item1);
				Assert.True(bug.bIsAlive, hits.Item1 + " x" + i);
			}
			bug.TakeDamage(hits.Item1);
			Assert.False(bug.bIsAlive, hits.Item1 + " x" + hits.Item2);
		}
		Assert.Equal(2 + 2 + 2 * 2 + 2 * 2 + 2 * 3, Level.Score);	// x2 from the third kill, x3 from the fifth

		// The gas weapon: three impulses of 34 on every live bug.
		BugController weak = NewBug(Bug.Slug), strong = NewBug(Bug.Slug);
		strong.SetHealth(103);
		Run("use gas Leaf1", "wait 2");
		Assert.False(weak.bIsAlive);
		Assert.True(strong.bIsAlive);
		strong.TakeDamage(Dmg.Spray);
		Assert.False(strong.bIsAlive);

		// AutoKill at a path's end: each path end is reported, no score, the streak untouched.
		Level.ResetFlawlessKills();
		NewBug(Bug.Slug).TakeDamage(Dmg.FlySwat);
		NewBug(Bug.Slug).TakeDamage(Dmg.FlySwat);
		int score = Level.Score;
		BezierPath first = Path("In", new Vector3(0f, 0f, -4f), new Vector3(0f, 0f, -3.9f));
		BezierPath second = Path("Out", new Vector3(0f, 0f, -3.9f), new Vector3(0f, 0f, -3.8f));
		first.NextPath = second;
		BugController walker = NewBug(Bug.Dragonfly, first);
		walker.AutoKillAfterPathEnd = true;
		var reached = new System.Collections.Generic.List<BezierPath>();
		bool died = false;
		walker.OnReachedPoint += (bug, path) => reached.Add(path);
		walker.OnDeath += bug => died = true;
		Run("wait 0.5");
		Assert.True(died);
		Assert.False(walker.bIsAlive || walker.bIsEating);
		Assert.Equal(new[] { first, second }, reached);
		Assert.Equal(score, Level.Score);
		Assert.Equal(1, Level.ScoreMultiplier);
		NewBug(Bug.Slug).TakeDamage(Dmg.FlySwat);
		Assert.Equal(2, Level.ScoreMultiplier);
	}
}
