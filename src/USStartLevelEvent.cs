/*
 * Sequencer event that passes its LevelNum to LevelController.EventStartLevel when fired, and does
 * nothing outside play mode.
 */
using UnityEngine;
using uSequencer;

[USequencerFriendlyName("Start Level")]
[USequencerEvent("FlowerGame/Start Level")]
public class USStartLevelEvent : USEventBase 
{
	public int LevelNum;

	public void Update()
	{
		Duration = -1;
	}

	public override void FireEvent()
	{
		if( Application.isPlaying == false )
		{	return;
		}
		LevelController.instance.EventStartLevel(LevelNum);
	}
	
	public override void ProcessEvent(float deltaTime)
	{
	}
}
