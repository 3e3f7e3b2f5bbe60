using UnityEngine;
using System.Collections;

/// <summary>
/// Game Script-file that can be attached to all gameobjects that are a 'Leaf'-object
/// The Default Canvas_WSpace (from the TheFlower demo) works together with this
/// </summary>
public class Leaf : BaseMonoBehaviour 
{
	protected Animator _Animator;
	
	
	/// <summary>
	/// Unique to this leaf.
	/// </summary>
	private int Health;
	
	/// <summary>
	/// Health for this leaf at the beginning
	/// </summary>
	private int HealthMax;
	
	protected override void Awake() {
		base.Awake(); // Note: Should always call base
		_Animator = GetComponent< Animator >();
	}
	
	/// <summary>
	/// Called by Unity Engine - 'Start' Event
	/// </summary>
	protected override void Start ()
	{
		base.Start(); // Note: Should always call base
		
		if ( LeafRenderer == null ) {
			LeafRenderer = renderer;
		}
		
		if ( LeafRenderer == null ) {
			LeafRenderer = GetComponentInChildren<Renderer>();
		}
		
		{
			// Samples the grow clip at its first frame so the leaf starts in its ungrown pose,
			// then removes the clip's weight so it does not blend in later.
			var ASGrow = ( animation && ( !string.IsNullOrEmpty( AnimGrowName ) ) ) 
										? animation[ AnimGrowName ] : null;
			
			if ( ASGrow != null ) { 
				ASGrow.time = 0.0f;
				ASGrow.enabled = true;
				ASGrow.weight = 1.0f;
				ASGrow.layer = 0;
				animation.Sample();
				ASGrow.weight = 0.0f;
				ASGrow.enabled = false;
			}
		}
		
	}
		
	public void ResetHealth() {
		Health = HealthMax;
	}
	
	public void TakeDamage( int InDamage ) {
		Health -= InDamage;
		// Health never drops below zero, but the full InDamage is still reported.
		Health = Mathf.Max( Health, 0 );
		
		// 'DamageStat'
		LevelController.instance.LeafTookDamage( this, InDamage );
		
		// 'FadesSound' - Note: From 'CheckMaterialChange()'
		if ( bPlayFadesSound ) {
			bPlayFadesSound = false;
			LevelController.instance.PlayFlowerFadeSound();	
		}
	}
	
	/// <summary>
	/// Renderer
	/// </summary>
	public Renderer LeafRenderer;
	
	/// <summary>
	/// Materials. These are the materials, from undamaged (first) to most damageds (last)
	/// </summary>
	public Material[] Materials;
	
	/// <summary>
	/// The threshold where we select a new matiral.
	/// </summary>
	public  int[] MaterialSwitchDamageThreshold = { 400, 300, 200, 100 }; // Assume: These values are depenend on the health of the leaf. It must be initialized with the same values.
	
	/// <summary>
	/// Needed to remember the change in the material.
	/// 
	/// Note: Required when we change material
	/// </summary>
	private  int MatHealthIdx; 
	
	/// <summary>
	/// Needed to remember the change in the material.
	/// 
	/// Note: Required when we change material
	/// </summary>
	private  int MatDamageIdx; 
	
    /// <summary>
    /// 'CheckMaterialChange()' - checks damage-threshold and selects the corresponding material.
    /// 
    /// </summary>
    public  float[] MaterialSwitchHealthThresholdPct = { 0.8f, 0.6f, 0.4f, 0.20f };
	
	public void CheckMaterialChange() {
		if ( !LeafRenderer ) {
			return;	// Error in in leaf-configuration. No renderer
		}

		bool bChangeMaterial = false;

        // 'Switch_1' -  Select Material by damage
        {
            int newDamageIdx = 0;
            {
                int DamageThresholdIdx = 0;
                // Thresholds run from high to low and later matches overwrite earlier ones, so the
                // last threshold Health still reaches wins: Health 250 gives index 1, Health 0
                // gives 3, and Health above 400 stays at 0.
                for ( ; DamageThresholdIdx < MaterialSwitchDamageThreshold.Length; ++DamageThresholdIdx  ) {
                    int Threshold = MaterialSwitchDamageThreshold[ DamageThresholdIdx ];
                    if ( Health <= Threshold ) {
                        newDamageIdx = DamageThresholdIdx;
                    }
                }
            }
			
			// Note: t_leafGrowSkip (Y), I guess material switch comes after last step
            if ( newDamageIdx != MatDamageIdx ) { 
                // The switch only happens when the combined index exists in Materials; otherwise
                // MatDamageIdx keeps its old value and is tried again on the next check.
                if ( newDamageIdx >= 0  &&  ( newDamageIdx + 4 * MatHealthIdx ) < Materials.Length  ) {
                    bChangeMaterial = true;
                    MatDamageIdx = newDamageIdx;
                }
            }
        }
        
        
		// 'Switch_2' - Select Material by health. This switch is used when ALL leafs
		//     in the scene have an 'low' health (Rain + Fire = Nothing works for you)
        {
            int newHealthThresholdIdx = 0;
            for ( int HealthThresholdIdx = 0; HealthThresholdIdx < MaterialSwitchHealthThresholdPct.Length; ++HealthThresholdIdx ) {
                float HealthThreshold = MaterialSwitchHealthThresholdPct[ HealthThresholdIdx ];
                // The stage comes from the whole flower, not this leaf: with FlowerHealthMax 1000
                // and FlowerHealth 500, 0.8 and 0.6 match, giving stage 1.
                if ( LevelController.instance.FlowerHealth <= HealthThreshold * LevelController.instance.FlowerHealthMax ) {
                    newHealthThresholdIdx = HealthThresholdIdx;
                }
            }
            if ( newHealthThresholdIdx != MatHealthIdx ) { 
                if ( newHealthThresholdIdx >= 0  &&  ( MatDamageIdx + 4 * newHealthThresholdIdx ) < Materials.Length  ) {
                    MatHealthIdx = newHealthThresholdIdx;
					
					bChangeMaterial = true;
					
					// 'FadesSound'
					bPlayFadesSound = true;
                }
            }
        }
		
		if ( bChangeMaterial ) {
			// Materials is read as rows of four, one row per flower-health stage and one column
			// per leaf-damage stage, so MatDamageIdx 2 with MatHealthIdx 1 selects Materials[6].
			LeafRenderer.material = Materials[ MatDamageIdx + ( MatHealthIdx * 4 )  ];
		}
	}
	
	
	/// <summary>
	/// 'bPlayFadesSound' - Only when we switch --into-- the fades material.
	/// </summary>
	private bool bPlayFadesSound;
	
	// Config
	public	string	AnimIdleName 	= "lisc_buja_legacy";
	public	float	AnimIdleSpeed	= 1.0f;
	
	public	string	AnimGrowName 	= "lisc_rosnie_legacy";

	public	string	AnimBugAttachName 	= "lisc_siada_legacy";
	
	/// <summary>
	/// 'RedirectAttachAnimToThisLeaf' - If the animation-clips are NOT NAMED exactly the SAME,
	///   you CANNOT USE LERP/CROSFADE BETWEEN ANIMATIONS in '3DsMax' - thus each leaf needs an identical clip
	///   But it happens that the FlowerPivot NEEDS TO BE CHANGED (actual 'attach-Animation-Clip'-Files).
	///   In such a case, select ANOTHER leaf to --REDIRECT THE ANIMATION EVENT TO--
	///   (The 'Weakend'-Material-Flags still applies)
	/// </summary>
	public Leaf	 	RedirectAttachAnimToThisLeaf;
	
	/// <summary>
	/// PlayIdleAnimAfterAttach
	/// </summary>
	public bool		PlayIdleAnimAfterAttach;
	public float 	PlayIdleAnimAfterAttachDelay = 1.4f; // Same as animation
	public void BugAttached() {
		if ( RedirectAttachAnimToThisLeaf != null ) {
			RedirectAttachAnimToThisLeaf.BugAttached();
		}
		else if ( animation && ( !string.IsNullOrEmpty( AnimBugAttachName ) ) ) {
			if ( animation[ AnimBugAttachName ] != null ) { 
				animation.PlayQueued( AnimBugAttachName, QueueMode.PlayNow );
				if ( PlayIdleAnimAfterAttach ) {
					// The default delay matches the attach clip's length.
					SetTimer( PlayIdleAnim, PlayIdleAnimAfterAttachDelay, false );
				}
			}
		}
	}
	
	
	
	public void PlayIdleAnim() {
		if ( animation ) {
			StartCoroutine( CrossfadeToIdleAnim() );
		}
	}
	
	private IEnumerator CrossfadeToIdleAnim() {
		var ASIdle =  animation[ AnimIdleName ];
		var ASGrow = ( !string.IsNullOrEmpty( AnimGrowName ) )
										? animation[ AnimGrowName ] : null;
										
		// Note: Assume the leaf is fully grown
		if ( ASGrow != null ) { 
			// Holds the grow clip on its last frame so the leaf stays grown while idle fades in.
			ASGrow.weight = 1.0f;
			ASGrow.time = ASGrow.length;
			ASGrow.speed = 1.0f;
			ASGrow.layer = 0;
			ASGrow.enabled = true;
			ASGrow.wrapMode = WrapMode.ClampForever;
		}
		
		ASIdle.weight = 0.0f;
		ASIdle.speed = AnimIdleSpeed;
		ASIdle.layer = 0;
		ASIdle.enabled = true;
		// A random start keeps leaves from swaying in step.
		ASIdle.time = Random.value * ASIdle.length; // note: Random-start !
		ASIdle.wrapMode = ASIdle.clip.wrapMode;
		
		// Weight rises 0.2 per second, so the crossfade takes about five seconds.
		while ( ASIdle.weight < 1.0f ) {
			ASIdle.weight += 0.2f * GameplayTime.DeltaTime;
			
			if ( ASGrow != null ) { 
				ASGrow.weight -= 0.2f * GameplayTime.DeltaTime;
			}
			
			yield return null;
		}
		ASIdle.weight = 1.0f;
		
		if ( ASGrow != null ) { 
			ASGrow.weight = 0.0f;
			ASGrow.enabled = false;
		}
	}
	
	// Default values
	protected override void DefaultProperties() {
	   	base.DefaultProperties();
		// 400 matches the first damage threshold.
		Health = HealthMax = 400;
	}
}
