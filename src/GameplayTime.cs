using UnityEngine;

/// <summary>
/// Gameplay clock: Unity time scaled once more by TimeScale (the tutorial sets it to 0 while a
/// panel is shown). LevelController calls UpdateTime once a frame.
/// </summary>
public static class GameplayTime
{
	public static float TimeScale = 1f;

	public static float DeltaTime { get; private set; }

	private static float timeSinceLevelLoad;
	/// <summary>
	/// Gameplay seconds since the level loaded.
	/// </summary>
	public static float TimeSinceLevelLoad {
		get {
			CheckLevelLoaded();
			return timeSinceLevelLoad;
		}
	}

	/// <summary>
	/// Unity's time since load as last seen; when it goes back, a level was loaded.
	/// </summary>
	private static float lastUnityTimeSinceLevelLoad;

	public static void UpdateTime() {
		CheckLevelLoaded();
		DeltaTime = Time.deltaTime * TimeScale;
		timeSinceLevelLoad += DeltaTime;
	}

	private static void CheckLevelLoaded() {
		float unityTime = Time.timeSinceLevelLoad;
		if (unityTime < lastUnityTimeSinceLevelLoad) {
			timeSinceLevelLoad = 0f;
			// a tutorial panel left up does not freeze the next level
			TimeScale = 1f;
		}
		lastUnityTimeSinceLevelLoad = unityTime;
	}
}
