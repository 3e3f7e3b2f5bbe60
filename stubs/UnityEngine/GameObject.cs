// Stand-in for Unity's engine (UnityEngine), written for this project; not the real engine.
// GameObject: components, active state, tag/layer, messages, find by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool isAsset;
		internal bool keep;
		readonly Transform _transform;

		public int layer;
		public string tag = "Untagged";

		public GameObject(string name) {
			this.name = name;
			Engine.objects.Add(this);
			_transform = new Transform();
			Engine.Attach(this, _transform);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy {
			get {
				if (!activeSelfFlag || destroyed) {
					return false;
				}
				Transform p = _transform.parentT;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value) { Engine.SetActive(this, value); }

		public bool CompareTag(string tag) { return this.tag == tag; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType) {
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Engine.Attach(this, c);
			return c;
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c)) {
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T[] GetComponents<T>() where T : Component {
			List<T> list = new List<T>();
			foreach (Component c in components) {
				if (c is T t) {
					list.Add(t);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) where T : Component {
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component {
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list) where T : Component {
			if (!includeInactive && !go.activeInHierarchy) {
				return;
			}
			foreach (Component c in go.components) {
				if (c is T t) {
					list.Add(t);
				}
			}
			foreach (Transform child in go._transform.children) {
				Collect(child.gameObject, includeInactive, list);
			}
		}

		/// <summary>
		/// A missing receiver is silent here, whereas Unity by default logs an error when no
		/// component on the object has the method.
		/// </summary>
		public void SendMessage(string methodName) { Engine.Send(this, methodName); }

		// Unity 4 shortcuts.
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		// The first active live object with this name.
		public static GameObject Find(string name) {
			// Only plain names match; Unity also accepts a path with slashes through the
			// hierarchy, which finds nothing here.
			return Engine.objects.Find(go => !go.isAsset && go.activeInHierarchy && go.name == name);
		}
	}
}
