// Stand-in for the uSequencer timeline tool: a USSequencer fires the events placed on its child
// objects at their FireTime, in order, on scaled time. No editor, tracks or curves.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace uSequencer {
	// One event on a timeline: FireEvent is called once when the timeline reaches FireTime.
	public abstract class USEventBase : MonoBehaviour {
		public float FireTime;
		public float Duration;
		public GameObject AffectedObject;

		public abstract void FireEvent();
		public abstract void ProcessEvent(float deltaTime);
		public virtual void StopEvent() {
		}
	}

	// Where the event shows in the tool's menu (kept for the callers' attributes only).
	[AttributeUsage(AttributeTargets.Class)]
	public class USequencerEventAttribute : Attribute {
		public USequencerEventAttribute(string eventPath) {
		}
	}

	// The event's name in the tool (kept for the callers' attributes only).
	[AttributeUsage(AttributeTargets.Class)]
	public class USequencerFriendlyNameAttribute : Attribute {
		public USequencerFriendlyNameAttribute(string friendlyName) {
		}
	}

	// A pause point: the sequencer that fires it pauses at its time until Play() is called again.
	[USequencerEvent("Sequence/Pause Sequence")]
	[USequencerFriendlyName("Pause Sequence")]
	public class USPauseSequenceEvent : USEventBase {
		public override void FireEvent() {
		}

		public override void ProcessEvent(float deltaTime) {
		}
	}
}

// The timeline player (global namespace, as LevelController names it).
public class USSequencer : MonoBehaviour {
	private List<uSequencer.USEventBase> events;
	private int nextEvent;
	private float runningTime;
	private bool bPlaying;

	public float RunningTime { get { return runningTime; } }
	// Starts from 0 the first time, else resumes where it stopped or paused.
	public void Play() {
		FindEvents();
		bPlaying = true;
	}

	// Moves the timeline to time without firing the events passed over; those at or after it fire later.
	public void SkipTimelineTo(float time) {
		FindEvents();
		runningTime = time;
		nextEvent = 0;
		while (nextEvent < events.Count && events[nextEvent].FireTime < time) {
			nextEvent++;
		}
	}

	void Update() {
		if (!bPlaying) {
			return;
		}
		runningTime += Time.deltaTime;
		while (bPlaying && nextEvent < events.Count && events[nextEvent].FireTime <= runningTime) {
			uSequencer.USEventBase fired = events[nextEvent++];
			if (fired == null) {
				continue;
			}
			fired.FireEvent();
			if (fired is uSequencer.USPauseSequenceEvent) {
				runningTime = fired.FireTime;
				bPlaying = false;
			}
		}
		// Stops after the last event.
		if (nextEvent >= events.Count) {
			bPlaying = false;
		}
	}

	// The events on all descendants, by FireTime (equal times keep hierarchy order); found once.
	private void FindEvents() {
		if (events != null) {
			return;
		}
		events = new List<uSequencer.USEventBase>();
		AddEvents(transform);
		events = events.OrderBy(e => e.FireTime).ToList();
	}

	private void AddEvents(Transform parent) {
		for (int i = 0; i < parent.childCount; ++i) {
			Transform child = parent.GetChild(i);
			events.AddRange(child.GetComponents<uSequencer.USEventBase>());
			AddEvents(child);
		}
	}
}
