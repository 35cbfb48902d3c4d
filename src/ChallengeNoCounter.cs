/*
 * Watches for counter hits landed by a matching enemy on a player pawn, and on a game win reports
 * an occurrence only if none happened since subscribing. The countered flag latches on the first
 * such counter and is cleared only by ResetVariables, which subscribing calls before hooking the
 * two events.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeNoCounter : Challenge
{
    bool countered;

    public ChallengeNoCounter(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict) {}

    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            ResetVariables();
            GameEventManager.OnTargetCounterHit += EventOccured;
            GameEventManager.OnGameWin += OnGameWin;
        }
        else
        {
            GameEventManager.OnTargetCounterHit -= EventOccured;
            GameEventManager.OnGameWin -= OnGameWin;
        }
    }

    protected override void ResetVariables ()
    {
        base.ResetVariables();

        countered = false;
    }

    void OnGameWin()
    {
        if (!countered)
        {
            OnValidOccurence();
        }
    }

    public void EventOccured(Hitable instigator, Hitable target)
    {
        // Once the flag is latched, later counters skip the component lookups entirely.
        if (!countered)
        {
            Pawn targetPawn = target.GetComponent<Pawn>();
            Pawn instigatorPawn = instigator.GetComponent<Pawn>();
            if (targetPawn && instigatorPawn && !targetPawn.isEnemy && instigatorPawn.isEnemy && IsCorrectEnemy(instigatorPawn.pawnType))
            {
                countered = true;
            }
        }
    }
	
	public override string GetDescription()
	{
		// The generic wording has no enemy name to insert; otherwise the localized enemy name
		// fills the single placeholder.
		if (IsGenericEnemy())
		{
			return string.Format(GetLoc("challenge_no_counter_generic"));
		}
        return string.Format(GetLoc("challenge_no_counter"), GetLocEnemy(additionnalParameter));
	}
	public override bool HasProgress()
	{
		return false;
	}
}
