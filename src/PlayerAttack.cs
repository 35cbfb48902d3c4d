/*
 * Describes one attack of a character along with its saved state. The lock status and seen flag
 * are written out by GetAttackDict and read back by FillWithAttackDict, and setting statusLocked
 * also saves the attack through PlayerParameters. ParsePropertiesAndDamages works out the total
 * damage and a counted, ordered set of effect properties: it matches the animation sequence's
 * clips against the character's animation events and their triggers. Two static comparers order
 * attacks: one by index, and one for the menu that puts assigned attacks ahead of unassigned ones,
 * which are grouped by lock status.
 */
using System.Collections.Generic;
using System;

public class PlayerAttack
{
	/// <summary>
	/// Short keys used by GetAttackDict and FillWithAttackDict; changing them stops data saved
	/// under the old keys from being read.
	/// </summary>
	public const string PA_STATUS_LOCKED_KEY = "sl";
	public const string PA_HAS_BEEN_SEEN_KEY = "hs";

	public 	string attackName;
	/// <summary>
	/// Backing field; writing it directly, as SetStatusLockedWithoutSaving and FillWithAttackDict
	/// do, changes the status without triggering a save.
	/// </summary>
	private PlayerParameters.EStatusLocked _statusLocked;
	public 	string characterName;
	public	bool isAssigned;
	public	EPowerMoveTouchType touchType;
	public	int index;
	public	int cost;
	public	bool costsFistos;
	public	AnimSequence animSequence;
	public	string animId;
	public 	int damages;
	public	bool hasBeenSeen;
	
	//animations event based attributes
	public	Dictionary<EAttackProperty,int> properties;
	/// <summary>
	/// properties counts each property over all Hit and Throw events, and orderedProperties keeps
	/// the order in which each property first appeared; both are filled by
	/// ParsePropertiesAndDamages.
	/// </summary>
	public	List<EAttackProperty> orderedProperties;

	public enum EPowerMoveTouchType
	{
		 Default,
		 LeftRight,
		 RightLeft,
		 UpUp,
		 DownDown
	}

	public enum EAttackProperty
	{
		Juggle,
		Guardbreaker,
		Launch,
		Knockdown,
		Dizzy,
		Ground,
		Circular,
		Longrange,
		Back,
		FakePropertyDamages
	}
	
	public PlayerAttack(string name)
	{
		attackName = name;
	}

	public PlayerParameters.EStatusLocked statusLocked
	{
		get 
		{ return _statusLocked; }
		// Every assignment saves this attack through PlayerParameters, so bulk loading should go
		// through SetStatusLockedWithoutSaving instead.
		set
		{ 
			_statusLocked = value; PlayerParameters.getInstance().saveAttack(this);
		}
	}
	
	/// <summary>
	/// Two-letter code for the assigned swipe direction; unassigned attacks and the Default touch
	/// type give an empty string.
	/// </summary>
	public string GetStringTouchType()
	{
		string aStringTouchType = string.Empty;
		
		if (isAssigned) //must be assigned
		{
			switch (touchType)
			{
			case EPowerMoveTouchType.DownDown:
				aStringTouchType = "dd";
				break;
			case EPowerMoveTouchType.UpUp:
				aStringTouchType = "uu";
				break;
			case EPowerMoveTouchType.LeftRight:
				aStringTouchType = "lr";
				break;
			case EPowerMoveTouchType.RightLeft:
				aStringTouchType = "rl";
				break;
			}
		}
		
		return aStringTouchType;
	}

	public void SetStatusLockedWithoutSaving(PlayerParameters.EStatusLocked newStatusLocked)
	{
		_statusLocked = newStatusLocked;
	}
	
	/// <summary>
	/// Orders attacks by ascending index, and equal indexes compare as 0.
	/// </summary>
	public static int compare(PlayerAttack aAttack, PlayerAttack otherAttack)
	{
		if (aAttack.index < otherAttack.index) return -1;
		if (aAttack.index > otherAttack.index) return 1;
		else return 0;
	}
	
	/// <summary>
	/// Assigned attacks keep their bare index. Unassigned ones get a band offset by status
	/// (Unlocked 500, Locked 1000, any other status 1500) plus their index, so assigned attacks
	/// come first, then unlocked, then locked, then the rest. For example, assigned index 3 gives
	/// 3, unlocked index 2 gives 502 and locked index 0 gives 1000. The bands stay separate only
	/// while indexes stay below 500.
	/// </summary>
	public static int compareForNinjasMenu(PlayerAttack aAttack, PlayerAttack otherAttack)
	{
		int aIndex = 0;
		int otherAttackIndex = 0;
		
		if (aAttack.isAssigned)
		{
			aIndex += aAttack.index;
		}
		else
		{
			switch (aAttack.statusLocked)
			{
			case PlayerParameters.EStatusLocked.Unlocked:
				aIndex = 500;
				break;
			case PlayerParameters.EStatusLocked.Locked:
				aIndex = 1000;
				break;
			default:
				aIndex = 1500;
				break;
			}
			
			aIndex += aAttack.index;
		}
		if (otherAttack.isAssigned)
		{
			otherAttackIndex += otherAttack.index;
		}
		else
		{
			switch (otherAttack.statusLocked)
			{
			case PlayerParameters.EStatusLocked.Unlocked:
				otherAttackIndex = 500;
				break;
			case PlayerParameters.EStatusLocked.Locked:
				otherAttackIndex = 1000;
				break;
			default:
				otherAttackIndex = 1500;
				break;
			}
			
			otherAttackIndex += otherAttack.index;
		}
		
		if (aIndex < otherAttackIndex) return -1;
		if (aIndex > otherAttackIndex) return 1;
		else return 0;
	}

	public Dictionary<string, System.Object> GetAttackDict()
	{
		var attackDict = new Dictionary<string, System.Object>();
		// Status is boxed as a long so that FillWithAttackDict can unbox it with a long cast; a
		// boxed int here would make that cast throw.
		attackDict.Add(PA_STATUS_LOCKED_KEY, (long)_statusLocked);
		attackDict.Add(PA_HAS_BEEN_SEEN_KEY, hasBeenSeen);
		return attackDict;
	}

	public void FillWithAttackDict(Dictionary<string, System.Object> attackDict)
	{
		// Unboxing needs the value to be exactly a boxed long, and a missing key throws
		// KeyNotFoundException. Status and seen flag are set without saving.
		int statusInt = (int)((long)attackDict[PA_STATUS_LOCKED_KEY]);
		_statusLocked = (PlayerParameters.EStatusLocked)statusInt;
		hasBeenSeen = (bool)attackDict[PA_HAS_BEEN_SEEN_KEY];
	}

	public string GetAttackPictureName()
	{
		// Joins character and attack name with an underscore, so "x" and "y" give "x_y".
		return characterName + "_" + attackName;
	}

	/// <summary>
	/// Checks story rounds first, in list order, then survival rewards; the first reward naming
	/// this attack wins, and an attack found in neither gives an empty string.
	/// </summary>
	public string GetAttackUnlockCondition()
	{
		int roundNumber = 1;
		foreach (RoundInfo round in GameParameters.GetInstance().roundLists)
		{
			if (round.rewardInfo != null && round.rewardInfo.type == RewardInfo.Type.Attack && round.rewardInfo.stringParam.Equals(attackName))
			{
				// The round number is 1-based, so a match in the third entry of roundLists formats
				// the text with "3".
				return string.Format(Localization.Get("unlock_on_story_round"), roundNumber.ToString());
			}
			++roundNumber;
		}
		foreach (KeyValuePair<string, RewardInfo> currentReward in GameParameters.GetInstance().survivalRewards)
		{
			if (currentReward.Value != null && currentReward.Value.type == RewardInfo.Type.Attack && currentReward.Value.stringParam.Equals(attackName))
			{
				return Localization.Get("unlock_on_survival");
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Rebuilds damage and properties from scratch on each call, so repeated calls don't
	/// accumulate. animSequence must be set first. Events are looked up by character name and kept
	/// only when their clip name equals the current anim's clip.
	/// </summary>
	public void ParsePropertiesAndDamages()
	{
		properties = new Dictionary<EAttackProperty, int>();
		orderedProperties = new List<EAttackProperty>();
		damages = 0;

		foreach(AnimInfo currentAnimInfo in animSequence.animPairList)
		{
			float damageMultiplier = currentAnimInfo.damageMultiplier;
			List<AnimationEventInfo> animationEventList;
			// A character with no event list adds no damage or properties for this anim.
			if(GameParameters.GetInstance().animationEventDictionary.TryGetValue(characterName, out animationEventList))
			{
				foreach(AnimationEventInfo currentAnimationEvent in animationEventList)
				{
					if(currentAnimationEvent.clipName == currentAnimInfo.animClipName)
					{
						if(currentAnimationEvent.eventName == "Hit" || currentAnimationEvent.eventName == "Throw")
						{
							float damage = currentAnimationEvent.damage;
							// Each event's damage is scaled by the anim's multiplier and truncated
							// toward zero per event, so multiplier 1.5 and damage 7 add 10, not
							// 10.5.
							damages += (int)(damageMultiplier * damage);
							
							TriggerInfo tinfo = GameParameters.GetInstance().GetTriggerInfo(currentAnimationEvent.triggerName);
							// Events whose trigger isn't found still count toward damage.
							if(tinfo != null)
							{
								AddTriggerInfo(tinfo);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Back and front together count as Circular and back alone as Back, while a front-only trigger
	/// adds neither. The remaining flags each add their property independently, so one trigger can
	/// add several properties.
	/// </summary>
	private void AddTriggerInfo(TriggerInfo triggerInfo)
	{
		if(triggerInfo.affectsBack && triggerInfo.affectsFront)
		{
			AddProperty(EAttackProperty.Circular);
		}
		else if(triggerInfo.affectsBack)
		{
			AddProperty(EAttackProperty.Back);
		}
		if(triggerInfo.affectsGround) AddProperty(EAttackProperty.Ground);
		if(triggerInfo.guardBreaker) AddProperty(EAttackProperty.Guardbreaker);
		if(triggerInfo.causeDizzy) AddProperty(EAttackProperty.Dizzy);
		if(triggerInfo.knockdown) AddProperty(EAttackProperty.Knockdown);
		if(triggerInfo.HasLaunchEffect()) AddProperty(EAttackProperty.Launch);
		if(triggerInfo.HasJuggleEffect()) AddProperty(EAttackProperty.Juggle);
		if(triggerInfo.HasLongRangeEffect()) AddProperty(EAttackProperty.Longrange);
	}

	/// <summary>
	/// The first occurrence appends to orderedProperties and starts the count at 1; later ones only
	/// increment the count, so both collections always hold the same keys.
	/// </summary>
	private void AddProperty(EAttackProperty property)
	{
		if(orderedProperties.Contains(property))
			properties[property]++;
		else
		{
			orderedProperties.Add(property);
			properties.Add(property, 1);
		}
	}
}
