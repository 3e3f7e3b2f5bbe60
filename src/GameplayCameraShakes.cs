/*
 * Maps shake types to CameraShake settings from the inspector. The dictionary is built on the
 * first GetShake call, and a type with no entry returns null.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameplayCameraShakes : MonoBehaviour
{
	//////////////////////////////////////////////////////////////////////////

	public enum EShakeType
	{
		EST_ScoreMultiplier2,
		EST_ScoreMultiplier3,
		EST_ScoreMultiplier5,
		EST_SzerszenDied
	};

	[System.Serializable]
	public class ShakeStruct
	{
		public EShakeType Type;
		public CameraShake Shake;
	};

	//////////////////////////////////////////////////////////////////////////

	private Dictionary<EShakeType, CameraShake> ShakesDict;

	public ShakeStruct[] Shakes;

	//////////////////////////////////////////////////////////////////////////

	public CameraShake GetShake(EShakeType Type)
	{
		InitShakesDictionary();

		// Search in dictionary
		if (ShakesDict != null && ShakesDict.ContainsKey(Type))
		{
			// Returns the shared CameraShake object itself, not a copy.
			return ShakesDict[Type];
		}

		return null;
	}

	private void InitShakesDictionary()
	{
		// Try find in dictionary
		if (ShakesDict == null)
		{
			ShakesDict = new Dictionary<EShakeType, CameraShake>();
			for (int i=0; i<Shakes.Length; ++i)
			{
				// A repeated Type makes Add throw, so list each type at most once in Shakes.
				ShakesDict.Add(Shakes[i].Type, Shakes[i].Shake);
			}
		}
	}
}
