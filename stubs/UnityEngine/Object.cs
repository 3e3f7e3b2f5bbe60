// Stand-in for Unity's engine (UnityEngine), written for this project; not the real engine.
// Object: names, destroyed-means-null comparisons, deferred Destroy, Instantiate (hierarchy clone
// with serialized-field copy and reference remapping), FindObject(s)OfType, and the attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // reads the [Serializable]/[NonSerialized] flags, as Unity's serializer does

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		string _name = "";
		internal bool destroyed;
		internal bool destroyPending;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static implicit operator bool(Object o) { return Alive(o); }

		public static bool operator ==(Object a, Object b) {
			bool la = Alive(a), lb = Alive(b);
			if (!la || !lb) {
				return la == lb;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }

		public override int GetHashCode() { return id; }

		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }

		public static void DontDestroyOnLoad(Object target) {
			// Any object gets the flag with no warning, but scene loads check it only on root
			// objects. A kept child of an unkept root is therefore destroyed with its root, and
			// Unity logs a warning when DontDestroyOnLoad is called on a non-root object.
			GameObject go = target as GameObject ?? (target is Component c ? c.gameObject : null);
			if (go != null) {
				go.keep = true;
			}
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original); }

		public static Object FindObjectOfType(Type type) {
			Array all = FindObjectsOfType(type);
			return all.Length > 0 ? (Object)all.GetValue(0) : null;
		}

		// Active live objects only; the array's runtime type is type[].
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.objects.ToArray()) {
				if (go.isAsset || go.destroyed || !go.activeInHierarchy) {
					continue;
				}
				if (type.IsInstanceOfType(go)) {
					found.Add(go);
				}
				foreach (Component c in go.components) {
					if (type.IsInstanceOfType(c)) {
						found.Add(c);
					}
				}
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; ++i) {
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
	}

	// Instantiate: clones a GameObject hierarchy the way Unity's serializer would.
	static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		public static Object Clone(Object original) {
			if (ReferenceEquals(original, null)) {
				throw new ArgumentException("Instantiate needs an object to copy, not null");
			}
			Component comp = original as Component;
			GameObject src = original as GameObject ?? (comp != null ? comp.gameObject : null);
			if (src == null) {
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root;
			Engine.BeginDefer();
			try {
				root = CloneTree(src, null, map);
				root.name = src.name + "(Clone)";
				root.transform.localPosition = src.transform.position;
				root.transform.localRotation = src.transform.rotation;
				foreach (KeyValuePair<Object, Object> pair in map) {
					if (pair.Key is Component && !(pair.Key is Transform)) {
						CopyFields(pair.Key, pair.Value, map, 0);
					}
				}
			} finally {
				Engine.EndDefer();
			}
			return comp != null ? map[comp] : root;
		}

		static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map) {
			GameObject d = new GameObject(s.name);
			d.activeSelfFlag = s.activeSelfFlag;
			d.layer = s.layer;
			d.tag = s.tag;
			map[s] = d;
			map[s.transform] = d.transform;
			Transform st = s.transform, dt = d.transform;
			dt.localPosition = st.localPosition;
			dt.localRotation = st.localRotation;
			dt.localScale = st.localScale;
			if (parent != null) {
				dt.parentT = parent;
				parent.children.Add(dt);
			}
			foreach (Component c in s.components) {
				if (c is Transform) {
					continue;
				}
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.enabledFlag = c.enabledFlag;
				Engine.Attach(d, n);
				map[c] = n;
			}
			foreach (Transform child in st.children) {
				CloneTree(child.gameObject, dt, map);
			}
			return d;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth) {
			foreach (FieldInfo f in Fields(src.GetType())) {
				f.SetValue(dst, Copy(f.GetValue(src), map, depth));
			}
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth) {
			// A null field stays null in the clone, whereas Unity's serializer keeps no null for a
			// field of a custom serializable class and gives the clone a new instance.
			if (v == null) {
				return null;
			}
			if (v is Object o) {
				return map.TryGetValue(o, out Object m) ? m : o;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || depth > 8) {
				return v;
			}
			if (t.IsArray) {
				Array a = (Array)v;
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; ++i) {
					r.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				}
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList r = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) {
					r.Add(Copy(e, map, depth + 1));
				}
				return r;
			}
			if (t.IsValueType && t.Namespace == "UnityEngine") {
				return v;
			}
			object c = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, c, map, depth + 1);
			return c;
		}

		// Unity's serialized fields: public (not [NonSerialized]) or [SerializeField], of a type
		// the serializer keeps; not static, readonly, delegates or the engine's own base classes.
		static FieldInfo[] Fields(Type type) {
			if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) {
				return cached;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
			     && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					bool marked = f.IsPublic ? (f.Attributes & FieldAttributes.NotSerialized) == 0 : f.IsDefined(typeof(SerializeField), false);
					if (marked && !f.IsInitOnly && Serializable(f.FieldType)) {
						list.Add(f);
					}
				}
			}
			return fieldCache[type] = list.ToArray();
		}

		static bool Serializable(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) {
				return true;
			}
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) {
				return false;
			}
			if (t.IsArray) {
				return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			}
			if (t.IsGenericType) {
				return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			}
			if (t.IsValueType && t.Namespace == "UnityEngine") {
				return true;
			}
			return (t.Attributes & TypeAttributes.Serializable) != 0 && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
