/*
 * Plays Clip on Flower when ProcessEvent is called, either at once or after Delay seconds through
 * a coroutine.
 */
using System.Collections;
using UnityEngine;

public class BezierPathEvent_BeeProxy : BezierPathEvent {
	public AnimationClip	Clip;
	public GameObject			Flower;
	public float				Delay;
	
	protected override void Init() {
		// Init runs from the base Start. It adds Clip to Flower's Animation under the clip's name
		// when it is missing, so Play by that name can find it.
		if (Flower.animation[Clip.name] == null) {
			Debug.LogWarning(this + " Adding animation to GameObject, for performance add it manually");
			Flower.animation.AddClip(Clip, Clip.name);
		}
	}
	
	public override void ProcessEvent() {
		if (Delay > 0)
			StartCoroutine(PlayAnimDelay());
		else
			PlayAnim();
	}
	
	private void PlayAnim() {
		Flower.animation.Play(Clip.name);
	}
	
	private IEnumerator PlayAnimDelay() {
		yield return new WaitForSeconds (Delay);
		
		PlayAnim();
	}
}
