// Stand-in for the ad network SDK (the ad service is not rebuilt): it shows no ad and answers at
// once that the interstitial closed; it counts the requests so a run can show them.
using System;

public static class AdNetwork {
	public static int InterstitialRequests;

	public static void ShowInterstitial(Action onClosed) {
		InterstitialRequests++;
		if (onClosed != null) {
			onClosed();
		}
	}
}
