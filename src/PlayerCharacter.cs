/*
 * Holds a playable character's lock status, skin, perks, attacks and store ids, and converts the
 * saved part to and from a JSON string with short keys via MiniJSON. Setting statusLocked and
 * unlocking a new perk both save the character through PlayerParameters. Gameplay values such as
 * health and meter speed combine GameParameters base values with PlayerParameters modifiers. On
 * loading, a saved skin that doesn't exist falls back to the configured default skin, and then to
 * the first skin settings entry.
 */
using System.Collections.Generic;
using System;
using MiniJSON;

public class PlayerCharacter
{
	public readonly string name;
	private const string PLAYER_CHARACTER_NAME_KEY = "na";
	private PlayerParameters.EStatusLocked _statusLocked;
	public const string PLAYER_CHARACTER_STATUS_LOCKED_KEY = "sl";
	public const string PLAYER_CHARACTER_ASSIGNED_ATTACKS_KEY = "aa";
	public const string PLAYER_CHARACTER_SKIN_KEY = "sk";
	public const string PLAYER_CHARACTER_PERKS_KEY = "pe";
	public string currentSkin = string.Empty;
	public bool costsRealMoney = false;
	public string appleId;
	public string androidId;
	public string amazonId;
	public List<PlayerAttack> attackList;
	/// <summary>
	/// Maps each touch type to the attack placed on it; getJsonPlayer writes it out keyed by attack
	/// name.
	/// </summary>
	public Dictionary<PlayerAttack.EPowerMoveTouchType, PlayerAttack> assignedAttackDict;
	/// <summary>
	/// Typed as a list of objects to match the List&lt;object&gt; cast used when loading; perk
	/// names are compared as strings.
	/// </summary>
	public List<System.Object> unlockedPerks;
	public string attacksAtlas = null;
	public string messageAtlas = null;
	
	public PlayerCharacter(string _name, PlayerParameters.EStatusLocked istatusLocked)
	{
		name = _name;
		_statusLocked = istatusLocked;
		attackList = new List<PlayerAttack>();
		assignedAttackDict = new Dictionary<PlayerAttack.EPowerMoveTouchType, PlayerAttack>();
		unlockedPerks = new List<System.Object>();	
		// Starts on the first configured skin, so the name needs an entry in
		// skinSettingsDictionary with at least one skin.
		currentSkin = GameParameters.GetInstance().skinSettingsDictionary[_name][0].name;
	}

	public PlayerParameters.EStatusLocked statusLocked
	{
		get 
		{ return _statusLocked; }
		set
		{ 
			// Each assignment saves the whole character.
			_statusLocked = value; PlayerParameters.getInstance().saveCharacter(this);
		}
	}

	/// <summary>
	/// The name and status keys are required, and status must come back as a boxed long. Perks
	/// default to an empty list when the key is absent or null.
	/// </summary>
	public static PlayerCharacter PlayerCharacterFromJson(string jsonCharacter)
	{
		Dictionary<string, System.Object> dict = (Dictionary<string, System.Object>)Json.Deserialize(jsonCharacter);
		string characterName = (string)dict[PLAYER_CHARACTER_NAME_KEY];
		int lockStatus = (int)((long)dict[PLAYER_CHARACTER_STATUS_LOCKED_KEY]);
		PlayerParameters.EStatusLocked statusLocked = (PlayerParameters.EStatusLocked)lockStatus;
		PlayerCharacter returnChar = new PlayerCharacter(characterName, statusLocked);
		if(dict.ContainsKey(PLAYER_CHARACTER_PERKS_KEY) && dict[PLAYER_CHARACTER_PERKS_KEY] != null)
		{
			returnChar.unlockedPerks = (List<System.Object>)dict[PLAYER_CHARACTER_PERKS_KEY];
		}
		else
		{
			returnChar.unlockedPerks = new List<System.Object>();
		}
		string savedSkin = string.Empty;
		if(dict.ContainsKey (PLAYER_CHARACTER_SKIN_KEY))
		{
			savedSkin = (string)dict[PLAYER_CHARACTER_SKIN_KEY];
		}
		if(!GameParameters.GetInstance().DoesSkinExistForCharacter(characterName, savedSkin))
		{
			// Saved skin does not exist -> revert to default skin.
			savedSkin = (string)((Dictionary<string, System.Object>)GameParameters.GetInstance ().characters[characterName])["default_skin"];
			if(!GameParameters.GetInstance().DoesSkinExistForCharacter(characterName, savedSkin))
			{
				// Default skin in file does not exist. Simply use the first one (also the only one in this case).
				savedSkin = GameParameters.GetInstance().skinSettingsDictionary[characterName][0].name;
			}
		}
		returnChar.currentSkin = savedSkin;
		return returnChar;
	}
	
	public string getJsonPlayer()
	{
		Dictionary<string, System.Object> containerDict = new Dictionary<string, System.Object>();
		containerDict.Add(PLAYER_CHARACTER_NAME_KEY, name);
		// Status is written as an int; PlayerCharacterFromJson reads it back through a long cast.
		containerDict.Add(PLAYER_CHARACTER_STATUS_LOCKED_KEY, (int)_statusLocked);

		Dictionary<string, System.Object> assignedAttacksDictionary = new Dictionary<string, System.Object>();
		foreach (KeyValuePair<PlayerAttack.EPowerMoveTouchType, PlayerAttack> kvp in assignedAttackDict)
		{
			// If one attack sits on several touch types, only the first entry enumerated is kept.
			if(!assignedAttacksDictionary.ContainsKey(kvp.Value.attackName))
			{
				assignedAttacksDictionary.Add(kvp.Value.attackName, kvp.Value.GetStringTouchType());
			}
		}
		
		containerDict.Add(PLAYER_CHARACTER_ASSIGNED_ATTACKS_KEY, assignedAttacksDictionary);
		containerDict.Add(PLAYER_CHARACTER_PERKS_KEY, unlockedPerks);
		containerDict.Add(PLAYER_CHARACTER_SKIN_KEY, currentSkin);
		return MiniJSON.Json.Serialize(containerDict);
	}

	public int getMaxHealth()
	{
		// Base health from GameParameters plus an additive modifier from PlayerParameters.
		return GameParameters.GetInstance().getMaxHealthForCharacter(name, false) + PlayerParameters.getInstance().GetMaxHpMod(name);
	}

	public float getTurtleMeterSpeed()
	{
		// Base speed times a multiplicative modifier; the overload below also passes a skin name
		// to the modifier lookup.
		return GameParameters.GetInstance().getTurtlePowerSpeedForCharacter(name) * PlayerParameters.getInstance().GetTurtleMeterSpeedMod(name);
	}

	public float getTurtleMeterSpeed(string specialSkinName)
	{
		return GameParameters.GetInstance().getTurtlePowerSpeedForCharacter(name) * PlayerParameters.getInstance().GetTurtleMeterSpeedMod(name, specialSkinName);
	}

	public int getBuyingCost()
	{
		return GameParameters.GetInstance().getBuyingCostForCharacter(name);
	}
	
	public float getChargeTime()
	{
		return GameParameters.GetInstance().getChargeTimeForCharacter(name);
	}

	public float getUnlockedMovesRatio()
	{
		// Starting at -4 excludes the four default attacks from both numerator and denominator, so
		// 10 attacks with 7 unlocked give (7 - 4) / (10 - 4) = 0.5.
		int unlocked = - 4; //4 default assigned attacks
		foreach (var attack in attackList)
		{
			if (attack.statusLocked == PlayerParameters.EStatusLocked.Unlocked) 
			{
				unlocked++;
			}
		}
		float ratio = (float)unlocked / ((float)attackList.Count - 4.0f);
		return ratio;
	}
	
	public bool IsPerkUnlocked(string perk)
	{
		return unlockedPerks.Contains(perk);
	}
	
	public void UnlockPerk(string perk)
	{
		// Adds the perk and saves only when it isn't already present, so repeating the call
		// changes nothing.
		if(!unlockedPerks.Contains(perk))
		{
			unlockedPerks.Add(perk);
			PlayerParameters.getInstance().saveCharacter(this);
		}
	}

	public string GetId()
	{
		// Returns the Amazon id when the Amazon store flag is on, otherwise the Android id;
		// appleId is never returned here.
		if (Tweakables.useAmazonIAPInsteadOfGooglePlay)
		{
			return amazonId;
		}
		
		return androidId;
	}
}
