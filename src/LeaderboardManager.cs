using UnityEngine;
using System;
using System.Collections.Generic;

public class LeaderboardEntry
{
	public string PlayerName;
	public int Score;
}

/// <summary>
/// The PC leaderboard: a local top-10 table kept in PlayerPrefs, one "name\tscore" line per entry,
/// best first.
/// </summary>
public class LeaderboardManager
{
	private const string PrefsKey = "Leaderboard";
	private const int MaxEntries = 10;

	private static LeaderboardManager mInst;
	public static LeaderboardManager instance {
		get {
			if (mInst == null) {
				mInst = new LeaderboardManager();
			}
			return mInst;
		}
	}

	/// <summary>
	/// Answers at once. An unreadable table answers failure with Strings.FAILED_TO_RETRIEVE_DATA.
	/// </summary>
	public void RetrieveLeaderboardScores(Action<LeaderboardEntry[], bool, string> Callback) {
		List<LeaderboardEntry> entries = Load();
		if (entries == null) {
			Callback(null, false, Strings.FAILED_TO_RETRIEVE_DATA);
		} else {
			Callback(entries.ToArray(), true, string.Empty);
		}
	}

	/// <summary>
	/// True when Score would enter the table. An unreadable table counts as empty.
	/// </summary>
	public bool CheckNewHighScorePC(int Score) {
		List<LeaderboardEntry> entries = Load() ?? new List<LeaderboardEntry>();
		if (entries.Count < MaxEntries) {
			return Score > 0;
		}
		return Score > entries[entries.Count - 1].Score;
	}

	/// <summary>
	/// Inserts below equal scores and keeps the best 10. An unreadable table is started anew.
	/// </summary>
	public void SubmitScorePC(string PlayerName, int Score) {
		List<LeaderboardEntry> entries = Load() ?? new List<LeaderboardEntry>();
		LeaderboardEntry entry = new LeaderboardEntry();
		// Tabs and line breaks separate the saved entries, so a name cannot hold them.
		entry.PlayerName = PlayerName.Replace("\t", "").Replace("\n", "").Replace("\r", "");
		entry.Score = Score;

		int index = 0;
		while (index < entries.Count && entries[index].Score >= Score) {
			++index;
		}
		entries.Insert(index, entry);
		if (entries.Count > MaxEntries) {
			entries.RemoveRange(MaxEntries, entries.Count - MaxEntries);
		}
		Save(entries);
	}

	/// <summary>
	/// Returns null when a line does not parse.
	/// </summary>
	private List<LeaderboardEntry> Load() {
		List<LeaderboardEntry> entries = new List<LeaderboardEntry>();
		foreach (string line in PlayerPrefs.GetString(PrefsKey, "").Split('\n')) {
			if (line.Length == 0) {
				continue;
			}
			string[] fields = line.Split('\t');
			LeaderboardEntry entry = new LeaderboardEntry();
			if (fields.Length != 2 || !int.TryParse(fields[1], out entry.Score)) {
				Debug.LogWarning("LeaderboardManager: unreadable entry [" + line + "]");
				return null;
			}
			entry.PlayerName = fields[0];
			entries.Add(entry);
		}
		// Saved best first by SubmitScorePC.
		return entries;
	}

	private void Save(List<LeaderboardEntry> entries) {
		string[] lines = new string[entries.Count];
		for (int i = 0; i < entries.Count; ++i) {
			lines[i] = entries[i].PlayerName + "\t" + entries[i].Score;
		}
		PlayerPrefs.SetString(PrefsKey, string.Join("\n", lines));
	}
}
