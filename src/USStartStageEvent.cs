/*
 * Sequencer event that passes its StageNum to LevelController.EventStartStage when fired, and does
 * nothing outside play mode.
 */
using UnityEngine;
using uSequencer;

[USequencerFriendlyName("Start Stage")]
[USequencerEvent("FlowerGame/Start Stage")]
public class USStartStageEvent : USEventBase 
{
	public int StageNum;

	public void Update()
	{
		Duration = -1;
	}

	public override void FireEvent()
	{
		if( Application.isPlaying == false )
		{	return;
		}
		LevelController.instance.EventStartStage(StageNum);
	}
	
	public override void ProcessEvent(float deltaTime)
	{
	}
}
