/*
 * Checks that buying a bank pack the store answers as unpaid changes nothing for the player. The
 * test gives the engine host a fresh temp prefs folder, picks the first unhidden cheat pack from
 * the game data and gives its product a price in the billing service. It then clears the IAP
 * manager's singleton so that the store asks for prices again. After that it builds the bank
 * screen from bare components, runs one frame, checks the shown price and name, and taps buy. It
 * expects an unpaid log line, unchanged coins, fists and pack count, and a purchase_failed
 * information pop-up.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class StoreTests
{
	[Fact]
	public void BuyingABankPackIsAnsweredUnpaidAndLeavesThePlayersMoneyAsItWas()
	{
		Host.Reset();
		// A random folder for each run keeps prefs saved by other tests out of this one.
		Host.prefsFolder = Path.Combine(Path.GetTempPath(), "store-test-" + Path.GetRandomFileName());
		Directory.CreateDirectory(Host.prefsFolder);
		GameParameters.checkCachedGameParametersOnStart = false;
		TurtlesLairScrollMenu.specialSelectedItemType = TurtlesLairScrollMenu.ESpecialSelectedItemType.None;

		// The store lists the pack the bank screen selects first (the first one not hidden).
		string packName = null;
		Dictionary<string, object> pack = null;
		// When every pack is hidden, the loop ends with the last pack still selected.
		foreach (KeyValuePair<string, object> entry in GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.CheatPacks))
		{
			pack = (Dictionary<string, object>)entry.Value;
			packName = entry.Key;
			if (!(bool)pack["hidden"])
			{
				break;
			}
		}
		// The product id is the bundle id, a dot, then the pack's Google id; bundle "a.b" with id
		// "c" gives "a.b.c".
		string productId = Tweakables.GetIapBundleId() + "." + (string)pack[GameParameters.GetIapGoogleIdKey()];
		BillingService.SetPrice(productId, "0.99");
		// A new start of the game: its store side asks for the prices again.
		typeof(IAPManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		try
		{
			// Balances and the owned count are read before the purchase so the asserts after it
			// have something to compare against.
			PlayerParameters player = PlayerParameters.getInstance();
			int coins = player.getMoneyCoin();
			int fists = player.getMoneyFist();
			int owned = player.GetItemAmount(packName);

			// The bank screen as its scene holds it; the store answers the price list on a later frame.
			MenuBank bank = new GameObject("MenuBank").AddComponent<MenuBank>();
			bank.itemSprite = new GameObject("ItemSprite").AddComponent<UISprite>();
			bank.purchaseNameLabel = new GameObject("Name").AddComponent<UILabel>();
			bank.purchaseDescriptionLabel = new GameObject("Description").AddComponent<UILabel>();
			bank.costLabel = new GameObject("Cost").AddComponent<UILabel>();
			bank.buyButton = new GameObject("BuyButton");
			Host.Frame();
			Assert.Equal("0.99", bank.costLabel.text);
			Assert.Equal(Localization.Get("bank_" + packName + "_name"), bank.purchaseNameLabel.text);
			// This shows the label holds more than the bare localization key.
			Assert.NotEqual("bank_" + packName + "_name", bank.purchaseNameLabel.text);
			bank.OnPurchase();

			Assert.Contains(Host.log, line => line.Contains("IAP: purchase of " + productId + " not paid: cancelled"));
			Assert.Equal(coins, player.getMoneyCoin());
			Assert.Equal(fists, player.getMoneyFist());
			Assert.Equal(owned, player.GetItemAmount(packName));
			Assert.Equal(PopUpMainPanel.EPopUpType.Information, MenuManager.getInstance().popUpType);
			Assert.Equal("purchase_failed", PopUpMainPanel.informationKey);
		}
		finally
		{
			// The finally block clears the prices even when an assert fails, so no later test sees
			// them.
			BillingService.ClearPrices();
		}
	}
}
