// Stand-in for Unity's engine (UnityEngine), written for this project; not the real engine.
// Engine: the driver for the start program and tests (not Unity API) and the core it runs:
// object lifecycle, messages found by name, coroutines, frames, deferred destroy, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> pendingDestroys = new List<Object>();
		static readonly List<Component> deferred = new List<Component>();
		static int deferDepth;
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly Dictionary<string, Func<Object>> resourceMakers = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
		static int pendingLoad = -1;
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		// Set by Application.Quit.
		public static bool QuitRequested;
		public static string LoadedSceneName;
		// Exceptions thrown by messages, coroutines and events (Unity logs them and goes on),
		// and Unity's error logs (bad scene names, coroutines on inactive objects...).
		public static readonly List<string> Errors = new List<string>();

		// Live scene objects (not prefabs/resources, not destroyed), active or not.
		public static IEnumerable<GameObject> Live {
			get { return objects.FindAll(go => !go.isAsset && !go.destroyed); }
		}

		public static void Reset() {
			foreach (GameObject go in objects.ToArray()) {
				if (!go.destroyed && go.transform.parentT == null) {
					DestroyTree(go);
				}
			}
			objects.Clear();
			pendingStarts.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
			deferred.Clear();
			deferDepth = 0;
			scenes.Clear();
			resourceMakers.Clear();
			resources.Clear();
			asyncLoads.Clear();
			pendingLoad = -1;
			Time.Reset();
			GUI.Reset();
			Input.acceleration = new Vector3(0f, 0f, -1f);
			Application.loadedLevel = 0;
			QuitRequested = false;
			LoadedSceneName = null;
			Errors.Clear();
		}

		public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void RegisterResource(string name, Func<Object> make) { resourceMakers[name] = make; }

		// Marks the hierarchy as an asset: no messages, not found, not destroyed by loads.
		public static GameObject MakePrefab(GameObject go) {
			MarkAsset(go);
			return go;
		}

		public static void LoadFirstScene() {
			if (scenes.Count == 0) {
				throw new InvalidOperationException("No scene registered");
			}
			LoadScene(0);
		}

		public static void Frame(float step = 1f / 30f) {
			Time.BeginFrame(step);
			RunStarts();
			// This frame loop sends no FixedUpdate and runs no physics step, whereas Unity sends
			// FixedUpdate on its fixed timestep before Update, zero or more times a frame.
			Phase("Update");
			RunCoroutines();
			foreach (Component c in ActiveComponents()) {
				if (c.live && c is Animation a) {
					a.Advance(Time.deltaTime);
				} else if (c.live && c is Animator an) {
					an.Advance(Time.deltaTime);
				}
			}
			Phase("LateUpdate");
			GUI.Reset();
			// OnGUI is sent once per frame here; Unity sends it at least twice a frame, for the
			// layout and repaint events, and again for each input event.
			Phase("OnGUI");
			ProcessDestroys();
			ProcessLoads();
			ProcessDestroys();
		}

		public static void SendApplicationPause(bool paused) {
			foreach (Component c in ActiveComponents()) {
				if (c is MonoBehaviour mb && mb.awoken && mb.go.activeInHierarchy) {
					Invoke(Pick(mb.GetType(), "OnApplicationPause", paused, true), mb, paused);
				}
			}
		}

		internal static void Report(string what) {
			Errors.Add(what);
			Console.Error.WriteLine("[engine] " + what);
		}

		// ---- lifecycle ----

		internal static void BeginDefer() { ++deferDepth; }

		internal static void EndDefer() {
			if (--deferDepth > 0) {
				return;
			}
			Component[] list = deferred.ToArray();
			deferred.Clear();
			foreach (Component c in list) {
				c.born = true;
			}
			foreach (Component c in list) {
				Activate(c);
			}
		}

		internal static void Attach(GameObject go, Component c) {
			c.go = go;
			go.components.Add(c);
			if (deferDepth > 0) {
				deferred.Add(c);
				return;
			}
			c.born = true;
			Activate(c);
		}

		static void MarkAsset(GameObject go) {
			go.isAsset = true;
			StopCoroutines(go);
			foreach (Transform t in go.transform.children) {
				MarkAsset(t.gameObject);
			}
		}

		static void Activate(Component c) {
			GameObject go = c.go;
			if (!c.born || c.destroyed || go.isAsset || !go.activeInHierarchy) {
				return;
			}
			if (!c.awoken) {
				c.awoken = true;
				c.EngineAwake();
				if (c.destroyed || !go.activeInHierarchy) {
					return;
				}
			}
			if (c.enabledFlag && !c.live) {
				c.live = true;
				c.EngineEnable();
			}
		}

		static void Deactivate(Component c) {
			if (c.live) {
				c.live = false;
				c.EngineDisable();
			}
		}

		internal static void SetEnabled(Component c, bool value) {
			if (c.enabledFlag == value) {
				return;
			}
			c.enabledFlag = value;
			if (value) {
				Activate(c);
			} else {
				Deactivate(c);
			}
		}

		internal static void SetActive(GameObject go, bool value) {
			if (go.activeSelfFlag == value) {
				return;
			}
			bool before = go.activeInHierarchy;
			go.activeSelfFlag = value;
			if (go.activeInHierarchy != before) {
				HierarchyChanged(go, !before);
			}
		}

		internal static void HierarchyChanged(GameObject go, bool nowActive) {
			if (go.isAsset) {
				return;
			}
			if (nowActive) {
				ActivateTree(go);
			} else {
				DeactivateTree(go);
			}
		}

		static void ActivateTree(GameObject go) {
			foreach (Component c in go.components.ToArray()) {
				if (!go.activeInHierarchy) {
					return;
				}
				Activate(c);
			}
			foreach (Transform t in go.transform.children.ToArray()) {
				if (t.gameObject.activeInHierarchy) {
					ActivateTree(t.gameObject);
				}
			}
		}

		static void DeactivateTree(GameObject go) {
			StopCoroutines(go);
			foreach (Component c in go.components.ToArray()) {
				Deactivate(c);
			}
			foreach (Transform t in go.transform.children.ToArray()) {
				if (t.gameObject.activeSelfFlag) {
					DeactivateTree(t.gameObject);
				}
			}
		}

		internal static void Destroy(Object o) {
			if (ReferenceEquals(o, null) || o.destroyed || o.destroyPending) {
				return;
			}
			if (o is Transform) {
				Report("Destroy ignored the Transform of '" + o.name + "': destroy its GameObject instead");
				return;
			}
			if (o is GameObject || o is Component) {
				o.destroyPending = true;
				pendingDestroys.Add(o);
			} else {
				o.destroyed = true;
			}
		}

		static void ProcessDestroys() {
			for (int i = 0; i < pendingDestroys.Count; ++i) {
				Object o = pendingDestroys[i];
				if (o.destroyed) {
					continue;
				}
				if (o is GameObject go) {
					DestroyTree(go);
				} else {
					DestroyComponent((Component)o);
				}
			}
			pendingDestroys.Clear();
		}

		static void CollectTree(GameObject go, List<GameObject> into) {
			into.Add(go);
			foreach (Transform t in go.transform.children) {
				CollectTree(t.gameObject, into);
			}
		}

		static void DestroyTree(GameObject root) {
			List<GameObject> all = new List<GameObject>();
			CollectTree(root, all);
			foreach (GameObject go in all) {
				StopCoroutines(go);
				foreach (Component c in go.components.ToArray()) {
					Deactivate(c);
				}
			}
			foreach (GameObject go in all) {
				foreach (Component c in go.components.ToArray()) {
					if (c.awoken && !c.destroyed) {
						c.EngineDestroy();
					}
				}
			}
			foreach (GameObject go in all) {
				StopCoroutines(go);
				foreach (Component c in go.components) {
					c.destroyed = true;
				}
				go.destroyed = true;
				objects.Remove(go);
			}
			Transform p = root.transform.parentT;
			if (p != null) {
				p.children.Remove(root.transform);
			}
		}

		static void DestroyComponent(Component c) {
			Deactivate(c);
			if (c.awoken) {
				c.EngineDestroy();
			}
			c.destroyed = true;
			c.go.components.Remove(c);
			if (c is MonoBehaviour mb) {
				StopCoroutines(mb);
			}
		}

		// ---- frames ----

		// Components of active live objects, in creation order (a snapshot).
		internal static List<Component> ActiveComponents() {
			List<Component> list = new List<Component>();
			foreach (GameObject go in objects) {
				if (!go.isAsset && go.activeInHierarchy) {
					list.AddRange(go.components);
				}
			}
			return list;
		}

		static void RunStarts() {
			while (pendingStarts.Count > 0) {
				MonoBehaviour[] list = pendingStarts.ToArray();
				pendingStarts.Clear();
				foreach (MonoBehaviour mb in list) {
					mb.startQueued = false;
					if (mb.started || !mb.live || mb.destroyed || mb.go.isAsset) {
						continue;
					}
					mb.started = true;
					if (Call(mb, "Start") is IEnumerator routine) {
						mb.StartCoroutine(routine);
					}
				}
			}
		}

		static void Phase(string message) {
			foreach (Component c in ActiveComponents()) {
				if (c is MonoBehaviour mb && mb.live && mb.started) {
					Call(mb, message);
				}
			}
		}

		// ---- coroutines ----

		static void RunCoroutines() {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done || co.resumedFrame == Time.frameCount) {
					continue;
				}
				if (co.owner.destroyed || !co.owner.go.activeInHierarchy) {
					co.done = true;
				} else if (co.Ready()) {
					Step(co);
				}
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void Step(Coroutine co) {
			co.resumedFrame = Time.frameCount;
			bool more;
			try {
				more = co.routine.MoveNext();
			} catch (Exception e) {
				Report("exception in coroutine of " + co.owner + ": " + e);
				more = false;
			}
			if (more) {
				co.SetWait(co.routine.Current);
				return;
			}
			co.done = true;
			foreach (Coroutine waiter in coroutines.ToArray()) {
				if (!waiter.done && waiter.wait == co && waiter.resumedFrame != Time.frameCount
				    && !waiter.owner.destroyed && waiter.owner.go.activeInHierarchy) {
					Step(waiter);
				}
			}
		}

		static void StopCoroutines(GameObject go) {
			foreach (Coroutine co in coroutines) {
				if (co.owner.go == go) {
					co.done = true;
				}
			}
		}

		internal static void StopCoroutines(MonoBehaviour mb) {
			foreach (Coroutine co in coroutines) {
				if (co.owner == mb) {
					co.done = true;
				}
			}
		}

		// ---- messages ----

		static MethodInfo[] Methods(Type type, string name) {
			if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) {
				return found;
			}
			List<MethodInfo> list = new List<MethodInfo>();
			HashSet<MethodInfo> seen = new HashSet<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && seen.Add(m.GetBaseDefinition())) {
						list.Add(m);
					}
				}
			}
			return methodCache[(type, name)] = list.ToArray();
		}

		// The method a message reaches: with a value, a one-parameter method that accepts it,
		// else a method without parameters.
		static MethodInfo Pick(Type type, string name, object value, bool hasValue) {
			MethodInfo none = null;
			foreach (MethodInfo m in Methods(type, name)) {
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) {
					none = none ?? m;
				} else if (hasValue && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) {
					return m;
				}
			}
			return none;
		}

		static object Invoke(MethodInfo m, object target, object value) {
			if (m == null) {
				return null;
			}
			try {
				object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
				return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			} catch (Exception e) {
				Report("exception in " + target + "." + m.Name + ": " + e);
				return null;
			}
		}

		internal static object Call(MonoBehaviour mb, string message) { return Invoke(Pick(mb.GetType(), message, null, false), mb, null); }

		// SendMessage: every MonoBehaviour on the object (private methods too); missing ones are
		// ignored. Inactive objects get no messages unless requireActive is false.
		internal static void Send(GameObject go, string name, bool requireActive = true) {
			if (go.destroyed || go.isAsset || (requireActive && !go.activeInHierarchy)) {
				return;
			}
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour && !c.destroyed) {
					Invoke(Pick(c.GetType(), name, null, false), c, null);
				}
			}
		}

		// An animation event: a one-parameter method gets the parameter matching its type.
		internal static void FireEvent(GameObject go, AnimationEvent e) {
			foreach (Component c in go.components.ToArray()) {
				if (!(c is MonoBehaviour) || c.destroyed) {
					continue;
				}
				foreach (MethodInfo m in Methods(c.GetType(), e.functionName)) {
					ParameterInfo[] ps = m.GetParameters();
					object arg = null;
					// Only int, enum and object-reference parameters are filled. A float, string
					// or AnimationEvent parameter, which Unity fills from the event, gets null
					// here, so reflection passes zero for a float.
					if (ps.Length == 1) {
						Type t = ps[0].ParameterType;
						if (t == typeof(int)) arg = e.intParameter;
						else if (t.IsEnum) arg = Enum.ToObject(t, e.intParameter);
						else if (t.IsInstanceOfType(e.objectReferenceParameter)) arg = e.objectReferenceParameter;
					}
					Invoke(m, c, arg);
					break;
				}
			}
		}

		// ---- scenes and resources ----

		internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }
		internal static int SceneCount { get { return scenes.Count; } }

		internal static void RequestLoad(int index) { pendingLoad = index; }

		internal static AsyncOperation RequestLoadAsync(int index) {
			AsyncOperation op = new AsyncOperation { sceneIndex = index };
			asyncLoads.Add(op);
			return op;
		}

		// Async loads run one after another: the first reaches 0.9 at the end of a frame, then is
		// activated at the end of a later frame that finds allowSceneActivation set.
		static void ProcessLoads() {
			if (pendingLoad >= 0) {
				int index = pendingLoad;
				pendingLoad = -1;
				LoadScene(index);
			}
			if (asyncLoads.Count > 0) {
				AsyncOperation op = asyncLoads[0];
				if (op.progress < 0.9f) {
					op.progress = 0.9f;
				} else if (op.allowSceneActivation) {
					asyncLoads.RemoveAt(0);
					LoadScene(op.sceneIndex);
					op.progress = 1f;
					op.isDone = true;
				}
			}
		}

		static void LoadScene(int index) {
			ProcessDestroys();
			foreach (GameObject go in objects.ToArray()) {
				if (!go.destroyed && !go.isAsset && !go.keep && go.transform.parentT == null) {
					DestroyTree(go);
				}
			}
			Application.loadedLevel = index;
			LoadedSceneName = scenes[index].Key;
			Time.levelNow = 0.0;
			BeginDefer();
			try {
				scenes[index].Value();
			} finally {
				EndDefer();
			}
		}

		internal static Object LoadResource(string name) {
			if (resources.TryGetValue(name, out Object o)) {
				return o;
			}
			if (!resourceMakers.TryGetValue(name, out Func<Object> make)) {
				return null;
			}
			BeginDefer();
			try {
				o = make();
				GameObject go = o as GameObject ?? (o is Component c ? c.gameObject : null);
				if (go != null) {
					MarkAsset(go);
				}
			} finally {
				EndDefer();
			}
			return resources[name] = o;
		}
	}
}
