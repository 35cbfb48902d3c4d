/*
 * Watches air-attack hits and reports an occurrence when a single hit strikes at least the
 * configured number of enemies whose type string equals the configured enemy type.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeAirAttackMultiHit : Challenge
{
	public ChallengeAirAttackMultiHit(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
		// Unboxes as long first, so the stored value must be a boxed long; a boxed int would throw
		// on the cast.
		this.additionnalIntParameter = (int)(long)challengeDict["intParameter"];
	}
    
	public override void SubscribeToEvent (bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.OnAirAttackHit += OnAirAttackHit;
        }
        else
        {
            GameEventManager.OnAirAttackHit -= OnAirAttackHit;
        }
    }

    public void OnAirAttackHit(int count, List<string> enemiesTypes)
    {
		int ennemiesCount = 0;
		// Only entries equal to the configured type are counted; for example, types [A, B, A] with
		// target A give 2.
		foreach (string s in enemiesTypes)
		{
			if (s.Equals(additionnalParameter))
			{
				ennemiesCount++;
			}
		}

		if (ennemiesCount >= additionnalIntParameter)
		{
			OnValidOccurence();
		}
    }
	
	public override string GetDescription()
	{
		return string.Format(Localization.Get("challenge_air_attack_multi_hit"), additionnalIntParameter.ToString(),
			GetLocEnemy(additionnalParameter, additionnalIntParameter));
	}
	public override bool HasProgress()
	{
		return true;
	}
}
