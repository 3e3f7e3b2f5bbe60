/*
 * Store screen singleton. Its buttons start purchases through IAP, and OnBought credits clovers,
 * disables ads or unlocks all levels in GameSettings. The clover count label is refreshed on
 * enable or through UpdateStoreUI.
 */
using UnityEngine;
using System.Collections;

public class UIStoreController : MonoBehaviour
{
	static UIStoreController mInst;

	public AtlaserUILabel CloversCountLabel;
    public Collider RemoveAdsCostBtnCollider;
    public Collider UnlockAllLevelsBtnCollider;
    public AtlaserUILabel RemoveAdsCostLabel;
    public AtlaserUILabel UnlockAllLevelsCostLabel;

	public AtlaserUILabel Buy25CloversCostLabel;
	public AtlaserUILabel Buy75CloversCostLabel;
	public AtlaserUILabel Buy250CloversCostLabel;

    /// <summary>
    /// Set once any instance is destroyed; from then on the instance getter stops searching the
    /// scene and only returns what Awake or OnEnable registered.
    /// </summary>
    static bool bDestroy = false;

	public static UIStoreController instance{
		get{
			if (!bDestroy && mInst == null)
			{
				mInst = FindObjectOfType(typeof(UIStoreController)) as UIStoreController;
			}
			
			return mInst;
		}		
	}

	void Awake()
	{
		// A second store object destroys itself, so the first one stays the instance.
		if (mInst == null)
		{
			mInst = this;
		}
		else
		{
			Destroy(this.gameObject);
			return;
		}
	}
	
	void OnDestroy()
	{
		if (mInst == this)
		{
			mInst = null;
		}

        bDestroy = true;
	}

	void OnEnable ()
	{
	    // Registers this object when no instance is held, for example after an earlier one was
	    // destroyed.
	    if ( mInst == null )
	    {
			mInst = this;
        }
	    
		UpdateStoreIcons();
	}
	

	void UpdateStoreIcons()
	{
		// Skipped while inactive; OnEnable refreshes the label when the screen is shown again.
		if (!gameObject.activeInHierarchy)
		{
			return;
		}			

		// Update the clover count
		if (CloversCountLabel != null)
		{
			CloversCountLabel.text = GameSettings.Clovers.ToString();
		}
    }

	public void OnBtnRestoreComletedTransations()
	{
		IAP.RestorePurchases();
	}

	public void UpdateStoreUI()
	{
		UpdateStoreIcons();
	}

	IEnumerator IUpdateStoreIcons()
	{
		yield return new WaitForSeconds(4.0f);
		UpdateStoreIcons();
	}

	public void OnBought(IAP.EIAPItem Item)
	{
		// OnBought only changes GameSettings; the clover label updates on the next UpdateStoreUI
		// call or enable.
		switch(Item)
		{
		case IAP.EIAPItem.EIAPI_25Clovers:
			GameSettings.Clovers += 25;
			break;
		case IAP.EIAPItem.EIAPI_75Clovers:
			GameSettings.Clovers += 75;
			break;
		case IAP.EIAPItem.EIAPI_250Clovers:
			GameSettings.Clovers += 250;
			break;
		case IAP.EIAPItem.EIAPI_RemoveAds:
            GameSettings.AdsDisabledDueToPurchase = true;
			break;
        case IAP.EIAPItem.EIAPI_UnlockAllLevels:
            GameSettings.UnlockedMaxLevel = GameSettings.LAST_PLAYABLE_LEVEL;
            break;
		}

		Debug.Log(this + " OnBought " + Item);
	}

	void OnBtnBuyClovers25()
	{
		IAP.Buy(IAP.EIAPItem.EIAPI_25Clovers);
	}

	void OnBtnBuyClovers75()
	{
		IAP.Buy(IAP.EIAPItem.EIAPI_75Clovers);
	}

	void OnBtnBuyClovers250()
	{
		IAP.Buy(IAP.EIAPItem.EIAPI_250Clovers);
	}

	void OnBtnRemoveAds()
	{
		IAP.Buy(IAP.EIAPItem.EIAPI_RemoveAds);
	}

    void OnBtnUnlockAllLevels()
    {
        IAP.Buy(IAP.EIAPItem.EIAPI_UnlockAllLevels);
    }
}
