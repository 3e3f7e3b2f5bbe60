/*
 * Poses the object at Clip's first frame on Start by sampling the state once at full weight, then
 * disables the state.
 */
using UnityEngine;

public class StopAnimationAtFirstFrame : MonoBehaviour

{
	public AnimationClip Clip;
	void  Start (){
			if (animation != null && Clip != null && animation[Clip.name] != null) {
			var state = animation[Clip.name]; 
			state.time = 0; 
			state.enabled = true; 
			state.weight = 1; 
			animation.Sample();
			state.weight = 0; 
			state.enabled = false;}
	}
}
