// Stand-in for the MasterAudio audio middleware: no audio device; it keeps what plays (sounds,
// each playlist's clip, volume and state, the mute flags) so that a run can show it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MasterAudio : MonoBehaviour {
	// How long a one-shot sound stays listed as playing.
	public const float OneShotSeconds = 1f;

	// Names of the sounds playing now, in the order they started (a sound played again is listed once).
	public static readonly List<string> PlayingSounds = new List<string>();
	// Every sound group played so far.
	public static readonly List<string> RuntimeSoundGroupNames = new List<string>();
	// Sound effects muted (still listed: the middleware plays them at no volume).
	public static bool MixerMuted;
	// Music muted.
	public static bool PlaylistsMuted;

	private static readonly Dictionary<string, float> secondsLeft = new Dictionary<string, float>();

	void Update() {
		Tick(Time.unscaledDeltaTime);
	}

	// Ages the one-shot sounds; those past their time leave the list.
	public static void Tick(float seconds) {
		for (int i = PlayingSounds.Count - 1; i >= 0; --i) {
			string sound = PlayingSounds[i];
			secondsLeft[sound] -= seconds;
			if (secondsLeft[sound] <= 0f) {
				secondsLeft.Remove(sound);
				PlayingSounds.RemoveAt(i);
			}
		}
	}

	// A name with "loop" in it plays until StopAllOfSound; any other sound is listed for OneShotSeconds.
	public static void PlaySound(string sound) {
		if (string.IsNullOrEmpty(sound)) {
			return;
		}
		if (!RuntimeSoundGroupNames.Contains(sound)) {
			RuntimeSoundGroupNames.Add(sound);
		}
		if (!PlayingSounds.Contains(sound)) {
			PlayingSounds.Add(sound);
		}
		secondsLeft[sound] = sound.Contains("loop") ? float.PositiveInfinity : OneShotSeconds;
	}

	public static void PlaySoundAndForget(string sound) {
		PlaySound(sound);
	}

	public static void PlaySound3DAtVector3AndForget(string sound, Vector3 position) {
		PlaySound(sound);
	}

	public static void StopAllOfSound(string sound) {
		PlayingSounds.Remove(sound);
		secondsLeft.Remove(sound);
	}

	public static void StopAllPlaylists() {
		foreach (PlaylistController playlist in PlaylistController.Instances.ToArray()) {
			playlist.StopPlaylist();
		}
	}

	public static void StopPlaylist(string controllerName) {
		PlaylistController playlist = PlaylistController.InstanceByName(controllerName);
		if (playlist != null) {
			playlist.StopPlaylist();
		}
	}

	public static void TriggerPlaylistClip(string controllerName, string clip) {
		PlaylistController playlist = PlaylistController.InstanceByName(controllerName);
		if (playlist != null) {
			playlist.TriggerPlaylistClip(clip);
		}
	}
}

// One music player, named by its GameObject: its current clip, state and volume.
public class PlaylistController : MonoBehaviour {
	public enum PlaylistStates { Stopped, Playing }

	public static readonly List<PlaylistController> Instances = new List<PlaylistController>();

	// Clip names PlayRandomSong picks from.
	public List<string> Songs = new List<string>();
	public float playlistVolume = 1f;

	private PlaylistStates state = PlaylistStates.Stopped;
	private string currentClip;

	private bool bFading;
	private float fadeFrom, fadeTo, fadeSeconds, fadeTime;
	private Action fadeDone;

	public PlaylistStates PlaylistState { get { return state; } }
	// The clip playing, or null when stopped.
	public string CurrentClip { get { return currentClip; } }

	public static PlaylistController InstanceByName(string controllerName) {
		foreach (PlaylistController playlist in Instances) {
			if (playlist != null && playlist.name == controllerName) {
				return playlist;
			}
		}
		return null;
	}

	void OnEnable() {
		if (!Instances.Contains(this)) {
			Instances.Add(this);
		}
	}

	void OnDestroy() {
		Instances.Remove(this);
	}

	void Update() {
		if (!bFading) {
			return;
		}
		fadeTime += Time.unscaledDeltaTime;
		if (fadeTime < fadeSeconds) {
			playlistVolume = fadeFrom + (fadeTo - fadeFrom) * (fadeTime / fadeSeconds);
			return;
		}
		FinishFade();
	}

	// Moves playlistVolume to volume over seconds (unscaled time), then calls onDone.
	// A new fade replaces the running one and its onDone.
	public void FadeToVolume(float volume, float seconds, Action onDone = null) {
		bFading = true;
		fadeFrom = playlistVolume;
		fadeTo = volume;
		fadeSeconds = seconds;
		fadeTime = 0f;
		fadeDone = onDone;
		if (seconds <= 0f) {
			FinishFade();
		}
	}

	private void FinishFade() {
		playlistVolume = fadeTo;
		bFading = false;
		Action done = fadeDone;
		fadeDone = null;
		if (done != null) {
			done();
		}
	}

	// Stops at once and drops a running fade (the game always passes false: no fade-out here).
	public void StopPlaylist(bool onlyFadeOut = false) {
		state = PlaylistStates.Stopped;
		currentClip = null;
		bFading = false;
		fadeDone = null;
	}

	public void PlayRandomSong() {
		if (Songs.Count > 0) {
			TriggerPlaylistClip(Songs[UnityEngine.Random.Range(0, Songs.Count)]);
		}
	}

	public void TriggerPlaylistClip(string clip) {
		currentClip = clip;
		state = PlaylistStates.Playing;
	}

	// Clips have no length here, so a queued clip cannot wait for the current one: it plays now.
	public void QueuePlaylistClip(string clip) {
		TriggerPlaylistClip(clip);
	}
}

// LevelController has `using DarkTonic.MasterAudio;` (the middleware's own namespace); a namespace
// exists only through a type in it, so this empty type keeps that line compiling.
namespace DarkTonic.MasterAudio {
	public static class NamespaceHolder {
	}
}
