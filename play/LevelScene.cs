// The level scenes: one builder for every flower (tutorial, Guzmania, Zonkil, Lilia, Storczyk,
// Zinnia), wired as the scene files would wire LevelController, StageController and the rest.
using UnityEngine;
using uSequencer;
using EBug = BugController.EBugType;

static class LevelScene
{
	/// <summary>
	/// Per-flower settings. Register makes one per scene, and that scene's build closure captures
	/// it, so every Build of the scene reads the same instance.
	/// </summary>
	class Options
	{
		/// <summary>
		/// Goes to StageController.LinkedLevelNumber and to the timeline's level-start event
		/// (EventStartLevel's int parameter or USStartLevelEvent.LevelNum). Register uses 0, 1, 6,
		/// 11, 16 and 21.
		/// </summary>
		public int FirstLevel;
		public EBug BugA, BugB;
		public bool Dragonflies;		// final stage: hornet or dragonflies (60:40) instead of hornet only
		public bool Guzmania;			// LvlAnimationEventHandler and its legacy clip instead of a timeline
		public bool Tutorial;			// UITutorialSequence and a scene bug used directly
	}

	// The camera's pose as the scene places it (the screen shows the camera when it differs).
	public static readonly Vector3 CameraPosition = new Vector3(0f, 6f, -10f);
	/// <summary>
	/// Looks along (0, -5, 10) from CameraPosition, that is toward (0, 6, -10) + (0, -5, 10) = (0,
	/// 1, 0), just above the flower at the origin. Being a property, it builds a new quaternion on
	/// each read.
	/// </summary>
	public static Quaternion CameraRotation { get { return Quaternion.LookRotation(new Vector3(0f, -5f, 10f)); } }
	public const float CameraFov = 60f;

	/// <summary>
	/// Registers six scenes, each with two bug types. The tutorial alone sets Tutorial, Guzmania
	/// alone sets Guzmania, and the other four set Dragonflies.
	/// </summary>
	public static void Register() {
		Reg(GameSettings.LevelTutorialName, new Options { FirstLevel = 0, BugA = EBug.Ant_Black, BugB = EBug.Caterpillar, Tutorial = true });
		Reg(GameSettings.LevelGuzmaniaName, new Options { FirstLevel = 1, BugA = EBug.Ant_Black, BugB = EBug.Beetle_Yellow, Guzmania = true });
		Reg(GameSettings.LevelZonkilName, new Options { FirstLevel = 6, BugA = EBug.Ant_Red, BugB = EBug.Caterpillar, Dragonflies = true });
		Reg(GameSettings.LevelLiliaName, new Options { FirstLevel = 11, BugA = EBug.Ant_Black, BugB = EBug.Beetle_Red, Dragonflies = true });
		Reg(GameSettings.LevelStorczykName, new Options { FirstLevel = 16, BugA = EBug.Rootworm_Yellow, BugB = EBug.Slug, Dragonflies = true });
		Reg(GameSettings.LevelZinniaName, new Options { FirstLevel = 21, BugA = EBug.Grasshopper_Green, BugB = EBug.Rootworm_Red, Dragonflies = true });
	}

	/// <summary>
	/// Build is wrapped in a lambda, so registering creates nothing; objects are made only when
	/// Engine invokes the builder.
	/// </summary>
	static void Reg(string scene, Options o) {
		Engine.RegisterScene(scene, () => Build(o));
	}

	/// <summary>
	/// Builds in the order the references need: the camera before the flower head that looks at it,
	/// leaves before the spawn definitions that target them, and the menus and levelGO before the
	/// buttons and LevelController that point at them. The menus are deactivated last, after all
	/// their children are wired.
	/// </summary>
	static void Build(Options o) {
		B.Add<AtlaserUICamera>("UICamera");

		// Camera, fade, pool
		GameObject camGO = B.Obj("GameplayCamera", null, CameraPosition);
		camGO.transform.rotation = CameraRotation;
		Camera cam = camGO.AddComponent<Camera>();
		cam.fieldOfView = CameraFov;
		cam.farClipPlane = 100f;
		// One shake per type. The three score-multiplier shakes last 0.5 s with amplitudes 1, 1.5
		// and 2; EST_SzerszenDied lasts 0.8 s at amplitude 2.
		camGO.AddComponent<GameplayCameraShakes>().Shakes = new GameplayCameraShakes.ShakeStruct[] {
			Shake(GameplayCameraShakes.EShakeType.EST_ScoreMultiplier2, 0.5f, 1f),
			Shake(GameplayCameraShakes.EShakeType.EST_ScoreMultiplier3, 0.5f, 1.5f),
			Shake(GameplayCameraShakes.EShakeType.EST_ScoreMultiplier5, 0.5f, 2f),
			Shake(GameplayCameraShakes.EShakeType.EST_SzerszenDied, 0.8f, 2f),
		};
		camGO.AddComponent<GameplayCamera>();
		B.Add<CameraFade>("CameraFade").FadeTexture = B.Tex("fade_black");
		B.Add<Spawner>("Spawner");

		// Flower and leaves
		AnimationClip beeClip = B.Clip("kwiat_pszczola_legacy", 2f, WrapMode.Once);
		GameObject flower = B.Obj("Flower", null, Vector3.zero);
		B.Anim(flower, beeClip);
		flower.AddComponent<StopAnimationAtFirstFrame>().Clip = beeClip;
		// FlowerHead is placed at world (0, 2.2, 0), above the flower at the origin, and its
		// LookAtTarget aims at the gameplay camera object.
		B.Obj("FlowerHead", flower, new Vector3(0f, 2.2f, 0f)).AddComponent<LookAtTarget>().objectToLookAt = camGO;
		// The code below uses leaves by index. Leaf 0 gets the tutorial path and the LeafIdle
		// timeline event, 0 and 1 are spawnA's targets, 2 and 3 are spawnB's, and 2 is also the
		// bee's.
		Leaf[] leaves = {
			MakeLeaf("Leaf1", flower, new Vector3(1.5f, 1f, 0f)),
			MakeLeaf("Leaf2", flower, new Vector3(-1.5f, 1f, 0f)),
			MakeLeaf("Leaf3", flower, new Vector3(0f, 1.2f, 1.5f)),
			MakeLeaf("Leaf4", flower, new Vector3(0f, 0.8f, -1.5f)),
		};
		leaves[0].PlayIdleAnimAfterAttach = true;

		// A butterfly flying round a closed path
		BezierPath loop = B.Add<BezierPath>("ButterflyPath");
		// Seven points at height 4 that begin and end at (-5, 4, 0), so the path closes on itself.
		// NextPath pointing back at the same path chains it to itself.
		loop.Points = new Vector3[] {
			new Vector3(-5f, 4f, 0f), new Vector3(-5f, 4f, 5f), new Vector3(5f, 4f, 5f), new Vector3(5f, 4f, 0f),
			new Vector3(5f, 4f, -5f), new Vector3(-5f, 4f, -5f), new Vector3(-5f, 4f, 0f),
		};
		loop.NextPath = loop;
		// The butterfly is placed on the path's first point, so it starts on the loop.
		B.Obj("Butterfly", null, loop.Points[0]).AddComponent<BezierPathController>().bezierPath = loop;

		// Weapons
		GameObject flySwat = B.Obj("FlySwat");
		// The swat dust is a child of FlySwat, while spray and gas are root objects. All three get
		// RestartParticleOnEnable.
		ParticleSystem swatDust = B.Add<ParticleSystem>("FlySwatDust", flySwat);
		swatDust.gameObject.AddComponent<RestartParticleOnEnable>();
		ParticleSystem spray = B.Add<ParticleSystem>("PS_Spray");
		spray.gameObject.AddComponent<RestartParticleOnEnable>();
		ParticleSystem gas = B.Add<ParticleSystem>("PS_Gas");
		gas.gameObject.AddComponent<RestartParticleOnEnable>();
		FrogController frog = Frog();
		ChameleonController chameleon = Chameleon();

		// Spawns
		GameObject paths = B.Obj("Paths");
		GameObject spawns = B.Obj("Spawns");
		StageController stage = B.Add<StageController>("StageController");
		stage.LinkedLevelNumber = o.FirstLevel;
		// Edge start points, used in pairs: spawnA takes starts[0] and starts[1], spawnB takes
		// starts[2] and starts[3]. The tutorial path reuses starts[0].
		Vector3[] starts = { new Vector3(9f, 0f, 4f), new Vector3(-9f, 0f, 4f), new Vector3(6f, 0f, 9f), new Vector3(-6f, 0f, -8f) };

		SpawnController spawnA = Spawns("Spawn_" + o.BugA, spawns, paths, BugPrefab(o.BugA), leaves, starts, 0);
		SpawnController spawnB = Spawns("Spawn_" + o.BugB, spawns, paths, BugPrefab(o.BugB), leaves, starts, 2);
		// Fixed respawn times (min = max), so a typed run plays the same each time.
		StageController.CStageSpawn a = StageSpawn(spawnA, 2f, 2f, 3, true, true, true);
		// spawnB spawns 2 bugs with its stage-0 flag off, unlike spawnA, which spawns 3 bugs with
		// all three flags on.
		StageController.CStageSpawn b = StageSpawn(spawnB, 3f, 3f, 2, false, true, true);
		if (o.Tutorial) {
			// The tutorial's first bug is a scene object, used directly.
			BugController tutorialBug = Bug("TutorialAnt", EBug.Ant_Black);
			// The tutorial bug is built without MakePrefab and left inactive. Its spawn definition
			// points at this scene object, with directUseBugToInstantiate set.
			tutorialBug.gameObject.SetActive(false);
			SpawnController spawnT = B.Add<SpawnController>("Spawn_TutorialAnt", spawns);
			// A single definition, running from starts[0] to leaves[0], the leaf that also has
			// PlayIdleAnimAfterAttach.
			spawnT.spawnRandomList = new SpawnController.SpawnDefinition[] { Definition(tutorialBug, leaves[0], Path("TutorialPath", paths, starts[0], leaves[0].transform.position)) };
			spawnT.spawnRandomList[0].directUseBugToInstantiate = true;
			// The tutorial spawn goes first: 1 bug, a fixed 2 s, flagged for stage entry 0 only.
			// After it come a and b, as in the other scenes.
			stage.stageSpawns = new StageController.CStageSpawn[] { StageSpawn(spawnT, 2f, 2f, 1, true, false, false), a, b };
			Tutorial(tutorialBug);
		} else {
			stage.stageSpawns = new StageController.CStageSpawn[] { a, b };
		}

		// Final stage: a bee visiting the flower, a hornet hunting it, or dragonflies crossing
		BugController bee = BugPrefab(EBug.Bee);
		BezierPath beePath = Path("BeePath", paths, new Vector3(-9f, 3f, 5f), new Vector3(0f, 2.4f, 0f));
		BezierPathEvent_BeeProxy beeProxy = beePath.gameObject.AddComponent<BezierPathEvent_BeeProxy>();
		beeProxy.Flower = flower;
		beeProxy.Clip = beeClip;
		SpawnController spawnBee = B.Add<SpawnController>("Spawn_Bee", spawns);
		spawnBee.spawnRandomList = new SpawnController.SpawnDefinition[] { Definition(bee, leaves[2], beePath) };
		// Sets the target damage to 0 in place of Definition's default of 25.
		spawnBee.spawnRandomList[0].targetDamage = 0;
		// Bee entry: its own path as the waypoint, a 0.5 s delay, a fixed 2.5 s timing and a spawn
		// count of 0.
		stage.beeSpawn = BossSpawn(spawnBee, beePath, 0.5f, 2.5f, 2.5f, 0);

		// HornetPathIn ends at (0.8, 2.6, 0), exactly where HornetPathOut starts, and NextPath
		// chains the two into one route.
		BezierPath hornetIn = Path("HornetPathIn", paths, new Vector3(9f, 3f, 6f), new Vector3(0.8f, 2.6f, 0f));
		BezierPath hornetOut = Path("HornetPathOut", paths, new Vector3(0.8f, 2.6f, 0f), new Vector3(-9f, 4f, -6f));
		hornetIn.NextPath = hornetOut;
		SpawnController spawnHornet = B.Add<SpawnController>("Spawn_Hornet", spawns);
		// The hornet gets no target leaf, unlike the regular bugs.
		spawnHornet.spawnRandomList = new SpawnController.SpawnDefinition[] { Definition(BugPrefab(EBug.Hornet), null, hornetIn) };
		spawnHornet.spawnRandomList[0].speed = 150f;
		spawnHornet.spawnRandomList[0].autoKillAfterPathEnd = true;
		// Hornet entry: the inbound path as the waypoint, a 3 s delay, a fixed 2.5 s timing and a
		// count of 2.
		stage.bossSpawns = new StageController.CStageBossSpawn[] { BossSpawn(spawnHornet, hornetIn, 3f, 2.5f, 2.5f, 2) };
		// Without Dragonflies, stage.dragonflySpawns is never assigned here.
		if (o.Dragonflies) {
			SpawnController spawnDF = B.Add<SpawnController>("Spawn_Dragonfly", spawns);
			spawnDF.spawnRandomList = new SpawnController.SpawnDefinition[] {
				Definition(BugPrefab(EBug.Dragonfly), null, Path("DragonflyPath", paths, new Vector3(9f, 2.5f, -3f), new Vector3(-9f, 2.5f, 3f))) };
			spawnDF.spawnRandomList[0].speed = 200f;
			spawnDF.spawnRandomList[0].autoKillAfterPathEnd = true;
			// Dragonfly entry: no waypoint, a 2 s delay, a fixed 1.5 s timing and a count of 2.
			// The path crosses from (9, 2.5, -3) to (-9, 2.5, 3), with speed 200 and
			// autoKillAfterPathEnd set.
			stage.dragonflySpawns = new StageController.CStageBossSpawn[] { BossSpawn(spawnDF, null, 2f, 1.5f, 1.5f, 2) };
		}
		// Chlorophyll per stage entry is 30, 10, 10, 5 in the tutorial and 20, 20, 20, 5 in every
		// other scene. Health is 1000 in all four entries.
		int first = o.Tutorial ? 30 : 20, later = o.Tutorial ? 10 : 20;
		stage.stageFlowerValues = new StageController.CStageFlowerValues[] {
			FlowerValues(1000, first), FlowerValues(1000, later), FlowerValues(1000, later), FlowerValues(1000, 5) };

		// UI: HUD and menus
		GameObject ui = B.Obj("UIRoot");
		GameObject levelGO = B.Obj("LevelController");
		GameObject inGame = B.Obj("InGameMenu", ui);
		GameObject death = B.Obj("DeathMenu", ui);
		GameObject summary = B.Obj("SummaryMenu", ui);
		GameObject afterLevel = B.Obj("AfterLevelMenu", ui);
		Hud(ui, levelGO, inGame);

		inGame.AddComponent<UIMenu_Base>();
		B.Label("PausedLabel", inGame, "Paused");
		UISettingManager sound = inGame.AddComponent<UISettingManager>();
		// Each sound button sends its message to inGame itself, where UISettingManager sits.
		sound.Btn_MusicEnabled = B.Button("Btn_MusicEnabled", inGame, inGame, "DisableMusic");
		sound.Btn_MusicDisabled = B.Button("Btn_MusicDisabled", inGame, inGame, "EnableMusic");
		sound.Btn_SoundEnabled = B.Button("Btn_SoundEnabled", inGame, inGame, "DisableSFx");
		sound.Btn_SoundDisabled = B.Button("Btn_SoundDisabled", inGame, inGame, "EnableSFx");
		// Resume only hides the in-game menu; show is null.
		B.Nav("Btn_Resume", inGame, null, inGame);
		B.Button("Btn_Restart", inGame, inGame, "OnRestart");
		B.Button("Btn_Exit", inGame, inGame, "OnExit");

		death.AddComponent<UIMenu_Base>();
		B.Label("DeathLabel", death, "Level failed");
		// Nav hides the death menu, and the extra AtlaserUIButtonMessage on the same button sends
		// Restart to levelGO, so one press does both.
		GameObject deathRestart = B.Nav("Btn_DeathRestart", death, null, death);
		AtlaserUIButtonMessage restart = deathRestart.AddComponent<AtlaserUIButtonMessage>();
		restart.target = levelGO;
		restart.functionName = "Restart";
		B.Button("Btn_DeathExit", death, death, "OnExit");

		afterLevel.AddComponent<UIMenu_Base>();
		B.Label("AfterLevelLabel", afterLevel, "Ready?");
		// Continue sends OnRestart to the after-level menu itself.
		B.Button("Btn_Continue", afterLevel, afterLevel, "OnRestart");
		B.Button("Btn_AfterExit", afterLevel, afterLevel, "OnExit");

		Summary(summary, afterLevel);

		// The level controller
		LevelController level = levelGO.AddComponent<LevelController>();
		level.stageController = stage;
		level.InGameMenu = inGame;
		level.SummaryMenu = summary;
		level.DeathMenu = death;
		level.Chameleon = chameleon;
		level.Frog = frog;
		level.PS_Spray = spray;
		level.PS_Gas = gas;
		level.FlySwatGO = flySwat;

		// The level's timeline
		GameObject animationGO;
		if (o.Guzmania) {
			animationGO = B.Obj("LevelAnimation");
			// A legacy clip of 9.5 s. The level starts at 0.1 s with FirstLevel, stages 0 to 3
			// start at 4.5, 5.5, 6.5 and 7.5 s, the fade at 8.5 s passes the enum ToBlack as its
			// int, and the finish event fires at 9.0 s.
			AnimationClip clip = B.Clip("lvl_guzmania_clip_legacy", 9.5f, WrapMode.Once,
				B.Ev(0.1f, "EventStartLevel", o.FirstLevel), B.Ev(0.5f, "EventSeed"), B.Ev(1.5f, "EventGround"),
				B.Ev(4.5f, "EventStartStage", 0), B.Ev(5.5f, "EventStartStage", 1), B.Ev(6.5f, "EventStartStage", 2),
				B.Ev(7.5f, "EventStartStage", 3), B.Ev(8.0f, "EventGrow"),
				B.Ev(8.5f, "EventFade", (int)GameplayCamera.FadeDirection.ToBlack), B.Ev(9.0f, "EventFinishedLvlAnimation"));
			Animation anim = B.Anim(animationGO, clip);
			// Set as the default clip and played automatically. As with any legacy animation
			// event, the function names are sent to components on this object, where
			// LvlAnimationEventHandler is added.
			anim.clip = clip;
			anim.playAutomatically = true;
			animationGO.AddComponent<LvlAnimationEventHandler>();
		} else {
			USSequencer sequence = B.Add<USSequencer>("LevelSequence");
			animationGO = sequence.gameObject;
			// Only this branch sets LevelController.LevelSequence; the Guzmania branch leaves it
			// unset.
			level.LevelSequence = sequence;
			USFlowerMusicPlayEvent music = Event<USFlowerMusicPlayEvent>(sequence, "FlowerMusic", 0f);
			music.Play = true;
			music.MusicDelay = 2f;
			Event<USStartLevelEvent>(sequence, "StartLevel", 0.1f).LevelNum = o.FirstLevel;
			// Each stage start is followed 0.1 s later by a pause event. For s = 0 these fire at
			// 4.5 and 4.6 s, for s = 3 at 7.5 and 7.6 s, all before the leaf idle at 8.0 s.
			for (int s = 0; s < 4; ++s) {
				Event<USStartStageEvent>(sequence, "StartStage" + s, 4.5f + s).StageNum = s;
				Event<USPauseSequenceEvent>(sequence, "PauseStage" + s, 4.6f + s);
			}
			Event<USPlayLeafIdleAnimEvent>(sequence, "LeafIdle", 8.0f).AffectedObject = leaves[0].gameObject;
			Event<USAudioManagerPlayEvent>(sequence, "GrowSound", 8.1f).Clip = "kwiatek_rosnie";
			Event<USFadeEvent>(sequence, "FadeToBlack", 8.5f).Fade = GameplayCamera.FadeDirection.ToBlack;
			Event<USEndLevelEvent>(sequence, "EndLevel", 9.0f);
		}
		// animationGO comes from whichever branch ran: the legacy animation object or the
		// sequencer object.
		DebugControlLevel debug = B.Add<DebugControlLevel>("DebugControlLevel");
		debug.LevelAnimationGO = animationGO;
		debug.SetForceAnimTime = false;

		// The menus are switched off only now, after Hud, Summary and LevelController hold their
		// references.
		inGame.SetActive(false);
		death.SetActive(false);
		summary.SetActive(false);
		afterLevel.SetActive(false);
	}

	/// <summary>
	/// Each event is its own child object of the sequencer, firing at time seconds.
	/// </summary>
	static T Event<T>(USSequencer sequence, string name, float time) where T : USEventBase {
		T e = B.Add<T>(name, sequence.gameObject);
		e.FireTime = time;
		return e;
	}

	/// <summary>
	/// Pitch, yaw and FOV swing at full amplitude, roll at half, and position x and y at 5%, with z
	/// not at all. For example, amplitude 2 gives pitch 2, roll 1 and x and y 0.1. The frequencies
	/// are fixed per axis.
	/// </summary>
	static GameplayCameraShakes.ShakeStruct Shake(GameplayCameraShakes.EShakeType type, float duration, float amplitude) {
		CameraShake shake = new CameraShake {
			bSingleInstance = true,
			OscillationDuration = duration,
			RotOscillation = new CameraShake.ROscillator { Pitch = Osc(amplitude, 20f), Yaw = Osc(amplitude, 17f), Roll = Osc(amplitude * 0.5f, 13f) },
			PosOscillation = new CameraShake.VOscillator { x = Osc(0.05f * amplitude, 25f), y = Osc(0.05f * amplitude, 23f), z = Osc(0f, 0f) },
			FovOscillation = Osc(amplitude, 10f),
		};
		return new GameplayCameraShakes.ShakeStruct { Type = type, Shake = shake };
	}

	static CameraShake.FOscillator Osc(float amplitude, float frequency) {
		return new CameraShake.FOscillator { Amplitude = amplitude, Frequency = frequency };
	}

	/// <summary>
	/// Sixteen materials are named by i / 4 and i % 4 in a 4 by 4 grid: i = 5 gives leaf_h1_d1 and
	/// i = 15 gives leaf_h3_d3. The renderer starts on index 0. Of the three legacy clips, one
	/// loops for 3 s and two play once.
	/// </summary>
	static Leaf MakeLeaf(string name, GameObject flower, Vector3 position) {
		GameObject go = B.Obj(name, flower, position);
		Renderer r = go.AddComponent<Renderer>();
		Leaf leaf = go.AddComponent<Leaf>();
		leaf.Materials = new Material[16];
		for (int i = 0; i < 16; ++i) {
			leaf.Materials[i] = new Material { name = "leaf_h" + (i / 4) + "_d" + (i % 4) };
		}
		r.material = leaf.Materials[0];
		B.Anim(go, B.Clip("lisc_buja_legacy", 3f, WrapMode.Loop), B.Clip("lisc_rosnie_legacy", 2f, WrapMode.Once),
			B.Clip("lisc_siada_legacy", 1.4f, WrapMode.Once));
		return leaf;
	}

	// A bug: its controller, an Animator (walk; "Eat"; "Die"), a sphere collider on the enemy
	// layer and a body with a renderer and a VisibilityHelper.
	static BugController Bug(string name, EBug type) {
		GameObject go = B.Obj(name);
		BugController bug;
		// The bee gets BeeController, both ant types get AntController, and every other type gets
		// the base BugController.
		if (type == EBug.Bee) {
			bug = go.AddComponent<BeeController>();
		} else if (type == EBug.Ant_Black || type == EBug.Ant_Red) {
			bug = go.AddComponent<AntController>();
		} else {
			bug = go.AddComponent<BugController>();
		}
		bug.bugType = type;
		// Each bug gets a new controller. Clip names are prefixed with the bug's name so each
		// bug's clips are distinct, and the Eat and Die triggers each name the state of the same
		// name.
		RuntimeAnimatorController c = new RuntimeAnimatorController();
		c.AddState("Walk", B.Clip(name + "_walk", 1f, WrapMode.Loop));
		c.AddState("Eat", B.Clip(name + "_eat", 1f, WrapMode.Loop));
		c.AddState("Die", B.Clip(name + "_die", 0.8f, WrapMode.Once));
		c.AddTrigger("Eat", "Eat");
		c.AddTrigger("Die", "Die");
		B.Animator(go, c);
		go.AddComponent<SphereCollider>().radius = 0.5f;
		// Layer 10 and the enemy tag are set on the root, where the collider is. The renderer and
		// VisibilityHelper sit on a Body child.
		go.layer = 10;
		go.tag = Constants.TAG_ENEMY;
		GameObject body = B.Obj(name + "Body", go);
		body.AddComponent<Renderer>();
		body.AddComponent<VisibilityHelper>();
		return bug;
	}

	/// <summary>
	/// Each call builds a fresh bug and passes it to Engine.MakePrefab, so every spawn list gets
	/// its own template.
	/// </summary>
	static BugController BugPrefab(EBug type) {
		BugController bug = Bug(BugName(type), type);
		Engine.MakePrefab(bug.gameObject);
		return bug;
	}

	/// <summary>
	/// Eight types have explicit names; any other type falls back to the enum name, so Bee gives
	/// Bee and Hornet gives Hornet.
	/// </summary>
	static string BugName(EBug type) {
		switch (type) {
		case EBug.Ant_Black: return "Ant";
		case EBug.Ant_Red: return "RedAnt";
		case EBug.Rootworm_Yellow: return "Rootworm";
		case EBug.Rootworm_Red: return "RedRootworm";
		case EBug.Beetle_Yellow: return "Beetle";
		case EBug.Beetle_Red: return "RedBeetle";
		case EBug.Grasshopper_Green: return "Grasshopper";
		case EBug.Grasshopper_Yellow: return "YellowGrasshopper";
		default: return type.ToString();
		}
	}

	/// <summary>
	/// Four control points: the ends at from and to, and the inner two at one and two thirds along
	/// d, shifted by side. Side is d turned 90 degrees in the XZ plane at 15% length. For example,
	/// (9, 0, 4) to (1.5, 1, 0) gives d = (-7.5, 1, -4) and side = (0.6, 0, -1.125); the y of d
	/// never enters side.
	/// </summary>
	static BezierPath Path(string name, GameObject parent, Vector3 from, Vector3 to) {
		BezierPath path = B.Add<BezierPath>(name, parent);
		Vector3 d = to - from;
		Vector3 side = new Vector3(-d.z, 0f, d.x) * 0.15f;
		path.Points = new Vector3[] { from, from + d * (1f / 3f) + side, from + d * (2f / 3f) + side, to };
		return path;
	}

	/// <summary>
	/// Defaults are 25 damage every 1 s and a single path. Callers override damage or speed on the
	/// returned definition.
	/// </summary>
	static SpawnController.SpawnDefinition Definition(BugController bug, Leaf leaf, BezierPath path) {
		SpawnController.SpawnDefinition def = new SpawnController.SpawnDefinition();
		def.bugToInstantiate = bug;
		def.targetLeaf = leaf;
		def.targetDamage = 25;
		def.targetDamageInterval = 1f;
		def.bezierPath = new BezierPath[] { path };
		return def;
	}

	// A spawn controller sending its bug from two edge points to two leaves (the second type
	// walks slower near the path's nodes).
	static SpawnController Spawns(string name, GameObject parent, GameObject paths, BugController prefab, Leaf[] leaves, Vector3[] starts, int first) {
		SpawnController spawn = B.Add<SpawnController>(name, parent);
		// Always two definitions, using leaves and starts at first and first + 1. Both arrays
		// therefore need at least first + 2 entries; with first = 2 that means indices 2 and 3.
		spawn.spawnRandomList = new SpawnController.SpawnDefinition[2];
		for (int i = 0; i < 2; ++i) {
			Leaf leaf = leaves[first + i];
			SpawnController.SpawnDefinition def = Definition(prefab, leaf,
				Path(name + "_Path" + (i + 1), paths, starts[first + i], leaf.transform.position));
			// Only a spawn starting past index 0 is speed-regulated, so spawnB's definitions are
			// and spawnA's are not.
			def.speedRegulated = first > 0;
			spawn.spawnRandomList[i] = def;
		}
		return spawn;
	}

	/// <summary>
	/// Stage entries 0 to 2 get the flags in order and delays of 0.5, 1.0 and 1.5 s.
	/// </summary>
	static StageController.CStageSpawn StageSpawn(SpawnController c, float minTime, float maxTime, int count, bool s0, bool s1, bool s2) {
		StageController.CStageSpawn s = new StageController.CStageSpawn();
		s.controller = c;
		s.minTime = minTime;
		s.maxTime = maxTime;
		s.spawnCount = count;
		bool[] active = { s0, s1, s2 };
		for (int i = 0; i < 3; ++i) {
			s.stages[i].isActive = active[i];
			s.stages[i].delay = 0.5f + i * 0.5f;
		}
		return s;
	}

	/// <summary>
	/// Only stage 0's delay is set; the other stage entries are left as constructed.
	/// </summary>
	static StageController.CStageBossSpawn BossSpawn(SpawnController c, BezierPath waypoint, float delay, float minTime, float maxTime, int count) {
		StageController.CStageBossSpawn s = new StageController.CStageBossSpawn();
		s.controller = c;
		s.ActionWaypoint = waypoint;
		s.stages[0].delay = delay;
		s.minTime = minTime;
		s.maxTime = maxTime;
		s.spawnCount = count;
		return s;
	}

	static StageController.CStageFlowerValues FlowerValues(int health, int chlorophyll) {
		return new StageController.CStageFlowerValues { Health = health, Chlorophyll = chlorophyll };
	}

	// A catcher's proxy animator: idle until "Start", then one clip that appears, holds (the
	// catcher pauses it), and disappears.
	static RuntimeAnimatorController Proxy(string name) {
		RuntimeAnimatorController c = new RuntimeAnimatorController();
		c.AddState("idle", B.Clip(name + "_proxy_idle", 1f, WrapMode.Loop));
		c.AddState("appear", B.Clip(name + "_proxy", 4f, WrapMode.Once,
			B.Ev(0f, "EventOnAppearStart"), B.Ev(1f, "EventOnAppearEnd"),
			B.Ev(3f, "EventOnDisappearStart"), B.Ev(4f, "EventOnDisappearEnd")), "idle");
		c.AddTrigger("Start", "appear");
		return c;
	}

	/// <summary>
	/// The root holds the proxy Animator, the catcher and its proxy event handler, and the Body
	/// child holds the body Animator. Head sits 0.5 above the root position in world space, with
	/// Tongue under it. bodyGO is passed out so the caller can add its body event handler.
	/// </summary>
	static T Catcher<T>(string name, Vector3 position, RuntimeAnimatorController body, out GameObject bodyGO) where T : CatcherBaseController {
		GameObject root = B.Obj(name, null, position);
		Animator proxy = B.Animator(root, Proxy(name));
		T catcher = root.AddComponent<T>();
		root.AddComponent<CatcherProxyAnimationEventHandler>().Catcher = catcher;
		bodyGO = B.Obj(name + "Body", root);
		catcher.CatcherProxyAnimator = proxy;
		catcher.CatcherAnimator = B.Animator(bodyGO, body);
		GameObject head = B.Obj(name + "Head", bodyGO, position + new Vector3(0f, 0.5f, 0f));
		catcher.HeadController = head.AddComponent<HeadLookController>();
		catcher.HeadController.Bone = head.transform;
		GameObject tongue = B.Obj(name + "Tongue", head);
		catcher.TongueController = tongue.AddComponent<SingleBoneController>();
		catcher.TongueController.Bone = tongue.transform;
		return catcher;
	}

	/// <summary>
	/// The frog stands at (2.5, 0, -2), mirrored by the chameleon at (-2.5, 0, -2). Its Eat trigger
	/// names zaba_jedzenie, whose clip fires FrogEatUp at 0.3 s.
	/// </summary>
	static FrogController Frog() {
		RuntimeAnimatorController c = new RuntimeAnimatorController();
		c.AddState("zaba_idle", B.Clip("zaba_idle", 2f, WrapMode.Loop, B.Ev(1f, "FrogSoundIdle")));
		c.AddState("zaba_skok", B.Clip("zaba_skok", 0.5f, WrapMode.Once, B.Ev(0.1f, "FrogSoundJump")), "zaba_idle");
		c.AddState("zaba_jedzenie", B.Clip("zaba_jedzenie", 1f, WrapMode.Once, B.Ev(0.1f, "FrogSoundEat"), B.Ev(0.3f, "FrogEatUp")), "zaba_idle");
		c.AddTrigger("Eat", "zaba_jedzenie");
		GameObject body;
		FrogController frog = Catcher<FrogController>("Frog", new Vector3(2.5f, 0f, -2f), c, out body);
		body.AddComponent<FrogAnimationEventHandler>().Frog = frog;
		return frog;
	}

	static ChameleonController Chameleon() {
		RuntimeAnimatorController c = new RuntimeAnimatorController();
		c.AddState("kamel_idle", B.Clip("kamel_idle", 2f, WrapMode.Loop));
		c.AddState("kamel_idzie", B.Clip("kamel_idzie", 1f, WrapMode.Loop, B.Ev(0.5f, "ChameleonSoundMove")));
		c.AddState("kamel_idzie 0", B.Clip("kamel_idzie 0", 1f, WrapMode.Loop, B.Ev(0.5f, "ChameleonSoundMove")));
		c.AddState("kamel_jedzenie", B.Clip("kamel_jedzenie", 1f, WrapMode.Once, B.Ev(0.1f, "ChameleonSoundEat"), B.Ev(0.3f, "ChameleonEatUp")), "kamel_idle");
		c.AddTrigger("Eat", "kamel_jedzenie");
		GameObject body;
		ChameleonController chameleon = Catcher<ChameleonController>("Chameleon", new Vector3(-2.5f, 0f, -2f), c, out body);
		body.AddComponent<ChameleonAnimationEventHandler>().Chameleon = chameleon;
		return chameleon;
	}

	static void Hud(GameObject ui, GameObject levelGO, GameObject inGame) {
		// Every label and button hangs under the HUD object. The buy-health, chameleon and frog
		// buttons send their messages to levelGO.
		HUD hud = B.Add<HUD>("HUD", ui);
		GameObject go = hud.gameObject;
		hud.Messages = B.Add<MessageArea>("MessageArea", go);
		// The message label sits under MessageArea, not directly under the HUD.
		hud.Messages.Label = B.Label("Message", hud.Messages.gameObject);
		hud.ScoreLabel = B.Label("Score", go);
		hud.ScoreMultiplierLabel = B.Label("Multiplier", go);
		hud.CloversLabel = B.Label("Clovers", go);
		B.Add<Rotator>("CloverIcon", go);
		hud.HealthLabel = B.Label("Health", go);
		hud.ChlorophyllLabel = B.Label("Chlorophyll", go);
		hud.ScoreParticleLabel = B.Label("ScoreParticle", go);
		// Stores the label's object, not the label component.
		hud.HurtIndicator = B.Label("HurtIndicator", go, "Stung!").gameObject;
		hud.BeeCounter = B.Obj("BeeCounter", go);
		hud.BeeCounterLabel = B.Label("BeesLeft", hud.BeeCounter);
		hud.BuyHealthButton = B.Button("Btn_BuyHealth", go, levelGO, "OnBuyHealth");
		hud.Btn_Chameleon = B.Button("Btn_Chameleon", go, levelGO, "ActivateChameleon");
		hud.Btn_Frog = B.Button("Btn_Frog", go, levelGO, "ActivateFrog");
		// Choosing these is the input layer's part (the `use` command); the buttons only show.
		hud.Btn_Gas = B.Button("Btn_Gas", go, null, null);
		hud.Btn_Spray = B.Button("Btn_Spray", go, null, null);
		hud.Btn_FlySwat = B.Button("Btn_FlySwat", go, null, null);
		// Pause only shows the in-game menu, since hide is null, and it also carries
		// UIShowPauseMenu.
		GameObject pause = B.Nav("Btn_Pause", go, inGame, null);
		pause.AddComponent<UIShowPauseMenu>();
	}

	static void Summary(GameObject go, GameObject afterLevel) {
		// The menu buttons and the social buttons are grouped under their own objects, which
		// UISummaryMenu holds. The high-score popup is built inactive.
		UISummaryMenu s = go.AddComponent<UISummaryMenu>();
		s.Title = B.Label("SummaryTitle", go);
		s.KilledBugs = B.Label("KilledBugs", go);
		s.FlowerHealth = B.Label("FlowerHealth", go);
		s.Stings = B.Label("Stings", go);
		s.DifficultyBonus = B.Label("DifficultyBonus", go);
		s.DifficultyBonusClover = B.Label("DifficultyBonusClover", go, "(clover)").gameObject;
		s.HealthBonus = B.Label("HealthBonus", go);
		s.HealthBonusClover = B.Label("HealthBonusClover", go, "(clover)").gameObject;
		s.TotalScore = B.Label("TotalScore", go);
		s.Btn_Break = B.Button("Btn_Break", go, go, "OnBreak");
		s.MenuButtons = B.Obj("MenuButtons", go);
		B.Button("Btn_NextLevel", s.MenuButtons, go, "OnBtnNextLevel");
		B.Button("Btn_SummaryRestart", s.MenuButtons, go, "OnBtnRestart");
		s.SocialButtons = B.Obj("SocialButtons", go);
		B.Button("Btn_SummaryFacebook", s.SocialButtons, go, "OnBtnFacebook");
		B.Button("Btn_SummaryTwitter", s.SocialButtons, go, "OnBtnTwitter");
		s.AfterLevelMenu = afterLevel;

		GameObject popup = B.Obj("NewHighScorePopup", go);
		UILeaderboardEntryDialog dialog = popup.AddComponent<UILeaderboardEntryDialog>();
		B.Label("NewHighScoreLabel", popup, "New high score! Your name:");
		dialog.ScoreLabel = B.Label("HighScore", popup);
		dialog.Input = B.Add<UIInput>("NameInput", popup);
		// The input reports to the popup, where the dialog and the name validator sit; Accept
		// sends OnSubmitScore there too.
		dialog.Input.eventReceiver = popup;
		UILeaderboardNameValidator validator = popup.AddComponent<UILeaderboardNameValidator>();
		validator.Input = dialog.Input;
		validator.AcceptButton = B.Button("Btn_Accept", popup, popup, "OnSubmitScore");
		B.Button("Btn_CloseDialog", popup, popup, "OnBtnClose");
		s.NewHighScorePopup = dialog;
		popup.SetActive(false);
	}

	// The tutorial: a panel when its bug appears and another when it is hit, each pausing the game
	// until its button is pressed; an opening panel shown once the level has faded in.
	static void Tutorial(BugController bug) {
		GameObject ui = B.Obj("TutorialUI");
		// The intro sequence keeps its default AutoStart and waits 1 s. The other two sequences
		// have AutoStart off and are driven only by the bug handlers below.
		UITutorialSequence intro = B.Add<UITutorialSequence>("TutorialIntro", ui);
		intro.TutorialDelay = 1f;
		intro.TutorialList = new GameObject[] { TutorialPanel("TutorialPanel0", intro.gameObject, 0, "Bugs want to eat the flower's leaves. Protect it!") };

		UITutorialSequence seq = B.Add<UITutorialSequence>("TutorialSequence", ui);
		seq.AutoStart = false;
		seq.TutorialList = new GameObject[] { TutorialPanel("TutorialPanel1", seq.gameObject, 1, "Here comes a bug! Swat it before it reaches a leaf.") };
		UITutorialSequence hit = B.Add<UITutorialSequence>("TutorialHitSequence", ui);
		hit.AutoStart = false;
		hit.TutorialList = new GameObject[] { TutorialPanel("TutorialPanel2", hit.gameObject, 2, "Well done! Every bug you kill scores points.") };

		GameObject events = B.Obj("TutorialBugEvents", ui);
		// Two handlers on one object both watch the tutorial bug: on spawn, one sends
		// ShowNextTutorial to the first sequence; on damage, the other sends it to the hit
		// sequence.
		UITutorialBugEventHandler onSpawn = events.AddComponent<UITutorialBugEventHandler>();
		onSpawn.Bug = bug;
		onSpawn.Receiver = seq.gameObject;
		onSpawn.MessageOnSpawn = "ShowNextTutorial";
		UITutorialBugEventHandler onDamage = events.AddComponent<UITutorialBugEventHandler>();
		onDamage.Bug = bug;
		onDamage.Receiver = hit.gameObject;
		onDamage.MessageOnDamage = "ShowNextTutorial";
	}

	static GameObject TutorialPanel(string name, GameObject sequence, int index, string text) {
		// The panel sits under its sequence and starts inactive. Its button sends ShowNextTutorial
		// back to that sequence.
		GameObject panel = B.Obj(name, sequence);
		B.Label("TutorialText" + index, panel, text);
		B.Button("Btn_TutorialNext" + index, panel, sequence, "ShowNextTutorial");
		panel.SetActive(false);
		return panel;
	}
}
