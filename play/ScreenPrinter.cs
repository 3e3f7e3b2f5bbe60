// The `screen` command: prints what a player would see now.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

static class ScreenPrinter
{
	/// <summary>
	/// Numbers are formatted with the invariant culture, so the decimal point is always "."
	/// whatever the machine's locale.
	/// </summary>
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	public static void Print() {
		string flags = "";
		// The input-blocked flag needs an event handler to exist; without one, nothing is printed
		// for input.
		if (AtlaserUICamera.eventHandler != null && !AtlaserUICamera.eventHandler.CanProcessInput) {
			flags += " (input blocked)";
		}
		if (Time.timeScale == 0f) {
			flags += " (time stopped)";
		}
		Console.WriteLine("scene: " + Engine.LoadedSceneName + flags);

		List<string> buttons = new List<string>();
		List<string> sprites = new List<string>();
		Console.WriteLine("labels:");
		// A single pass over the live objects skips any that are inactive in the hierarchy. Labels
		// are printed as they are found, while sprites and buttons are collected and printed after
		// the pass.
		foreach (GameObject go in Engine.Live) {
			if (!go.activeInHierarchy) {
				continue;
			}
			AtlaserUILabel label = go.GetComponent<AtlaserUILabel>();
			// Hidden labels and labels with empty text are left out.
			if (label != null && !label.IsHidden && !string.IsNullOrEmpty(label.text)) {
				Console.WriteLine("  " + go.name + ": " + label.text);
			}
			AtlaserSprite sprite = go.GetComponent<AtlaserSprite>();
			if (sprite != null && !string.IsNullOrEmpty(sprite.SpriteName)) {
				sprites.Add(go.name + "=" + sprite.SpriteName);
			}
			if (go.GetComponent<AtlaserUIButtonMessage>() != null || go.GetComponent<AtlaserUIButtonActivate>() != null) {
				buttons.Add(go.name);
			}
		}
		if (sprites.Count > 0) {
			Console.WriteLine("sprites: " + string.Join(", ", sprites));
		}
		// The buttons line is printed even when the list is empty, unlike the sprites line.
		Console.WriteLine("buttons: " + string.Join(", ", buttons));

		List<string> fades = new List<string>();
		foreach (var draw in GUI.Draws) {
			// A draw counts as a fade only when it starts at (0,0) and exactly matches the screen
			// size. It is printed as the texture name, or "?", with its alpha to two decimals,
			// e.g. "black 0.50".
			if (draw.rect.x == 0f && draw.rect.y == 0f && draw.rect.width == Screen.width && draw.rect.height == Screen.height) {
				fades.Add((draw.texture != null ? draw.texture.name : "?") + " " + F(draw.color.a, "0.00"));
			}
		}
		Console.WriteLine("fade: " + (fades.Count > 0 ? string.Join(", ", fades) : "none"));

		List<string> music = new List<string>();
		foreach (PlaylistController p in PlaylistController.Instances) {
			if (p != null) {
				music.Add(p.name + " " + (p.PlaylistState == PlaylistController.PlaylistStates.Playing ? "playing " + p.CurrentClip : "stopped")
					+ " vol " + F(p.playlistVolume, "0.00"));
			}
		}
		// The mute flags come after the per-controller entries, in the same semicolon-separated
		// music line.
		if (MasterAudio.PlaylistsMuted) {
			music.Add("music muted");
		}
		if (MasterAudio.MixerMuted) {
			music.Add("sound muted");
		}
		Console.WriteLine("music: " + string.Join("; ", music));
		Console.WriteLine("sounds: " + string.Join(", ", MasterAudio.PlayingSounds));
		if (AdNetwork.InterstitialRequests > 0) {
			Console.WriteLine("ads: " + AdNetwork.InterstitialRequests + " interstitial(s) asked for so far (the stand-in shows none)");
		}

		// Bugs, leaves, effects and camera are printed only when both a level controller and a
		// gameplay camera exist.
		if (LevelController.instance != null && GameplayCamera.instance != null) {
			PrintLevel();
		}
		PrintScenery();
	}

	// The small moving things: spinning icons, things flying along paths, leaves' animations.
	static void PrintScenery() {
		List<string> scenery = new List<string>();
		foreach (GameObject go in Engine.Live) {
			if (!go.activeInHierarchy) {
				continue;
			}
			if (go.GetComponent<Rotator>() != null) {
				scenery.Add(go.name + " turned " + F(Angle(Quaternion.identity, go.transform.localRotation), "0") + " deg");
			}
			if (go.GetComponent<BezierPathController>() != null) {
				scenery.Add(go.name + " at " + V(go.transform.position));
			}
			Animation anim = go.GetComponent<Animation>();
			Leaf leaf = go.GetComponent<Leaf>();
			if (anim != null && leaf != null) {
				// Each of the leaf's three clips is checked on its own, so a leaf blending two
				// clips lists both.
				foreach (string clip in new[] { leaf.AnimGrowName, leaf.AnimIdleName, leaf.AnimBugAttachName }) {
					AnimationState state = anim[clip];
					if (state != null && state.enabled && state.weight > 0f) {
						scenery.Add(go.name + " plays " + clip);
					}
				}
			}
		}
		if (scenery.Count > 0) {
			Console.WriteLine("scenery: " + string.Join(", ", scenery));
		}
	}

	static void PrintLevel() {
		List<string> bugs = new List<string>();
		List<string> leaves = new List<string>();
		List<string> effects = new List<string>();
		foreach (GameObject go in Engine.Live) {
			if (!go.activeInHierarchy) {
				continue;
			}
			BugController bug = go.GetComponent<BugController>();
			if (bug != null) {
				// A living bug that is not eating gets no suffix. A dead bug shows "dead",
				// whatever its eating flag.
				bugs.Add(go.name + " " + V(go.transform.position) + (bug.bIsAlive ? (bug.bIsEating ? " eating" : "") : " dead"));
			}
			Leaf leaf = go.GetComponent<Leaf>();
			if (leaf != null && leaf.LeafRenderer != null) {
				leaves.Add(go.name + "=" + leaf.LeafRenderer.material.name);
			}
			ParticleSystem ps = go.GetComponent<ParticleSystem>();
			if (ps != null && ps.isPlaying) {
				effects.Add(go.name);
			}
			// Catchers and the fly swat object are listed while active, even without playing
			// particles. An object that has both is listed twice.
			if (go.GetComponent<CatcherBaseController>() != null || go == LevelController.instance.FlySwatGO) {
				effects.Add(go.name);
			}
		}
		Console.WriteLine("bugs: " + (bugs.Count > 0 ? string.Join(", ", bugs) : "none"));
		Console.WriteLine("leaves: " + string.Join(", ", leaves));
		Console.WriteLine("effects: " + (effects.Count > 0 ? string.Join(", ", effects) : "none"));

		Transform cam = GameplayCamera.instance.transform;
		float angle = Angle(cam.rotation, LevelScene.CameraRotation);
		Vector3 moved = cam.position - LevelScene.CameraPosition;
		float fov = GameplayCamera.instance.camera.fieldOfView;
		// The camera line appears only when the camera has left its base pose by more than the
		// tolerances: 0.01 degrees, 0.001 units, or 0.001 in field of view.
		if (angle > 0.01f || moved.magnitude > 0.001f || Math.Abs(fov - LevelScene.CameraFov) > 0.001f) {
			Console.WriteLine("camera: moved " + F(moved.magnitude, "0.000") + ", turned " + F(angle, "0.00") + " deg, fov " + F(fov, "0.00"));
		}
	}

	// Degrees between two rotations.
	static float Angle(Quaternion a, Quaternion b) {
		// The absolute dot makes q and -q count as the same rotation, and the clamp stops rounding
		// above 1 from giving NaN. For example, identity against a 90-degree turn gives dot
		// 0.7071, acos 0.7854, and 2 × 0.7854 rad ≈ 90 degrees.
		float dot = Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w);
		return 2f * (float)Math.Acos(Math.Min(1f, dot)) * 180f / (float)Math.PI;
	}

	/// <summary>
	/// Each axis is printed to one decimal, e.g. "(1.0,-2.5,0.0)".
	/// </summary>
	static string V(Vector3 v) {
		return "(" + F(v.x, "0.0") + "," + F(v.y, "0.0") + "," + F(v.z, "0.0") + ")";
	}

	static string F(float f, string format) {
		return f.ToString(format, Inv);
	}
}
