using UnityEngine;

/// <summary>
/// In-level overlay: messages, score, multiplier, clovers, health and chlorophyll, weapon
/// buttons, the bee counter, the buy-health button and the hurt indicator.
/// </summary>
public class HUD : MonoBehaviour
{
	public static HUD instance;

	public MessageArea Messages;
	public GameObject BuyHealthButton;
	public GameObject BeeCounter;
	public AtlaserUILabel BeeCounterLabel;

	#region ---------------------------- Tool buttons -----------------------------------
	public GameObject Btn_Chameleon;
	public GameObject Btn_Frog;
	public GameObject Btn_Gas;
	public GameObject Btn_Spray;
	public GameObject Btn_FlySwat;
	#endregion //-- Tool buttons

	public AtlaserUILabel ScoreLabel;
	public AtlaserUILabel ScoreMultiplierLabel;
	public AtlaserUILabel CloversLabel;
	public AtlaserUILabel HealthLabel;
	public AtlaserUILabel ChlorophyllLabel;
	public AtlaserUILabel ScoreParticleLabel;
	public GameObject HurtIndicator;

	/// <summary>
	/// Seconds the score particle stays up.
	/// </summary>
	private const float ScoreParticleTime = 1.0f;
	private float scoreParticleLeft;

	void Awake() {
		instance = this;
	}

	void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}

	void Start() {
		ShowBeeCounter(false);
		ShowBuyHealthButton(false);
		ShowHurtIndicator(false);
		if (ScoreParticleLabel != null) {
			ScoreParticleLabel.SetHidden(true);
		}
		UpdateScore();
		UpdateScoreMultiplier();
		UpdateClovers();
		UpdateToolButtons();
	}

	void Update() {
		LevelController level = LevelController.instance;
		if (level != null) {
			HealthLabel.text = (int)(level.HealthPct * 100f) + "%";
			ChlorophyllLabel.text = (int)(level.ChlorophyllPct * 100f) + "%";
		}

		if (scoreParticleLeft > 0f) {
			scoreParticleLeft -= Time.deltaTime;
			if (scoreParticleLeft <= 0f) {
				ScoreParticleLabel.SetHidden(true);
			}
		}
	}

	#region ---------------------------- Messages -----------------------------------
	public void ShowMessage(string Message) {
		Messages.ShowMessage(Message);
	}

	public void HideMessage() {
		Messages.HideMessage();
	}
	#endregion //-- Messages

	public void ShowBuyHealthButton(bool bShow) {
		SetActive(BuyHealthButton, bShow);
	}

	public void ShowBeeCounter(bool bShow) {
		SetActive(BeeCounter, bShow);
	}

	public void UpdateBeeCounter(int BeesLeft) {
		BeeCounterLabel.text = BeesLeft.ToString();
	}

	public void ShowHurtIndicator(bool bShow) {
		SetActive(HurtIndicator, bShow);
	}

	/// <summary>
	/// A weapon's button shows while its cost is covered by the clovers and it is not in use.
	/// </summary>
	public void UpdateToolButtons() {
		LevelController level = LevelController.instance;
		int clovers = level.Clovers;
		SetActive(Btn_Chameleon, !level.bIsChameleonInUse && clovers >= (int)LevelController.EWeaponTypeCloverCost.EWTCC_Chameleon);
		SetActive(Btn_Frog, !level.bIsFrogInUse && clovers >= (int)LevelController.EWeaponTypeCloverCost.EWTCC_Frog);
		SetActive(Btn_Gas, !level.bIsGasInUse && clovers >= (int)LevelController.EWeaponTypeCloverCost.EWTCC_Gas);
		SetActive(Btn_Spray, !level.bIsSprayInUse && clovers >= (int)LevelController.EWeaponTypeCloverCost.EWTCC_Spray);
		SetActive(Btn_FlySwat, !level.bIsFlySwatInUse && clovers >= (int)LevelController.EWeaponTypeCloverCost.EWTCC_FlySwat);
	}

	#region ---------------------------- Score -----------------------------------
	/// <summary>
	/// Shows "+Gain" for ScoreParticleTime seconds; the label is an overlay, so Position is not
	/// projected onto it.
	/// </summary>
	public void ShowScoreParticle(Vector3 Position, int Gain) {
		ScoreParticleLabel.text = "+" + Gain;
		ScoreParticleLabel.SetHidden(false);
		scoreParticleLeft = ScoreParticleTime;
	}

	public void UpdateScore() {
		ScoreLabel.text = LevelController.instance.Score.ToString();
	}

	/// <summary>
	/// Shows "x2", "x3" or "x5"; hidden at 1.
	/// </summary>
	public void UpdateScoreMultiplier() {
		int multiplier = LevelController.instance.ScoreMultiplier;
		ScoreMultiplierLabel.text = "x" + multiplier;
		ScoreMultiplierLabel.SetHidden(multiplier <= 1);
	}

	public void UpdateClovers() {
		CloversLabel.text = LevelController.instance.Clovers.ToString();
		// affordability changes with the clovers
		UpdateToolButtons();
	}
	#endregion //-- Score

	private static void SetActive(GameObject Target, bool bActive) {
		if (Target != null) {
			Target.SetActive(bActive);
		}
	}
}
