/*
 * Sequencer event that plays the named MasterAudio sound when fired in play mode; Update keeps
 * Duration at -1, and the process and stop hooks do nothing.
 */
using UnityEngine;
using uSequencer;

[USequencerEvent("FlowerGame/Play Sound")]
[USequencerFriendlyName("Play Sound")]
public class USAudioManagerPlayEvent : USEventBase
{
	public string Clip;

	public void Update()
	{
		Duration = -1;
	}

	public override void FireEvent()
	{
		if( Application.isPlaying == false )
		{	return;
		}
		if( string.IsNullOrEmpty(Clip) == false )
		{
			MasterAudio.PlaySound( Clip );
		}
	}
	
	public override void ProcessEvent(float deltaTime)
	{
	}

	public override void StopEvent()
	{
	}
}
