using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Row of HUD icons for the boosters used in the current game, one slot each in the order of use;
/// the row is shown once the starting inventory has been applied.
/// </summary>
public class HUDActiveBoostsManager : MonoBehaviour
{
	public UISprite[] boostIcons;

	private List<string> activeBoosts = new List<string>();
	private bool inventoryDone = false;

	void Start()
	{
		GameEventManager.OnGameRestart += OnGameRestart;
	}

	void OnDestroy()
	{
		GameEventManager.OnGameRestart -= OnGameRestart;
	}

	void OnGameRestart()
	{
		// The boosters are used again by the next game's launch, before its OnInventoryDone.
		activeBoosts.Clear();
		inventoryDone = false;
		Refresh();
	}

	public void OnBoosterUse(string boosterName)
	{
		// A booster used twice keeps one icon.
		if (!activeBoosts.Contains(boosterName))
		{
			activeBoosts.Add(boosterName);
			if (inventoryDone)
			{
				Refresh();
			}
		}
	}

	public void OnInventoryDone()
	{
		inventoryDone = true;
		Refresh();
	}

	/// <summary>
	/// Boosters beyond the number of slots get no icon.
	/// </summary>
	void Refresh()
	{
		for (int i = 0; i < boostIcons.Length; i++)
		{
			bool used = inventoryDone && i < activeBoosts.Count;
			if (used)
			{
				Dictionary<string, object> map = (Dictionary<string, object>)GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Boosters)[activeBoosts[i]];
				boostIcons[i].spriteName = (string)map["sprite_name"];
			}
			NGUITools.SetActive(boostIcons[i].gameObject, used);
		}
	}
}
