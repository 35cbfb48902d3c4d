/*
 * Renders one booster slot in an inventory screen. It looks up the booster's sprite in the shop's
 * booster dictionary, reads how many the player owns, and picks backgrounds, alpha and quantity
 * text from whether that amount is positive. InitInventoryItem must run before any tap, because it
 * stores the InventoryScreen that OnTap reports to and sets the locked flag that every selection
 * change depends on. A tap flips this slot's selection through SwitchSelected and then notifies
 * the screen, and OnOtherItemTapped clears the selection of a locked slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryItemSlot : MonoBehaviour
{
	public UISprite itemSprite;
	public UISprite bgSprite;
	public UISprite quantityBgSprite;
	public UILabel itemQuantity;

	/// <summary>
	/// True when the owned amount is zero or less; a locked slot can still be shown as selected,
	/// using its own locked sprites.
	/// </summary>
	[HideInInspector] public bool locked = false;
	[HideInInspector] public bool isSelected = false;
	[HideInInspector] public string itemName;
	private InventoryScreen manager;

	private Color emptyTextColor = new Color(0.37f, 0.53f, 0.28f);
	private Color availableTextColor = Color.white;

	Vector3 emptyTextPosition = new Vector3(125.0f, 120.0f, 0.0f);
	Vector3 availableTextPosition = new Vector3(125.0f, 120.0f, 0.0f);
	Vector3 selectedTextPosition = new Vector3(125.0f, 120.0f, 0.0f);

	/// <summary>
	/// Returns the amount displayed so the caller can use it; alreadySelected only takes effect
	/// when that amount is positive.
	/// </summary>
	public int InitInventoryItem(InventoryScreen _manager, string _item, bool alreadySelected = false)
	{
		manager = _manager;
		itemSprite.spriteName = GetItemImageName(_item);
		itemSprite.MakePixelPerfect();

		itemName = _item;
		int amount = 0;
		// In Survival mode the amount comes from the current game's inventory dictionary, falling
		// back to the player's stored amounts when that dictionary is null; an item missing from a
		// non-null inventory keeps amount 0, so the slot is locked.
		if(MenuManager.getInstance().currentMenuGame != null
		   && MenuManager.getInstance().currentMenuGame.mode == MenuGame.EMenuGameMode.Survival)
		{
			Dictionary<string, object> inventory = MenuManager.getInstance().currentMenuGame.inventory;
			if(inventory == null)
			{
				amount = PlayerParameters.getInstance().GetItemAmount(_item);
			}
			else if(inventory != null && inventory.ContainsKey(_item))
			{
				// Stored counts may be boxed as int or as long, and unboxing must match the boxed
				// type: a boxed long 3 is unboxed as long, then narrowed to int 3.
				if(inventory[_item].GetType() == typeof(int))
				{
					amount = (int)inventory[_item];
				}
				else
				{
					amount = (int)(long)inventory[_item];
				}
			}
		}
		else
		{
			amount = PlayerParameters.getInstance().GetItemAmount(_item);
		}
		// Reset before the branches so a reused slot does not keep an earlier selection.
		isSelected = false;
		if(amount > 0)
		{
			locked = false;
			if(alreadySelected)
			{
				isSelected = true;
				bgSprite.spriteName = "bg_booster_selected";
				quantityBgSprite.spriteName = "bg_boost_countactive";
			}
			else
			{
				bgSprite.spriteName = "bg_booster";
                quantityBgSprite.spriteName = "bg_boost_countinactive";
			}
			itemQuantity.color = availableTextColor;
			itemQuantity.transform.localPosition = availableTextPosition;
			itemSprite.alpha = 1.0f;
		}
		else
		{
			locked = true;
			bgSprite.spriteName = "bg_no_booster";
			quantityBgSprite.spriteName = "bg_boost_countinactive";
			itemSprite.alpha = 0.5f;
			itemQuantity.transform.localPosition = emptyTextPosition;
			itemQuantity.color = emptyTextColor;
		}
		itemQuantity.text = amount.ToString();
		bgSprite.MakePixelPerfect();
		return amount;
	}

	/// <summary>
	/// Selection changes before the screen is told; keepSelected makes a tap on an already selected
	/// locked slot keep it selected instead of toggling it off.
	/// </summary>
	public void OnTap()
	{
		SwitchSelected(true);
		manager.OnItemTapped(itemName);
	}

	public void OnOtherItemTapped()
	{
		// Only a locked slot that is selected is cleared here; an unlocked slot keeps its state
		// when another item is tapped.
		if(locked)
		{
			if(isSelected)
			{
				SwitchSelected();
			}
		}
	}

	/// <summary>
	/// For an unlocked slot each call toggles selection. For a locked slot, keepSelected true can
	/// only select, while false toggles.
	/// </summary>
	private void SwitchSelected(bool keepSelected = false)
	{
		// switch state to selected or not
		if(!locked)
		{
			if(isSelected)
			{
				isSelected = false;
				bgSprite.spriteName = "bg_booster";
				quantityBgSprite.spriteName = "bg_boost_countinactive";
				itemQuantity.transform.localPosition = availableTextPosition;
			}
			else
			{
				isSelected = true;
				bgSprite.spriteName = "bg_booster_selected";
				quantityBgSprite.spriteName = "bg_boost_countactive";
				itemQuantity.transform.localPosition = selectedTextPosition;
			}
		}
		else
		{
			if(isSelected && !keepSelected)
			{
				isSelected = false;
				bgSprite.spriteName = "bg_no_booster";
				quantityBgSprite.spriteName = "bg_boost_countinactive";
			}
			else if(!isSelected)
			{
				isSelected = true;
				bgSprite.spriteName = "bg_no_booster_selected";
				quantityBgSprite.spriteName = "bg_boost_countinactive_selected";
			}
		}
		bgSprite.MakePixelPerfect();
	}

	/// <summary>
	/// The item's entry in the booster shop dictionary is itself a dictionary whose "sprite_name"
	/// value names the slot's sprite; an item or key that is not there makes the lookup throw.
	/// </summary>
	private string GetItemImageName(string item)
	{
		Dictionary<string, object> itemInfo = (Dictionary<string, object>)GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Boosters)[item];
		return (string)itemInfo["sprite_name"];
	}
}
