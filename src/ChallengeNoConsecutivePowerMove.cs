/*
 * Fails the challenge for the game once the player starts two power-move attacks in a row with the
 * same attack input. It reports an occurrence on a game win only if that never happened.
 * Subscribing clears the failure flag and the remembered input, so each subscription starts fresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeNoConsecutivePowerMove : Challenge
{
	bool failed;
	Pawn.AttackInput lastPowerMoveInput;

	public ChallengeNoConsecutivePowerMove(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict) {}
	
	public override void SubscribeToEvent (bool subscribe)
	{
		if (subscribe)
		{
			ResetVariables();
			GameEventManager.OnPawnStateChange += OnPawnStateChange;
			GameEventManager.OnGameWin += OnGameWin;
		}
		else
		{
			GameEventManager.OnPawnStateChange -= OnPawnStateChange;
			GameEventManager.OnGameWin -= OnGameWin;
		}
	}

	protected override void ResetVariables ()
	{
		base.ResetVariables ();
		
		failed = false;
		lastPowerMoveInput = Pawn.AttackInput.None;
	}

	void OnGameWin()
	{
		if(!failed)
		{
			OnValidOccurence();
		}
	}
	
	void OnPawnStateChange(Pawn pawn, Pawn.PawnState oldState, Pawn.PawnState newState)
	{
		if(pawn && !pawn.isEnemy && !failed && newState == Pawn.PawnState.Attack && pawn.attackInfo.attackType == Pawn.AttackType.PowerMove)
		{
			// Only power-move attacks update the remembered input, so other attacks between two
			// same-input power moves do not break the streak.
			if(lastPowerMoveInput == pawn.attackInfo.attackInput)
				failed = true;
			
			lastPowerMoveInput = pawn.attackInfo.attackInput;
		}
	}

	public override string GetDescription()
	{
		return string.Format(Localization.Get("challenge_no_consecutive_power_move"));
	}

	public override bool HasProgress()
	{
		return false;
	}
}
