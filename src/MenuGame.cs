/*
 * Represents one saved menu game and converts it to and from a MiniJSON dictionary. A new game
 * takes its id and starting health from the PlayerParameters singleton, while menuGameFromJson
 * rebuilds one through the private constructor and fills in defaults for a missing mode or last
 * move. getGameDict writes the keys the loader reads, and getGameJson serializes that dictionary.
 * compareWithDate orders games newest first, and RestoreUnusedItems hands positive inventory
 * amounts back to PlayerParameters.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class MenuGame
{
	//json fields
	public const string MG_ID_KEY = "id";
	public const string MG_CURRENT_CHARACTER_KEY = "currentCharacter";
	public const string MG_MODE_KEY = "mode";
	public const string MG_ROUND_KEY = "round";
	public const string MG_CURRENT_HEALTH_KEY = "currentHealth";
	public const string MG_CURRENT_HEALTH_MAX_KEY = "currentHealthMax";
	public const string MG_LAST_MOVE_KEY = "lastMove";
	public const string MG_SCORE_KEY = "score";
	public const string MG_INVENTORY_KEY = "inv";
	
	
	// fields
	public string id;
	public string currentCharacter;
	public EMenuGameMode mode;
	public int round;
	public int currentHealth;
	public int currentHealthMax;
	public DateTime lastMove;
	public long score;
	public Dictionary<string,object> inventory;
	
	public enum EMenuGameMode
	{
		None = 0,
		Story = 1,
		Survival = 2,
		Tuto = 3,
	}
	
	private MenuGame ()
	{
		
	}
	
	public MenuGame (string characterName, EMenuGameMode chosenMode)
	{
		id = PlayerParameters.getInstance ().getGameUniqueId ();
		Debug.Log ("Created game with id: " + id);
		currentCharacter = characterName;
		mode = chosenMode;
		lastMove = DateTime.Now;
		score = 0;
		round = 1;
		// Both health fields start at the character's maximum, so a new game begins at full
		// health.
		currentHealth = PlayerParameters.getInstance ().getCharacter (currentCharacter).getMaxHealth ();
		currentHealthMax = PlayerParameters.getInstance ().getCharacter (currentCharacter).getMaxHealth ();
	}

	public static MenuGame menuGameFromJson (string jsonGame)
	{
		MenuGame aGame = new MenuGame ();
		
		var aDictionnary = Json.Deserialize (jsonGame) as Dictionary<string, object>;
		aGame.id = (string)aDictionnary [MG_ID_KEY];
		aGame.currentCharacter = (string)aDictionnary [MG_CURRENT_CHARACTER_KEY];
		// Deserialized integers arrive boxed as Int64, so each one is unboxed as Int64 before
		// narrowing; casting the boxed value straight to int would throw.
		aGame.round = (int)(Int64)aDictionnary [MG_ROUND_KEY];
		aGame.currentHealth = (int)(Int64)aDictionnary [MG_CURRENT_HEALTH_KEY];
		aGame.currentHealthMax = (int)(Int64)aDictionnary [MG_CURRENT_HEALTH_MAX_KEY];
		if (aDictionnary.ContainsKey (MG_LAST_MOVE_KEY)) {
			// Pairs with lastMove.ToString() in getGameDict; both use the current culture's date
			// format.
			aGame.lastMove = DateTime.Parse ((string)aDictionnary [MG_LAST_MOVE_KEY]);
		} else {
			aGame.lastMove = DateTime.Now;
		}
		if (aDictionnary.ContainsKey (MG_MODE_KEY)) {
			int modeNumber = (int)(Int64)aDictionnary [MG_MODE_KEY];
			aGame.mode = (EMenuGameMode)modeNumber;
		} else {
			// Games saved without a mode load as Survival, while score stays 0 and inventory stays
			// null when their keys are absent.
			aGame.mode = EMenuGameMode.Survival;
		}
		if(aDictionnary.ContainsKey(MG_SCORE_KEY))
		{
			aGame.score = (Int64)aDictionnary [MG_SCORE_KEY];
		}
		if(aDictionnary.ContainsKey(MG_INVENTORY_KEY))
		{
			aGame.inventory = (Dictionary<string,object>)aDictionnary[MG_INVENTORY_KEY];
		}
		return aGame;
	}

	public Dictionary<string, object> getGameDict ()
	{
		
		Dictionary<string, object> gameAsDict = new Dictionary<string, object> ();
		gameAsDict.Add (MG_ID_KEY, id);
		gameAsDict.Add (MG_CURRENT_CHARACTER_KEY, currentCharacter);
		gameAsDict.Add (MG_MODE_KEY, (int)mode);
		gameAsDict.Add (MG_ROUND_KEY, round);
		gameAsDict.Add (MG_CURRENT_HEALTH_KEY, currentHealth);
		gameAsDict.Add (MG_CURRENT_HEALTH_MAX_KEY, currentHealthMax);
		gameAsDict.Add (MG_SCORE_KEY, score);
		gameAsDict.Add (MG_LAST_MOVE_KEY, lastMove.ToString ());
		if (inventory != null) {
			gameAsDict.Add (MG_INVENTORY_KEY, inventory);
		}
		return gameAsDict;
	}
	
	public string getGameJson ()
	{
		return Json.Serialize (getGameDict ());
	}

	public static int compareWithDate (MenuGame aGame, MenuGame otherGame)
	{
		// Negated so that later dates sort first: if A moved yesterday and B today, A.CompareTo(B)
		// is -1, which becomes 1, placing A after B.
		return -aGame.lastMove.CompareTo (otherGame.lastMove);
	}

	public void RestoreUnusedItems ()
	{
		if (inventory == null) {
			return;
		}
		foreach (KeyValuePair<string,object> anEntry in inventory) {
			string itemName = anEntry.Key;
			object itemAmount = anEntry.Value;
			int amount = 0;
			// Inventory values may be boxed int or boxed Int64, such as those loaded by
			// menuGameFromJson, so each one is unboxed by its actual type.
			if (itemAmount.GetType () == typeof(int)) {
				amount = (int)itemAmount;
			} else {
				amount = (int)(Int64)itemAmount;
			}
			// Zero or negative amounts are skipped.
			if (amount > 0) {
				PlayerParameters.getInstance ().AddItemAmount (itemName, amount);
			}
		}
	}
}
