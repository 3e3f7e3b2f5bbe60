// Stand-in for Unity's engine (UnityEngine), written for this project; not the real engine.
// Time, Application (scene loading), Screen, Input, Resources, GUI (records what is drawn),
// textures and fonts, and Physics.SphereCastAll over sphere colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now, levelNow;

		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeSinceLevelLoad { get { return (float)levelNow; } }
		public static int frameCount { get; private set; }

		internal static void BeginFrame(float step) {
			++frameCount;
			unscaledDeltaTime = step;
			deltaTime = step * timeScale;
			now += deltaTime;
			levelNow += deltaTime;
		}

		internal static void Reset() {
			now = levelNow = 0.0;
			timeScale = 1f;
			deltaTime = unscaledDeltaTime = 0f;
			frameCount = 0;
		}
	}

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static int loadedLevel { get; internal set; }

		static int Index(string name) {
			int i = Engine.SceneIndex(name);
			if (i < 0) {
				Engine.Report("No scene named '" + name + "' is registered");
			}
			return i;
		}

		static bool Valid(int index) {
			if (index >= 0 && index < Engine.SceneCount) {
				return true;
			}
			Engine.Report("No scene is registered at index " + index);
			return false;
		}

		// The load happens at the end of the frame.
		public static void LoadLevel(int index) {
			if (Valid(index)) {
				Engine.RequestLoad(index);
			}
		}

		public static AsyncOperation LoadLevelAsync(int index) { return Valid(index) ? Engine.RequestLoadAsync(index) : null; }

		public static AsyncOperation LoadLevelAsync(string levelName) {
			int i = Index(levelName);
			return i >= 0 ? Engine.RequestLoadAsync(i) : null;
		}

		public static void Quit() { Engine.QuitRequested = true; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720; Unity reports the real screen or window size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Input
	{
		/// <summary>
		/// Settable here, unlike Unity's read-only value, which comes from the device's
		/// accelerometer.
		/// </summary>
		public static Vector3 acceleration { get; set; } = new Vector3(0f, 0f, -1f);
	}

	public static class Resources
	{
		public static Object Load(string path) { return Engine.LoadResource(path); }

		/// <summary>
		/// Unloads nothing and returns an operation already done; Unity frees unreferenced assets
		/// over later frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
	}

	// One GUI.DrawTexture call of the last frame's OnGUI.
	public sealed record GUIDraw(Rect rect, Texture texture, Color color);

	public static class GUI
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static readonly List<GUIDraw> Draws = new List<GUIDraw>();

		/// <summary>
		/// Draws nothing and ignores GUI.matrix: the call is only recorded in Draws with the
		/// current GUI.color.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image) {
			if (image != null) {
				Draws.Add(new GUIDraw(position, image, color));
			}
		}

		internal static void Reset() {
			color = Color.white;
			matrix = Matrix4x4.identity;
			Draws.Clear();
		}
	}

	public sealed class GUIStyleState
	{
		public Color textColor;
	}

	public sealed class GUIStyle
	{
		public Font font;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}
	}

	public sealed class Font : Object { }

	public struct RaycastHit
	{
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		// Every sphere collider on an active object, on a layer in the mask, that the
		// sphere swept along the ray (up to maxDistance) touches; nearest first.
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance, int layerMask) {
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 o = ray.origin, d = ray.direction;
			foreach (Component c in Engine.ActiveComponents()) {
				SphereCollider sc = c as SphereCollider;
				// Only sphere colliders are tested; Unity also hits box, capsule and mesh
				// colliders.
				if (sc == null || ((1 << sc.gameObject.layer) & layerMask) == 0) {
					continue;
				}
				Transform t = sc.transform;
				Vector3 centre = t.TransformPoint(sc.center), s = t.lossyScale;
				float reach = radius + sc.radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
				Vector3 rel = centre - o;
				float along = Vector3.Dot(rel, d);
				Vector3 closest = o + d * Mathf.Clamp(along, 0f, distance);
				if ((centre - closest).sqrMagnitude > reach * reach) {
					continue;
				}
				float hit = Mathf.Max(0f, along - MathF.Sqrt(Mathf.Max(0f, reach * reach - (rel.sqrMagnitude - along * along))));
				hits.Add(new RaycastHit { collider = sc, distance = hit });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}
	}
}
