using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The ninjutsu screen's buy button on the game's data: leo's fifth power move is locked and
/// costs 1500 coins.
/// </summary>
[Collection("Engine")]
public class ShopTests
{
	PlayerAttack SelectLockedPowerMove(string attackName)
	{
		Host.Reset();
		Host.prefsFolder = Path.Combine(Path.GetTempPath(), "shop-test-" + Path.GetRandomFileName());
		Directory.CreateDirectory(Host.prefsFolder);
		GameParameters.checkCachedGameParametersOnStart = false;
		GameParameters.GetInstance();
		TurtlesLairScrollMenu.specialSelectedItemType = TurtlesLairScrollMenu.ESpecialSelectedItemType.None;

		// The profile outlives a test: the move is locked again, as in a new profile.
		PlayerAttack attack = PlayerParameters.getInstance().getCharacter("leo").attackList.Find(a => a.attackName == attackName);
		attack.statusLocked = PlayerParameters.EStatusLocked.Locked;
		Assert.Equal(1500, attack.cost);
		Assert.False(attack.costsFistos);
		// As the scroll menu's tap on the move does.
		MenuNinja.currentSelectedAttack = attack;
		return attack;
	}

	[Fact]
	public void BuyingAPowerMoveWithItsPriceInCoinsUnlocksIt()
	{
		PlayerAttack attack = SelectLockedPowerMove("leo_pm5");
		PlayerParameters player = PlayerParameters.getInstance();
		player.addMoneyCoin(1500 - player.getMoneyCoin());
		int fists = player.getMoneyFist();
		// The lair's scroll menu, refreshed after the purchase (nothing to refresh outside the
		// ninjutsu state, which these bare objects are not in).
		TurtlesLairManager lair = new GameObject("TurtlesLairManager").AddComponent<TurtlesLairManager>();
		lair.enabled = false;
		lair.scrollMenu = new GameObject("ScrollMenu").AddComponent<TurtlesLairScrollMenu>();

		new GameObject("MenuNinja").AddComponent<MenuNinja>().OnBuy();

		Assert.Equal(0, player.getMoneyCoin());
		Assert.Equal(fists, player.getMoneyFist());
		Assert.Equal(PlayerParameters.EStatusLocked.Unlocked, attack.statusLocked);
		Assert.True(player.DidPlayerBuyAPM());
		Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
	}

	[Fact]
	public void BuyingAPowerMoveShortOfCoinsChangesNothingAndOpensTheShortMoneyPopUp()
	{
		PlayerAttack attack = SelectLockedPowerMove("leo_pm5");
		PlayerParameters player = PlayerParameters.getInstance();
		player.addMoneyCoin(1499 - player.getMoneyCoin());
		int fists = player.getMoneyFist();

		Screen<MenuNinja>().OnBuy();

		Assert.Equal(1499, player.getMoneyCoin());
		Assert.Equal(fists, player.getMoneyFist());
		Assert.Equal(PlayerParameters.EStatusLocked.Locked, attack.statusLocked);
		Assert.Equal(PopUpMainPanel.EPopUpType.ShortMoney, MenuManager.getInstance().popUpType);
		Assert.True(PopUpManager.instance.mainPanel.gameObject.activeSelf);
		Assert.Equal(TurtlesLairScrollMenu.ESpecialSelectedItemType.LightMoney, TurtlesLairScrollMenu.specialSelectedItemType);
		AssertShortMoneyTitleAndClose("pop_up_short_money_title");

		// Then a perk priced in fists (mick's charge, 10 fists), then the power move again: each
		// pop-up names the currency that was short.
		player.addMoneyFist(9 - player.getMoneyFist());
		MenuTraining.selectedPurchaseItemName = "mick_charge";
		Screen<MenuTraining>().OnPurchase();
		AssertShortMoneyTitleAndClose("pop_up_short_money_title_hard");
		Screen<MenuNinja>().OnBuy();
		AssertShortMoneyTitleAndClose("pop_up_short_money_title");
		Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
	}

	// A lair screen's script whose buttons are pressed; the screen itself is not shown.
	static T Screen<T>() where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	void AssertShortMoneyTitleAndClose(string titleKey)
	{
		Host.Frame();
		PopUpShortMoneyPanel panel = PopUpManager.instance.mainPanel.GetComponentInChildren<PopUpShortMoneyPanel>();
		Assert.Equal(Localization.Get(titleKey), panel.titleLabel.text);
		PopUpManager.instance.mainPanel.OnNo();
	}
}
