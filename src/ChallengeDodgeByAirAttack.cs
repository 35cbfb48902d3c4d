/*
 * Counts pawns of a chosen type dodged by an air attack, with at most one occurrence per half
 * second of game time.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeDodgeByAirAttack : Challenge 
{
    /// <summary>
    /// Holds the Time.time of the last counted dodge. Starting at -1 lets a dodge at time 0 count,
    /// since 0 - (-1) = 1 ≥ 0.5.
    /// </summary>
    private float timer = -1;

    public ChallengeDodgeByAirAttack(string _challengeName, Dictionary<string,object> challengeDict)
            :base(_challengeName, challengeDict)
        {
        }
        
        public override void SubscribeToEvent(bool subscribe)
        {
            if(subscribe)
            {
                GameEventManager.OnDodgeByAirAttack += EventOccured;
            }
            else
            {
                GameEventManager.OnDodgeByAirAttack -= EventOccured;
            }
        }
        
        public void EventOccured(Pawn pawn)
        {
            // Dodges within 0.5 s of the last counted one are dropped without moving the timer:
            // counted at 3.0, ignored at 3.4, counted at 3.6. The pawn's side is not checked.
            if(IsCorrectEnemy(pawn.pawnType) && (Time.time - timer >= 0.5f))
            {
                timer = Time.time;
                OnValidOccurence();
            }
        }
        
        public override string GetDescription()
        {
            return string.Format(Localization.Get("challenge_dodge_by_air_attack"),
                    totalOccurences.ToString());
        }
        
        public override bool HasProgress()
        {
            return true;
        }
}
