/*
 * Shows a lock or check icon beside a purchasable perk in the scroll list; Unlock switches the
 * icon to the check.
 */
using UnityEngine;

public class PerkScrollListItem : PurchaseScrollViewItem
{
	public UISprite stateSprite;

	public void Init(string purchase, MonoBehaviour _manager, bool owned)
	{
		Init(purchase, _manager);
		if (owned)
		{
			stateSprite.spriteName = "iconCheck";
		}
		else
		{
			stateSprite.spriteName = "iconLock";
		}
		stateSprite.MakePixelPerfect();
	}

	public void Unlock()
	{
		stateSprite.spriteName = "iconCheck";
		stateSprite.MakePixelPerfect();
	}
}
