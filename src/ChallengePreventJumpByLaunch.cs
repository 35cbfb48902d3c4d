/*
 * Reports an occurrence every time the prevent-jump-by-launch event fires. The event carries no
 * data, so there is no filtering by pawn or enemy type, and the description has no count to
 * insert.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengePreventJumpByLaunch : Challenge
{
	public ChallengePreventJumpByLaunch(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict) {}

	public override void SubscribeToEvent (bool subscribe)
	{
		if (subscribe)
		{
			GameEventManager.OnPreventJumpByLaunch += EventOccured;
		}
		else
		{
			GameEventManager.OnPreventJumpByLaunch -= EventOccured;
		}
	}

    public void EventOccured()
    {
		OnValidOccurence();
	}

	public override string GetDescription()
	{
		return Localization.Get("challenge_prevent_jump_by_launch");
	}
	public override bool HasProgress()
	{
		return true;
	}
}
