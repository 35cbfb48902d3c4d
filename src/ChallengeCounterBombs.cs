/*
 * Reports an occurrence on a game win only if no bomb exploded since the last subscription.
 * Subscribing clears the flag through ResetVariables before hooking the win and explosion events.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeCounterBombs : Challenge
{
	bool bombExploded;

	public ChallengeCounterBombs(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict) {}
	
	public override void SubscribeToEvent (bool subscribe)
	{
		if (subscribe)
		{
			ResetVariables();
			GameEventManager.OnGameWin += OnGameWin;
			GameEventManager.OnBombExplode += OnBombExplode;
		}
		else
		{
			GameEventManager.OnGameWin -= OnGameWin;
			GameEventManager.OnBombExplode -= OnBombExplode;
		}
	}

	protected override void ResetVariables ()
	{
		base.ResetVariables ();

		bombExploded = false;
	}

	void OnGameWin()
	{
		if (!bombExploded)
		{
			OnValidOccurence();
		}
	}
	void OnBombExplode(GameObject go)
	{
		// Any explosion counts, whatever object exploded; the flag stays set until the next reset.
		bombExploded = true;
	}

	public override string GetDescription()
	{
		return string.Format(Localization.Get("challenge_counter_bombs"));
	}

	public override bool HasProgress()
	{
		return false;
	}
}
