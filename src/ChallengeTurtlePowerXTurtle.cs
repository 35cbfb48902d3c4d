/*
 * Reports an occurrence after a team combo that involved at least the configured number of
 * turtles, read from the team combo manager when the PostTeamCombo state begins. The result is
 * held in bValid until the super move turns Off, where it is reported once and cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeTurtlePowerXTurtle : Challenge
{
	bool bValid;

	public ChallengeTurtlePowerXTurtle(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
		additionnalIntParameter = (int)(long)challengeDict["intParameter"];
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

	public void OnSuperMoveStateChange(FightManager.SuperMoveState newSuperMoveState)
	{
		switch (newSuperMoveState)
		{
			case FightManager.SuperMoveState.PostTeamCombo:
			{
				// The count is checked at PostTeamCombo only; if it is too low, bValid keeps its
				// previous value.
				if (TeamComboManager.GetInstance().turtleCount >= additionnalIntParameter)
				{
					// bValid is cleared once the following None state has reported the occurrence.
					bValid = true;
				}
			}break;
			
			case FightManager.SuperMoveState.Off:
			{
				if (bValid)
				{
					OnValidOccurence();
					bValid = false;
				}
			}break;
		}
    }
	
    public override string GetDescription()
    {
        // Values above 1 pick the plural text, and 1 or less pick the singular.
        if (additionnalIntParameter > 1)
        {
            return string.Format(Localization.Get("challenge_turtle_power_x_turtle_pural"), additionnalIntParameter.ToString());
        }
        else
        {
            return string.Format(Localization.Get("challenge_turtle_power_x_turtle_singular"), additionnalIntParameter.ToString());
        }
    }

	public override bool HasProgress ()
	{
		return false;
	}
}
