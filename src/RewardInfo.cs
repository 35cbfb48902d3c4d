/*
 * Parses a reward from a type string and a parameter string and grants it to the player.
 * Initialize maps the type through a static string table, then parses the parameter as an amount
 * for currencies or a booster type for boosters, and keeps it as a name otherwise. Provide applies
 * the reward through PlayerParameters and then always saves.
 */
using System.Collections.Generic;

public class RewardInfo
{
	/// <summary>
	/// Built once in the static constructor; rewardTypeStrings is in the same order as the Type
	/// enum.
	/// </summary>
	private static System.Collections.Generic.Dictionary<string, Type> rewardTypeDict;
	public static string[] rewardTypeStrings;

	public Type type { get; set; }
	public int intParam { get; set; }
	public string stringParam { get; set; }
	public BoostersManager.BoosterType boosterType { get; set; }
	public int weight { get; set; }

	public RewardInfo(string rewardType, string rewardParam, int weight_)
	{
		Initialize(rewardType, rewardParam);
		weight = weight_;
	}

	public RewardInfo(string rewardType, string rewardParam)
	{
		Initialize(rewardType, rewardParam);
	}

	static RewardInfo()
	{
		rewardTypeStrings = new string[]{"hard_currency", "soft_currency", "attack", "skin", "trophy", "booster", "empty", "invalid"};
		Dictionary<string, Type> newDict = new Dictionary<string, Type>();
		newDict.Add(rewardTypeStrings[0], Type.HardCurrency);
		newDict.Add(rewardTypeStrings[1], Type.SoftCurrency);
		newDict.Add(rewardTypeStrings[2], Type.Attack);
		newDict.Add(rewardTypeStrings[3], Type.Skin);
		newDict.Add(rewardTypeStrings[4], Type.Trophy);
		newDict.Add(rewardTypeStrings[5], Type.Booster);
		newDict.Add(rewardTypeStrings[6], Type.Empty);
		newDict.Add(rewardTypeStrings[7], Type.Invalid);
		rewardTypeDict = newDict;
	}

	public static Type GetTypeFromString(string rewardString)
	{
		Type returnType = Type.Invalid;
		// TryGetValue sets the default enum value, HardCurrency, on a miss, so the explicit reset
		// to Invalid is needed.
		bool foundType = rewardTypeDict.TryGetValue(rewardString, out returnType);
		if(!foundType)
		{
			Logger.LogWarning(Logger.Mask_Others, "Invalid reward type: " + rewardString);	
			returnType = Type.Invalid;
		}
		return returnType;
	}

	public void Initialize(string rewardType, string rewardParam)
	{
		type = GetTypeFromString(rewardType);
		stringParam = rewardParam;
		if(type == Type.HardCurrency || type == Type.SoftCurrency)
		{
			int value = 0;
			bool success = int.TryParse(rewardParam, out value);
			// A parse failure logs a warning and leaves intParam unchanged, which is 0 for a fresh
			// object.
			if(!success)
			{
				Logger.LogWarning(Logger.Mask_Others, "Can't parse string " + rewardParam + " to int");	
			}
			else
			{
				intParam = value;
			}
		}
		else if(type == Type.Booster)
		{
			boosterType = BoostersManager.GetBoosterTypeFromString(stringParam);
		}
	}

	public void Provide()
	{
		// Dispatches on type; Trophy, Empty and Invalid grant nothing, but Save still runs.
		if(type == Type.HardCurrency)
		{
			PlayerParameters.getInstance().addMoneyFist(intParam);
		}
		else if(type == Type.SoftCurrency)
		{
			PlayerParameters.getInstance().addMoneyCoin(intParam);
		}
		else if(type == Type.Attack)
		{
			PlayerAttack attack = PlayerParameters.getInstance().GetAttack(stringParam);
			// Acts only on a known attack that isn't already Unlocked, setting it to Locked and
			// reporting it through DidUnlockNewAttack.
			if(attack != null && attack.statusLocked != PlayerParameters.EStatusLocked.Unlocked)
			{
				attack.statusLocked = PlayerParameters.EStatusLocked.Locked;
				PlayerParameters.getInstance().DidUnlockNewAttack(stringParam);
			}
		}
		else if(type == Type.Booster)
		{
			// Uses stringParam, the booster's name, as the item key and adds one of it.
			PlayerParameters.getInstance().AddItemAmount(stringParam, 1);
			PlayerParameters.getInstance().ObtainsABooster();
		}
		else if(type == Type.Skin)
		{
			// Skins follow the same rule as attacks: a skin that isn't already Unlocked is set to
			// Locked and reported through DidUnlockNewGear.
			if(PlayerParameters.getInstance().GetStatusLockedForSkin(stringParam, PlayerParameters.EStatusLocked.Locked) != PlayerParameters.EStatusLocked.Unlocked)
			{
				PlayerParameters.getInstance().SetStatusLockedForSkin(stringParam, PlayerParameters.EStatusLocked.Locked);
				PlayerParameters.getInstance().DidUnlockNewGear(stringParam);
			}
		}
		else if(type == Type.Trophy)
		{
		}
		PlayerParameters.getInstance().Save();
	}

	public override string ToString()
	{
		return string.Format("[RewardInfo: type={0}, intParam={1}, stringParam={2}, weight={3}]", type, intParam, stringParam, weight);
	}

	public enum Type
	{
		HardCurrency,
		SoftCurrency,
		Attack,
		Skin,
		Trophy,
		Booster,
		Empty,
		Invalid
	}
}
