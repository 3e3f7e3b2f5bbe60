/*
 * Runs spawning in stages. StartStage stops the regular spawners, then starts either the regular
 * entries for stages 0 to 2 or, from stage 3 on, the bee plus boss or dragonfly spawners.
 * Controllers report back through CStageSpawn.FinishedSpawning to CheckFinishedStage, which calls
 * FinishedStage once each checked entry is finished, and that notifies LevelController.
 * PrepareStage separately sends the stage's flower health and chlorophyll. Handlers on spawned
 * bugs let the bee eat only while no boss or dragonfly lives, and let a boss damage the bee at its
 * action waypoint.
 */
using UnityEngine;

public class StageController : MonoBehaviour {
	
	
	// for scenes without StageController
	public int LinkedLevelNumber = -1;
	
	// duration of bees immunity to red beetle
	private const float BeeImmunityInterval = 5;
	/// <summary>
	/// Gameplay time of the last boss hit on the bee. Starting at 0, the first hit can land only
	/// more than 5 s after level load.
	/// </summary>
	private float LastBeeKilledTime = 0;
	
	/// <summary>
	/// Stays -1 until a stage starts, so StartStage(0) is not rejected as already active.
	/// </summary>
	private int _currentStage = -1;
	public int CurrentStage {
		get { return _currentStage; }
	}
	

	/// <summary>
	/// Cached by Instance(). Awake does not set it.
	/// </summary>
	private static StageController instance;
			
	[System.Serializable]
	public class CStageFlowerValues
	{
		/// <summary>
		/// PrepareStage passes these to LevelController.OnStageChange.
		/// </summary>
		public int Health = 1000;
		public int Chlorophyll = 20;
	}
	
	[System.Serializable]
	public class CStage
	{
		/// <summary>
		/// If false, a regular spawn entry skips this stage. Boss entries ignore it.
		/// </summary>
		public bool isActive;
		/// <summary>
		/// Copied into the controller's intSpawnDelay, the delay before its first spawn.
		/// </summary>
		public float delay;
	}
	
	[System.Serializable]
	public class CStageSpawn
	{
		[HideInInspector]
		public bool bMute;
		[HideInInspector]
		public bool bFoldout = true;
		/// <summary>
		/// Set by Start. A null owner drops finish reports, which is how the bee entry is started.
		/// </summary>
		[System.NonSerialized]
	 	protected StageController owner;

		public CStage[] stages;
		public float minTime;
		public float maxTime;
		public int spawnCount;
		public SpawnController controller;
		
		/// <summary>
		/// Three stages, matching the indexes 0 to 2 that StartStage passes to regular entries.
		/// </summary>
		public CStageSpawn() {
			stages = new CStage[3];
			stages[0] = new CStage();
			stages[1] = new CStage();
			stages[2] = new CStage();
		}
		
		/// <summary>
		/// The values must be copied before StartSpawning, because it reads intSpawnDelay at once
		/// and the death handler later reads spawnCount.
		/// </summary>
		public virtual void Start(int stage, StageController owner) {
			this.owner = owner;
			
			if (!bMute && stages[stage].isActive) {
				controller.minTime = minTime;
				controller.maxTime = maxTime;
				controller.intSpawnDelay = stages[stage].delay;
				controller.spawnCount = spawnCount;
				
				controller.StartSpawning(this);
			}
		}

		/// <summary>
		/// With force, the controller's current bug is destroyed or deactivated. Without it, a
		/// living bug carries on and its death finishes the controller.
		/// </summary>
		public void Stop(bool force) {
			if (controller != null)
				controller.StopSpawning(force);
		}
		
		/// <summary>
		/// An entry with no controller counts as finished, so it never holds up a stage.
		/// </summary>
		public bool IsFinished() {
			if (controller != null)
				return controller.IsFinished;
			
			return true;
		}
		
		public void FinishedSpawning(SpawnController sc) {
			if (owner)
				owner.FinishedSpawning(this);
		}

		public StageController GetStageController() {
			return owner;
		}
	}
	
	[System.Serializable]
	public class CStageBossSpawn : CStageSpawn
	{
		public BezierPath ActionWaypoint;
		
		/// <summary>
		/// A single stage, because the boss Start uses stages[0] whatever stage number it is given,
		/// and it skips the isActive check.
		/// </summary>
		public CStageBossSpawn() {
			stages = new CStage[1];
			stages[0] = new CStage();
		}
		
		override public void Start(int stage, StageController owner) {
			this.owner = owner;
			
			if (!bMute) {
				controller.minTime = minTime;
				controller.maxTime = maxTime;
				controller.intSpawnDelay = stages[0].delay;
				controller.spawnCount = spawnCount;
				
				controller.StartSpawning(this);
			}
		}
	}
	
	public CStageSpawn[] stageSpawns;
	
	public CStageBossSpawn beeSpawn = new CStageBossSpawn();
	public CStageBossSpawn[] bossSpawns = new CStageBossSpawn[0];
	public CStageBossSpawn[] dragonflySpawns = new CStageBossSpawn[0];

	/// <summary>
	/// One entry per stage 0 to 3. PrepareStage falls back to defaults for higher stages.
	/// </summary>
	public CStageFlowerValues[] stageFlowerValues = new CStageFlowerValues[4];
	
		
	/// <summary>
	/// Lazily finds the scene's StageController and returns null, after logging, when there is
	/// none.
	/// </summary>
	public static StageController Instance()
    {
        if( instance == null )
        {  
            instance = FindObjectOfType( typeof( StageController ) ) as StageController;
            if( instance == null ) { Debug.LogError( "Failed to find StageController" ); }
        }
        return instance;
    }
	
	/// <summary>
	/// Awake never assigns instance, so this logs only if Instance() already found an object before
	/// this one woke.
	/// </summary>
	void Awake () {
		if (instance)
			Debug.LogError("More than one instance of StageController");
	}
	
	void Start () {
		
	}
	
	
	/// <summary>
	/// PrepareStage does not change _currentStage, so the guard compares against the stage last
	/// started. For example, s = 5 with four flower entries uses health 1000 and chlorophyll 5.
	/// </summary>
	public void PrepareStage(int s)
	{
		if (_currentStage == s) {
			Debug.LogWarning("Trying to prepare stage that is already active, currentStage = " + _currentStage);
			return;
		}
		
		if (s < stageFlowerValues.Length) {
			LevelController.instance.OnStageChange(stageFlowerValues[s].Health, stageFlowerValues[s].Chlorophyll);
		}
		else {
			LevelController.instance.OnStageChange(1000, 5);
			Debug.LogWarning("PrepareStage(), stage: " + s + " Can't find FlowerValues!!!");
		}
	}
	
	
	public void StartStage(int s)
	{
		if (_currentStage == s) {
			Debug.LogWarning("Trying to start stage that is already active, currentStage = " + _currentStage);
			return;
		}
		
		// stops all spawners
		foreach (CStageSpawn stSpawn in stageSpawns) {
			// Forced stop, so bugs left from the previous stage are removed before new spawners
			// start.
			stSpawn.Stop(true);
		}

		_currentStage = s;
		
		// Stages 0 to 2 use the regular entries. Any higher number runs the final boss stage.
		if (s < 3)
			foreach (CStageSpawn stSpawn in stageSpawns) {
				stSpawn.Start(s, this);
			}
		else {
			Debug.Log(this + " Start last stage");
			
			// boss stage music
			LevelController.instance.OnFlowerMusic(true, "ingame_03_start_01_stereo", string.Empty, "tlo_loop_01_stereo", 2.8f);
			
			// start final boss stage
			
			if (beeSpawn != null) {
				beeSpawn.controller.OnEntitySpawned += OnBeeSpawned;
				// A null owner means the bee controller's finishing never reaches
				// CheckFinishedStage, so the bee does not block the stage end.
				beeSpawn.Start(s, null);
			}
			
			// if both available, use 60:40 scheme for bosses:dragonflies
			bool bHaveBosses = bossSpawns != null && bossSpawns.Length > 0;
			bool bHaveDF = dragonflySpawns != null && dragonflySpawns.Length > 0;
			if (bHaveBosses && bHaveDF) {
				System.Random rand = new System.Random();
				// NextDouble is in [0, 1), so about 60% of starts pick bosses and 40% pick
				// dragonflies. Only one group is started.
				if (rand.NextDouble() <= 0.6f) {
					foreach (CStageBossSpawn stSpawn in bossSpawns) {
						stSpawn.controller.OnEntitySpawned += OnBossSpawned;
						stSpawn.Start(s, this);
					}
				} else {
					foreach (CStageBossSpawn stSpawn in dragonflySpawns) {
						stSpawn.controller.OnEntitySpawned += OnDragonflySpawned;
						stSpawn.Start(s, this);
					}
				}
				
			} else if (bHaveBosses) {
				foreach (CStageBossSpawn stSpawn in bossSpawns) {
					stSpawn.controller.OnEntitySpawned += OnBossSpawned;
					stSpawn.Start(s, this);
				}
			} else if (bHaveDF) {
				foreach (CStageBossSpawn stSpawn in dragonflySpawns) {
					stSpawn.controller.OnEntitySpawned += OnDragonflySpawned;
					stSpawn.Start(s, this);
				}
			} else
				Debug.LogWarning("FinalStage - Wrong conditions for spawning !!!");
		}
	}
	
	/// <summary>
	/// Non-forced stop of the regular entries only. Each controller finishes when its current bug
	/// is dead or next dies.
	/// </summary>
	public void StopStage()
	{
		// stop all spawners
		foreach (CStageSpawn stSpawn in stageSpawns) {
			stSpawn.Stop(false);
		}
	}
	
		
	/// <summary>
	/// Stages below 3 report a single stage end. The final stage reports all stages done and
	/// updates the bee's permission to eat.
	/// </summary>
	public void FinishedStage()
	{
		Debug.Log(this + " FinishedStage");
		if (_currentStage < 3)
			LevelController.instance.OnFinishedStage();
		else {
			LevelController.instance.OnFinishedAllStages();
			
			// allow Bee to eat, but only if currently used Boss is dead
			if (beeSpawn.controller.CurrentBug != null && (beeSpawn.controller.CurrentBug as BeeController) != null)
				(beeSpawn.controller.CurrentBug as BeeController).SetCanEat(!IsBossOrDragonflyAlive());
		}
	}

	// call after spawn is finished - called from CStageSpawn
	public void FinishedSpawning(CStageSpawn spawn)
	{
		CheckFinishedStage();
	}
		
	/// <summary>
	/// Each entry is checked without stopping early. In the final stage both groups are checked,
	/// and a group that was never started still reads as finished from its controller's Awake.
	/// </summary>
	public void CheckFinishedStage()
	{
		bool bFinished = true;
		
		// first 3 stages
		if (_currentStage < 3) {
			foreach (CStageSpawn stSpawn in stageSpawns) {
				// check if spawning is finished
				if (stSpawn.IsFinished() == false) {
					bFinished = false;
				}
			}
		}
		else { // last stage

			foreach (CStageSpawn stSpawn in bossSpawns) {
				// check if spawning is finished
				if (stSpawn.IsFinished() == false) {
					bFinished = false;
				}
			}
			
			foreach (CStageSpawn stSpawn in dragonflySpawns) {
				// check if spawning is finished
				if (stSpawn.IsFinished() == false) {
					bFinished = false;
				}
			}
		}
		
		if (bFinished) {
			FinishedStage();
		}
	}
	
	// check if boss OR dragonfly is alive
	private bool IsBossOrDragonflyAlive() {
		// Returns true on the first living current bug, bosses first, then dragonflies.
		bool bAlive = false;
		
		for (int i = 0; i < bossSpawns.Length; i++) {
			if (bossSpawns[i].controller.CurrentBug != null && bossSpawns[i].controller.CurrentBug.bIsAlive) {
				bAlive = true;
				break;
			}
		}
		
		if (!bAlive)
			for (int i = 0; i < dragonflySpawns.Length; i++) {
				if (dragonflySpawns[i].controller.CurrentBug != null && dragonflySpawns[i].controller.CurrentBug.bIsAlive) {
					bAlive = true;
					break;
				}
			}
				
		return bAlive;
	}
	
	/// <summary>
	/// The bee may eat only while no boss or dragonfly lives, and it is watched for reaching its
	/// action waypoint.
	/// </summary>
	private void OnBeeSpawned(SpawnController controller, BugController bugController)
	{
		BeeController bee = bugController as BeeController;
		if (bee) {
			bee.SetCanEat(!IsBossOrDragonflyAlive());
			bee.OnReachedPoint += OnBeeReachedPoint;
		}
	}
				
	/// <summary>
	/// A boss spawn forbids the bee from eating and subscribes the boss to waypoint checks that can
	/// damage the bee.
	/// </summary>
	private void OnBossSpawned(SpawnController controller, BugController bugController)
	{
		// hack - make sure beetle can't kill bees with contact
		if (beeSpawn.controller.CurrentBug != null && (beeSpawn.controller.CurrentBug as BeeController) != null)
			(beeSpawn.controller.CurrentBug as BeeController).SetCanEat(false);

		bugController.OnReachedPoint += OnBossReachedPoint;
	}
	
	/// <summary>
	/// Dragonflies get no reached-point handler, so they never damage the bee through
	/// OnBossReachedPoint.
	/// </summary>
	private void OnDragonflySpawned(SpawnController controller, BugController bugController)
	{
		// hack - make sure beetle can't kill bees with contact
		if (beeSpawn.controller.CurrentBug != null && (beeSpawn.controller.CurrentBug as BeeController) != null)
			(beeSpawn.controller.CurrentBug as BeeController).SetCanEat(false);
	}
	
	/// <summary>
	/// Only the bee entry's ActionWaypoint counts: its proxy animation is played, if present, and
	/// then the bee tries to eat.
	/// </summary>
	private void OnBeeReachedPoint(BugController bug, BezierPath point)
	{
		if (beeSpawn.ActionWaypoint == point) {
			BezierPathEvent_BeeProxy beAnim = point.GetComponent<BezierPathEvent_BeeProxy>();
			if (beAnim != null)
				beAnim.ProcessEvent();
			
			BeeController bee = bug as BeeController;
			if (bee)
				bee.TryToEat();
		}
	}
	
	private void OnBossReachedPoint(BugController bug, BezierPath point)
	{
		// Finds the boss entry that owns this bug, so that entry's own ActionWaypoint is used.
		for (int i = 0; i < bossSpawns.Length; i++) {
			if (bossSpawns[i].controller.CurrentBug == bug) {
				// The bee is hit at most once per BeeImmunityInterval. If hit at 10 s, the next
				// hit can come only after 15 s.
				// With the bee muted or not spawned yet, there is no bee to hit.
				if (bossSpawns[i].ActionWaypoint == point && beeSpawn.controller.CurrentBug != null && GameplayTime.TimeSinceLevelLoad - LastBeeKilledTime > BeeImmunityInterval) {
					LastBeeKilledTime = GameplayTime.TimeSinceLevelLoad;
					beeSpawn.controller.CurrentBug.TakeDamage(BugController.DamageType.Hornet);
				}
				
				// A bug belongs to one entry, so the search ends at the first match.
				break;
			}
		}
	}
}
