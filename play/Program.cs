// The start program: runs the game in a console, doing the engine's part. It registers the
// scenes, loads the first one and reads typed commands, one a line, running frames of 1/30 s.
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
	/// <summary>
	/// The time of one frame. For example, wait 1.5 becomes round(1.5 / (1/30)) = 45 frames, while
	/// wait 0.01 rounds to 0 frames.
	/// </summary>
	const float Step = 1f / 30f;
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	static int Main() {
		Scenes.Register();
		Engine.LoadFirstScene();
		string line;
		// Blank and # lines are skipped without an echo; every other line is echoed, and quit ends
		// the loop. An exception only prints a note, so a bad line such as wait with no number
		// does not stop the run.
		while ((line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) {
				continue;
			}
			Console.WriteLine("> " + line);
			if (line == "quit") {
				break;
			}
			try {
				Run(line);
			} catch (Exception e) {
				Console.WriteLine("(could not run that: " + e.Message + ")");
			}
			// Checked after each command, because that command's frames may have requested a quit.
			if (Engine.QuitRequested) {
				Console.WriteLine("(application quit)");
				break;
			}
		}
		return 0;
	}

	static void Frames(int count) {
		// Stops early once a quit is requested, so no further frames run.
		for (int i = 0; i < count && !Engine.QuitRequested; ++i) {
			Engine.Frame(Step);
		}
	}

	internal static void Run(string line) {
		// Main passes only trimmed, non-empty lines, so w[0] exists; extra spaces are dropped.
		string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (w[0]) {
		case "wait":
			Frames((int)Math.Round(float.Parse(w[1], Inv) / Step));
			break;
		case "click":
			// The rest of the line is the name, so names containing spaces still work.
			Click(Rest(line, 1));
			break;
		case "type":
			TypeText(w[1], Rest(line, 2));
			break;
		case "use":
			Use(w[1], Rest(line, 2));
			break;
		case "tilt":
			Input.acceleration = new Vector3(float.Parse(w[1], Inv), float.Parse(w[2], Inv), float.Parse(w[3], Inv));
			break;
		case "pause":
		case "resume":
			Engine.SendApplicationPause(w[0] == "pause");
			// One frame is run right after the pause or resume message is sent.
			Frames(1);
			break;
		case "screen":
			ScreenPrinter.Print();
			break;
		default:
			Console.WriteLine("(unknown command; use wait, click, type, use, tilt, pause, resume, screen, quit)");
			break;
		}
	}

	// The text after the first n words.
	static string Rest(string line, int n) {
		// For example, "type NameInput  Ann Lee" with n = 2 gives "Ann Lee". With too few words
		// the result is an empty string.
		string rest = line;
		for (int i = 0; i < n; ++i) {
			int space = rest.IndexOf(' ');
			rest = space < 0 ? "" : rest.Substring(space + 1).TrimStart();
		}
		return rest;
	}

	static void Click(string name) {
		GameObject go = GameObject.Find(name);
		if (go == null) {
			Console.WriteLine("(no button " + name + " on screen)");
			return;
		}
		if (!AtlaserUICamera.Click(go)) {
			Console.WriteLine("(input blocked)");
		}
		// A frame runs even when the input was blocked.
		Frames(1);
	}

	static void TypeText(string name, string text) {
		GameObject go = GameObject.Find(name);
		UIInput input = go != null ? go.GetComponent<UIInput>() : null;
		if (input == null) {
			Console.WriteLine("(no input " + name + " on screen)");
			return;
		}
		input.Type(text);
		Frames(1);
	}

	// A touch on an object with the chosen weapon, as the input layer would turn it into
	// LevelController's calls.
	static void Use(string weapon, string target) {
		LevelController level = LevelController.instance;
		if (level == null || GameplayCamera.instance == null) {
			Console.WriteLine("(not in a level)");
			return;
		}
		GameObject go = FindTarget(target);
		if (go == null) {
			Console.WriteLine("(no " + target + " to touch)");
			return;
		}
		// The ray runs from the camera through the target's position, with its direction scaled to
		// unit length, and the rotation faces along it.
		Vector3 position = go.transform.position;
		Vector3 from = GameplayCamera.instance.transform.position;
		Vector3 direction = position - from;
		direction = direction * (1f / direction.magnitude);
		Ray ray = new Ray(from, direction);
		Quaternion rotation = Quaternion.LookRotation(direction);
		switch (weapon) {
		case "flyswat":
			level.ActivateFlySwat(position, rotation, ray);
			break;
		case "spray":
			// Spray is switched on before its location is set.
			level.ActivateSpray();
			level.SetSprayLocationRotation(position, rotation, ray);
			break;
		case "gas":
			level.ActivateGas(position, rotation);
			break;
		default:
			Console.WriteLine("(weapons: flyswat, spray, gas)");
			// An unknown weapon returns before any frame runs.
			return;
		}
		Console.WriteLine("(" + weapon + " at " + go.name + ")");
		Frames(1);
	}

	// An exact name, else the first live bug whose name holds the text (any case).
	static GameObject FindTarget(string text) {
		GameObject exact = GameObject.Find(text);
		if (exact != null) {
			return exact;
		}
		// Falls back to the order of Engine.Live. For example, "use flyswat ant" hits whichever of
		// Ant or RedAnt comes first while alive and active.
		foreach (GameObject go in Engine.Live) {
			BugController bug = go.GetComponent<BugController>();
			if (bug != null && bug.bIsAlive && go.activeInHierarchy && go.name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0) {
				return go;
			}
		}
		return null;
	}
}
