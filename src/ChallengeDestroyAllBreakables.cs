/*
 * Reports an occurrence when breaking a breakable leaves none remaining, asking the hitable
 * manager for the live count after each break.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeDestroyAllBreakables : Challenge
{
	public ChallengeDestroyAllBreakables(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
	}

	public override void SubscribeToEvent (bool subscribe)
	{
		if (subscribe)
		{
			GameEventManager.OnBreakableBreak += OnBreakableBreak;
		}
		else
		{
			GameEventManager.OnBreakableBreak -= OnBreakableBreak;
		}
	}

    public void OnBreakableBreak(GameObject go)
    {
		int remainingBreakables = HitableManager.GetInstance().GetRemainingBreakableCount();
		// Only a count of exactly zero reports; breaks that leave any breakables standing do
		// nothing.
		if (remainingBreakables == 0)
		{
			OnValidOccurence();
		}
    }
	
	public override string GetDescription()
	{
        return Localization.Get("challenge_destroy_all_breakable");
	}

	public override bool HasProgress ()
	{
		return false;
	}
}
