/*
 * Base for path events: Start runs the overridable Init, and ProcessEvent triggers the event.
 */
using UnityEngine;

public abstract class  BezierPathEvent: MonoBehaviour {	
	void Start() { Init(); }

	protected virtual void Init() {}

	public abstract void ProcessEvent();
}
