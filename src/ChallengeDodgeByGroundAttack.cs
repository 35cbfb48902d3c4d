/*
 * Reports an occurrence when a matching enemy dodges through a ground attack, ignoring repeats
 * that arrive within 2.5 seconds of the last counted one.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeDodgeByGroundAttack : Challenge
{
	float lastEventTimestamp;

	public ChallengeDodgeByGroundAttack(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict) {}

	public override void SubscribeToEvent (bool subscribe)
	{
		if (subscribe)
		{
			ResetVariables();
			GameEventManager.OnDodgeByGroundAttack += EventOccured;
		}
		else
		{
			GameEventManager.OnDodgeByGroundAttack -= EventOccured;
		}
	}

	protected override void ResetVariables ()
	{
		base.ResetVariables ();

		// With zero stored, the first event passes as soon as more than 2.5 seconds of game time
		// have elapsed.
		lastEventTimestamp = 0;
	}

    public void EventOccured(Pawn pawn)
    {
		// anti-bug, because the event is sometimes sent twice accidentally
		if (Time.time - lastEventTimestamp > 2.5f && IsCorrectEnemy(pawn.pawnType))
		{
			// The timestamp is taken only for counted events, so rejected duplicates do not extend
			// the 2.5 second window.
			lastEventTimestamp = Time.time;
			OnValidOccurence();
		}
    }

	public override string GetDescription()
	{
		return string.Format(Localization.Get("challenge_dodge_by_ground_attack"), totalOccurences.ToString());
	}
	public override bool HasProgress()
	{
		return true;
	}
}
