/*
 * Sequencer event that passes its play flag, intro, loop and no-music clip names, and its delay to
 * LevelController.OnFlowerMusic when fired in play mode. The clip names have defaults that each
 * event can override.
 */
using UnityEngine;
using uSequencer;

[USequencerFriendlyName("Flower Music")]
[USequencerEvent("FlowerGame/Flower Music")]
public class USFlowerMusicPlayEvent : USEventBase 
{
	public string MusicIntroClip = "ingame_02_start_01_stereo";
	public string MusicClip = "ingame_02_loop_01_stereo";
	public string NoMusicClip = "tlo_loop_01_stereo";
	public bool Play;
	public float MusicDelay = 0.0f;

	public void Update()
	{
		Duration = -1;
	}

	public override void FireEvent()
	{
		if( Application.isPlaying == false )
		{	return;
		}
		LevelController.instance.OnFlowerMusic( Play, MusicIntroClip, MusicClip, NoMusicClip, MusicDelay );
	}
	
	public override void ProcessEvent(float deltaTime)
	{
	}

	public override void StopEvent()
	{
	}
}
