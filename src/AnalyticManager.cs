using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Singleton that turns game events into analytics events; the first instance subscribes and
/// persists across scenes, later copies destroy themselves.
/// </summary>
public class AnalyticManager : MonoBehaviour
{
	private static AnalyticManager instance;
	
	// Floor suffix
	private static string floorSuffixString = "Floor";
	
	// Character Used
 	private static string characterUsedKOTEventName = "CharacterUsedKOT";	
	private static string characterUsedCCEventName = "CharacterUsedCC";	
	private static string characterUsedParamName = "CharacterUsed";
	
	// Power Move Used
	private static string powerMoveUsedKOTEventName = "PowerMoveUsedKOT";
	private static string powerMoveUsedCCEventName = "PowerMoveUsedCC";
	private static string powerMoveUsedParamName = "PowerMoveUsed";
	
	// Round result
	private static string KOTResultEventName = "KOTResult";
	private static string KOTResultParamName = "Result";
	private static string KOTResultScoreParamName = "Score";
	private static string KOTResultFirstTimePlayedParamName = "FirstTimePlayed";
	 
	// Boosters bought
	private static string boosterBoughtEventName = "BoosterBought";
	private static string boosterBoughtParamName = "ItemName";
	
	// Perks bought
	private static string perksBoughtEventName = "PerkskBought";
	private static string perksBoughtParamName = "ItemName";
	
	// Online saving
	private static string meanSaveTimeIntervalEventName = "MeanSaveInterval";
	private static string meanSaveTimeIntervalParamName = "Duration";
	
	// Skin changed
	private static string SkinEquipEventName = "SkinEquip";
	
	private void Awake() 
	{
		if (instance == null)
		{
			instance = this;
			StartSession();
			
			// Subscriptions are made only by the kept instance, but OnDestroy unsubscribes on
			// every instance, which is harmless for copies since removing an unattached handler
			// does nothing.
			GameEventManager.OnItemPurchased += OnItemPurchased;
			GameEventManager.OnPawnSpawned += OnPawnSpawned;
			GameEventManager.OnGameEnd += OnGameEnd;
			GameEventManager.OnEquipSkin += OnEquipSkin;
			
			DontDestroyOnLoad(gameObject);
		}
		else 
		{
			// A duplicate created by reloading a scene is removed so only one instance ever
			// reports events.
			Destroy(gameObject);
		}
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void OnDestroy ()
	{		
		GameEventManager.OnItemPurchased -= OnItemPurchased;
		GameEventManager.OnPawnSpawned -= OnPawnSpawned;
		GameEventManager.OnGameEnd -= OnGameEnd;
		GameEventManager.OnEquipSkin -= OnEquipSkin;
	}
	
	void OnApplicationQuit ()
	{
	}

	public static AnalyticManager GetInstance()
	{
		return instance;
	}
	
	// --- Utilities --------------------------------
	
	// Start session
    private void StartSession()
    {
		AnalyticsService.StartSession();
	}
	
	// Send event
    private void SendEvent ( string eventName )
    {
		AnalyticsService.LogEvent(eventName, null);
	}
	
	// Send event with params
    private void SendEventWithParams ( string eventName, Dictionary<string, string> dict )
    {
		AnalyticsService.LogEvent(eventName, dict);
	}
	
	// --- Event handling --------------------------------
	
	private void OnItemPurchased (MenuManager.EShopType shopType, string itemName)
	{
		if(shopType == MenuManager.EShopType.Boosters)
		{
			// Do boosters
			Dictionary<string, string> dict = new Dictionary<string, string> ();
			dict [boosterBoughtParamName] = itemName;
			SendEventWithParams (boosterBoughtEventName, dict);
		}
		else if(shopType == MenuManager.EShopType.Perks)
		{
			// Do perks
			int perksBought = 0;
			
			// Check how many perks total have been bought
			foreach(KeyValuePair<string, PlayerCharacter> kvp in PlayerParameters.getInstance().charactersDict)
			{
				// Total perks across all characters; this count picks the milestone and the event
				// suffix, e.g. 5 gives "PerkskBought_05".
				perksBought += kvp.Value.unlockedPerks.Count;
			}
			
			// Save only when count is 1, 2, 5, 7 or 10
			if(perksBought == 1 || perksBought == 2 || perksBought == 5 || perksBought == 7 || perksBought == 10)
			{
				// We need to list all owned perks along with character they belong to
				foreach(KeyValuePair<string, PlayerCharacter> kvp in PlayerParameters.getInstance().charactersDict)
				{
					// At a milestone every owned perk is sent again, one event each, so the 5th
					// purchase sends five events.
					foreach(string ownedPerksName in kvp.Value.unlockedPerks)
					{
						ProcessPerkBought(ownedPerksName, perksBought);
					}
				}
			}
		}
	}
	
	private void OnGameStart()
	{
	}
	
	void OnPawnSpawned (Pawn pawn)
	{
		if (pawn.isMainPlayerPawn)
		{
			// Check solo vs. versus modes
			bool ActiveMode = false;
			// Story floors send the floor-numbered KOT events; Survival sends the CC events
			// without a floor.
			bool soloMode = true;
			int roundNb = 0;
			// Always true here, so the branch that disables KOT tracking never runs.
			bool AnalyticActiveKOTLocally = true;
			
			// KOT disabled
			if(!AnalyticActiveKOTLocally)
			{
				ActiveMode = true;
				soloMode = false;
			}
			else
			{
				// If survival mode, track KOT results
				if(GetCurrentGameMode () == MenuGame.EMenuGameMode.Survival)
				{
					ActiveMode = true;
					soloMode = false;
				}
				// Else, track particular floors
				else if(GetCurrentGameMode () == MenuGame.EMenuGameMode.Story)
				{
					// currentRound counts from 0, so round index 0 is floor 1; only floors 1, 10,
					// 30 and 60 are tracked.
					roundNb = PawnManager.GetInstance().currentRound + 1;	// roundNb is 0-based
					if(roundNb == 1 || roundNb == 10 || roundNb == 30 || roundNb == 60)
					{
						ActiveMode = true;
						soloMode = true;
					}
				}
			}
			
			
			// Process Power Moves
			if(ActiveMode)
			{
				// The cast assumes the main player pawn is always a PawnPlayer.
				PawnPlayer player = (PawnPlayer)pawn;
				ProcessCharacterUsedEvent(player, roundNb, soloMode);
				ProcessPowerMoveUsedEventAll(player, roundNb, soloMode);
			}
		}
	}
	
	/// <summary>
	/// Return the game mode which is currently played. Returns None if play is in turles lair or any state unlinked to 
	/// gameplay.
	/// </summary>
	/// <returns>The current game mode.</returns>
	private MenuGame.EMenuGameMode GetCurrentGameMode()
	{
		MenuGame.EMenuGameMode eCurrentMode = MenuGame.EMenuGameMode.None;
		// A null currentMenuGame (e.g. in the lair) yields None, so neither Story nor Survival
		// handling runs.
		MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
		
		if(currentMenuGame != null)
		{
			eCurrentMode = currentMenuGame.mode;
		}
			
		return eCurrentMode;
	}
	
	/// <summary>
	/// Gets name of attack with specified attack touch type.
	/// </summary>
	/// <returns>The name of the attack for touch type.</returns>
	private string GetAttackNameForTouchType(PlayerAttack.EPowerMoveTouchType touchType)
	{
		string attackName = null;
		PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn ();
		// Reads the pawn from PawnManager rather than the pawn passed to the caller; both are
		// expected to be the main player.
		PlayerCharacter playerCharacter = PlayerParameters.getInstance ().getCharacter (player.pawnName);
		
		PlayerAttack playerAttack;
		// Unassigned touch types or empty names give null, and the caller then sends nothing for
		// that move.
		if (playerCharacter.assignedAttackDict.TryGetValue (touchType, out playerAttack)) 
		{
			if (playerAttack != null  &&  !string.IsNullOrEmpty (playerAttack.attackName)) 
			{
				attackName = playerAttack.attackName;
			}
        }
		
		return attackName;
	}
	
	private void ProcessCharacterUsedEvent(PawnPlayer pawnPlayer, int floorNumber, bool soloMode)
	{
		// Build event name
		string eventName;
		if(soloMode)
		{
			// Floor is zero-padded to two digits with invariant culture, e.g. floor 1 gives
			// "CharacterUsedKOT_Floor_01"; floors of 100 or more get three digits.
			eventName = characterUsedKOTEventName + "_" + floorSuffixString + "_" + floorNumber.ToString("00",CultureInfo.InvariantCulture);
		}
		else
		{
			eventName = characterUsedCCEventName;
		}
		
		// Generate param dictionary
		Dictionary<string, string> dict = new Dictionary<string, string> ();
		dict[characterUsedParamName] = pawnPlayer.pawnName;
		
		// Send event
		SendEventWithParams (eventName, dict);
	}
	
	private void ProcessPowerMoveUsedEventAll(PawnPlayer pawnPlayer, int floorNumber, bool soloMode)
	{		
		// Get four move for the character
		ProcessPowerMoveUsedEventOne(pawnPlayer, floorNumber, PlayerAttack.EPowerMoveTouchType.DownDown, soloMode);
		ProcessPowerMoveUsedEventOne(pawnPlayer, floorNumber, PlayerAttack.EPowerMoveTouchType.UpUp, soloMode);
		ProcessPowerMoveUsedEventOne(pawnPlayer, floorNumber, PlayerAttack.EPowerMoveTouchType.LeftRight, soloMode);
		ProcessPowerMoveUsedEventOne(pawnPlayer, floorNumber, PlayerAttack.EPowerMoveTouchType.RightLeft, soloMode);
	}
	
	private void ProcessPowerMoveUsedEventOne(PawnPlayer pawnPlayer, int floorNumber, PlayerAttack.EPowerMoveTouchType touchType, bool soloMode)
	{
		string attackName;
		
		// Build event name
		string eventName;
		if(soloMode)
		{
			// The character name is part of the event name so each character's moves get separate
			// events.
			eventName = powerMoveUsedKOTEventName + "_" + floorSuffixString + "_" + floorNumber.ToString("00",CultureInfo.InvariantCulture) + "_" + pawnPlayer.pawnName;
		}
		else
		{
			eventName = powerMoveUsedCCEventName + "_" + pawnPlayer.pawnName;
		}
		
		// Get attack name
		attackName = GetAttackNameForTouchType(touchType);
		
		// Send event
		if(attackName != null && !string.IsNullOrEmpty(attackName))
		{
			// Generate param dictionary
			Dictionary<string, string> dict = new Dictionary<string, string> ();
			dict[powerMoveUsedParamName] = attackName;
			SendEventWithParams(eventName, dict);
		}
	}
	
	private void OnGameEnd()
	{
		MenuGame.EMenuGameMode mode = GetCurrentGameMode();
		
		if (mode == MenuGame.EMenuGameMode.Story)
		{
			// Same 0-based to 1-based conversion as in OnPawnSpawned, so result events match the
			// floor numbering.
			int roundNb = PawnManager.GetInstance().currentRound + 1;
			string eventName = KOTResultEventName + "_" + floorSuffixString + "_" + roundNb.ToString ("00", CultureInfo.InvariantCulture);
			
			Dictionary<string, string> dict = new Dictionary<string, string> ();
			
			// Event "Floor_Results_XXX" with paramaters "Result" and "Score"
			// Score (Rounded), 
			// Result is "Victory", "Defeat" or "Cleared"
			dict[KOTResultParamName] = ScoreManager.GetGameStatusString (ScoreManager.GetInstance ().gameStatus);
			long score = ScoreManager.GetInstance ().scoreTotal;
			dict[KOTResultScoreParamName] = GetStringForScore (score);
			int highestStoryFloorPlayed = PlayerParameters.getInstance().GetHighestStoryFloorPlayed();
			// the floor played is the highest one "FirstTimePlayed" value "Yes"
			if (roundNb > highestStoryFloorPlayed)
			{
				dict[KOTResultFirstTimePlayedParamName] = "Yes";
				PlayerParameters.getInstance().SetHighestStoryLevelPlayed(roundNb);
				PlayerParameters.getInstance().Save();
			}  
			else
			{
				dict[KOTResultFirstTimePlayedParamName] = "No";
			}
			SendEventWithParams (eventName, dict);
		}
	}
	
	/// <summary>
	/// Gets the string for score.
	/// 0 - 100 000			-> * 10 000		e.g 25 008 	=> 20 000
	/// 100 001 - 1 000 000	-> * 500 000, at least 100 000		e.g 891 300  => 500 000
	/// 1 000 000 +			-> * 1 000 000	e.g 1 495 999 => 1 000 000
	/// </summary>
	/// <returns>The string for score.</returns>
	/// <param name="score">Score.</param>
	private string GetStringForScore(long score)
	{
		// Buckets the score to cut event cardinality; the result is floored, never rounded up.
		long computedScore = 0;
		if (score <= 100000)
		{
			computedScore = roundScore(score, 10000);
		}
		else if (score <= 1000000)
		{
			long localScore = roundScore(score, 500000);
			// Floor to 500 000 gives 0 or 500 000 in this range; the minimum lifts 150 000 to 100
			// 000 and 891 300 to 500 000.
			computedScore = localScore < 100000 ? 100000 : localScore;
		}
		else
		{
			long localScore = roundScore(score, 1000000);
			// Above 1 000 000 the division already yields at least 1 000 000, so the minimum never
			// applies; 1 495 999 gives "1,000,000".
			computedScore = localScore < 1000000 ? 1000000 : localScore;
		}
		
		// "#,0" with invariant culture always uses commas, e.g. "20,000".
		return computedScore.ToString("#,0",CultureInfo.InvariantCulture);
	}
	
	private long roundScore(long score, int round)
	{
		long div = score / round;
		return div * round;
	}
	
	private void ProcessPerkBought(string itemName, int perksBought)
	{
		// Build event name
		string eventName = perksBoughtEventName + "_" + perksBought.ToString("00",CultureInfo.InvariantCulture);
		
		// Generate param dictionary
		Dictionary<string, string> dict = new Dictionary<string, string> ();
		dict[perksBoughtParamName] = itemName;
		
		// Send event
		SendEventWithParams (eventName, dict);
	}
	
	public void ProcessOnlineSave(float meanSaveInterval)
	{
		// Build event
		string eventName = meanSaveTimeIntervalEventName;
		
		// Generate param dictionary
		Dictionary<string, string> dict = new Dictionary<string, string> ();
		dict[meanSaveTimeIntervalParamName] = GetStringForSaveInterval (meanSaveInterval);
		
		// Send event
		SendEventWithParams (eventName, dict);
	}
	
	private string GetStringForSaveInterval(float meanTimeInterval)
	{
		int sizeOfCategory = 20;
		// Casting truncates the float before dividing, so 59.9 gives 40 and 19.9 gives "00";
		// negative values round toward zero.
		int division = (int)meanTimeInterval / sizeOfCategory;
		return (sizeOfCategory * division).ToString("00", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Raises the equip skin event.
	/// </summary>
	/// <param name="playerCharacter">Player character.</param>
	private void OnEquipSkin(PlayerCharacter playerCharacter)
	{
		// Build event
		string eventName = SkinEquipEventName;
		
		// Generate param dictionary
		Dictionary<string, string> dict = new Dictionary<string, string> ();
		// Value is name of character
		dict[playerCharacter.name] = playerCharacter.currentSkin;
		
		// Send event
		SendEventWithParams (eventName, dict);
	}
}
