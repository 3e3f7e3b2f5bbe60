/*
 * Runs one level of a tap-to-kill bug game. It tracks flower health, a chlorophyll meter that
 * fills once per second to end each stage, a score with a streak multiplier, a clover currency and
 * five clover-priced weapons. Stage and level flow is driven from outside through the Event* and
 * OnFinished* methods, which start coroutines that show HUD messages, start or stop the repeating
 * flower timer, and finally open the summary or death menu. Live bugs register themselves in a
 * static list that gas damage walks, while spray and fly swat hit bugs by sphere casts. Clovers
 * and best score are loaded from GameSettings on first use, and clover changes are written back at
 * once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

public class LevelController : BaseMonoBehaviour {
	public enum EWeaponType
	{
		EWT_Finger = 0,
		EWT_Chameleon,
		EWT_Frog,
		EWT_Gas,
		EWT_Spray,
		EWT_FlySwat
	};

	/// <summary>
	/// These costs match the amounts each Activate method passes to RemoveClovers; the frog uses
	/// BuyHealthCloversCost, which is also 10.
	/// </summary>
	public enum EWeaponTypeCloverCost
	{
		EWTCC_Finger = 0,
		EWTCC_Chameleon = 20,
		EWTCC_Frog = 10,
		EWTCC_Gas = 5,
		EWTCC_Spray = 2,
		EWTCC_FlySwat = 1
	};

	public delegate void FlowerChlorophyllFullDelegate();

	#region ---------------------------- Singleton -----------------------------------
	private static LevelController mInst = null;
	/// <summary>
	/// Searches the scene for a LevelController when none is cached, but only until some instance
	/// has been destroyed. After that it just returns the cached field, which OnDestroy may have
	/// set to null.
	/// </summary>
	public static LevelController instance {
		get {
			if (mInst == null && bDestroy == false) {
				mInst = (LevelController)UnityEngine.Object.FindObjectOfType( typeof(LevelController) );
			}
			return mInst;
		}
	}
	/// <summary>
	/// Static, so it outlives the instance; this class only ever sets it to true, in OnDestroy.
	/// </summary>
	private static bool bDestroy = false;
	#endregion //-- Singleton

	private EWeaponType _CurrentWeapon = EWeaponType.EWT_Finger;
	public EWeaponType CurrentWeapon { get { return _CurrentWeapon; } }
	/// <summary>
	/// Price of a full flower heal and of the frog. OnBugDied also uses this same value, 10, as the
	/// point value of several bug types.
	/// </summary>
	public const int BuyHealthCloversCost = 10;
	public event FlowerChlorophyllFullDelegate OnFullChlorophyll;

	#region ---------------------------- bLoadedPrefs -----------------------------------
	/// <summary>
	/// Set by LoadPrefs. The Clovers and BestScore getters and AddClovers/RemoveClovers check it,
	/// so GameSettings is read once, on first use, rather than at startup.
	/// </summary>
	private bool bLoadedPrefs = false;
	#endregion //-- bLoadedPrefs

	#region ---------------------------- Player Prefs -----------------------------------
	/// <summary>
	/// Copies the stored best score for the current level and the clover balance into the local
	/// fields.
	/// </summary>
	private void LoadPrefs() {
		bLoadedPrefs = true;
		this._BestScore = GameSettings.GetLevelScore(GameSettings.CurrentLevel);
		this._Clovers = GameSettings.Clovers;
	}
	
	/// <summary>
	/// Only the clover balance is written; the best score is not saved here.
	/// </summary>
	private void SavePrefs() {
		GameSettings.Clovers = _Clovers;
	}
	#endregion //-- Player Prefs

	#region ---------------------------- GodMode -----------------------------------
	public bool GodMode = false;
	#endregion //-- GodMode

	#region ---------------------------- Initialization -----------------------------------
	public StageController stageController = null;
	public StageController[] stageControllers = new StageController[] { };
	/// <summary>
	/// A second controller destroys its own GameObject and returns before base.Awake, so the
	/// duplicate never runs base initialization.
	/// </summary>
	protected override void Awake() {
		// only revelant if it is placed in the scene, which it should never be.
		if (mInst == null) {
			mInst = this;
		} else {
			GameObject.Destroy(base.gameObject);
			return;
		}
		
		base.Awake();
	}
	
	protected override void Start() {
		base.Start();

		// Picks the stage controller whose LinkedLevelNumber equals the current level. If none
		// matches, the first entry stays selected and an error is logged. With an empty array, the
		// stageController assigned in the inspector is kept.
		if (stageControllers.Length > 0) {
			stageController = stageControllers[0];
			int CurrentLevel = GameSettings.CurrentLevel;
			bool bFoundController = false;
			for (int i = 0; i < stageControllers.Length; ++i) {
				if (stageControllers[i].LinkedLevelNumber == CurrentLevel) {
					stageController = stageControllers[i];
					bFoundController = true;
					break;
				}
			}
			if (!bFoundController) {
				Debug.LogError(this + " couldnt pick right stage controller for LevelNum=" + CurrentLevel + ", falling back to stageControllers[0]");
			}
        }

		// Making sure that our in game playlist stopped
		PlaylistController InGamePlaylistController = PlaylistController.InstanceByName("PlaylistController_InGame");
		InGamePlaylistController.StopPlaylist(false);

		// Playlist volume is restored to full on every level start, after the stop.
		InGamePlaylistController.playlistVolume = 1.0f;

		MenuMusic.StopMenuMusic();

		PlayerCamera = GameplayCamera.instance;
		// Leaves are gathered once, here. ResetLeaves and LeafTookDamage iterate this array, so
		// leaves created later are not included.
		Leaves = FindObjectsOfType(typeof(Leaf)) as Leaf[];

		// Runs after the camera and leaves are cached, and puts bugs, timers, weapons, stage state
		// and menus into their start-of-level state.
		Reset();

		// Frame rate is capped at 30 and the screen is kept awake for the rest of the session.
		Application.targetFrameRate = 30;
		Screen.sleepTimeout = SleepTimeout.NeverSleep; // http://docs.unity3d.com/Documentation/ScriptReference/Screen-sleepTimeout.html
	}

	/// <summary>
	/// Claims the singleton slot if it is empty, for example when the instance getter had not run
	/// yet.
	/// </summary>
	protected override void OnEnable() {
		if (mInst == null) {
			mInst = this;
		}
		base.OnEnable ();
	}
	
	/// <summary>
	/// Frees the slot only if this instance owns it, then sets bDestroy so the getter stops
	/// searching the scene.
	/// </summary>
	protected override void OnDestroy() {
		if (mInst == this) {
			mInst = null;
		}
		base.OnDestroy ();
		bDestroy = true;
	}
	
	private void Reset() {
		Debug.Log(this + " Reset()");
		// _LiveBugs is static and survives scene reloads, so it is emptied here so that bugs from
		// a previous load do not stay registered.
		_LiveBugs.Clear();
		ResetFlawlessKills();
        _HurtCount = 0;
        _bIsHurt = false;
		ClearAllTimers();
		_bIsChameleonInUse = false;
		_bIsFrogInUse = false;
		_bIsGasInUse = false;
		_bIsSprayInUse = false;
		_bIsFlySwatInUse = false;

		currentStage = 0;
		bFinalStage = false;
		BeesLeft = BeesLeftMax;
		bLevelEnd = false;

		// FlySwatGO, PS_Spray, PS_Gas, Frog and Chameleon are used here without null checks, so
		// they must be assigned in the inspector.
		FlySwatGO.gameObject.SetActive(false);
		PS_Spray.Stop(true);
		PS_Gas.Stop(true);
		Frog.gameObject.SetActive(false);
		Chameleon.gameObject.SetActive(false);
		// Switching to the finger refreshes the HUD tool buttons only if a different weapon was
		// selected.
		SetCurrentWeapon(EWeaponType.EWT_Finger);

		// The level sequence plays here if one is assigned, and StageCompleted and LevelCompleted
		// play it again.
		if(LevelSequence != null)
			LevelSequence.Play();
		
		if(DeathMenu != null) {
			DeathMenu.SetActive(false);
		} else {
			Debug.LogWarning(this + " DeathMenu not set");
		}

		if(SummaryMenu != null) {
            SummaryMenu.SetActive(false);
        } else {
			Debug.LogWarning(this + " SummaryMenu not set");
		}

		if(InGameMenu != null) {
			InGameMenu.SetActive(false);
		} else {
			Debug.LogWarning(this + " InGameMenu not set");
		}
	}

	/// <summary>
	/// Shared by all instances; bugs add and remove themselves through RegisterBug and
	/// UnregisterBug.
	/// </summary>
	protected static List<BugController> _LiveBugs = new List<BugController>();
	public static BugController[] Bugs {
		get {
			// Returns a copy, so callers can loop over it while bugs register or unregister.
			return _LiveBugs.ToArray();
		}
	}
	/// <summary>
	/// Removing a bug that is not registered does nothing.
	/// </summary>
	public void UnregisterBug(BugController Bug) {
		if (_LiveBugs.Contains(Bug)) {
			_LiveBugs.Remove(Bug);
		}
	}
	/// <summary>
	/// A duplicate registration is ignored, so each bug appears at most once and gas damages it
	/// once per impulse.
	/// </summary>
	public void RegisterBug(BugController Bug) {
		if(!_LiveBugs.Contains(Bug)) {
			_LiveBugs.Add(Bug);
		}
	}
	
	#endregion //-- Initialization
	
	#region ---------------------------- Update -----------------------------------
	protected override void Update() {
		base.Update ();
		GameplayTime.UpdateTime();

	}
	#endregion

	/// <summary>
	/// Runs once per second from the repeating timer set in StartStage. Health at zero fails the
	/// level. Otherwise, outside the final stage, chlorophyll grows by one per tick, capped at
	/// ChlorophyllMax.
	/// </summary>
	private void UpdateFlowerTimer() {
		if (bLevelEnd == true) {
			return;
		}

		if (_FlowerHealth <= 0) {
			bLevelEnd = true;
			StartCoroutine(LevelFailed());
			ClearTimer(UpdateFlowerTimer);
			Debug.Log(this + "Game Over");
		} else if (bFinalStage == false) {
			// Example: with ChlorophyllMax 20, the 20th tick after OnStageChange fills the meter,
			// about 20 seconds into the stage.
			Chlorophyll = Mathf.Min(Chlorophyll + 1, ChlorophyllMax);
			// bChlorophyllFull makes the full-meter sound and the stage stop happen once per
			// stage; OnStageChange clears it.
			if (bChlorophyllFull == false && Chlorophyll >= ChlorophyllMax) {
				bChlorophyllFull = true;
				MasterAudio.PlaySoundAndForget("kwiatek_pelny");
				stageController.StopStage();
				stageController.CheckFinishedStage ();
			}
		}
	}

    #region obsolete
	/// <summary>
	/// Per-level table of stage settings. Every stage starts at 1000 health. The chlorophyll needed
	/// is 60, then 5, in level 0, and 20, 20, 20, 5 for stages 0 to 3 in other levels.
	/// </summary>
	[Obsolete]
	private void OnStageChangeUpdateFlower() {

		int level = GameSettings.CurrentLevel;

        switch (level) {

            case 0:

                switch (currentStage) {
                    case 0:
                        OnStageChange(1000, 60);
                        break;
                    default:
                        OnStageChange(1000, 5);
                        break;
                }

                break;

            default:

                switch (currentStage) {

                    case 0:
                        OnStageChange(1000, 20);
                        break;
                    case 1:
                        OnStageChange(1000, 20);
                        break;
                    case 2:
                        OnStageChange(1000, 20);
                        break;
                    case 3:
                        OnStageChange(1000, 5);
                        break;
                    default:
                        Debug.LogWarning(this + " Wrong stage number: " + currentStage + " !!!!!!!!!");
                        break;
                }

                break;

        }
    }
    #endregion //obsolete

	/// <summary>
	/// Starts a stage at full health: current and maximum health both take InHealth, and the
	/// chlorophyll meter restarts at 0 out of InChlorophyll. Example: OnStageChange(1000, 20) gives
	/// 1000/1000 health and a 20-tick meter.
	/// </summary>
	public void OnStageChange(int InHealth, int InChlorophyll) {
		_FlowerHealth = _FlowerHealthMax = InHealth;
		ChlorophyllMax = InChlorophyll;
		Chlorophyll = 0;
		bChlorophyllFull = false;

		ResetLeaves();
	}

	/// <summary>
	/// Hides the buy-health button and restores every cached leaf, updating its material to match.
	/// </summary>
	private void ResetLeaves() {
		HUD.instance.ShowBuyHealthButton(false);
		foreach (Leaf l in Leaves) {
			l.ResetHealth();
			l.CheckMaterialChange();
		}
	}

	/// <summary>
	/// Damage counts only while the flower timer is running, that is from the GO of a stage until
	/// the stage ends. Health is clamped at 0, and the leaves update their look whether or not
	/// damage was applied.
	/// </summary>
	public void LeafTookDamage(Leaf InLeaf, int InDamage) {
		if (InLeaf != null && InDamage > 0 && IsTimerActive (UpdateFlowerTimer)) {
			_FlowerHealth = Mathf.Max(0, _FlowerHealth - InDamage);
			// Below 30 percent of the maximum, for example under 300 of 1000, the alarm plays at
			// most once per 1.5 seconds and the buy-health button is shown.
			if (_FlowerHealth < (_FlowerHealthMax * 0.3f)) {
				if (!IsTimerActive(LowHealthAlarmSoundSemaphore)) {
					MasterAudio.PlaySoundAndForget("kwiatek_alarm");
					SetTimer(LowHealthAlarmSoundSemaphore, 1.5f);
				}
				HUD.instance.ShowBuyHealthButton (true);
			}
		}
		
		foreach (Leaf l in Leaves) {
			l.CheckMaterialChange();
		}
	}

    #region Sounds
	/// <summary>
	/// Has no body. A 1.5 second timer keyed on it acts only as a flag: while that timer is active,
	/// repeat alarms are suppressed.
	/// </summary>
	private void LowHealthAlarmSoundSemaphore() {

    }

	public void PlayFlowerFadeSound() {
		Debug.Log ("PlayFlowerFadeSound");
		// The flag blocks overlapping fade sounds until the timer clears it after
		// FlowerFadeSoundDuration seconds.
		if (bFlowerFadeSoundIsPlaying == false) {
			MasterAudio.PlaySoundAndForget("kwiatek_wiednie");
			bFlowerFadeSoundIsPlaying = true;
			SetTimer(PlayFlowerFadeSoundTimer, FlowerFadeSoundDuration);
		}
	}

	private void PlayFlowerFadeSoundTimer() {
		bFlowerFadeSoundIsPlaying = false;
	}
    #endregion Sounds

    /// <summary>
    /// Also drops the multiplier back to 1, so ending a streak removes the bonus at once.
    /// </summary>
    public void ResetFlawlessKills() {
		FlawlessBugKills = 0;

		ResetScoreMultiplier();
	}

	/// <summary>
	/// The multiplier steps up only on exact counts: the 3rd kill sets x2, the 5th x3 and the 10th
	/// x5. Later kills keep x5 until ResetFlawlessKills. Each step also plays a matching camera
	/// shake.
	/// </summary>
	private void UpdateFlawlessKills() {
		FlawlessBugKills++;

		switch (FlawlessBugKills) {
		case 3:
			GameplayCamera.instance.PlayCameraShakeByType(GameplayCameraShakes.EShakeType.EST_ScoreMultiplier2,
			                                              1.0f, GameplayCamera.ECameraAnimPlaySpace.CAPS_CameraLocal);
			SetScoreMultiplier(2);
			break;
		case 5:
			GameplayCamera.instance.PlayCameraShakeByType(GameplayCameraShakes.EShakeType.EST_ScoreMultiplier3,
			                                              1.0f, GameplayCamera.ECameraAnimPlaySpace.CAPS_CameraLocal);
			SetScoreMultiplier(3);
			break;
		case 10:
			GameplayCamera.instance.PlayCameraShakeByType(GameplayCameraShakes.EShakeType.EST_ScoreMultiplier5,
			                                              1.0f, GameplayCamera.ECameraAnimPlaySpace.CAPS_CameraLocal);
			SetScoreMultiplier(5);
			break;
		default:
			break;
		}
	}

    #region Kills
	public void KilledBee() {
		Debug.Log ("KilledBee");
		if (bFinalStage && !bLevelEnd) {
			// Bees only count down in the final stage, until the level ends, from BeesLeftMax (3 by
			// default). Reaching 0 fails the level; elsewhere a bee only costs score.
			BeesLeft = Mathf.Max(BeesLeft - 1, 0);
			HUD.instance.UpdateBeeCounter(BeesLeft);
			if (BeesLeft <= 0) {
				bLevelEnd = true;
				StartCoroutine(LevelFailed());
				ClearTimer(UpdateFlowerTimer);
				Debug.Log(this + "Game Over");
			}
		}
	}

	/// <summary>
	/// Auto-kills give nothing. Other kills look up a point value: bees are negative, and unknown
	/// types give 0 and log a warning.
	/// </summary>
	public void OnBugDied(BugController bug, BugController.DamageType damageType) {

        if (damageType == BugController.DamageType.AutoKill)
        {
            return;
        }

		int Gain = 0;

		switch(bug.bugType)
		{
		case(BugController.EBugType.Bee):
			// The penalty is multiplied like a gain, so at x3 killing a bee costs 30 points,
			// clamped at 0 by UpdateScore. It neither extends nor resets the flawless streak.
			Gain = -10;
			break;
		case(BugController.EBugType.Ant_Black):
			Gain = 1;
			break;
		case(BugController.EBugType.Ant_Red):
			Gain = 2;
			break;
		case(BugController.EBugType.Rootworm_Yellow):
			Gain = BuyHealthCloversCost;
			break;
		case(BugController.EBugType.Rootworm_Red):
			Gain = 15;
			break;
		case(BugController.EBugType.Beetle_Yellow):
			Gain = 2;
			break;
		case(BugController.EBugType.Beetle_Red):
			Gain = BuyHealthCloversCost;
			break;
		case(BugController.EBugType.Grasshopper_Green):
			Gain = 15;
			break;
		case(BugController.EBugType.Grasshopper_Yellow):
			Gain = 15;
			break;
		case(BugController.EBugType.Caterpillar):
			Gain = 2;
			break;
		case(BugController.EBugType.Slug):
			Gain = 2;
			break;
		case(BugController.EBugType.Hornet):
			Gain = BuyHealthCloversCost;
			break;
		case(BugController.EBugType.Dragonfly):
			Gain = BuyHealthCloversCost;
			break;
		default:
			Debug.LogWarning ("OnBugDied() - unknown bug type " + bug.bugType);
			break;
		}

		// Only positive gains extend the streak, play the point sound and show a score particle at
		// the bug.
		if (Gain > 0) {
			UpdateFlawlessKills();
			MasterAudio.PlaySoundAndForget("punkt");

            //HUD
			HUD.instance.ShowScoreParticle(bug.cachedTransform.position, Gain);
		}

		// Called even for zero or negative gains, so the HUD score is always refreshed.
		UpdateScore(Gain);
	}

	/// <summary>
	/// Adds amountToAdd times the current multiplier and never lets the score go below 0.
	/// </summary>
	private void UpdateScore(int amountToAdd) {
		_Score += amountToAdd * _ScoreMultiplier;
		if (_Score < 0)
			_Score = 0;

		HUD.instance.UpdateScore();
	}

	/// <summary>
	/// The HUD is refreshed only when the value actually changes.
	/// </summary>
	public void SetScoreMultiplier(int Multiplier) {
		if (_ScoreMultiplier != Multiplier) {
			_ScoreMultiplier = Multiplier;
			HUD.instance.UpdateScoreMultiplier();
		}
	}
    #endregion

    #region ---------------------------- Clovers -----------------------------------
    /// <summary>
    /// Prefs are loaded first so the addition applies to the stored balance and not to an
    /// uninitialized 0. There is no upper limit.
    /// </summary>
    public void AddClovers(int Amount) {
		if (!bLoadedPrefs) {
			LoadPrefs();
		}
		
		_Clovers += Amount;
		
		// Save changes to the player prefs
		GameSettings.Clovers = _Clovers;
		
		// Update HUD
		HUD.instance.UpdateClovers();
	}
	
	/// <summary>
	/// Spending is all or nothing: if the balance is short, nothing changes, no sound plays and
	/// only a warning is logged.
	/// </summary>
	public void RemoveClovers(int Amount) {
		if (!bLoadedPrefs) {
			LoadPrefs();
		}
		
		if (_Clovers >= Amount) {
			_Clovers -= Amount;
			
			// Save changes to the player prefs
			GameSettings.Clovers = _Clovers;
			
			// Update HUD
			HUD.instance.UpdateClovers();
			
			MasterAudio.PlaySoundAndForget("bron_zakup");
			
		} else {
			Debug.LogWarning(this + " Trying to spend more clovers that we have, Clovers: " +  _Clovers + " SpendAmount: " + Amount);
		}
	}
	
	public int Clovers {
		get {
			if (!bLoadedPrefs) {
				LoadPrefs();
			}
			
			return _Clovers;
		}
	}
	
	/// <summary>
	/// Needs at least BuyHealthCloversCost clovers. It then restores health to its maximum, and
	/// ResetLeaves also hides the buy-health button.
	/// </summary>
	public void OnBuyHealth() {
		if (_Clovers >= BuyHealthCloversCost) {
			RemoveClovers(BuyHealthCloversCost);
			
			_FlowerHealth = _FlowerHealthMax;
			ResetLeaves();
		}
	}
	#endregion //-- Clovers

	#region ---------------------------- ScoreMultiplier -----------------------------------
	/// <summary>
	/// Like SetScoreMultiplier, refreshes the HUD only if the multiplier was not already 1.
	/// </summary>
	public void ResetScoreMultiplier() {
		if (_ScoreMultiplier != 1) {
			_ScoreMultiplier = 1;
			HUD.instance.UpdateScoreMultiplier();
		}
	}
	#endregion //-- ScoreMultiplier


	/// <summary>
	/// RestartRoutine fades out over one second, waits 2.5 seconds, returns pooled objects, then
	/// reloads the current scene.
	/// </summary>
	public void Restart() {
		StartCoroutine(RestartRoutine());
	}

	#region ---------------------------- Hurt -----------------------------------
	/// <summary>
	/// All hurts within a 2 second window count once. While _bIsHurt is set, further calls are
	/// ignored, so HurtCount counts hurt windows, not hits.
	/// </summary>
	public void SetHurt() {
		if (!_bIsHurt) {
			_bIsHurt = true;

			SetTimer(HurtPlayerTimer, 2.0f);

			_HurtCount++;
	
			MasterAudio.PlaySoundAndForget("blad");
			HUD.instance.ShowHurtIndicator(true);
		}
	}

	/// <summary>
	/// Timer callback that ends the hurt window and hides the indicator.
	/// </summary>
	void HurtPlayerTimer() {
		_bIsHurt = false;
		HUD.instance.ShowHurtIndicator(false);
	}
	#endregion //-- Hurt

	#region ---------------------------- Weapon -----------------------------------
	public void SetCurrentWeapon(LevelController.EWeaponType WeapType) {
		if (_CurrentWeapon != WeapType) {
			_CurrentWeapon = WeapType;
			HUD.instance.UpdateToolButtons();
		}
	}
	#endregion //-- Weapon
	#region ---------------------------- Chameleon -----------------------------------
	/// <summary>
	/// Costs 20 clovers; the in-use flag stays set until DeactivateChameleon is called.
	/// </summary>
	public void ActivateChameleon() {
		_bIsChameleonInUse = true;
		RemoveClovers(20);
	
		Chameleon.gameObject.SetActive(true);
		Chameleon.JumpIn();
	}

	/// <summary>
	/// Hiding is deferred to a 0.01 second timer rather than done in this call; the HUD buttons
	/// refresh when that timer runs.
	/// </summary>
	public void DeactivateChameleon() {
		_bIsChameleonInUse = false;
		SetTimer(SetChameleonInactiveTimer, 0.01f);
	}

	private void SetChameleonInactiveTimer() {
		Chameleon.gameObject.SetActive(false);
		HUD.instance.UpdateToolButtons();
	}
	#endregion //-- Chameleon
	#region ---------------------------- Frog -----------------------------------
	/// <summary>
	/// Costs BuyHealthCloversCost, which is 10 clovers.
	/// </summary>
	public void ActivateFrog() {
		_bIsFrogInUse = true;
		RemoveClovers(BuyHealthCloversCost);
		
		Frog.gameObject.SetActive(true);
		Frog.JumpIn();
	}
	
	/// <summary>
	/// Hiding is deferred by a timer, the same way as for the chameleon.
	/// </summary>
	public void DeactivateFrog() {
		_bIsFrogInUse = false;
		SetTimer(SetFrogInactiveTimer, 0.01f);
	}
	
	private void SetFrogInactiveTimer() {
		Frog.gameObject.SetActive(false);
		HUD.instance.UpdateToolButtons();
	}
	#endregion //-- Frog
	#region ---------------------------- Gas -----------------------------------
	/// <summary>
	/// Ignored while gas is already active. Costs 5 clovers, deals three damage impulses 0.33
	/// seconds apart, and also sets a 3 second DeactivateGas timer.
	/// </summary>
	public void ActivateGas(Vector3 Loc, Quaternion Rot) {
		if (!_bIsGasInUse) {
			_bIsGasInUse = true;
			RemoveClovers(5);
			SetTimer(DeactivateGas, 3.0f);

			// Damage each .33 seconds, 3 total impulses
			GasImpulseCount = 3;
			// Repeating timer; TimerGasDamage clears it after the third impulse.
			SetTimer(TimerGasDamage, 0.33f, true);

			// Sound
			MasterAudio.PlaySoundAndForget("spray_duzy");

			// VFX
			if(PS_Gas) {
				PS_Gas.transform.position = Loc;
				PS_Gas.transform.rotation = Rot;
				PS_Gas.particleSystem.Play(true);
			} else {
				Debug.LogWarning("PS_Gas not linked to LevelController");
			}
		}
	}
	
	/// <summary>
	/// Hits every registered bug regardless of position. Iterating from the end keeps the indices
	/// valid if a bug removes itself from _LiveBugs during TakeDamage.
	/// </summary>
	private void TimerGasDamage() {
		for (int AttackIndex = _LiveBugs.Count - 1; AttackIndex >= 0; --AttackIndex) {
            _LiveBugs[AttackIndex].TakeDamage(BugController.DamageType.Gas);
		}
		
		--GasImpulseCount;
		
		// When the count reaches 0, the repeating timer is cleared and the gas is switched off,
		// about one second after activation.
		if (GasImpulseCount <= 0) {
			ClearTimer(TimerGasDamage);
			DeactivateGas();
		}
	}
	
	private void DeactivateGas() {
		_bIsGasInUse = false;
		PS_Gas.particleSystem.Stop(true);
		HUD.instance.UpdateToolButtons();
	}
	#endregion //-- Gas
	#region ---------------------------- Spray -----------------------------------
	/// <summary>
	/// Ignored while active. Costs 2 clovers and damages along SprayRay every 0.15 seconds for 3
	/// seconds, roughly 20 ticks.
	/// </summary>
	public void ActivateSpray() {
		if (!_bIsSprayInUse) {
			_bIsSprayInUse = true;
			RemoveClovers(2);
			SetTimer(DeactivateSpray, 3.0f);
			SetTimer(TimerSprayDamage, 0.15f, true);
			
			// Sound
			MasterAudio.PlaySoundAndForget("spray");

			// VFX
			if (PS_Spray) {
				PS_Spray.Play(true);
			} else {
				Debug.LogWarning("PS_Spray not linked to LevelController");
			}
		}
	}

	/// <summary>
	/// Uses whatever ray SetSprayLocationRotation stored last, so the damage line moves each time
	/// that method is called.
	/// </summary>
	private void TimerSprayDamage() {
        DoAreaDamage(SprayRay.origin, SprayRay.direction, 0.3f, BugController.DamageType.Spray);
	}

	/// <summary>
	/// Clears both spray timers, so an early call stops damage at once and the pending
	/// DeactivateSpray timer is dropped. It then returns to the finger; the HUD buttons are
	/// refreshed on either branch.
	/// </summary>
	public void DeactivateSpray() {
		if (PS_Spray) {
			PS_Spray.Stop(true);
		}
		
		ClearTimer(TimerSprayDamage);
		ClearTimer(DeactivateSpray);

		_bIsSprayInUse = false;

		if (CurrentWeapon == EWeaponType.EWT_Finger) {
			HUD.instance.UpdateToolButtons();
		} else {
			SetCurrentWeapon(EWeaponType.EWT_Finger);
		}
	}
	#endregion ----------------------
	#region ---------------------------- Weapon -----------------------------------
	protected Ray SprayRay;
	private int GasImpulseCount = 0;
	/// <summary>
	/// The ray is stored only when PS_Spray is assigned.
	/// </summary>
	public void SetSprayLocationRotation(Vector3 Loc, Quaternion Rot, Ray HitRay) {
		if (PS_Spray) {
			SprayRay = HitRay;
			PS_Spray.transform.position = Loc;
			PS_Spray.transform.rotation = Rot;
		}
	}
	/// <summary>
	/// Costs 1 clover and deals one immediate sweep of radius 0.75 along HitRay; the swatter object
	/// is hidden 0.5 seconds later.
	/// </summary>
	public void ActivateFlySwat(Vector3 Loc, Quaternion Rot, Ray HitRay) {
		_bIsFlySwatInUse = true;
		RemoveClovers(1);
		if (FlySwatGO) {
			FlySwatGO.gameObject.SetActive(true);
			FlySwatGO.transform.position = Loc;
			FlySwatGO.transform.rotation = Rot;
		} else {
			Debug.LogWarning("FloatGO not linked to LevelController");
		}

		MasterAudio.PlaySoundAndForget("packa");
        DoAreaDamage(HitRay.origin, HitRay.direction, 0.75f, BugController.DamageType.FlySwat);
		SetTimer(DeactivateFlySwat, 0.5f);
	}

	private void DeactivateFlySwat() {
		if (FlySwatGO) {
			FlySwatGO.SetActive(false);
		}

		_bIsFlySwatInUse = false;
		HUD.instance.UpdateToolButtons();
	}
	#endregion ----------------------
	
    #region ---------------------------- Utils -----------------------------------

    /// <summary>
    /// Sweeps a sphere of the given radius along the ray, out to the gameplay camera's far clip
    /// plane, on the enemy raycast layer. Each hit that is tagged as an enemy and has a
    /// BugController takes one hit of DamageType.
    /// </summary>
    public static void DoAreaDamage(Vector3 Origin, Vector3 Direction, float Radius, BugController.DamageType DamageType) {
		RaycastHit[] hits;
        BugController bug = null;
		Ray ray = new Ray(Origin, Direction);
		
		hits = Physics.SphereCastAll(ray, Radius, GameplayCamera.instance.camera.farClipPlane, Constants.LAYER_ENEMY_RAYCAST);
		if(hits.Length > 0) {
			for (int mHit = 0; mHit < hits.Length; ++mHit) {
				bug = null;
                if (hits[mHit].transform.gameObject.CompareTag(Constants.TAG_ENEMY))
                {
					bug = hits[mHit].transform.GetComponent<BugController>();
				}
                if (bug != null)
                {
					bug.TakeDamage(DamageType);
				}
			}
		}
	}
    #endregion Utils

	#region ---------------------------- Event Handling -----------------------------------

	//depreciated
	public void EventFadeDeprecated(GameplayCamera.FadeDirection direction) {

		switch (direction) {
		case GameplayCamera.FadeDirection.FromBlack:
			break;
		case GameplayCamera.FadeDirection.ToBlack:
			break;
		}
	}

	public void EventPause() {
		Debug.Log ("Event pause");
	}

	/// <summary>
	/// The level argument is not used; the message reads GameSettings.CurrentLevel instead.
	/// </summary>
	public void EventStartLevel(int level) {
		StartCoroutine(StartLevel());
	}

	/// <summary>
	/// Records the stage before starting StartStage, which reads currentStage.
	/// </summary>
	public void EventStartStage(int stage) {
		currentStage = stage;
		StartCoroutine(StartStage());
	}

	//depreciated
	public void EventStartLevelDeprecated(int level, LvlAnimationEventHandler eventHandler) {
		lvlAnimationEventHandler = eventHandler;
		StartCoroutine(StartLevel());
	}

	//depreciated
	public void EventStartStageDeprecated(int stage, LvlAnimationEventHandler eventHandler) {
		lvlAnimationEventHandler = eventHandler;
		currentStage = stage;
		StartCoroutine(StartStage());
	}

	/// <summary>
	/// The end of the level animation opens the summary screen.
	/// </summary>
	public void EventFinishedLvlAnimation() {
		StartCoroutine(ShowSummaryMenu());
		Debug.Log (this + " EventFinishedLvlAnimation - show summary screen");
	}

	public void OnFinishedStage() {
		StartCoroutine(StageCompleted());
	}

	public void OnFinishedAllStages() {
		// this function can be called multiple times somehow...
		if (bLevelEnd) {
			return;
		}
		// bLevelEnd is shared with the failure paths, so once the level has failed or completed,
		// no second outcome starts.
		bLevelEnd = true;
		StartCoroutine(LevelCompleted());
	}

	/// <summary>
	/// When playing, stores the music and ambient names, triggers the optional intro at once, and
	/// starts the main music after MusicDelay seconds, or immediately if the delay is 0. When
	/// stopping, all playlists and the ambient sound stop and both names are cleared.
	/// </summary>
	public void OnFlowerMusic(bool bPlay, string MusicIntro, string Music, string NoMusic, float MusicDelay = 0f) {

		if (bPlay) {
			LevelMusic = Music;
			LevelAmbient = NoMusic;
			if (!string.IsNullOrEmpty(MusicIntro)) {
				MasterAudio.TriggerPlaylistClip("PlaylistController_InGame", MusicIntro);
			}
			
			if (MusicDelay > 0f) {
				SetTimer(PlayLevelMusicTimer, MusicDelay);
			} else {
				PlayLevelMusicTimer();
			}
		} else {
			MasterAudio.StopAllPlaylists();
			if (!string.IsNullOrEmpty(LevelAmbient)) {
				MasterAudio.StopAllOfSound(LevelAmbient);
			}
			LevelMusic = string.Empty;
			LevelAmbient = string.Empty;
		}
	}

	/// <summary>
	/// Does nothing while the delayed music timer is pending, since PlayLevelMusicTimer will apply
	/// the setting when it runs. Otherwise the ambient sound plays when music is disabled and stops
	/// when it is enabled.
	/// </summary>
	public void OnAudioSettingChanged() {
		if (!IsTimerActive(PlayLevelMusicTimer)) {
			if (GameSettings.IsMusicEnabled) {
				if (!string.IsNullOrEmpty(LevelAmbient))
					MasterAudio.StopAllOfSound(LevelAmbient);
			} else if (!string.IsNullOrEmpty(LevelAmbient)) {
				MasterAudio.PlaySoundAndForget(LevelAmbient);
			}
		}
	}

	/// <summary>
	/// Triggers the level music clip if one is set; the ambient sound is started only when music is
	/// disabled.
	/// </summary>
	private void PlayLevelMusicTimer() {
		if (!string.IsNullOrEmpty(LevelMusic)) {
			MasterAudio.TriggerPlaylistClip("PlaylistController_InGame", LevelMusic);
		}
		if (!GameSettings.IsMusicEnabled && !string.IsNullOrEmpty(LevelAmbient)) {
			MasterAudio.PlaySoundAndForget(LevelAmbient);
		}
	}
	#endregion ----------------------

	#region Routines

    /// <summary>
    /// The 2.5 second wait outlasts the 1 second fade, and pooled objects go back to the pool
    /// before the scene reloads.
    /// </summary>
    IEnumerator RestartRoutine() {

		CameraFade.instance.FadeOut (1f);
		yield return new WaitForSeconds (2.5f);
		Spawner.instance.ReturnObjectsToPool();
		Application.LoadLevel(Application.loadedLevel);
	}
	
	private string LevelMusic = string.Empty;
	private string LevelAmbient = string.Empty;
	
	
    /// <summary>
    /// After a one second delay, shows "Tutorial" for level 0 or "Level N" otherwise, for three
    /// seconds.
    /// </summary>
    IEnumerator StartLevel() {

		yield return new WaitForSeconds(1.0f);
		if (GameSettings.CurrentLevel == 0) {
			HUD.instance.ShowMessage("Tutorial");
		} else {
			HUD.instance.ShowMessage("Level " + GameSettings.CurrentLevel);
		}
		yield return new WaitForSeconds(3.0f);

		HUD.instance.HideMessage ();
	}
	
	private int currentStage;
    /// <summary>
    /// Adds the health left at stage end to the flower health tally and stops the flower timer, so
    /// chlorophyll and health are not updated between stages. Stage numbers on screen are 1-based:
    /// with currentStage 0 it shows "Stage 1 Complete", then "Stage 2".
    /// </summary>
    IEnumerator StageCompleted() {
		_FlowerHealthScore += FlowerHealth;
		ClearTimer(UpdateFlowerTimer);
		yield return new WaitForSeconds(0.1f);
		HUD.instance.ShowMessage("Stage " + (currentStage + 1) + " Complete");
		yield return new WaitForSeconds(1.0f);
		HUD.instance.HideMessage ();
		yield return new WaitForSeconds(0.5f);
		HUD.instance.ShowMessage("Stage " + (currentStage + 2));
		yield return new WaitForSeconds(0.5f);
		if (lvlAnimationEventHandler) {
			lvlAnimationEventHandler.EventPlay();
		}
		if(LevelSequence != null)
			LevelSequence.Play();
		
		yield return new WaitForSeconds(0.5f);
		HUD.instance.HideMessage ();
	}
	
    /// <summary>
    /// Calibrates the tilt before preparing the stage and again just before GO, so the final
    /// resting position is taken after the GET READY message. The flower timer starts only after
    /// stageController.StartStage.
    /// </summary>
    IEnumerator StartStage() {

		CalibrateAccelerometer();

		stageController.PrepareStage(currentStage);
		Debug.Log ("StartStage - stage: " + currentStage);
		
        yield return new WaitForSeconds(0.25f);
		HUD.instance.ShowMessage("GET READY!");
		// Stage index 3 is the final stage: bees count down there, and chlorophyll no longer
		// grows.
		if (currentStage == 3) {
			bFinalStage = true;
			HUD.instance.ShowBeeCounter(true);
			HUD.instance.UpdateBeeCounter(BeesLeft);
			HUD.instance.UpdateToolButtons();
		}
		yield return new WaitForSeconds(1.0f);
		HUD.instance.HideMessage ();
		yield return new WaitForSeconds(0.25f);

		CalibrateAccelerometer();

		MasterAudio.PlaySoundAndForget("kwiatek_levelup");
        HUD.instance.ShowMessage("GO!");

		stageController.StartStage(currentStage);
		
		// update the flower each second
		SetTimer(UpdateFlowerTimer, 1.0f, true);
		
		yield return new WaitForSeconds(0.75f);
		HUD.instance.HideMessage ();
	}
	
	private bool bFinalStage = false;
	/// <summary>
	/// Bee count for the final stage; Reset refills it from BeesLeftMax.
	/// </summary>
	private int BeesLeft;
	private int BeesLeftMax;
	
	private int FlawlessBugKills = 0;
	private int _HurtCount = 0;
	private bool _bIsHurt = false;
	private Leaf[] Leaves = new Leaf[] { };
	private bool bLevelEnd = false;
	private bool bChlorophyllFull = false;
	private float FlowerFadeSoundDuration = 1.0f;
	private bool bFlowerFadeSoundIsPlaying = false;
	
	/// <summary>
	/// Input is blocked while the win messages play. Flower health from the final stage is not
	/// added to the tally.
	/// </summary>
	private IEnumerator LevelCompleted() {
		AtlaserUICamera.eventHandler.CanProcessInput = false;
		if (!bFinalStage) {
			_FlowerHealthScore += FlowerHealth;
		}
		ClearTimer(UpdateFlowerTimer);
		if (GameSettings.IsMusicEnabled)
		{
			MasterAudio.TriggerPlaylistClip("PlaylistController_InGame", "win_01_stereo");
		}
		yield return new WaitForSeconds(1.0f);
		if (GameSettings.CurrentLevel == 0) {
			HUD.instance.ShowMessage("Tutorial Complete");
		} else {
			HUD.instance.ShowMessage("Level " + GameSettings.CurrentLevel + " Complete");
		}
		yield return new WaitForSeconds(1.0f);	
		HUD.instance.HideMessage ();
		yield return new WaitForSeconds(1.0f);	
		// The next level unlocks only when the level just beaten is the highest unlocked one;
		// replaying an older level leaves the unlock alone.
		if (GameSettings.CurrentLevel == GameSettings.UnlockedMaxLevel) {
			GameSettings.UnlockedMaxLevel += 1;
		}
		// Persists only the clover balance.
		SavePrefs ();
		
		if (lvlAnimationEventHandler) {
			lvlAnimationEventHandler.EventPlay();
		}
		
		if(LevelSequence != null)
			LevelSequence.Play();
	}
	
	/// <summary>
	/// Input is off during the two second fade and back on once the death menu is shown; the HUD is
	/// hidden.
	/// </summary>
	private IEnumerator LevelFailed() {
		if (GameSettings.IsMusicEnabled) 
		{
			MasterAudio.TriggerPlaylistClip("PlaylistController_InGame", "gameover_01_stereo");
		}
		AtlaserUICamera.eventHandler.CanProcessInput = false;
		CameraFade.instance.FadeOut (2.0f);
		yield return new WaitForSeconds(2.0f);
		if (DeathMenu != null) {
			DeathMenu.SetActive (true);
		}
		HUD.instance.gameObject.SetActive (false);
		AtlaserUICamera.eventHandler.CanProcessInput = true;
	}
	
	private IEnumerator ShowSummaryMenu() {
		// Turns the health tally into a percentage of three full stages, using integer division.
		// Example: stages ending at 800, 900 and 700 of 1000 give 2400 * 100 / 3000 = 80.
		_FlowerHealthScore = (_FlowerHealthScore * 100) / (FlowerHealthMax * 3);	
		
		CameraFade.instance.FadeOut (2.0f);
		yield return new WaitForSeconds(2.0f);
		if(SummaryMenu != null) {
			SummaryMenu.SetActive(true);
        }
		HUD.instance.gameObject.SetActive (false);
		AtlaserUICamera.eventHandler.CanProcessInput = true;
	}
	
	#endregion //-- Routines
	#region ---------------------------- AccelerometerCalibration -----------------------------------
	/// <summary>
	/// Stores the device's current acceleration as the neutral tilt and reinitializes the tilt
	/// modifier, only when tilt is enabled and the camera has that modifier.
	/// </summary>
	public void CalibrateAccelerometer() {

		if (GameSettings.IsCameraTiltEnabled && GameplayCamera.instance.GetCameraTiltCamMod() != null) {	
			GameSettings.AccelerationSnapshot = Input.acceleration;
			GameplayCamera.instance.GetCameraTiltCamMod().Init();
		}
	}
	#endregion //-- AccelerometerCalibration
	#region ---------------------------- Camera Pass Through -----------------------------------
	/// <summary>
	/// Returns null when there is no camera. A play space other than camera-local is applied to the
	/// returned instance.
	/// </summary>
	public CameraAnim PlayCameraAnim(AnimationClip AnimToPlay, float Scale = 1.0f, float Rate = 1.0f, float BlendInTime = 0.0f, float BlendOutTime = 0.0f, bool bLoop = false, bool bRandomStartTime = false, float Duration = 0.0f, bool bSingleInstance = false, GameplayCamera.ECameraAnimPlaySpace Space = GameplayCamera.ECameraAnimPlaySpace.CAPS_CameraLocal) {
		CameraAnim InstanceObj = null;
		
		if (PlayerCamera != null) {
			InstanceObj = PlayerCamera.PlayCameraAnim(AnimToPlay, Rate, Scale, BlendInTime, BlendOutTime, bLoop, bRandomStartTime, Duration, bSingleInstance);
			if (InstanceObj != null && Space != GameplayCamera.ECameraAnimPlaySpace.CAPS_CameraLocal) {
				InstanceObj.SetPlaySpace(Space);
			}
		}
		
		return InstanceObj;
	}
	
	public void StopCameraAnim(CameraAnim AnimInstToStop) {
		if (PlayerCamera != null) {
			PlayerCamera.StopCameraAnim(AnimInstToStop, false);
		}
	}
	
	/// <summary>
	/// Stops only the one instance found for the clip, if any; StopCameraAnimByType stops every
	/// instance of it.
	/// </summary>
	public void StopCameraAnim(AnimationClip clip) {
		if (PlayerCamera != null) {
			CameraAnim inst = PlayerCamera.FindExistingCameraAnimInst(clip);
			if (inst != null) {
				PlayerCamera.StopCameraAnim(inst, false);
			}
		}
	}
	
	public void StopCameraAnimByType(AnimationClip AnimToStop) {
		if (PlayerCamera != null) {
			PlayerCamera.StopAllCameraAnimsByType(AnimToStop, false);
		}
	}
	
	public void StopAllCameraAnims() {
		if (PlayerCamera != null) {
			PlayerCamera.StopAllCameraAnims(true);
		}
	}
	
	public void PlayCameraShake(GameplayCameraShakes.EShakeType ShakeType, float Scale = 1.0f, bool bTryForceFeedback = false, GameplayCamera.ECameraAnimPlaySpace PlaySpace = GameplayCamera.ECameraAnimPlaySpace.CAPS_CameraLocal) {
		if (PlayerCamera != null) {
			PlayerCamera.PlayCameraShakeByType(ShakeType, Scale, PlaySpace);
		}
	}
	
	public void StopCameraShake(CameraShake Shake) {
		if (PlayerCamera != null) {
			PlayerCamera.StopCameraShake(Shake);
		}
	}
	#endregion //-- Camera Pass Through
	
    #region Camera

    protected GameplayCamera PlayerCamera = null;
	public USSequencer LevelSequence = null;
	
	#endregion Camera

	#region ---------------------------- Inspector Panels -----------------------------------
	public GameObject InGameMenu;
	public GameObject SummaryMenu;
	public GameObject DeathMenu;
	#endregion //-- Inspector Panels

	#region ---------------------------- Inspector Variables -----------------------------------
	private int _Clovers;

	private int _Score;
	public int Score {
		get {
			return _Score;
		}
	}

	private int _BestScore;
	public int BestScore {
		get {
			if (!bLoadedPrefs) {
				LoadPrefs();
			}
			
			// Reports the higher of the stored best for this level and the current score.
			return (_BestScore > _Score ? _BestScore : _Score);
		}
	}

	private int _ScoreMultiplier = 1;
	public int ScoreMultiplier {
		get {
			return _ScoreMultiplier;
		}
	}

	private int _FlowerHealthScore;
	public int FlowerHealthScore {
		get {
			return _FlowerHealthScore;
		}
	}
	private int _FlowerHealth;
	public int FlowerHealth {
		get {
			return _FlowerHealth;
		}
	}

	private int _FlowerHealthMax;
	public int FlowerHealthMax {
		get {
			return _FlowerHealthMax;
		}
	}

	public float HealthPct {
		get {
			// Ratio of current to maximum health; for example, 250 of 1000 gives 0.25.
			return (float)_FlowerHealth / (float)_FlowerHealthMax;
		}
	}

	private int Chlorophyll;
	private int ChlorophyllMax;
	public float ChlorophyllPct {
		get {
			// Returns 0 while no stage has set a chlorophyll maximum.
			return ChlorophyllMax > 0 ? (float)Chlorophyll / (float)ChlorophyllMax : 0;
		}
	}

	//Final Stage HUD Bee Counter
	public bool IsFinalStage {
		get {
			return bFinalStage;
		}
	}

	public int HurtCount {
		get {
			return _HurtCount;
		}
	}

	public bool bIsHurt {
		get {
			return _bIsHurt;
		}
	}
	
	public bool bIsChameleonInUse {
		get {
			return _bIsChameleonInUse;
		}
	}

	public bool bIsFrogInUse {
		get {
			return _bIsFrogInUse;
		}
	}

	public bool bIsGasInUse {
		get {
			return _bIsGasInUse;
		}
	}

	public bool bIsSprayInUse {
		get {
			return _bIsSprayInUse;
		}
	}

	public bool bIsFlySwatInUse {
		get {
			return _bIsFlySwatInUse;
		}
	}

	private bool _bIsChameleonInUse = false;
	private bool _bIsFrogInUse = false;
	private bool _bIsGasInUse = false;
	private bool _bIsSprayInUse = false;
	private bool _bIsFlySwatInUse = false;

	private LvlAnimationEventHandler lvlAnimationEventHandler = null;

	public bool SetForceAnimTime = false;
	public float ForceAnimTime = 0.0f;

	public bool SetForceLevelWariant = false;
	public int ForceLevelWariant = 1;
	#endregion //-- Inspector Variables

	#region ---------------------------- Animations -----------------------------------
	public ChameleonController Chameleon = null;
	public FrogController Frog = null;
	#endregion //-- Animations

	#region ---------------------------- Particle Effects -----------------------------------
	public ParticleSystem PS_Spray = null;
	public ParticleSystem PS_Gas = null;
	#endregion //-- Particle Effects

	#region ---------------------------- Weapons -----------------------------------
	public GameObject FlySwatGO = null;
	#endregion //-- Weapons

	#region ---------------------------- Debug -----------------------------------
	public void AddDebug(string message) {
		
	}
	#endregion //-- Debug

	#region ---------------------------- Defaults -----------------------------------
	/// <summary>
	/// Defaults before any stage: 100 health, an empty chlorophyll meter and three bees.
	/// </summary>
	protected override void DefaultProperties () {
		base.DefaultProperties ();
		this._FlowerHealth = _FlowerHealthMax = 100;
		Chlorophyll = ChlorophyllMax = 0;
		FlowerFadeSoundDuration = 1.0f;
		BeesLeft = BeesLeftMax = 3;
	}
	#endregion //-- Defaults
}
