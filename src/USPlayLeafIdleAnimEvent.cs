/*
 * Sequencer event that, in play mode, looks for a Leaf component on the affected object and calls
 * PlayIdleAnim on it; objects without one are skipped.
 */
using UnityEngine;
using uSequencer;

[USequencerFriendlyName("Play Leaf IdleAnim")]
[USequencerEvent("FlowerGame/Play Leaf IdleAnim")]
public class USPlayLeafIdleAnimEvent : USEventBase 
{
	public void Update()
	{
		Duration = -1;
	}

	public override void FireEvent()
	{
		if( Application.isPlaying == false )
		{	return;
		}
		var Leaf = AffectedObject.GetComponent<Leaf>();
		if( Leaf )
		{
			Leaf.PlayIdleAnim();
		}
	}

	public override void ProcessEvent(float deltaTime)
	{
	}
	
	public override void StopEvent()
	{
	}
}
