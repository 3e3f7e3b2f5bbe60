/*
 * Main menu buttons that quit, or that activate the shop or leaderboard menu and then hide this
 * menu.
 */
using UnityEngine;

public class UIMainMenu : UIMenu_Base
{
	public GameObject LeaderboardMenu;
	public GameObject ShopMenu;



	protected override void Start()
	{ 
		base.Start();
		// UIMenu_Base.OnEnable runs before Start and sets the time scale to zero; this puts it
		// back to normal speed for the main menu.
		Time.timeScale = 1.0f;
	}
	
	void OnBtnFacebook()
	{
		Debug.LogWarning(this + " OnBtnFacebook - implement!!!");
	}

	void OnBtnTwitter()
	{
		Debug.LogWarning(this + " OnBtnTwitter - implement!!!");
	}

	void OnBtnWWW()
	{
		Debug.LogWarning(this + " OnBtnWWW - implement!!!");
	}

	void OnBtnQuit()
	{
		Application.Quit();
	}

	void OnBtnShowShopMenu()
	{
		ShopMenu.SetActive(true);
		gameObject.SetActive(false);
	}

	void OnBtnShowLeaderboarMenu()
	{
		LeaderboardMenu.SetActive(true);
		gameObject.SetActive(false);
	}
}
