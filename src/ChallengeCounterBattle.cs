/*
 * Tracks a counter battle against one configured enemy type and reports an occurrence when the
 * battle ends soon enough with a long enough chain. Each time that enemy counters the player
 * within two seconds of its previous counter, the chain grows. OnTargetCounterHit stores the chain
 * length, the time of the last counter and the enemy involved. Both the end of an enemy counter
 * attack and a player hit landing on that same enemy route to OnCounterEnd, which checks the chain
 * and clears the state after a success.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeCounterBattle : Challenge
{
	public ChallengeCounterBattle(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
		additionnalIntParameter = (int)(long)challengeDict["intParameter"];

		// Seconds allowed between consecutive counters, and between the last counter and the end
		// of the battle, for the chain to stay alive.
		intervalThreshold = 2.0f;

		// Called here as well as from ResetVariables, so the chain starts empty before any event
		// arrives.
		ResetValues();
	}

	int counterCount { get; set; }
	float lastEnemyCounter { get; set; }
	float lastValidPlayerCounter { get; set; }
	float intervalThreshold { get; set; }
	/// <summary>
	/// Enemy from the latest counter; OnTargetHit only ends the battle when the player hits this
	/// same object.
	/// </summary>
	Hitable battleEnemyHitable { get; set; }

	void ResetValues()
	{
		counterCount = 0;
		lastEnemyCounter = 0f;
		lastValidPlayerCounter = 0f;
		battleEnemyHitable = null;
	}

	protected override void ResetVariables ()
	{
		base.ResetVariables ();

		ResetValues();
	}

	public override void SubscribeToEvent(bool subscribe)
	{
		if (subscribe)
		{
			GameEventManager.OnEnemyCounterAttack += OnEnemyCounterAttack;
			GameEventManager.OnEnemyCounterAttackEnd += OnEnemyCounterAttackEnd;
			GameEventManager.OnTargetHit += OnTargetHit;
			GameEventManager.OnTargetCounterHit += OnTargetCounterHit;
		}
		else
		{
			GameEventManager.OnEnemyCounterAttack -= OnEnemyCounterAttack;
			GameEventManager.OnEnemyCounterAttackEnd -= OnEnemyCounterAttackEnd;
			GameEventManager.OnTargetHit -= OnTargetHit;
			GameEventManager.OnTargetCounterHit -= OnTargetCounterHit;
		}
	}

	public void OnEnemyCounterAttack(Hitable instigator, Hitable target)
	{
		Pawn instigatorPawn = instigator.GetComponent<Pawn>();
		if (instigatorPawn && additionnalParameter.CompareTo(instigatorPawn.pawnType) == 0)
		{
			lastEnemyCounter = Time.timeSinceLevelLoad;
		}
	}

	public void OnEnemyCounterAttackEnd(Hitable instigator, Hitable target)
	{
		Pawn instigatorPawn = instigator.GetComponent<Pawn>();

		OnCounterEnd(instigatorPawn);
	}

	public void OnTargetHit(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage, bool isCritical)
	{
		if (instigator && target && battleEnemyHitable == target)
		{
			Pawn instigatorPawn = instigator.GetComponent<Pawn>();
			Pawn targetPawn = target.GetComponent<Pawn>();
			if (instigatorPawn && targetPawn && !instigatorPawn.isEnemy && additionnalParameter.CompareTo(targetPawn.pawnType) == 0)
			{
				OnCounterEnd(targetPawn);
			}
		}
	}

	void OnCounterEnd(Pawn enemyPawn)
	{
		// Example with a threshold of 3: counters at 10, 11.5 and 13 seconds give a chain of 3,
		// and an end at 14 seconds passes because 14 minus 13 is under 2. An end at 15.5 would
		// fail and leave the chain as it is.
		if (enemyPawn && additionnalParameter.CompareTo(enemyPawn.pawnType) == 0 && Time.timeSinceLevelLoad - lastValidPlayerCounter < intervalThreshold
			&& counterCount >= additionnalIntParameter)
		{
			OnValidOccurence();
			// Clearing after a success means a new chain must be built up from one before another
			// occurrence can be reported.
			ResetValues();
		}
	}

	void OnTargetCounterHit(Hitable instigator, Hitable target)
	{
		if (instigator && target)
		{
			Pawn instigatorPawn = instigator.GetComponent<Pawn>();
			Pawn targetPawn = target.GetComponent<Pawn>();
			
			if (instigatorPawn && targetPawn && !targetPawn.isEnemy && additionnalParameter.CompareTo(instigatorPawn.pawnType) == 0)
			{
				// A counter more than two seconds after the previous one starts a new chain of one
				// instead of extending the old one.
				if (Time.timeSinceLevelLoad - lastValidPlayerCounter < intervalThreshold)
					counterCount++;
				else
					counterCount = 1;

				lastValidPlayerCounter = Time.timeSinceLevelLoad;
				battleEnemyHitable = instigator;
			}
		}
	}

	public override string GetDescription()
	{
		if (totalOccurences > 1)
		{
			return string.Format(Localization.Get("challenge_counter_battle_plural"), additionnalIntParameter.ToString(), GetLocEnemy(additionnalParameter), totalOccurences.ToString());
		}
		else
		{
			return string.Format(Localization.Get("challenge_counter_battle_singular"), additionnalIntParameter.ToString(), GetLocEnemy(additionnalParameter));
		}
	}
	public override bool HasProgress()
	{
		return true;
	}
}
