/*
 * Sequencer event that fades the camera with an argument of 1 when fired in play mode: ToBlack
 * calls FadeOut, while FromBlack and any other value fall through to FadeIn.
 */
using UnityEngine;
using uSequencer;

[USequencerFriendlyName("Camera Fade")]
[USequencerEvent("FlowerGame/Camera Fade")]
public class USFadeEvent : USEventBase 
{
	public GameplayCamera.FadeDirection Fade;

	public void Update()
	{
		Duration = -1;
	}

	public override void FireEvent()
	{
		if( Application.isPlaying == false )
		{	return;
		}
		switch( Fade )
		{
			case GameplayCamera.FadeDirection.ToBlack:
				CameraFade.instance.FadeOut( 1f );
				break;
			case GameplayCamera.FadeDirection.FromBlack:
			default:
				CameraFade.instance.FadeIn( 1f );
				break;
		}
	}
	
	public override void ProcessEvent(float deltaTime)
	{
	}
}
