/*
 * Counts super moves started while the super-move multiplier is at or above a threshold read from
 * the challenge data.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeTriggerSuperMultiX : Challenge {

    public ChallengeTriggerSuperMultiX(string _challengeName, Dictionary<string,object> challengeDict)
        :base(_challengeName, challengeDict)
    {		
		additionnalIntParameter = (int)(long)challengeDict["intParameter"];
	}

    public override void SubscribeToEvent(bool subscribe)
    {
        if(subscribe)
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
        // The start state comes from FightManager rather than being fixed, and the multiplier is
        // read from ScoreManager when that state arrives. With a threshold of 3, a start at
        // multiplier 4 counts and one at multiplier 2 does not.
        if (state == FightManager.GetInstance().GetSuperMoveStartState()
            && ScoreManager.GetInstance().superMoveMultiplier >= additionnalIntParameter)
        {
            OnValidOccurence();
        }
    }

    public override string GetDescription()
    {
        // More than one occurrence uses the text showing both values; one or fewer uses the
        // single-time text.
        if (totalOccurences > 1)
        {
            return string.Format(GetLoc("challenge_trigger_super_muli_x_several_occurrences"), additionnalIntParameter.ToString(), totalOccurences.ToString());
        }
        else
        {
            return string.Format(GetLoc("challenge_trigger_super_muli_x_one_time"), additionnalIntParameter.ToString());
        }
    }
}
