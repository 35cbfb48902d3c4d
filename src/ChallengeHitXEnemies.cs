/*
 * Completes when hits in one frame reach a number of distinct matching enemies read from the
 * challenge data. Hits by the player's side on enemies are grouped by Time.frameCount. The first
 * hit of a new frame starts a fresh group, and later hits in that frame add only pawns not yet
 * seen. OnValidOccurence fires at most once per frame, once the group reaches the threshold. All
 * grouping state is cleared whenever the subscription changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeHitXEnemies : Challenge 
{
    /// <summary>
    /// Number of distinct matching enemies hit during frameCount.
    /// </summary>
    int count = 0;
    /// <summary>
    /// Frame number of the current group; it stays 0 until the first matching hit.
    /// </summary>
    int frameCount = 0;
    /// <summary>
    /// Set once the current frame's reward is given, so later hits in the same frame do not repeat
    /// it.
    /// </summary>
    bool givenForThisFrame = false;
    /// <summary>
    /// Pawns already counted in the current frame, so a pawn hit several times in one frame counts
    /// once.
    /// </summary>
    List<Pawn> hitPawns = null;

    public ChallengeHitXEnemies(string _challengeName, Dictionary<string,object> challengeDict)
        :base(_challengeName, challengeDict)
    {
		additionnalIntParameter = (int)(long)challengeDict["intParameter"];
		// The list is created here because ResetVariables calls Clear on it.
		hitPawns = new List<Pawn>();
	}
    

    public override void SubscribeToEvent(bool subscribe)
    {
        ResetVariables();

        if(subscribe)
        {
            GameEventManager.OnTargetHit += EventOccured;
        }
        else
        {
            GameEventManager.OnTargetHit -= EventOccured;
        }
    }

    protected override void ResetVariables()
    {
        base.ResetVariables();
        this.count = 0;
        this.frameCount = 0;
        this.givenForThisFrame = false;
        this.hitPawns.Clear();
    }

    public void EventOccured(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage, bool isCritical)
    {
        Pawn instigatorPawn = instigator.GetComponent<Pawn>();
        Pawn targetPawn = target.GetComponent<Pawn>();


        if(instigatorPawn && targetPawn)
        {
            if(!instigatorPawn.isEnemy && targetPawn.isEnemy)
            {
                bool occurCountAsHit = false;
                if(this.IsCorrectEnemy(targetPawn.pawnType))
                {	
                    occurCountAsHit = true;
                }

                if(occurCountAsHit)
                {
                    // With a threshold of 3, hits in one frame on A, A, B, C give counts 1, 1, 2,
                    // 3 and one reward. A hit on D in that same frame then adds nothing, because
                    // givenForThisFrame is set.
                    if(Time.frameCount == frameCount)
                    {
                        if(!hitPawns.Contains(targetPawn) && !givenForThisFrame)
                        {
                            this.count ++;
                            hitPawns.Add(targetPawn);
                            
                            if(this.count >= additionnalIntParameter)
                            {
                                this.givenForThisFrame = true;
                                OnValidOccurence();
                            }
                        }
                    }
                    else
                    {
                        // A new frame restarts the group with this pawn as its first member. The
                        // threshold is checked only on later hits within that frame.
                        this.frameCount = Time.frameCount;
                        this.count = 1;
                        this.hitPawns.Clear();
                        this.hitPawns.Add(targetPawn);
                        this.givenForThisFrame = false;

                    }
                }
            }
        }
    }

    public override string GetDescription()
    {
        return string.Format(GetLoc("challenge_hitXenemies"),
                             additionnalIntParameter.ToString(),
                             GetLocEnemy(additionnalParameter, additionnalIntParameter));
    }
    
    public override bool HasProgress()
    {
        return true;
    }
}
