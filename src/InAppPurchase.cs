using System;
using System.Collections.Generic;
using UnityEngine;
using AppStore;

/// <summary>
/// Buys the games' in-app products through the app store and tells the games what was bought or
/// restored.
/// </summary>
public class InAppPurchase : MonoBehaviour
{
	public const string RemoveAdsProduct = "remove_ads";
	public const string PackProduct = "diamond_pack";
	public const string Section3Product = "section_3";
	public const string Section4Product = "section_4";

	/// <summary>The key that the games read a bought product by; the pack is spent, not kept.</summary>
	static readonly Dictionary<string, string> savedAs = new Dictionary<string, string>
	{
		{ RemoveAdsProduct, Constant.PURCHASE_REMOVE_AD },
		{ Section3Product, Constant.BUY_SECTION_3 },
		{ Section4Product, Constant.BUY_SECTION_4 }
	};

	public delegate void OnRemoveAd();
	public delegate void OnRestore();

	public static event OnRemoveAd onRemoveAd;
	public static event OnRestore onRestore;
	public static event Action onPurchasePack;
	public static event Action onPurchaseFail;

	public void removeAds()
	{
		Buy(RemoveAdsProduct, () => { if (onRemoveAd != null) onRemoveAd(); });
	}

	/// <summary>
	/// Restores the products bought before, each saved under its key; a bought ad removal is told
	/// to onRestore.
	/// </summary>
	public void querryItem()
	{
		StoreBilling.Restore(owned =>
		{
			foreach (string product in owned)
			{
				SaveBought(product);
			}
			if (Array.IndexOf(owned, RemoveAdsProduct) >= 0 && onRestore != null)
			{
				onRestore();
			}
		});
	}

	public void buyPack()
	{
		Buy(PackProduct, () => { if (onPurchasePack != null) onPurchasePack(); });
	}

	public void buySection3()
	{
		Buy(Section3Product, () => { if (onPurchasePack != null) onPurchasePack(); });
	}

	public void buySection4()
	{
		Buy(Section4Product, () => { if (onPurchasePack != null) onPurchasePack(); });
	}

	/// <summary>A bought product is saved under the key that the games read it by.</summary>
	static void SaveBought(string product)
	{
		string key;
		if (savedAs.TryGetValue(product, out key))
		{
			PlayerPrefs.SetInt(key, 1);
			PlayerPrefs.Save();
		}
	}

	void Buy(string product, Action bought)
	{
		StoreBilling.Purchase(product, (ok, reason) =>
		{
			if (ok)
			{
				SaveBought(product);
				bought();
				return;
			}
			Debug.Log("Purchase of " + product + " failed: " + reason);
			if (onPurchaseFail != null)
			{
				onPurchaseFail();
			}
		});
	}
}
