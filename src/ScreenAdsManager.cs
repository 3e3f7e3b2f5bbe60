using UnityEngine;

/// <summary>
/// Asks the ad network for full-screen interstitials, unless ads were removed by a purchase.
/// </summary>
public class ScreenAdsManager
{
	public enum EAdsLocation {
		EAL_TITLESCREEN,
		EAL_RETURNFROMPAUSE
	}

	private static ScreenAdsManager mInst;
	public static ScreenAdsManager instance {
		get {
			if (mInst == null) {
				mInst = new ScreenAdsManager();
			}
			return mInst;
		}
	}

	/// <summary>
	/// True from the request until the ad network reports the interstitial closed.
	/// </summary>
	public bool IsPresentingInterstitial { get; private set; }

	/// <summary>
	/// No more-apps screen exists in this build (the title screen's button only logs), so this
	/// stays false.
	/// </summary>
	public bool IsPresentingMoreApps { get { return false; } }

	public void ShowInterstitial(EAdsLocation Location) {
		if (GameSettings.AdsDisabledDueToPurchase) {
			Debug.Log(this + " ShowInterstitial " + Location + " skipped, ads removed");
			return;
		}
		Debug.Log(this + " ShowInterstitial " + Location);
		IsPresentingInterstitial = true;
		AdNetwork.ShowInterstitial(OnInterstitialClosed);
	}

	private void OnInterstitialClosed() {
		IsPresentingInterstitial = false;
	}
}
