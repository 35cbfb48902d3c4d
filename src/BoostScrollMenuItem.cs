/*
 * Sets up a scroll menu tile for one boost, either in the shop (InitBoost) or on the map
 * (InitMapBoost). It fills in the sprite, the localized name and the owned count read from the
 * player's item amounts. UpdateCount can run again after a purchase to refresh the count badge
 * with a scale pop. ToggleMapBoost flips the map tile's check mark and writes the new amount.
 */
using System;
using UnityEngine;

public class BoostScrollMenuItem : TurtlesLairScrollMenuItem
{
	public UISprite itemQuantityBgSprite;
	public UILabel itemQuantity;
	
	public void InitBoost(int itemNumber, string boostName, string spriteName, UIAtlas atlas, float width)
    {
		type = itemNumber;
		InitWidth((int)width);
		
		itemLocalizedName = Localization.Get("shop_" + boostName + "_name");
		
		itemSprite.atlas = atlas;
		itemSprite.spriteName = spriteName;
		itemSprite.MakePixelPerfect();
		// Scales the pixel-perfect sprite to 60% for the shop tile; the map variant uses 40%.
		itemSprite.transform.localScale *= 0.6f;
		
		centeredItem = true;
		NGUITools.SetActive(itemName.gameObject, false);
		NGUITools.SetActive(checkIconSprite.gameObject, false);
		
		UpdateCount(boostName);
		ActivateNewIcon(false);
	}
	
	public void UpdateCount(string boostName)
    {
		int number_of_objects = PlayerParameters.getInstance().GetItemAmount(boostName);
		
		if (number_of_objects > 0)
        {
	        itemQuantity.text = number_of_objects.ToString();
			// Skips the animation while a badge tween is still running, so a mid-tween scale is
			// never captured as the final size.
			if (itemQuantityBgSprite.gameObject.GetComponent<UITweener>() == null || !itemQuantityBgSprite.gameObject.GetComponent<UITweener>().enabled)
			{
				// The current scales are the targets. The badge is shrunk and tweened back to them
				// over 0.2 s: scale 1 drops to 0.8 and springs back if the badge is already shown,
				// or grows from 0.001 when it first appears.
				Vector3 finalScaleBg = itemQuantityBgSprite.transform.localScale;
				Vector3 finalScaleText = itemQuantity.transform.localScale;
				if (!itemQuantityBgSprite.gameObject.activeSelf)
				{
					NGUITools.SetActive(itemQuantityBgSprite.gameObject, true);
					NGUITools.SetActive(itemQuantity.gameObject, true);
					itemQuantityBgSprite.transform.localScale *= 0.001f;
					itemQuantity.transform.localScale *= 0.001f;
				}
				else
				{
					itemQuantityBgSprite.transform.localScale *= 0.8f;
					itemQuantity.transform.localScale *= 0.8f;
				}
				UITweener tween = TweenScale.Begin(itemQuantityBgSprite.gameObject, 0.2f, finalScaleBg);
				tween.method = UITweener.Method.ElasticIn;
				tween = TweenScale.Begin(itemQuantity.gameObject, 0.2f, finalScaleText);
				tween.method = UITweener.Method.ElasticIn;
			}
		}
		else
        {
			NGUITools.SetActive(itemQuantityBgSprite.gameObject, false);
			NGUITools.SetActive(itemQuantity.gameObject, false);
		}
	}

	public void InitMapBoost(int itemNumber, string boostName, string spriteName, UIAtlas atlas, float width)
	{
		type = itemNumber;
		centeredItem = true;
		NGUITools.SetActive(itemName.gameObject, false);
		
		InitWidth((int)width);
		
		itemSprite.atlas = atlas;
		itemSprite.spriteName = spriteName;
		itemSprite.MakePixelPerfect();
		itemSprite.transform.localScale *= 0.4f;
		
		itemLocalizedName = Localization.Get("shop_" + boostName + "_name");
		
		int number_of_objects = PlayerParameters.getInstance().GetItemAmount(boostName);
		
		bool boosterIsActive = MenuMap.inventory.Contains(boostName);
		bool survivalFromMap = MenuMap.shouldOpenSurvival;
		bool curentSurvival = !String.IsNullOrEmpty(PlayerParameters.getInstance().GetCurrentSurvivalGame());
		
		if(number_of_objects > 0 || boosterIsActive)
		{
			// A boost already selected for a survival launched from the map, with no current
			// survival game saved, is not counted as stock; e.g. 2 owned shows 1.
			if (survivalFromMap && boosterIsActive && !curentSurvival)
			{
				number_of_objects--; // if the player has just paid for the survival, don't count the item in the stock !
			}
			
			if (boosterIsActive)
			{
				NGUITools.SetActive(checkIconSprite.gameObject, true);
			}
			else
			{
				NGUITools.SetActive(checkIconSprite.gameObject, false);
			}
		}
		else
		{
			// When the boost is neither owned nor selected, the tile is dimmed and its button
			// disabled so it cannot be picked.
			itemQuantity.color = Color.red;
			NGUITools.SetActive(checkIconSprite.gameObject, false);
			itemSprite.alpha = 0.3f;
			GetComponent<UIButton>().isEnabled = false;
		}
		
		itemQuantity.text = number_of_objects.ToString();
	}
	
	override public void ToggleMapBoost(int newAmount)
	{
		itemQuantity.text = newAmount.ToString();
		// A hidden check appears with a pop from 0.001 scale to its pixel-perfect size, and a
		// shown one is hidden, so each call toggles it.
		if (!checkIconSprite.gameObject.activeSelf)
		{
			NGUITools.SetActive(checkIconSprite.gameObject, true);
			checkIconSprite.MakePixelPerfect();
			Vector3 finalScaleCheck = checkIconSprite.transform.localScale;
			checkIconSprite.transform.localScale *= 0.001f;
			UITweener tween = TweenScale.Begin(checkIconSprite.gameObject, 0.2f, finalScaleCheck);
			tween.method = UITweener.Method.ElasticIn;
		}
		else
		{
			NGUITools.SetActive(checkIconSprite.gameObject, false);
		}
	}
}
