/*
 * Describes a trophy built from a JSON dictionary and tracks whether it is unlocked. Its lock
 * status copies that of the challenge whose item number equals the trophy's threshold, unless a
 * global setting unlocks every trophy. Unlock grants the gold and fist rewards, saves, and raises
 * a trophy event. compare orders trophies by threshold.
 */
using UnityEngine;
using System.Collections.Generic;

public class Trophie 
{
	public string trophieName;
	public PlayerParameters.EStatusLocked statusLocked;

	public int itemNumber;
	public int threshold;
	public int goldReward;
	public int fistReward;
	
	public string category;
	public string picture;
	public string link;
	public string androidLink;
	public string gameName;
	public string atlasName;

	public Trophie(string _trophieName, Dictionary<string,object> trophieDict, List<Challenge> challengesList)
	{
		this.trophieName = _trophieName;
		// JSON integers arrive boxed as long, so they must be unboxed to long before narrowing to
		// int; casting the object straight to int would throw InvalidCastException.
		this.itemNumber = (int)((long)trophieDict["item_number"]);
		this.threshold = (int)((long)trophieDict["threshold"]);
		this.goldReward = (int)((long)trophieDict["gold_reward"]);
		this.fistReward = (int)((long)trophieDict["fist_reward"]);
		
		this.category = (string)trophieDict["category"];
		this.picture = (string)trophieDict["picture"];
		this.link = (string)trophieDict["link"];
		this.androidLink = (string)trophieDict["linkandroid"];
		this.gameName = (string)trophieDict["game_name"];
		this.atlasName = (string)trophieDict["atlas_name"];
		
		//find the challenge thresholding the trophie
        if(Tweakables.unlockAllTrophies){
            this.statusLocked = PlayerParameters.EStatusLocked.Unlocked;
            return;
        }
		Challenge thresholdChallenge = null;
		// If several challenges share the item number, the last one wins.
		foreach(Challenge challenge in challengesList)
		{
			if(challenge.itemNumber == this.threshold)
				thresholdChallenge = challenge;
		}
		
		// When no challenge matches, statusLocked keeps its default enum value.
		if(thresholdChallenge != null)
		{
			if(thresholdChallenge.statusLocked == PlayerParameters.EStatusLocked.Unlocked)
				this.statusLocked = PlayerParameters.EStatusLocked.Unlocked;
			else
				this.statusLocked = PlayerParameters.EStatusLocked.Locked;
		}
		else
		 	Debug.Log("Error: no challenge with item number " + this.threshold + " to unlock trophie " + this.trophieName);
	}

	//called when a challenge has been done
	public void Unlock()
	{
		// The current status is not checked, so each call adds the rewards again.
		this.statusLocked = PlayerParameters.EStatusLocked.Unlocked;

		PlayerParameters.getInstance().addMoneyCoin(goldReward);
		PlayerParameters.getInstance().addMoneyFist(fistReward);
		PlayerParameters.getInstance().Save();

		GameEventManager.TrophyUnlocked();

		Debug.Log("Unlock trophie " + trophieName);
	}
	
	/// <summary>
	/// Sorts ascending by threshold in Comparison form; for example, thresholds 3 and 7 give −1,
	/// and equal thresholds give 0.
	/// </summary>
	public static int compare(Trophie aTrophie, Trophie otherTrophie) 
	{
		if (aTrophie.threshold < otherTrophie.threshold) {
			return -1;
		} else if (aTrophie.threshold > otherTrophie.threshold) {
			return 1;
		}
		return 0;
	}
}
