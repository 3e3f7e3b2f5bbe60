/*
 * Shows the end-of-level summary as a timed reveal. OnEnable resets every result row to hidden and
 * silences all sound groups. Update then runs UpdateStatistics as a tick every 0.02 s. Each tick
 * advances a staged sequence: after 20-tick pauses it reveals killed bugs counting up, flower
 * health counting up, stings, the difficulty bonus, the health bonus and finally the total.
 * Calling OnBreak or BreakUpdate makes the next tick jump straight to the final results. Both
 * paths end the same way: they save a better level score, add the bonus clovers to GameSettings,
 * show the menu buttons and check the leaderboard.
 */
using UnityEngine;

public class UISummaryMenu : UIMenu_Base
{
	struct SBonusClover
	{
		public int Level;
		public int Clovers;
	};

	public AtlaserUILabel Title;

	public AtlaserUILabel KilledBugs;
	public AtlaserUILabel FlowerHealth;
	public AtlaserUILabel Stings;

	public AtlaserUILabel DifficultyBonus;
	public GameObject DifficultyBonusClover;

	public AtlaserUILabel HealthBonus;
	public GameObject HealthBonusClover;
	public AtlaserUILabel TotalScore;

	public GameObject Btn_Break;
	public GameObject MenuButtons;
	public GameObject SocialButtons;

	public GameObject AfterLevelMenu;

	/// <summary>
	/// Band of five levels, starting at 1; it selects which health bonus case applies.
	/// </summary>
	int LevelIndex;
	int ScoreTotal = 0;
	/// <summary>
	/// Ticks since the last stage change; stages wait for it to reach 20, and during the health
	/// count it is also the percentage shown.
	/// </summary>
	int TickCount;

	/// <summary>
	/// When true, the next tick skips the animation and shows every final value at once.
	/// </summary>
	bool BreakCount = false;
	/// <summary>
	/// Reveal stage 0 to 7: stages 1 and 3 count up every tick, and each other stage waits 20 ticks
	/// and then reveals one row.
	/// </summary>
	int StageNumber;

	int KilledBugScore = 0;
	int StingsScore = 0;
	int BonusClover = 0;
	float UpdateTime = 0f;
	/// <summary>
	/// A tick every 0.02 s is about 50 ticks a second, so a 20-tick pause lasts about 0.4 s.
	/// </summary>
	float PointsCountInterval = 0.02f;
	bool bDoUpdateStatistics = true;

	const int KilledBugFactor = 10;
	const int BeesKilledFactor = -10;
	/// <summary>
	/// Points per sting: with Score 120 and HurtCount 3 the total is 120 - 15 = 105, floored at 0.
	/// </summary>
	const int HurtFactor = -5;
	const int HealthFactor = 10;
	const int NectarFactor = 10;

	/// <summary>
	/// Flower-health thresholds for the bonus tiers are read from Level, ordered from highest at
	/// index 0 to lowest.
	/// </summary>
	SBonusClover[] LevelBonusClover = new SBonusClover[] {
		new SBonusClover() { Level=100, Clovers=20 },
		new SBonusClover() { Level=75, Clovers=6 },
		new SBonusClover() { Level=50, Clovers=3 }
	};
	public UILeaderboardEntryDialog NewHighScorePopup;

	/// <summary>
	/// Advances GameSettings.CurrentLevel before handing over to AfterLevelMenu; OnBtnRestart does
	/// the same hand-over without advancing.
	/// </summary>
	void OnBtnNextLevel()
	{
		GameSettings.CurrentLevel += 1;
		AfterLevelMenu.SetActive(true);
		gameObject.SetActive(false);
	}

	void OnBtnRestart()
	{
		AfterLevelMenu.SetActive(true);
		gameObject.SetActive(false);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Game time stays stopped once the summary is hidden.
		Time.timeScale = 0f;
	}

	void OnBreak()
	{
		BreakCount = true;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		UpdateScore();
		// Stops every runtime sound group, so nothing from gameplay keeps playing under the
		// summary.
		foreach (var s in MasterAudio.RuntimeSoundGroupNames)
		{
			MasterAudio.StopAllOfSound(s);
		}
	}

	/// <summary>
	/// Computes no score: it sets the title (level 0 is the tutorial), hides all rows and resets
	/// the counters so the reveal restarts from stage 0.
	/// </summary>
	void UpdateScore()
	{
		if (GameSettings.CurrentLevel == 0)
		{
			Title.text = "Tutorial Complete";
		}
		else
		{
			Title.text = "Level " + GameSettings.CurrentLevel + " Complete";
		}

		KilledBugs.gameObject.SetActive(false);
		FlowerHealth.gameObject.SetActive(false);
		Stings.gameObject.SetActive(false);
		DifficultyBonus.gameObject.SetActive(false);
		DifficultyBonusClover.SetActive(false);
		HealthBonus.gameObject.SetActive(false);
		HealthBonusClover.SetActive(false);
		TotalScore.gameObject.SetActive(false);
		// Integer division: level 12 gives 12 / 5 + 1 = 3, and levels 0 to 4 give 1.
		LevelIndex = GameSettings.CurrentLevel / 5 + 1;
		TickCount = 0;
		StageNumber = 0;
		KilledBugScore = 0;
		Btn_Break.SetActive(true);
		MenuButtons.SetActive(false);
		SocialButtons.SetActive(false);
		BreakCount = false;

		UpdateTime = 0f;
		bDoUpdateStatistics = true;
	}

	void OnUpdate()
	{
		// Re-runs OnEnable, which restarts the reveal and stops all sounds again.
		OnEnable();
	}

	protected override void Update()
	{
		if (bDoUpdateStatistics)
		{
			// Time left over beyond 0.02 s is dropped when UpdateTime is reset, so at most one
			// tick runs per frame.
			UpdateTime += RealTime.deltaTime;
			if (UpdateTime >= PointsCountInterval)
			{
				UpdateStatistics();
				UpdateTime = 0f;
			}
		}
	}

	public void BreakUpdate()
	{
		BreakCount = true;
	}

	void UpdateStatistics()
	{
		LevelController LevelController = LevelController.instance;

		TickCount++;

		if (BreakCount)
		{
			bDoUpdateStatistics = false;
			// Uses the final values directly; this equals the staged path's KilledBugScore +
			// StingsScore once counting has finished.
			ScoreTotal = Mathf.Max(0, LevelController.Score + (HurtFactor * LevelController.HurtCount));

			KilledBugs.text = "Killed Bugs:  " + LevelController.Score + " pts";
			KilledBugs.gameObject.SetActive(true);

			FlowerHealth.text = "Flower Health:  " + LevelController.FlowerHealthScore + " %";
			FlowerHealth.gameObject.SetActive(true);

			var HurtScore = HurtFactor * LevelController.HurtCount;
			Stings.text = "Stings:  - " + ((HurtScore < 0) ? -HurtScore : HurtScore) + " pts";
			Stings.gameObject.SetActive(true);

			// Assigned rather than added, so a value from an earlier partial reveal is discarded;
			// level 0 gives 1 clover.
			BonusClover = GameSettings.CurrentLevel + 1;
			DifficultyBonus.text = "Difficulty Bonus:  + " + BonusClover;
			DifficultyBonus.gameObject.SetActive(true);
			DifficultyBonusClover.SetActive(true);

			// The top tier needs 100 % health and pays LevelIndex clovers, and each lower
			// threshold (75, then 50) pays one less. Bands 1 and 2 stop before a tier would pay
			// zero. Example: LevelIndex 4 with 80 % health passes 75 and adds 3. LevelIndex 7 or
			// more matches no case and adds nothing.
			switch (LevelIndex)
			{
				case 1:
					if (LevelController.FlowerHealthScore >= LevelBonusClover[0].Level)
					{
						HealthBonus.text = "Health Bonus:  + 1";
						HealthBonusClover.SetActive(true);
						BonusClover += 1;
					}
					else
					{
						HealthBonus.text = "No Health Bonus";
					}
					break;
				case 2:
					if (LevelController.FlowerHealthScore >= LevelBonusClover[0].Level)
					{
						HealthBonus.text = "Health Bonus:  + 2";
						HealthBonusClover.SetActive(true);
						BonusClover += 2;
					}
					else if (LevelController.FlowerHealthScore >= LevelBonusClover[1].Level)
					{
						HealthBonus.text = "Health Bonus:  + 1";
						HealthBonusClover.SetActive(true);
						BonusClover += 1;
					}
					else
					{
						HealthBonus.text = "No Health Bonus";
					}
					break;
				case 3:
				case 4:
				case 5:
				case 6:
					if (LevelController.FlowerHealthScore >= LevelBonusClover[0].Level)
					{
						HealthBonus.text = "Health Bonus:  + " + LevelIndex;
						HealthBonusClover.SetActive(true);
						BonusClover += LevelIndex;
					}
					else if (LevelController.FlowerHealthScore >= LevelBonusClover[1].Level)
					{
						HealthBonus.text = "Health Bonus:  + " + (LevelIndex - 1);
						HealthBonusClover.SetActive(true);
						BonusClover += LevelIndex - 1;
					}
					else if (LevelController.FlowerHealthScore >= LevelBonusClover[2].Level)
					{
						HealthBonus.text = "Health Bonus:  + " + (LevelIndex - 2);
						HealthBonusClover.SetActive(true);
						BonusClover += LevelIndex - 2;
					}
					else
					{
						HealthBonus.text = "No Health Bonus";
					}
					break;
			}
			HealthBonus.gameObject.SetActive(true);

			TotalScore.text = "Total Score:  " + ScoreTotal + " pts";
			TotalScore.gameObject.SetActive(true);

			// Saves the total only when it beats the stored score for this level.
			if (GameSettings.GetLevelScore(GameSettings.CurrentLevel) < ScoreTotal)
			{
				GameSettings.SetLevelScore(GameSettings.CurrentLevel, ScoreTotal);
			}

			// This path and stage 7 both clear bDoUpdateStatistics, so clovers are granted once
			// per reveal.
			GameSettings.Clovers += BonusClover;

			MasterAudio.PlaySoundAndForget("kwiatek_levelup");
			EnableMenu();
			CheckNewHighScorePC();
		}
		else
		{
			// Stages are checked in order within one tick. Every stage change resets TickCount to
			// 0, so no later check for 20 can fire in the same tick, but the count-up stages begin
			// at once.
			if (TickCount == 20 && StageNumber == 0)
			{
				KilledBugs.gameObject.SetActive(true);
				StageNumber++;
				TickCount = 0;
				MasterAudio.PlaySoundAndForget("kwiatek_levelup");
			}
			if (StageNumber == 1)
			{
				// Counts up 10 per tick and clamps to the real score, so Score 35 shows 10, 20,
				// 30, 35. With Score 0 the first tick clamps to 0 and moves straight on.
				KilledBugScore += KilledBugFactor;
				MasterAudio.PlaySoundAndForget("punkt");

				if (KilledBugScore > LevelController.Score)
				{
					KilledBugScore = LevelController.Score;
				}

				KilledBugs.text = "Killed Bugs:  " + KilledBugScore + " pts";

				if (KilledBugScore == LevelController.Score)
				{
					TickCount = 0;
					StageNumber++;
				}
			}

			if (TickCount == 20 && StageNumber == 2)
			{
				StageNumber++;
				TickCount = 0;
				FlowerHealth.gameObject.SetActive(true);
				MasterAudio.PlaySoundAndForget("kwiatek_levelup");
			}
			if (StageNumber == 3)
			{
				MasterAudio.PlaySoundAndForget("punkt");
				// TickCount was reset on entering this stage, so the label shows 0, 1, 2 and so on
				// until it equals FlowerHealthScore.
				FlowerHealth.text = "Flower Health:  " + TickCount + " %";

				if (TickCount == LevelController.FlowerHealthScore)
				{
					TickCount = 0;
					StageNumber++;
				}
			}

			if (TickCount == 20 && StageNumber == 4)
			{
				// Kept so stage 7 can add it to the counted kill score.
				StingsScore = HurtFactor * LevelController.HurtCount;

				Stings.text = "Stings:  - " + ((StingsScore < 0) ? -StingsScore : StingsScore) + " pts";
				Stings.gameObject.SetActive(true);

				StageNumber++;
				TickCount = 0;
				MasterAudio.PlaySoundAndForget("kwiatek_levelup");
			}
			if (TickCount == 20 && StageNumber == 5)
			{
				BonusClover = GameSettings.CurrentLevel + 1;
				DifficultyBonus.text = "Difficulty Bonus:  + " + BonusClover;
				DifficultyBonus.gameObject.SetActive(true);
				DifficultyBonusClover.gameObject.SetActive(true);

				TickCount = 0;
				StageNumber++;
				MasterAudio.PlaySoundAndForget("kwiatek_levelup");
			}
			if (TickCount == 20 && StageNumber == 6)
			{
				switch (LevelIndex)
				{
					case 1:
						if (LevelController.FlowerHealthScore >= LevelBonusClover[0].Level)
						{
							HealthBonus.text = "Health Bonus:  + 1";
							HealthBonusClover.SetActive(true);
							BonusClover += 1;
						}
						else
						{
							HealthBonus.text = "No Health Bonus";
						}
						break;
					case 2:
						if (LevelController.FlowerHealthScore >= LevelBonusClover[0].Level)
						{
							HealthBonus.text = "Health Bonus:  + 2";
							HealthBonusClover.SetActive(true);
							BonusClover += 2;
						}
						else if (LevelController.FlowerHealthScore >= LevelBonusClover[1].Level)
						{
							HealthBonus.text = "Health Bonus:  + 1";
							HealthBonusClover.SetActive(true);
							BonusClover += 1;
						}
						else
						{
							HealthBonus.text = "No Health Bonus";
						}
						break;
					case 3:
					case 4:
					case 5:
					case 6:
						if (LevelController.FlowerHealthScore >= LevelBonusClover[0].Level)
						{
							HealthBonus.text = "Health Bonus:  + " + LevelIndex;
							HealthBonusClover.SetActive(true);
							BonusClover += LevelIndex;
						}
						else if (LevelController.FlowerHealthScore >= LevelBonusClover[1].Level)
						{
							HealthBonus.text = "Health Bonus:  + " + (LevelIndex - 1);
							HealthBonusClover.SetActive(true);
							BonusClover += LevelIndex - 1;
						}
						else if (LevelController.FlowerHealthScore >= LevelBonusClover[2].Level)
						{
							HealthBonus.text = "Health Bonus:  + " + (LevelIndex - 2);
							HealthBonusClover.SetActive(true);
							BonusClover += LevelIndex - 2;
						}
						else
						{
							HealthBonus.text = "No Health Bonus";
						}
						break;
				}
				HealthBonus.gameObject.SetActive(true);

				TickCount = 0;
				StageNumber++;
				MasterAudio.PlaySoundAndForget("kwiatek_levelup");
			}
			if (TickCount == 20 && StageNumber == 7)
			{
				ScoreTotal = Mathf.Max(0, KilledBugScore + StingsScore);

				TotalScore.text = "Total Score:  " + ScoreTotal + " pts";
				TotalScore.gameObject.SetActive(true);

				if (GameSettings.GetLevelScore(GameSettings.CurrentLevel) < ScoreTotal)
				{
					GameSettings.SetLevelScore(GameSettings.CurrentLevel, ScoreTotal);
				}

				GameSettings.Clovers += BonusClover;

				EnableMenu();

				bDoUpdateStatistics = false;

				MasterAudio.PlaySoundAndForget("kwiatek_levelup");

				CheckNewHighScorePC();
			}
		}
	}

	/// <summary>
	/// Runs after the score is saved and the clovers are added; it opens the entry dialog only if
	/// LeaderboardManager accepts ScoreTotal.
	/// </summary>
	void CheckNewHighScorePC()
	{
		if (LeaderboardManager.instance.CheckNewHighScorePC(ScoreTotal))
		{
			NewHighScorePopup.ShowDialog(ScoreTotal);
		}
	}

	void EnableMenu()
	{
		MenuButtons.SetActive(true);
	}

	void OnBtnFacebook()
	{
		Debug.LogWarning(this + " OnBtnFacebook - implement!!!");
	}

	void OnBtnTwitter()
	{
		Debug.LogWarning(this + " OnBtnTwitter - implement!!!");
	}
}
