/*
 * Title menu that restores normal time scale on start, requests a title-screen interstitial one
 * frame after each enable, and quits the application from its quit button.
 */
using System.Collections;
using UnityEngine;

public class UITitleScreen : UIMenu_Base
{
	protected override void Start()
	{
		base.Start();
		Time.timeScale = 1;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		StartCoroutine(ShowIntersitial());
	}

	IEnumerator ShowIntersitial()
	{
		yield return null;

		ScreenAdsManager.instance.ShowInterstitial(ScreenAdsManager.EAdsLocation.EAL_TITLESCREEN);
	}

	void OnBtnMoreApps()
	{
		Debug.Log(this + " OnBtnMoreApps!!!");
	}

	void OnBtnQuit()
	{
		Application.Quit();
	}
}
