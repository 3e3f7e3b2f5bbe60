// Stand-in for Unity's engine (UnityEngine), written for this project; not the real engine.
// Component, Behaviour, MonoBehaviour (messages, coroutines), Renderer, Material, colliders,
// Camera and ParticleSystem. No rendering, physics or particles: only the state the game reads.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool born, awoken, live, enabledFlag = true;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go != null ? go.transform : null; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) where T : Component { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }

		// Unity 4 shortcuts.
		public Animation animation { get { return go.animation; } }
		public Renderer renderer { get { return go.renderer; } }
		public Camera camera { get { return go.camera; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }

		// Engine hooks: first activation, becoming active and enabled, stopping being so, destroy.
		internal virtual void EngineAwake() { }
		internal virtual void EngineEnable() { }
		internal virtual void EngineDisable() { }
		internal virtual void EngineDestroy() { }
	}

	public class Behaviour : Component
	{
		public bool enabled { get { return enabledFlag; } set { Engine.SetEnabled(this, value); } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started, startQueued;

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (routine == null) {
				throw new NullReferenceException("routine is null");
			}
			if (destroyed || go == null || go.isAsset || !go.activeInHierarchy) {
				Engine.Report("StartCoroutine on '" + name + "' ignored: its object is not active");
				return null;
			}
			Coroutine co = new Coroutine(this, routine);
			Engine.coroutines.Add(co);
			Engine.Step(co);
			return co;
		}

		internal override void EngineAwake() { Engine.Call(this, "Awake"); }

		internal override void EngineEnable() {
			Engine.Call(this, "OnEnable");
			if (!started && !startQueued && live) {
				startQueued = true;
				Engine.pendingStarts.Add(this);
			}
		}

		internal override void EngineDisable() { Engine.Call(this, "OnDisable"); }
		internal override void EngineDestroy() { Engine.Call(this, "OnDestroy"); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		internal int resumedFrame = -1;
		internal object wait;
		internal double resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
		}

		internal void SetWait(object y) {
			wait = y;
			if (y is WaitForSeconds w) {
				resumeAt = Time.now + w.seconds;
			}
		}

		internal bool Ready() {
			if (wait is WaitForSeconds) {
				return Time.now + 1e-6 >= resumeAt;
			}
			if (wait is AsyncOperation op) {
				return op.isDone;
			}
			if (wait is Coroutine c) {
				return c.done;
			}
			return true;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal int sceneIndex = -1;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public class Renderer : Component
	{
		[SerializeField] Material m_Material;
		bool visible;

		/// <summary>
		/// Returns the assigned material itself; Unity's getter first gives this renderer its own
		/// copy, so the two differ when a material is shared.
		/// </summary>
		public Material material { get { return m_Material; } set { m_Material = value; } }

		// No camera culling: a renderer on an active object counts as visible.
		internal override void EngineEnable() {
			if (!visible) {
				visible = true;
				Engine.Send(go, "OnBecameVisible", false);
			}
		}

		internal override void EngineDisable() {
			if (visible) {
				visible = false;
				Engine.Send(go, "OnBecameInvisible", false);
			}
		}
	}

	public class Material : Object { }

	public class Collider : Component { }

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;
	}

	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float farClipPlane = 1000f;
	}

	public sealed class ParticleSystem : Component
	{
		bool playing;

		public bool isPlaying { get { return playing; } }

		// This system and those below it (the game always passes withChildren true).
		public void Play(bool withChildren) { SetPlaying(true); }
		public void Stop(bool withChildren) { SetPlaying(false); }

		/// <summary>
		/// Play and Stop ignore withChildren: false still reaches the systems below, unlike Unity,
		/// where false touches only this system.
		/// </summary>
		void SetPlaying(bool value) {
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) {
				ps.playing = value;
			}
		}

		internal override void EngineDisable() { playing = false; }
	}
}
