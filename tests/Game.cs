// Test harness: starts the game as the start program does (its scenes, its frame loop, its
// commands), each test with its own PlayerPrefs file.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	readonly string prefs = Path.Combine(Path.GetTempPath(), "flower-test-" + Guid.NewGuid().ToString("N") + ".prefs");

	protected GameTest() {
		Engine.Reset();
		PlayerPrefs.FilePath = prefs;
		PlayerPrefs.DeleteAll();
		Billing.AnswerPaidForTests(false);
		MasterAudio.PlayingSounds.Clear();
		MasterAudio.MixerMuted = MasterAudio.PlaylistsMuted = false;
		GameplayTime.TimeScale = 1f;
		Scenes.Register();
	}

	public void Dispose() {
		Assert.Empty(Engine.Errors);
		Engine.Reset();
		File.Delete(prefs);
	}

	/// <summary>Loads the startup scene and waits until the main menu takes input.</summary>
	protected void StartGame() {
		Engine.LoadFirstScene();
		Run("wait 3");
	}

	/// <summary>From the title, with the saved level unlocked, into a level scene past its loading.</summary>
	protected void PlayLevel(int level) {
		GameSettings.UnlockedMaxLevel = Math.Max(GameSettings.UnlockedMaxLevel, level);
		StartGame();
		UISelectLevelManager.PlayLevel(level);
		Run("wait 3");
	}

	protected static void Run(params string[] lines) {
		foreach (string line in lines) {
			Program.Run(line);
		}
	}

	protected static GameObject Find(string name) {
		return GameObject.Find(name);
	}

	/// <summary>The text of an active, visible label; null when it does not show.</summary>
	protected static string Label(string name) {
		GameObject go = GameObject.Find(name);
		AtlaserUILabel label = go != null ? go.GetComponent<AtlaserUILabel>() : null;
		return label != null && !label.IsHidden ? label.text : null;
	}

	protected static bool Shown(string name) {
		return GameObject.Find(name) != null;
	}
}
