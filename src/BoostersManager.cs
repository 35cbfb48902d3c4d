using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Use BoosterManager.GetInstance() in order to get this monobehaviour.
/// 
/// For Any model to work, you must implement the following function :
/// {
/// 	Called at the beggining of each game
/// 	public void OnGameLaunched();
/// 	
/// 	Called when a booster is used that needs to compensate it's effect. Booster name is provided in parameter
/// 	public void OnBoosterBinded(string boosterName);
/// 
/// }
/// </summary>
public class BoostersManager : MonoBehaviour
{
	private static BoostersManager instance;
	
	/// <summary>
	/// Boosters used during a game.
	/// </summary>
	private Dictionary<string, object> usedItems;

	/// <summary>
	/// All avalaible boosters
	/// </summary>
	public enum BoosterType
	{
		FreakStreak,
		MeanMeanMutagene,
		BreakemTakem,
		DoubleTrouble,
		
		LastBoost,
		SliceOLife,
		WhackAttack,
		TheWorks,
		
		//------
		Max			// Here you can define the maximum number of boosters you can take before a game starts
	}
	
	/// <summary>
	/// Temp string representation of booster at index n <-> BoosterManager.BoosterType at index n  !!!DO NOT CHANGE ORDER HERE!!!
	/// </summary>
	public static string[] boosterString =
	{
		"freak_streak",
		"mean_mean_mutagene",
		"breakem_takem",
		"double_trouble",
		
		"last_boost",
		"slice_o_life",
		"whack_attack",
		"the_works",
		"none"
	};
	
	/// <summary>
	/// One weight per boosterString entry, "none" included, with weight 0.
	/// </summary>
	public static int[] rewardBoosterChances = { 5, 5, 5, 5, 5, 5, 5, 5, 0 };  // raw scale (not percentage)
	
	/// <summary>
	/// Temp type representation for booster to usable representation (all bool)
	/// </summary>
	private static Dictionary<string, BoosterType> boosterTypeDict;
	
	/// <summary>
	/// Temp current menugame inventory !!!double type for now for ui "compatibility" !!! 
	/// </summary>
	public static Dictionary<string, object> currentInventory;
	
	static BoostersManager()
	{
		Dictionary<string, BoosterType> dict = new Dictionary<string, BoosterType>();
		// Indexes must match BoosterType order; the lookup throws on any unknown name, including
		// "none".
		dict.Add(boosterString[0], BoosterType.FreakStreak);
		dict.Add(boosterString[1], BoosterType.MeanMeanMutagene);
		dict.Add(boosterString[2], BoosterType.BreakemTakem);
		dict.Add(boosterString[3], BoosterType.DoubleTrouble);
		dict.Add(boosterString[4], BoosterType.LastBoost);
		dict.Add(boosterString[5], BoosterType.SliceOLife);
		dict.Add(boosterString[6], BoosterType.WhackAttack);
		dict.Add(boosterString[7], BoosterType.TheWorks);
		
		boosterTypeDict = dict;
	}
	
	public static BoostersManager GetInstance()
	{
		return instance;
	}
	
	void Start()
	{
		// Instance is set in Start, so GetInstance returns null for callers that run before it.
		instance = this;

		GameEventManager.OnGameRestart += OnGameRestart;
		// Game start and restart both reset the per-game flags and used-item counts.
		GameEventManager.OnGameStart += OnGameRestart;
		
		OnGameRestart();
	}
	
	public void OnGameRestart()
	{
		canSaveComboStreak = false;
		usedDoubleTrouble = false;
		revive50 = false;
		revive100 = false;
		allMovesGainGuardBreak = false;
		allMoveGainLaunch = false;
		
		usedItems = new Dictionary<string, object>();
	}

	public static BoostersManager.BoosterType GetBoosterTypeFromString(string boosterString)
	{
		return boosterTypeDict[boosterString];
	}

	/// <summary>
	/// Will initialize all booster that want to globaly influence a game
	/// </summary>
	public void OnGameLaunched()
	{
		if (currentInventory != null)
		{
			Dictionary<string, object> inventory = currentInventory;
			
			if(inventory.ContainsKey(boosterString[1]))
			{
				UseBooster(boosterString[1]);
			}
			if(inventory.ContainsKey(boosterString[3]))
			{
				UseBooster(boosterString[3]);
			}
			if(inventory.ContainsKey(boosterString[6]))
			{
				UseBooster(boosterString[6]);
			}
			if(inventory.ContainsKey (boosterString[2]))
			{
				UseBooster(boosterString[2]);
			}
			
			if(inventory.ContainsKey(boosterString[0])) 
			{
				// Pending boosters only set flags here and are consumed later when their effect
				// triggers.
				canSaveComboStreak = true;
			}
			if (inventory.ContainsKey (boosterString[7]))
			{
				revive100 = true;
			}
			if(inventory.ContainsKey(boosterString[5]))
			{
				revive50 = true;
			}
			if (inventory.ContainsKey (boosterString[4]))
			{
				UseBooster(boosterString[4]);
			}
		}
		
		HUDManager.GetInstance().OnInventoryDone();

	}
	
	public void UseBooster(string boosterName) 
	{
		GameEventManager.BoosterUse(boosterName);
		
		if (boosterName.CompareTo(boosterString[0]) == 0) // Free freak streak
		{
			canSaveComboStreak = false;
		}
		else if (boosterName.CompareTo(boosterString[1]) == 0)  // double power
		{
			// Multiplies the current value, so using it twice in one game gives four times the
			// damage.
			PawnManager.GetInstance().GetPlayerPawn().baseDamagesMultiplier *= 2;
		}
		else if (boosterName.CompareTo(boosterString[2]) == 0) // take em break em
		{
			ScoreManager.GetInstance().superMoveMultiplier = 3;
		}
		else if (boosterName.CompareTo(boosterString[3]) == 0) // double trouble
		{
			usedDoubleTrouble = true;
		}
		else if (boosterName.CompareTo(boosterString[4]) == 0) // last boost
		{
			allMoveGainLaunch = true;
		}
		else if (boosterName.CompareTo(boosterString[5]) == 0) // slice o life
		{
			// Clearing the revive flag makes a revive booster apply once per game.
			revive50 = false;
		}
		else if (boosterName.CompareTo(boosterString[6]) == 0) // whack attack
		{
			allMovesGainGuardBreak = true;
		}
		else if (boosterName.CompareTo(boosterString[7]) == 0) // full works
		{
			revive100 = false;
		}
		
		// Stored as boxed int; values must stay int for this cast.
		if (usedItems.ContainsKey(boosterName)) 
		{
			object o = usedItems[boosterName];
			usedItems[boosterName] = (int)o + 1;
		}
		else 
		{
			usedItems.Add(boosterName, 1);
		}
		
		HUDManager.GetInstance().UsedBooster(boosterName);
	}
		
	
	private bool canSaveComboStreak = false;
	public bool ShouldSaveComboStreak()
	{
		if (canSaveComboStreak) 
		{
			// Using it clears canSaveComboStreak, so only one streak is saved.
			UseBooster(boosterString[0]);
			return true;
		}
		return false;
	}
	
	public int GetLootMultiplier()
	{
		return 1;
	}
	
	private bool usedDoubleTrouble = false;
	public float GetSuperMoveRatioMultiplier()
	{
		if (usedDoubleTrouble) 
		{
			return 2.0f;
		}
		return 1f;
	}
	
	
	private bool revive50 = false;
	private bool revive100 = false;
	/// <summary>
	/// Does player must be revived with this booster?
	/// </summary>
	public bool ShouldRevivePlayer()
	{
		return (revive50 || revive100);
	}
	
	public float GetPlayerReviveRatio()
	{
		// Full revive is checked first, so with both boosters only the full one is used.
		if (revive100)
		{
			UseBooster (boosterString[7]);
			return 1f;
		}
		else if (revive50)
		{
			UseBooster (boosterString[5]);
			return .5f;
		}
		
		return 0;
	}
	
	private bool allMovesGainGuardBreak = false;
	public bool ShouldAllMoveBreakGuard()
	{
		return allMovesGainGuardBreak;
	}
	
	private bool allMoveGainLaunch = false;
	public bool ShouldAllMoveLaunch()
	{
		return allMoveGainLaunch;
	}
	/// <summary>
	/// Consumes the used items.  NEED TO BE CALLED WHEN LEAVING GAMESCENE to cleanup after the memory context of the ended game
	/// </summary>
	public void ConsumeUsedItems() 
	{
		MenuGame m = MenuManager.getInstance().currentMenuGame;
		if (m != null) 
		{
			if (m.mode == MenuGame.EMenuGameMode.Story) // story mode: The inventory conatins all player items and need to be persisted
			{
				foreach(KeyValuePair<string, object> kvp in usedItems)
				{
					PlayerParameters pp = PlayerParameters.getInstance();
					string boosterName = kvp.Key;
					// Story mode removes one unit per used booster name, however many times it was
					// used in the game.
					m.inventory.Remove(boosterName);
					pp.AddItemAmount(boosterName, -1);
					GameEventManager.BoosterConsume(boosterName);
				}
			}
			else if (m.mode == MenuGame.EMenuGameMode.Survival) // survival mode: The inventory contains a snapshot of player items before the game and will be overwritten
			{
				foreach(KeyValuePair<string, object> kvp in usedItems)
				{
					// Survival only removes items from the snapshot inventory and then saves that
					// snapshot.
					if (m.inventory.ContainsKey(kvp.Key)) 
					{
						m.inventory.Remove(kvp.Key);
						GameEventManager.BoosterConsume(kvp.Key);
					}
				}
				
				PlayerParameters.getInstance().SaveCurrentSurvivalGame(m);
			}
		}
	}
	
	public bool DisappearsWhenUsed (string boosterName)
	{
		if (boosterName.CompareTo(boosterString[0]) == 0 || /*freak streak*/
			boosterName.CompareTo(boosterString[5]) == 0 || /*slice o life*/
			boosterName.CompareTo(boosterString[7]) == 0 || /*Full works*/
			boosterName.CompareTo(boosterString[2]) == 0    /*Take 'em Break 'em*/)
		{
			return true;
		}
		
		return false;
	}
}
