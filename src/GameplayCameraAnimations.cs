/*
 * Maps camera animation types to clips assigned in the inspector. The dictionary is built on the
 * first GetCameraAnim call and reused after that, so later changes to CameraAnims are not seen.
 * Types with no entry return null.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameplayCameraAnimations : MonoBehaviour
{
	//////////////////////////////////////////////////////////////////////////

	public enum ECamareAnimType
	{
		/// <summary>
		/// Values start at 100, and each later member is one higher.
		/// </summary>
		ECAT_Gameplay1 = 100,
		ECAT_Gameplay2,
		ECAT_Gameplay3,
		ECAT_Gameplay4,
		ECAT_Gameplay5,
		ECAT_Gameplay6,
		ECAT_Gameplay7,
		ECAT_Gameplay8,
		ECAT_Gameplay9,
		ECAT_Gameplay10,
		ECAT_Gameplay11,
		ECAT_Gameplay12,
		ECAT_Gameplay13,
		ECAT_Gameplay14,
		ECAT_Gameplay15,
		ECAT_Gameplay16,
		ECAT_Gameplay17,
		ECAT_Gameplay18,
		ECAT_Gameplay19,
		ECAT_Gameplay20
	};

	[System.Serializable]
	public class CameraAnimStruct
	{
		public ECamareAnimType Type;
		public AnimationClip Animation;
	};

	//////////////////////////////////////////////////////////////////////////

	private Dictionary<ECamareAnimType, AnimationClip> CameraAnimsDict;

	public CameraAnimStruct[] CameraAnims;

	//////////////////////////////////////////////////////////////////////////

	public AnimationClip GetCameraAnim(ECamareAnimType Type)
	{
		InitCameraAnimsDictionary();

		// Search in dictionary
		if (CameraAnimsDict != null && CameraAnimsDict.ContainsKey(Type))
		{
			return CameraAnimsDict[Type];
		}

		return null;
	}

	private void InitCameraAnimsDictionary()
	{
		// Try find in dictionary
		if (CameraAnimsDict == null)
		{
			CameraAnimsDict = new Dictionary<ECamareAnimType, AnimationClip>();
			for (int i=0; i<CameraAnims.Length; ++i)
			{
				// Dictionary.Add throws on a repeated Type, so each type may appear only once in
				// CameraAnims. A null array also throws here.
				CameraAnimsDict.Add(CameraAnims[i].Type, CameraAnims[i].Animation);
			}
		}
	}
}
