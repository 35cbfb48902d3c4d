/*
 * Reports an occurrence when the super move state turns Off while the fight is on its last wave
 * and the pawn manager's IsEnemyWithHpOnFloor check is false.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeEndRoundSuperMove : Challenge
{
	public ChallengeEndRoundSuperMove(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
	}

	public override void SubscribeToEvent (bool subscribe)
	{
		if (subscribe)
		{
			GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;
		}
		else
		{
			GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
		}
	}

    public void OnSuperMoveStateChange(FightManager.SuperMoveState state)
    {
		// All three conditions are read at the moment the state changes, and any state other than
		// Off is ignored.
		if (state == FightManager.SuperMoveState.Off && !PawnManager.GetInstance().IsEnemyWithHpOnFloor() && FightManager.GetInstance().IsCurrentlyLastWave())
        {
            OnValidOccurence();
        }
    }
	
	public override string GetDescription()
	{
		return string.Format(Localization.Get("challenge_end_round_super_move"));
	}

	public override bool HasProgress ()
	{
		return false;
	}
}
