using UnityEngine;

/// <summary>
/// Keeps at most one bug alive at a time. After each death it respawns after a random delay until
/// spawnCount spawns have been made or chlorophyll is full.
/// </summary>
public class SpawnController : BaseMonoBehaviour {
	
	[System.Serializable]
	public class SpawnDefinition
	{
		public BugController	bugToInstantiate;						// bug to create
		/// <summary>
		/// When set, the scene object itself is reused. It is only activated and deactivated, never
		/// spawned or destroyed.
		/// </summary>
		public bool				directUseBugToInstantiate;				// bugToInstantiate is actual instance
													
		[HideInInspector]
		public int		lives;											// number of lives
		public float	DrawScale = 1;									// draw scale
		public float	speed = 100;									// speed
		public bool		speedRegulated;									// is speed area regulated?
		public float	nodeAreaSpeed = 50;								// slower speed near nodes
		/// <summary>
		/// Like speed and nodeAreaSpeed, this is scaled by 0.01 when applied, so 100 becomes 1.0.
		/// </summary>
		public float	nodeAreaRadius = 100;							// radius (in procentage of splineMesher width) around points, in which slower speed is applied
		
		public int		health = 100;									// max health
		public Leaf		targetLeaf;										// target leaf to damage
		public int		targetDamage = 50;								// leaf damage per attack
		public float	targetDamageInterval = 1;						// time interval between attacks
		public bool		autoKillAfterPathEnd;							// kills bug after it finishes path
		public BezierPath[]			bezierPath = new BezierPath[1];
	}
	
	[HideInInspector]
	public float intSpawnDelay;
	public SpawnDefinition[] spawnRandomList;
	[HideInInspector]
	public int spawnCount;
	private int spawnedCount;
	
	[HideInInspector]
	public float minTime = 2;
	[HideInInspector]
	public float maxTime = 8;
	
	private SpawnDefinition currentSpawn;
	/// <summary>
	/// Starts true so an idle controller counts as finished in stage checks.
	/// </summary>
	private bool bFinished = true;
	/// <summary>
	/// Set by StopSpawning, so the death of a bug still alive then finishes instead of respawning.
	/// </summary>
	private bool bStopped;
	
	public BugController CurrentBug {
		get { return _currentBug; }
	}
	private BugController _currentBug;
	
	public delegate void DelegateSpawnEntity(SpawnController controller, BugController bugController);
	public DelegateSpawnEntity OnEntitySpawned;
		
	protected override void Awake()
	{
		base.Awake();

		bFinished = true;
	}

	private StageController.CStageSpawn owner;
	
	public bool IsFinished {
		get { return bFinished; }
	}

	public void StartSpawning(StageController.CStageSpawn stageOwner)
	{
		owner = stageOwner;
		
		bFinished = false;
		bStopped = false;
		spawnedCount = 0;
		if (intSpawnDelay > 0)
			SetTimer(SpawnEntity, intSpawnDelay, false);
		else
			SpawnEntity();
	}
	
	// spawning between maxTime & minTime
	private void SetSpawningTimer()
	{
		SetTimer(SpawnEntity, Random.Range(minTime, maxTime), false);
	}
	
	public void StopSpawning(bool bForce = false)
	{
		ClearTimer(SpawnEntity);
		bStopped = true;

		if (bForce) {
			bFinished = true;
			if (_currentBug != null) {
				// Direct instances belong to the scene, so they are hidden rather than destroyed.
				if (!currentSpawn.directUseBugToInstantiate)
					// destroy existing bug
					Spawner.instance.Destroy(_currentBug.gameObject);
				else
					_currentBug.gameObject.SetActive(false);
				
				_currentBug = null;
			}
		}
		else if (_currentBug == null || _currentBug.bIsAlive == false)
			bFinished = true;
	}

	/// <summary>
	/// An empty list, empty paths or a missing prefab sets bFinished without telling the owner.
	/// </summary>
	private void SpawnEntity()
	{
		if (spawnRandomList.Length > 0) {
			SpawnDefinition lastSpawn = currentSpawn;
			// decide which one will get spawned
			currentSpawn = spawnRandomList[Random.Range(0, spawnRandomList.Length)];
			// A bug made for another definition is put away, so each definition spawns its own.
			if (_currentBug != null && lastSpawn != currentSpawn) {
				if (lastSpawn.directUseBugToInstantiate)
					_currentBug.gameObject.SetActive(false);
				else
					Spawner.instance.Destroy(_currentBug.gameObject);
				_currentBug = null;
			}
			
			
			if (currentSpawn.bezierPath.Length > 0) {
				// check if we have prefab for bug
				if (currentSpawn.bugToInstantiate != null) {
					// pick path
					int pathIndex = Random.Range(0, currentSpawn.bezierPath.Length);
					BezierPath spawnPath = currentSpawn.bezierPath[pathIndex];

					// directly use bugToInstantiate as a bug instance
					
					if (_currentBug == null) {
						GameObject objSpawned = currentSpawn.directUseBugToInstantiate ? currentSpawn.bugToInstantiate.gameObject : Spawner.instance.Spawn(currentSpawn.bugToInstantiate.gameObject);
						objSpawned.transform.localScale = Vector3.one * currentSpawn.DrawScale;
						_currentBug = objSpawned.GetComponent<BugController>();
						_currentBug.OnDeath += new BugController.OnDeathEventDelegate(BugDeathListener);
					}
					
					if (!_currentBug.gameObject.activeSelf)
						_currentBug.gameObject.SetActive(true);

					if (!currentSpawn.directUseBugToInstantiate) {
						if (owner != null && owner.GetStageController() != null)
							_currentBug.gameObject.name = "[" + name + "]" + currentSpawn.bugToInstantiate.gameObject.name + " stage_" + owner.GetStageController().CurrentStage + " " + spawnCount;
						else
							_currentBug.gameObject.name = "[" + name + "]" + currentSpawn.bugToInstantiate.gameObject.name + " " + spawnCount;
					}
					
					_currentBug.Respawn(spawnPath);
					// Percentage to factor, e.g. speed 150 gives 1.5.
					_currentBug.Speed = currentSpawn.speed * 0.01f;
					_currentBug.bSpeedRegulated = currentSpawn.speedRegulated;
					if (currentSpawn.speedRegulated) {
						_currentBug.NodeAreaSpeed = currentSpawn.nodeAreaSpeed * 0.01f;
						_currentBug.NodeAreaRadius = currentSpawn.nodeAreaRadius * 0.01f;
					}
					_currentBug.AutoKillAfterPathEnd = currentSpawn.autoKillAfterPathEnd;
					// Zero or negative keeps the bug's own health.
					if (currentSpawn.health > 0)
						_currentBug.SetHealth(currentSpawn.health);

					_currentBug.SetTargetLeaf(currentSpawn.targetLeaf, currentSpawn.targetDamage, currentSpawn.targetDamageInterval);
					
					if (OnEntitySpawned != null)
						OnEntitySpawned(this, _currentBug);
					
					spawnedCount++;
				} else
					bFinished = true;
			} else
				bFinished = true;
		} else
			bFinished = true;
	}
	
	private void BugDeathListener(BugController bug)
	{
		if (bug == _currentBug) {
			// && binds tighter than ||. With spawnCount 3, the third death finishes. With
			// spawnCount 0, only full chlorophyll or a stop finishes.
			if (spawnCount > 0 && spawnedCount >= spawnCount || LevelController.instance.ChlorophyllPct >= 1 || bStopped)
				FinishedSpawning();
			else
				// respawn after some interval
				SetSpawningTimer();
		}
	}
	
	private void FinishedSpawning()
	{
		bFinished = true;
		
		if (owner != null)
			owner.FinishedSpawning(this);
	}
}
