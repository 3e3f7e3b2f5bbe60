/*
 * Lazy singleton access: instance returns an iOSGate found in the scene, or creates one on a new
 * persistent GameObject named _iOSGate.
 */
using UnityEngine;

public class iOSGate : MonoBehaviour {

	static iOSGate mInst;

	/// <summary>
	/// While true, instance neither searches nor creates and returns the cached value, which may be
	/// null.
	/// </summary>
	static bool bDestroy = false;
	
	public static iOSGate instance
	{
		get {
			if (mInst == null && (bDestroy == false)) {
				mInst = FindObjectOfType (typeof(iOSGate)) as iOSGate;
				if (mInst == null) {
					GameObject Obj = new GameObject("_iOSGate");
					DontDestroyOnLoad (Obj);
					
					mInst = Obj.AddComponent<iOSGate>();
				}
			}
			
			return mInst;
		}
	}
}
