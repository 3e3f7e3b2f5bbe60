using System.Collections.Generic;
using UnityEngine;

// The level's camera: each LateUpdate it starts from its base pose, adds the playing camera
// anims, runs its modifiers (shake, then tilt) and puts the result on its transform and Camera.

public class GameplayCamera : MonoBehaviour
{
	//////////////////////////////////////////////////////////////////////////

	public static GameplayCamera instance;

	/// A point of view: where the camera is, where it looks and its field of view.
	public struct FPOV
	{
		public Vector3 Position;
		public Quaternion Rotation;
		public float Fov;
	}

	public enum ECameraAnimPlaySpace
	{
		CAPS_CameraLocal,
		CAPS_World
	}

	public enum FadeDirection
	{
		ToBlack,
		FromBlack
	}

	//////////////////////////////////////////////////////////////////////////

	private CameraModifier_CameraShake CameraShakeCamMod;
	private CameraModifier_CameraTilt CameraTiltCamMod;

	/// Run in this order after the anims.
	private List<CameraModifier> ModifierList = new List<CameraModifier>();

	private List<CameraAnim> ActiveAnims = new List<CameraAnim>();

	/// The pose the scene gave the camera; anims and modifiers are offsets from it.
	private FPOV BasePOV;

	/// Camera anims are sampled onto it (see CameraAnim.SampleClip).
	private GameObject AnimSampleObject;

	//////////////////////////////////////////////////////////////////////////

	void Awake()
	{
		instance = this;

		CameraShakeCamMod = new CameraModifier_CameraShake();
		CameraShakeCamMod.Init();
		ModifierList.Add(CameraShakeCamMod);

		CameraTiltCamMod = new CameraModifier_CameraTilt();
		CameraTiltCamMod.Init();
		ModifierList.Add(CameraTiltCamMod);

		CaptureBasePOV();

		AnimSampleObject = new GameObject(name + "_AnimSample");
		AnimSampleObject.AddComponent<Camera>().enabled = false;
	}

	void Start()
	{
		// Again once the scene is set up, in case the pose was placed after Awake.
		CaptureBasePOV();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	private void CaptureBasePOV()
	{
		BasePOV.Position = transform.position;
		BasePOV.Rotation = transform.rotation;
		BasePOV.Fov = camera != null ? camera.fieldOfView : 60.0f;
	}

	void LateUpdate()
	{
		FPOV POV = BasePOV;

		for (int i = 0; i < ActiveAnims.Count; i++)
		{
			ActiveAnims[i].Update();
			ActiveAnims[i].ApplyToView(ref POV);
		}
		ActiveAnims.RemoveAll(a => a.bFinished);

		for (int i = 0; i < ModifierList.Count; i++)
		{
			// A modifier returning true stops the chain for this frame.
			if (ModifierList[i].ModifyCamera(this, ref POV))
				break;
		}

		transform.position = POV.Position;
		transform.rotation = POV.Rotation;
		if (camera != null)
			camera.fieldOfView = POV.Fov;
	}

	//////////////////////////////////////////////////////////////////////////

	/// Plays the shake GameplayCameraShakes holds for Type; no shake of that type: nothing.
	public void PlayCameraShakeByType(GameplayCameraShakes.EShakeType Type, float Scale, ECameraAnimPlaySpace PlaySpace)
	{
		GameplayCameraShakes Shakes = GetComponent<GameplayCameraShakes>();
		if (Shakes != null)
		{
			CameraShakeCamMod.AddCameraShake(Shakes.GetShake(Type), Scale, PlaySpace);
		}
	}

	public void StopCameraShake(CameraShake Shake)
	{
		CameraShakeCamMod.RemoveCameraShake(Shake);
	}

	public CameraModifier_CameraTilt GetCameraTiltCamMod()
	{
		return CameraTiltCamMod;
	}

	//////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// Starts Anim and returns its instance (null for no clip). With bSingleInstance, a playing
	/// instance of the same clip is restarted with these settings instead of adding another.
	/// </summary>
	public CameraAnim PlayCameraAnim(AnimationClip Anim, float Rate, float Scale, float BlendInTime, float BlendOutTime, bool bLoop, bool bRandomStartTime, float Duration, bool bSingleInstance)
	{
		if (Anim == null)
			return null;

		CameraAnim Inst = bSingleInstance ? FindExistingCameraAnimInst(Anim) : null;
		if (Inst == null)
		{
			Inst = new CameraAnim();
			Inst.SampleObject = AnimSampleObject;
			ActiveAnims.Add(Inst);
		}

		Inst.Play(Anim, Rate, Scale, BlendInTime, BlendOutTime, bLoop, bRandomStartTime, Duration);
		return Inst;
	}

	/// Immediate removes it now; else it blends out and is removed when done.
	public void StopCameraAnim(CameraAnim AnimInst, bool bImmediate)
	{
		if (AnimInst == null)
			return;

		AnimInst.Stop(bImmediate);
		if (AnimInst.bFinished)
			ActiveAnims.Remove(AnimInst);
	}

	/// The first playing instance of Anim, or null.
	public CameraAnim FindExistingCameraAnimInst(AnimationClip Anim)
	{
		return ActiveAnims.Find(a => !a.bFinished && a.AnimClip == Anim);
	}

	public void StopAllCameraAnimsByType(AnimationClip Anim, bool bImmediate)
	{
		for (int i = ActiveAnims.Count - 1; i >= 0; i--)
		{
			if (ActiveAnims[i].AnimClip == Anim)
				StopCameraAnim(ActiveAnims[i], bImmediate);
		}
	}

	public void StopAllCameraAnims(bool bImmediate)
	{
		for (int i = ActiveAnims.Count - 1; i >= 0; i--)
		{
			StopCameraAnim(ActiveAnims[i], bImmediate);
		}
	}
}
