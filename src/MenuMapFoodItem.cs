/*
 * Shows one boost on the map menu and how many the player owns. Init sets the sprite at 40% scale
 * and stores the boost name, which UpdateCount uses to reread the amount from PlayerParameters, so
 * Init must run first. With at least one item, the sprite is opaque, its background is shown and
 * the count is yellow. At zero, the sprite fades to 0.4 alpha, the background hides and the count
 * turns red.
 */
using UnityEngine; 

/// <summary>
/// Gestion des boosts de la menu map
/// </summary>
public class MenuMapFoodItem : MonoBehaviour
{
	public UISprite foodItemSprite;
	public GameObject bgSpriteObject;
	public UILabel itemAmountLabel;

	private string boostName;
	
	public void Init(string _boostName, string spriteName, UIAtlas atlas)
	{
		boostName = _boostName;
		foodItemSprite.atlas = atlas;
		foodItemSprite.spriteName = spriteName;
		foodItemSprite.MakePixelPerfect();
		foodItemSprite.transform.localScale = Vector3.one * 0.4f;

		int itemAmount = PlayerParameters.getInstance().GetItemAmount(boostName);
		itemAmountLabel.text = itemAmount.ToString();
		if(itemAmount > 0)
		{
			foodItemSprite.alpha = 1f;
			NGUITools.SetActive(bgSpriteObject, true);
			itemAmountLabel.color = Color.yellow;
		}
		else
		{
			foodItemSprite.alpha = 0.4f;
			NGUITools.SetActive(bgSpriteObject, false);
			itemAmountLabel.color = Color.red;
		}
	}
	
	public void UpdateCount()
	{
		int itemAmount = PlayerParameters.getInstance().GetItemAmount(boostName);
		itemAmountLabel.text = itemAmount.ToString();
		if(itemAmount > 0)
		{
			foodItemSprite.alpha = 1f;
			NGUITools.SetActive(bgSpriteObject, true);
			itemAmountLabel.color = Color.yellow;
		}
		else
		{
			foodItemSprite.alpha = 0.4f;
			NGUITools.SetActive(bgSpriteObject, false);
			itemAmountLabel.color = Color.red;
		}
	}
}
