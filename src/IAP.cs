using UnityEngine;
using System;

/// <summary>
/// In-app purchases through the billing service; a paid answer credits the item in the store.
/// </summary>
public static class IAP
{
	public enum EIAPItem {
		EIAPI_25Clovers,
		EIAPI_75Clovers,
		EIAPI_250Clovers,
		EIAPI_RemoveAds,
		EIAPI_UnlockAllLevels
	}

	/// <summary>
	/// Store product ids, in EIAPItem order.
	/// </summary>
	private static readonly string[] ProductIds = {
		"clovers_25",
		"clovers_75",
		"clovers_250",
		"remove_ads",
		"unlock_all_levels"
	};

	public static void Buy(EIAPItem Item) {
		Billing.Purchase(ProductIds[(int)Item], OnBillingResult);
	}

	public static void RestorePurchases() {
		Billing.RestorePurchases(OnBillingResult);
	}

	private static void OnBillingResult(string ProductId, bool bPaid) {
		int index = Array.IndexOf(ProductIds, ProductId);
		if (!bPaid || index < 0) {
			Debug.Log("IAP: " + ProductId + " not paid");
			return;
		}
		UIStoreController store = UIStoreController.instance;
		if (store != null) {
			store.OnBought((EIAPItem)index);
			store.UpdateStoreUI();
		} else {
			Debug.LogWarning("IAP: " + ProductId + " paid, but no store to credit it");
		}
	}
}
