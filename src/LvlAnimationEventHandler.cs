/// <summary>
/// Lvl Animation Event Handler interfaj do eventow animacji 
/// rozpoczecia kolejnych etapow wyzwania oraz zakonczenia calego wyzwania
/// </summary>
using UnityEngine;

/// <summary>
/// Animation events call these methods by name, private ones included; renaming a method quietly
/// breaks the matching clip event.
/// </summary>
public class LvlAnimationEventHandler : MonoBehaviour 
{
    // Przypisanie eventow do startu konkretnych etapow
	private void EventFade(GameplayCamera.FadeDirection FadeDirection)
	{
		Debug.Log(this + " EventFade with direction " + FadeDirection.ToString());
		LevelController.instance.EventFadeDeprecated(FadeDirection);
	}
	
	//ok - to trzeba to tym zapauzowac
	private void EventPause()
	{
		Debug.Log(this + " Event pause");
		// Pauses both the legacy clip and the Animator, if there is one; the clip name must exist
		// on the Animation component.
		this.animation["lvl_guzmania_clip_legacy"].speed = 0f;
		Animator animator = this.GetComponent<Animator>();
		if (animator != null)
		{
			animator.speed = 0f;
		}
	}

	//to znowu trzeba puscic
	public void EventPlay()
	{
		Debug.Log(this + " Event pause");
		this.animation["lvl_guzmania_clip_legacy"].speed = 1f;
		Animator animator = this.GetComponent<Animator>();
		if (animator != null)
		{
			animator.speed = 1f;
		}
	}
	
	//ok - ta animacja zaczyna lecace nasionko (upuszczanie nasiona)
	public void EventSeed()
	{
		// Sound group names must match groups set up in Master Audio.
		MasterAudio.PlaySoundAndForget("upadek");
	}
	
	//ok - ta animacja dziala przy upadku nasiona na ziemie
	public void EventGround()
	{
		MasterAudio.PlaySoundAndForget("ziemia");
	}
	
	//ok - ta animacja dziala przy wyrastaniu rosliny na 2 etapie
	public void EventGrow()
	{
		MasterAudio.PlaySoundAndForget("kwiatek_rosnie");
    }


	//ok - daje LVLowi sygnal do demo dla danego stage'a
	private void EventStartStage(int stage)
	{
		Debug.Log(this + " EventStartStage for stage " + stage);
		// The animation then stays stopped until EventPlay sets the speed back to 1.
		LevelController.instance.EventStartStageDeprecated(stage, this);
		
		//to trzeba tak finalnie zapauzowac
		this.animation["lvl_guzmania_clip_legacy"].speed = 0f;
		Animator animator = this.GetComponent<Animator>();
		if (animator != null)
		{
			animator.speed = 0f;
		}
	}
	
	private void EventStartLevel(int level)
	{
		Debug.Log(this + " EventStartLevel for level " + level);
		LevelController.instance.EventStartLevelDeprecated(level, this);
	}
	
	private void EventFinishedLvlAnimation()
	{
		LevelController.instance.EventFinishedLvlAnimation();
	}
	
	private void EventPlayGOAnimation(GameObject go)
	{
	}
    
}
