using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Base of the game's behaviours: a cached transform, DefaultProperties on Awake and simple timers
/// that run on Time.deltaTime in Update.
/// </summary>
public class BaseMonoBehaviour : MonoBehaviour
{
	public Transform cachedTransform;

	#region ---------------------------- Lifecycle -----------------------------------
	protected virtual void Awake() {
		cachedTransform = transform;
		DefaultProperties();
	}

	protected virtual void Start() {
	}

	protected virtual void OnEnable() {
	}

	protected virtual void OnDisable() {
	}

	protected virtual void OnDestroy() {
	}

	/// <summary>
	/// Subclasses that override Update call base.Update, or their timers stop.
	/// </summary>
	protected virtual void Update() {
		UpdateTimers(Time.deltaTime);
	}

	protected virtual void DefaultProperties() {
	}
	#endregion //-- Lifecycle

	#region ---------------------------- Timers -----------------------------------
	private class Timer {
		public Action Callback;
		public float Remaining;
		public float Interval;
		public bool bRepeat;
	}

	private List<Timer> timers = new List<Timer>();

	/// <summary>
	/// Calls Callback after Seconds, every Seconds when bRepeat. Setting a running timer restarts it
	/// with the new values. Timers are found by delegate, so ClearTimer(MyMethod) matches.
	/// </summary>
	public void SetTimer(Action Callback, float Seconds, bool bRepeat = false) {
		Timer t = FindTimer(Callback);
		if (t == null) {
			t = new Timer();
			t.Callback = Callback;
			timers.Add(t);
		}
		t.Remaining = t.Interval = Seconds;
		t.bRepeat = bRepeat;
	}

	public void ClearTimer(Action Callback) {
		Timer t = FindTimer(Callback);
		if (t != null) {
			timers.Remove(t);
		}
	}

	public void ClearAllTimers() {
		timers.Clear();
	}

	public bool IsTimerActive(Action Callback) {
		return FindTimer(Callback) != null;
	}

	private Timer FindTimer(Action Callback) {
		for (int i = 0; i < timers.Count; ++i) {
			if (timers[i].Callback == Callback) {
				return timers[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Walks a snapshot, so callbacks may set or clear any timer. A repeating timer is re-armed
	/// before its callback runs: clearing it there stops it, setting it there keeps the new values.
	/// Timers set during this pass start counting on the next frame.
	/// </summary>
	private void UpdateTimers(float DeltaTime) {
		if (timers.Count == 0) {
			return;
		}
		Timer[] snapshot = timers.ToArray();
		foreach (Timer t in snapshot) {
			if (!timers.Contains(t)) {
				continue;
			}
			t.Remaining -= DeltaTime;
			if (t.Remaining > 0f) {
				continue;
			}
			if (t.bRepeat) {
				t.Remaining += t.Interval;
			} else {
				timers.Remove(t);
			}
			t.Callback();
		}
	}
	#endregion //-- Timers
}
