using UnityEngine;

//////////////////////////////////////////////////////////////////////////

/// <summary>
/// A bug walking its bezier path(s) to a leaf. At the end of the last path it either dies
/// (AutoKillAfterPathEnd) or eats its target leaf until killed.
/// </summary>
public class BugController : BaseMonoBehaviour
{
	public enum EBugType {
		Bee,
		Ant_Black,
		Ant_Red,
		Rootworm_Yellow,
		Rootworm_Red,
		Beetle_Yellow,
		Beetle_Red,
		Grasshopper_Green,
		Grasshopper_Yellow,
		Caterpillar,
		Slug,
		Hornet,
		Dragonfly
	}

	public enum DamageType {
		AutoKill,
		Catcher,
		Gas,
		Spray,
		FlySwat,
		Hornet
	}

	#region Events
	public delegate void OnDeathEventDelegate(BugController bug);
	public delegate void OnReachedPointEventDelegate(BugController bug, BezierPath path);

	/// <summary>
	/// A pooled bug is handed out again and its spawner subscribes again; a listener is kept once.
	/// </summary>
	OnDeathEventDelegate _OnDeath;
	public event OnDeathEventDelegate OnDeath {
		add { _OnDeath -= value; _OnDeath += value; }
		remove { _OnDeath -= value; }
	}
	public event System.Action OnTakeDamage;
	public event System.Action OnSpawn;
	/// <summary>
	/// Raised with each path whose end the bug reaches, the last one included.
	/// </summary>
	OnReachedPointEventDelegate _OnReachedPoint;
	public event OnReachedPointEventDelegate OnReachedPoint {
		add { _OnReachedPoint -= value; _OnReachedPoint += value; }
		remove { _OnReachedPoint -= value; }
	}
	#endregion

	#region Parameters
	public EBugType bugType;
	public float Speed;						// world units per second
	public bool bSpeedRegulated;
	public float NodeAreaSpeed;				// speed within NodeAreaRadius of a path node
	public float NodeAreaRadius;
	public bool AutoKillAfterPathEnd;

	protected int MaxHealth;
	protected int Health;

	protected Leaf TargetLeaf;
	protected int TargetDamage;
	protected float TargetDamageInterval;
	#endregion

	#region State
	public bool bIsAlive { get; protected set; }
	public bool bIsEating { get; protected set; }

	/// <summary>
	/// What the VisibilityHelper on its renderer says; false without one.
	/// </summary>
	public bool bIsVisible {
		get {
			if (_Visibility == null)
				_Visibility = GetComponentInChildren<VisibilityHelper>();
			return _Visibility != null && _Visibility.bIsVisible;
		}
	}
	VisibilityHelper _Visibility;

	public bool bIsValidCatcherTarget {
		get { return bIsAlive && bugType != EBugType.Bee; }
	}

	BezierPath CurrentPath;
	float PathFraction;
	bool bMoving;
	BezierPath.BezierPathPoint PathPoint = new BezierPath.BezierPathPoint();
	#endregion

	#region Defaults, Disable
	protected override void DefaultProperties ()
	{
		base.DefaultProperties ();

		Speed = 1.0f;
		NodeAreaSpeed = 0.5f;
		NodeAreaRadius = 1.0f;
		MaxHealth = Health = 100;
	}

	/// <summary>
	/// A bug hidden or returned to the pool while alive is no longer a live target.
	/// </summary>
	protected override void OnDisable ()
	{
		base.OnDisable ();

		if (LevelController.instance != null)
			LevelController.instance.UnregisterBug(this);
	}
	#endregion

	#region Spawn, Health
	public void SetHealth(int health)
	{
		Health = health;
	}

	public void SetTargetLeaf(Leaf leaf, int damage, float interval)
	{
		TargetLeaf = leaf;
		TargetDamage = damage;
		TargetDamageInterval = interval;
	}

	public void Respawn(BezierPath path)
	{
		ClearAllTimers ();
		Health = MaxHealth;
		bIsAlive = true;
		bIsEating = false;
		LevelController.instance.RegisterBug(this);

		CurrentPath = path;
		PathFraction = 0;
		bMoving = path != null;
		if (bMoving)
			ApplyPathPoint();

		OnSetPath ();

		if (OnSpawn != null)
			OnSpawn();
	}

	public void TakeDamage(DamageType type)
	{
		if (!bIsAlive)
			return;

		switch (type) {
		case DamageType.FlySwat:
			Health -= 100;
			break;
		case DamageType.Gas:
			Health -= 34;
			break;
		case DamageType.Spray:
			Health -= 25;
			break;
		default:	// AutoKill, Catcher, Hornet
			Health = 0;
			break;
		}

		if (OnTakeDamage != null)
			OnTakeDamage();

		if (Health <= 0)
			Died(type);
	}

	protected virtual void Died(DamageType KillDamageType)
	{
		bIsAlive = false;
		bIsEating = false;
		bMoving = false;
		ClearTimer(EatTimer);

		LevelController.instance.UnregisterBug(this);
		LevelController.instance.OnBugDied(this, KillDamageType);

		if (_OnDeath != null)
			_OnDeath(this);

		SetAnimatorTrigger("Die");

		// leave the body for a moment
		SetTimer(HideTimer, 1.0f);
	}

	void HideTimer()
	{
		gameObject.SetActive(false);
	}
	#endregion

	#region Movement
	protected virtual void OnSetPath()
	{
	}

	protected virtual void PlayMovementSound()
	{
	}

	protected override void Update()
	{
		base.Update ();

		if (!bIsAlive || !bMoving)
			return;

		float speed = Speed;
		if (bSpeedRegulated && CurrentPath.IsNearNode(cachedTransform.position, NodeAreaRadius))
			speed = NodeAreaSpeed;

		// Walk the distance, path by path, so every path end passed is reported.
		float remaining = speed * GameplayTime.DeltaTime;
		while (true) {
			float length = CurrentPath.Length;
			float left = (1 - PathFraction) * length;
			if (remaining < left) {
				PathFraction += remaining / length;
				break;
			}

			remaining -= left;
			PathFraction = 1;
			ApplyPathPoint();
			BezierPath reached = CurrentPath;
			if (reached.NextPath != null) {
				CurrentPath = reached.NextPath;
				PathFraction = 0;
			} else
				bMoving = false;

			if (_OnReachedPoint != null)
				_OnReachedPoint(this, reached);

			// a listener may have killed it
			if (!bIsAlive)
				return;
			if (!bMoving) {
				ReachedDestination();
				return;
			}
		}

		ApplyPathPoint();
	}

	void ApplyPathPoint()
	{
		CurrentPath.Evaluate(PathFraction, ref PathPoint);
		cachedTransform.position = PathPoint.position;
		cachedTransform.rotation = PathPoint.rotation;
	}

	/// <summary>
	/// End of the last path: dies when AutoKillAfterPathEnd, else eats its leaf.
	/// </summary>
	protected virtual void ReachedDestination()
	{
		if (AutoKillAfterPathEnd) {
			Health = 0;
			Died(DamageType.AutoKill);
		} else
			StartEating();
	}
	#endregion

	#region Eating
	/// <summary>
	/// Attaches to the target leaf and damages it every TargetDamageInterval. No leaf: nothing.
	/// </summary>
	protected void StartEating()
	{
		if (!bIsAlive || bIsEating || TargetLeaf == null)
			return;

		bIsEating = true;
		TargetLeaf.BugAttached();
		SetTimer(EatTimer, TargetDamageInterval, true);
	}

	void EatTimer()
	{
		TargetLeaf.TakeDamage(TargetDamage);
	}
	#endregion

	public void SetAnimatorTrigger(string trigger)
	{
		Animator animator = GetComponent<Animator>();
		if (animator != null)
			animator.SetTrigger(trigger);
	}
}
