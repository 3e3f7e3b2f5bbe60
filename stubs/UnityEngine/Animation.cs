// Stand-in for Unity's engine (UnityEngine), written for this project; not the real engine.
// Legacy Animation and Mecanim-style Animator over blank clips: clips have a length and events,
// no curves or poses. Playing clips advance with scaled time and fire the events they cross.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum QueueMode { PlayNow = 2 }

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public int intParameter;
		public Object objectReferenceParameter;
	}

	public sealed class AnimationClip : Object
	{
		readonly List<AnimationEvent> evts = new List<AnimationEvent>();

		public float length;
		public WrapMode wrapMode;

		public void AddEvent(AnimationEvent evt) {
			int i = evts.Count;
			while (i > 0 && evts[i - 1].time > evt.time) {
				--i;
			}
			evts.Insert(i, evt);
		}

		// Clips here carry events only, no curves: the object's pose stays as it is.
		public void SampleAnimation(GameObject go, float time) { }

		// Events in [from, to), plus those at exactly `to` when includeEnd.
		internal void Collect(float from, float to, bool includeEnd, List<AnimationEvent> into) {
			foreach (AnimationEvent e in evts) {
				if (e.time >= from && (e.time < to || (includeEnd && e.time <= to))) {
					into.Add(e);
				}
			}
		}

		// Advances a clip's time by step; returns the new time and collects the events crossed.
		// A looping clip wraps; otherwise `ended` tells that the end was reached (time clamped).
		internal float Advance(float prev, float step, bool loop, List<AnimationEvent> fired, out bool ended) {
			float now = prev + step;
			ended = false;
			if (now < length) {
				Collect(prev, now, false, fired);
				return now;
			}
			if (prev < length) {
				Collect(prev, length, true, fired);
			}
			if (!loop || length <= 0f) {
				ended = true;
				return length;
			}
			now -= length;
			for (int guard = 0; now >= length && guard < 100; ++guard) {
				Collect(0f, length, true, fired);
				now -= length;
			}
			Collect(0f, now, false, fired);
			return now;
		}
	}

	public sealed class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
		public float weight;
		public bool enabled;
		public int layer;
		public WrapMode wrapMode;

		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	public sealed class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		[SerializeField] List<AnimationClip> clips = new List<AnimationClip>();
		[SerializeField] List<string> clipNames = new List<string>();
		List<AnimationState> states;
		bool autoPlayed;

		List<AnimationState> States {
			get {
				if (states == null) {
					states = new List<AnimationState>();
					for (int i = 0; i < clips.Count; ++i) {
						AddState(clips[i], clipNames[i]);
					}
				}
				return states;
			}
		}

		void AddState(AnimationClip c, string n) {
			states.RemoveAll(s => s.name == n);
			states.Add(new AnimationState { name = n, clip = c, wrapMode = c.wrapMode });
		}

		public AnimationState this[string name] { get { return States.Find(s => s.name == name); } }

		public void AddClip(AnimationClip clip, string newName) {
			clips.Add(clip);
			clipNames.Add(newName);
			if (states != null) {
				AddState(clip, newName);
			}
		}

		// Stops the other states of its layer; a state already playing is not rewound.
		public bool Play(string animation) {
			AnimationState s = this[animation];
			if (s == null) {
				return false;
			}
			foreach (AnimationState o in States) {
				if (o != s && o.layer == s.layer) {
					Stop(o);
				}
			}
			if (!s.enabled) {
				s.time = 0f;
			}
			s.enabled = true;
			s.weight = 1f;
			return true;
		}

		// Leaf passes PlayNow: the state starts from its beginning at once, beside the others.
		public AnimationState PlayQueued(string animation, QueueMode queue) {
			AnimationState s = this[animation];
			if (s != null) {
				s.time = 0f;
				s.enabled = true;
				s.weight = 1f;
			}
			return s;
		}

		static void Stop(AnimationState s) {
			s.enabled = false;
			s.time = 0f;
		}

		// Poses are not modelled: sampling changes nothing.
		public void Sample() { }

		internal override void EngineEnable() {
			if (playAutomatically && clip != null && !autoPlayed) {
				autoPlayed = true;
				if (this[clip.name] == null) {
					AddClip(clip, clip.name);
				}
				Play(clip.name);
			}
		}

		internal void Advance(float dt) {
			List<AnimationEvent> fired = new List<AnimationEvent>();
			foreach (AnimationState s in States.ToArray()) {
				float step = dt * s.speed;
				if (!s.enabled || step == 0f) {
					continue;
				}
				if (step < 0f) {
					s.time = Mathf.Max(0f, s.time + step);
					continue;
				}
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : WrapMode.Once;
				bool loop = mode == WrapMode.Loop || mode == WrapMode.PingPong;
				float prev = s.time;
				s.time = s.clip.Advance(prev, step, loop, fired, out bool ended);
				if (ended && mode == WrapMode.ClampForever) {
					s.time = prev + step;
				} else if (ended) {
					Stop(s);
				}
			}
			foreach (AnimationEvent e in fired) {
				if (!live) {
					break;
				}
				Engine.FireEvent(go, e);
			}
		}
	}

	// Built in code (not Unity API): states each play a clip; a trigger enters a state; a state
	// with `next` enters it when its clip ends; the first state added is the default.
	public sealed class RuntimeAnimatorController : Object
	{
		internal sealed class State
		{
			public string name;
			public AnimationClip clip;
			public string next;
		}

		internal readonly List<State> states = new List<State>();
		internal readonly Dictionary<string, string> triggers = new Dictionary<string, string>();

		public void AddState(string state, AnimationClip clip, string next = null) {
			states.Add(new State { name = state, clip = clip, next = next });
		}

		public void AddTrigger(string trigger, string state) { triggers[trigger] = state; }

		internal State Find(string name) { return states.Find(s => s.name == name); }
	}

	public sealed class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		RuntimeAnimatorController.State current;
		float time;
		readonly List<string> triggers = new List<string>();

		public void SetTrigger(string name) {
			if (!triggers.Contains(name)) {
				triggers.Add(name);
			}
		}

		// Switches at once (no blending).
		public void CrossFade(string stateName, float transitionDuration) {
			Enter(stateName);
		}

		void Enter(string stateName) {
			RuntimeAnimatorController.State s = runtimeAnimatorController != null ? runtimeAnimatorController.Find(stateName) : null;
			if (s == null) {
				Engine.Report("Animator on '" + name + "': state '" + stateName + "' could not be found");
				return;
			}
			current = s;
			time = 0f;
		}

		internal override void EngineEnable() {
			triggers.Clear();
			EnterDefault();
		}

		void EnterDefault() {
			current = runtimeAnimatorController != null && runtimeAnimatorController.states.Count > 0 ? runtimeAnimatorController.states[0] : null;
			time = 0f;
		}

		internal void Advance(float dt) {
			if (runtimeAnimatorController == null) {
				return;
			}
			if (current == null) {
				EnterDefault();
			}
			foreach (string t in triggers) {
				if (runtimeAnimatorController.triggers.TryGetValue(t, out string target)) {
					triggers.Remove(t);
					Enter(target);
					break;
				}
			}
			float step = dt * speed;
			if (current == null || current.clip == null || step <= 0f) {
				return;
			}
			RuntimeAnimatorController.State s = current;
			bool loop = s.next == null && s.clip.wrapMode == WrapMode.Loop;
			List<AnimationEvent> fired = new List<AnimationEvent>();
			time = s.clip.Advance(time, step, loop, fired, out bool ended);
			if (ended && s.next != null) {
				Enter(s.next);
			}
			foreach (AnimationEvent e in fired) {
				if (!live) {
					break;
				}
				Engine.FireEvent(go, e);
			}
		}
	}
}
