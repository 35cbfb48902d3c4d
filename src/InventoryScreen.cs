using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// In-game screen, before the fight, where the player picks the boosters of this game (one slot per
/// booster of the shop). Done hands the choice to BoostersManager and GUIManager.
/// </summary>
public class InventoryScreen : MonoBehaviour
{
	public InventoryItemSlot[] slots;

	void Start()
	{
		int i = 0;
		foreach (string item in GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Boosters).Keys)
		{
			if (i >= slots.Length)
			{
				break;
			}
			slots[i].InitInventoryItem(this, item);
			i++;
		}
	}

	public void OnItemTapped(string item)
	{
		foreach (InventoryItemSlot slot in slots)
		{
			if (slot.itemName != item)
			{
				slot.OnOtherItemTapped();
			}
		}
	}

	/// <summary>
	/// A story game keeps the chosen boosters as its inventory; they are taken from the player's
	/// stock when used (BoostersManager.ConsumeUsedItems). A survival game without an inventory takes
	/// them from the stock now, as the map does.
	/// </summary>
	public void OnDone()
	{
		Dictionary<string, object> chosen = new Dictionary<string, object>();
		foreach (InventoryItemSlot slot in slots)
		{
			if (slot.isSelected && !slot.locked)
			{
				chosen[slot.itemName] = 1;
			}
		}

		MenuGame game = MenuManager.getInstance().currentMenuGame;
		if (game.mode == MenuGame.EMenuGameMode.Story)
		{
			game.inventory = new Dictionary<string, object>(chosen);
		}
		else if (game.mode == MenuGame.EMenuGameMode.Survival && game.inventory == null)
		{
			foreach (string item in chosen.Keys)
			{
				PlayerParameters.getInstance().AddItemAmount(item, -1);
			}
			game.inventory = new Dictionary<string, object>(chosen);
		}

		BoostersManager.currentInventory = chosen;
		GUIManager.GetInstance().OnInventoryEnd();
		Destroy(gameObject);
	}
}
