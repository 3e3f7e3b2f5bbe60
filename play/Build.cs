// Small helpers the scene builders use to make objects as a scene file would hold them.
using UnityEngine;

static class B
{
	/// <summary>
	/// Creates a named object. The parent link is set only when a parent is given, so with null the
	/// object stays at the root of the scene.
	/// </summary>
	public static GameObject Obj(string name, GameObject parent = null) {
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		return go;
	}

	/// <summary>
	/// Parents the object first, then sets transform.position, which is the world position, so the
	/// vector is not an offset from the parent.
	/// </summary>
	public static GameObject Obj(string name, GameObject parent, Vector3 position) {
		GameObject go = Obj(name, parent);
		go.transform.position = position;
		return go;
	}

	/// <summary>
	/// Every call makes a new object, so each component added this way sits alone on its own named
	/// object.
	/// </summary>
	public static T Add<T>(string name, GameObject parent = null) where T : Component {
		return Obj(name, parent).AddComponent<T>();
	}

	public static AtlaserUILabel Label(string name, GameObject parent, string text = "") {
		AtlaserUILabel label = Add<AtlaserUILabel>(name, parent);
		label.text = text;
		return label;
	}

	// A button that sends functionName to target.
	public static GameObject Button(string name, GameObject parent, GameObject target, string functionName) {
		GameObject go = Obj(name, parent);
		AtlaserUIButtonMessage msg = go.AddComponent<AtlaserUIButtonMessage>();
		msg.target = target;
		msg.functionName = functionName;
		return go;
	}

	// A button that shows one panel and hides another (either may be null).
	public static GameObject Nav(string name, GameObject parent, GameObject show, GameObject hide) {
		GameObject go = Obj(name, parent);
		if (show != null) {
			Activate(go, show, true);
		}
		if (hide != null) {
			Activate(go, hide, false);
		}
		return go;
	}

	/// <summary>
	/// Adds a new AtlaserUIButtonActivate on each call, so one button can carry several. Nav relies
	/// on this to give one button both a show and a hide.
	/// </summary>
	public static void Activate(GameObject button, GameObject target, bool state) {
		AtlaserUIButtonActivate act = button.AddComponent<AtlaserUIButtonActivate>();
		act.target = target;
		act.state = state;
	}

	/// <summary>
	/// Makes a square texture of size by size pixels, 4 by 4 unless a size is given.
	/// </summary>
	public static Texture2D Tex(string name, int size = 4) {
		Texture2D tex = new Texture2D(size, size);
		tex.name = name;
		return tex;
	}

	/// <summary>
	/// Events are added in the order passed; with none, the clip has no events.
	/// </summary>
	public static AnimationClip Clip(string name, float length, WrapMode wrap, params AnimationEvent[] events) {
		AnimationClip clip = new AnimationClip { name = name, length = length, wrapMode = wrap };
		foreach (AnimationEvent e in events) {
			clip.AddEvent(e);
		}
		return clip;
	}

	public static AnimationEvent Ev(float time, string functionName, int intParameter = 0) {
		return new AnimationEvent { time = time, functionName = functionName, intParameter = intParameter };
	}

	/// <summary>
	/// Each clip is added under clip.name, so the clip's own name doubles as its key in the
	/// Animation.
	/// </summary>
	public static Animation Anim(GameObject go, params AnimationClip[] clips) {
		Animation anim = go.AddComponent<Animation>();
		foreach (AnimationClip clip in clips) {
			anim.AddClip(clip, clip.name);
		}
		return anim;
	}

	public static Animator Animator(GameObject go, RuntimeAnimatorController controller) {
		Animator animator = go.AddComponent<Animator>();
		animator.runtimeAnimatorController = controller;
		return animator;
	}
}
