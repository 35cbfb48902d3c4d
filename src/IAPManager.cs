using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's side of in-app purchases. At creation it asks the store for the prices of every
/// real-money product of the shops and skins; a product the store does not list has no price and
/// cannot be bought. A paid purchase is handed to the screen that asked for it; a failed or
/// cancelled one gives the player nothing and an information pop-up.
/// </summary>
public class IAPManager
{
	public delegate void IAPEvent();

	/// <summary>
	/// Raised when the store's answer with the product prices arrives. A shop screen subscribes
	/// when it opens.
	/// </summary>
	public event IAPEvent ProductsListLoaded;

	private static IAPManager _instance = null;

	public static IAPManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new IAPManager();
				_instance.LoadProductsList();
			}
			return _instance;
		}
	}

	private Dictionary<string, string> productPrices = new Dictionary<string, string>();
	// The screen whose OnRealMoneyPurchaseSucceeded gets the purchase in progress.
	private GameObject purchaseCallbackObject;

	private void LoadProductsList()
	{
		List<string> productIds = new List<string>();
		MenuManager.EShopType[] shopTypes = { MenuManager.EShopType.CheatPacks, MenuManager.EShopType.Boosters, MenuManager.EShopType.Perks };
		foreach (MenuManager.EShopType shopType in shopTypes)
		{
			foreach (object item in GameParameters.GetInstance().GetShopDictionary(shopType).Values)
			{
				if ((bool)((Dictionary<string, object>)item)["real_money"])
				{
					productIds.Add(GetShopProductId(item));
				}
			}
		}
		foreach (List<SkinInfo> skinList in GameParameters.GetInstance().skinSettingsDictionary.Values)
		{
			foreach (SkinInfo skinInfo in skinList)
			{
				if (skinInfo.costsRealMoney)
				{
					productIds.Add(skinInfo.GetId());
				}
			}
		}
		Logger.Log(Logger.Mask_Menus, "IAP: asking the store for " + productIds.Count + " products");
		BillingService.QueryProducts(productIds, OnProductsListLoaded);
	}

	private void OnProductsListLoaded(Dictionary<string, string> prices)
	{
		productPrices = prices;
		Logger.Log(Logger.Mask_Menus, "IAP: " + prices.Count + " products listed by the store");
		if (ProductsListLoaded != null)
		{
			ProductsListLoaded();
		}
	}

	/// <summary>
	/// The store's formatted price, or an empty string when the store does not list the product.
	/// </summary>
	public string GetProductPrice(string productId)
	{
		string price;
		if (productPrices.TryGetValue(productId, out price))
		{
			return price;
		}
		return string.Empty;
	}

	public void BuyConsumableProduct(string productId, string productName, GameObject callbackObject)
	{
		Buy(productId, productName, callbackObject);
	}

	public void BuyNonConsumableProduct(string productId, string productName, GameObject callbackObject)
	{
		Buy(productId, productName, callbackObject);
	}

	private void Buy(string productId, string productName, GameObject callbackObject)
	{
		Logger.Log(Logger.Mask_Menus, "IAP: buying " + productName + " (" + productId + ")");
		purchaseCallbackObject = callbackObject;
		BillingService.Purchase(productId, OnPurchaseSucceeded, OnPurchaseFailed);
	}

	private void OnPurchaseSucceeded(string productId)
	{
		Logger.Log(Logger.Mask_Menus, "IAP: purchase of " + productId + " paid");
		GameObject callbackObject = purchaseCallbackObject;
		purchaseCallbackObject = null;
		callbackObject.GetComponent<MenuScene>().OnRealMoneyPurchaseSucceeded();
	}

	private void OnPurchaseFailed(string productId, string error)
	{
		Logger.Log(Logger.Mask_Menus, "IAP: purchase of " + productId + " not paid: " + error);
		purchaseCallbackObject = null;
		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.BuyNotOk);
		PopUpMainPanel.informationKey = "purchase_failed";
		MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Information);
	}

	/// <summary>
	/// Asks the store for the products bought before and gives back those the player does not
	/// own any more: unique cheat packs, perks and skins.
	/// </summary>
	public void RestorePurchases()
	{
		Logger.Log(Logger.Mask_Menus, "IAP: restoring purchases");
		BillingService.RestorePurchases(OnPurchasesRestored);
	}

	private void OnPurchasesRestored(List<string> productIds)
	{
		PlayerParameters player = PlayerParameters.getInstance();
		foreach (KeyValuePair<string, object> pack in GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.CheatPacks))
		{
			if (productIds.Contains(GetShopProductId(pack.Value)) && (bool)((Dictionary<string, object>)pack.Value)["unique"] && player.GetItemAmount(pack.Key) == 0)
			{
				player.AddItemAmount(pack.Key, 1);
				player.ProvideCheatPack(pack.Key);
			}
		}
		foreach (KeyValuePair<string, object> perk in GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Perks))
		{
			if (productIds.Contains(GetShopProductId(perk.Value)))
			{
				foreach (PlayerCharacter character in player.charactersDict.Values)
				{
					if (GameParameters.GetInstance().GetTrainingDictionary(character.name).ContainsKey(perk.Key))
					{
						character.UnlockPerk(perk.Key);
						player.saveCharacter(character);
					}
				}
			}
		}
		foreach (List<SkinInfo> skinList in GameParameters.GetInstance().skinSettingsDictionary.Values)
		{
			foreach (SkinInfo skinInfo in skinList)
			{
				if (skinInfo.costsRealMoney && productIds.Contains(skinInfo.GetId()))
				{
					player.SetStatusLockedForSkin(skinInfo.name, PlayerParameters.EStatusLocked.Unlocked);
				}
			}
		}
		player.Save();
		Logger.Log(Logger.Mask_Menus, "IAP: " + productIds.Count + " purchases restored");
		PopUpMainPanel.informationKey = "purchases_restored";
		MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Information);
	}

	private static string GetShopProductId(object shopItem)
	{
		Dictionary<string, object> itemDict = (Dictionary<string, object>)shopItem;
		string key = Tweakables.useAmazonIAPInsteadOfGooglePlay ? GameParameters.GetIapAmazonIdKey() : GameParameters.GetIapGoogleIdKey();
		return Tweakables.GetIapBundleId() + "." + (string)itemDict[key];
	}
}
