/*
 * Sequencer event that, in play mode only, calls EventFinishedLvlAnimation on the LevelController
 * instance.
 */
using UnityEngine;
using uSequencer;

[USequencerFriendlyName("End Level")]
[USequencerEvent("FlowerGame/End Level")]
public class USEndLevelEvent : USEventBase 
{
	public override void FireEvent()
	{
		if( Application.isPlaying == false )
		{	return;
		}
		LevelController.instance.EventFinishedLvlAnimation();
	}
	
	public override void ProcessEvent(float deltaTime)
	{		
	}
}
