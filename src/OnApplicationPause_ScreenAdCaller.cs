/*
 * Kept across scene loads, this shows an interstitial ad whenever the app resumes from pause,
 * unless an interstitial or more-apps screen is already showing.
 */
using UnityEngine;

public class OnApplicationPause_ScreenAdCaller : MonoBehaviour {

	void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	void OnEnable () {
	
	}
	
	void OnApplicationPause(bool bPause) {
		Debug.Log(this + " OnApplicationPause - bPause [ " + bPause + " ]");
		
		if(!bPause == true &&
		   ScreenAdsManager.instance.IsPresentingInterstitial == false &&
		   ScreenAdsManager.instance.IsPresentingMoreApps == false) {
			ScreenAdsManager.instance.ShowInterstitial(ScreenAdsManager.EAdsLocation.EAL_RETURNFROMPAUSE);
		}
	}
	
	void OnApplicationFocus(bool bFocus) {
		Debug.Log(this + " OnApplicationFocus - bFocus [ " + bFocus + " ]");
	}
}
