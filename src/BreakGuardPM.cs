/*
 * Runs a tutorial step that teaches breaking an enemy's guard with a power move. Start searches
 * the current character's assigned attacks for the first one whose animation triggers include a
 * guard breaker. That attack supplies the explanation text, the gesture sprite and the touch type
 * the hint hand shows. Player hits on enemies deal damage only when the attack type is not Normal.
 * The hand appears only while the player is idle and some enemy is guarding. The step completes
 * once an HP-zero event finds no enemy with hp left.
 */
using UnityEngine;
using System.Collections.Generic;

public class BreakGuardPM : SOLRALIOTutoStep {

    /// <summary>
    /// Holds the first assigned attack found in Start with a guard-breaker trigger. If no attack
    /// has one, it stays null and only a warning is logged.
    /// </summary>
    private PlayerAttack attackWithGuardBreak = null;

    // Use this for initialization
    protected override void Start () {
        base.Start();
        // The base class builds localization keys from this id, e.g.
        // "tuto_break_guard_pm_explanation".
        tutoId = "break_guard_pm";

        string playerPawnCharID = MenuManager.getInstance().currentMenuGame.currentCharacter;
        PlayerCharacter playerChar = PlayerParameters.getInstance().getCharacter(playerPawnCharID);

        // The inner break exits only the trigger loop, so the two null checks below exit the
        // animation and attack loops. The first match in dictionary enumeration order wins.
        foreach(KeyValuePair<PlayerAttack.EPowerMoveTouchType, PlayerAttack> kvp in playerChar.assignedAttackDict) {
            foreach(AnimInfo animInfo in kvp.Value.animSequence.animPairList) {
                List<TriggerInfo> animTriggerList;
                // The trigger list is looked up by character id and clip name. A null list skips
                // that clip.
                GameParameters.GetInstance().GetTriggerList(playerPawnCharID, animInfo.animClipName, out animTriggerList);
                if(animTriggerList != null) {
                    foreach(TriggerInfo triggerInfo in animTriggerList) {
                        if(triggerInfo.guardBreaker) {
                            attackWithGuardBreak = kvp.Value;
                            break;
                        }
                    }
                }
                if(attackWithGuardBreak != null) {
                    break;
                }
            }
            if(attackWithGuardBreak != null) {
                break;
            }
        }

        if(attackWithGuardBreak == null) {
            Logger.LogWarning(Logger.Mask_All, "Warning: no attack with guard break found!");
        }

        // This is shorter than the base 0.8 seconds, so the hand can reappear 0.2 seconds after it
        // is stopped.
        handPauseDuration = 0.2f;

        // These handlers are removed again in OnDestroy.
        GameEventManager.OnHpZero += HandleOnHpZero;
        GameEventManager.OnAttackStateStart += HandleOnAttackStateStart;
        GameEventManager.OnPawnTagUnset += HandleOnPawnTagUnset;
    }

    protected override void OnDestroy() {
        GameEventManager.OnHpZero -= HandleOnHpZero;
        GameEventManager.OnAttackStateStart -= HandleOnAttackStateStart;
        GameEventManager.OnPawnTagUnset -= HandleOnPawnTagUnset;
        base.OnDestroy();
    }

    /// <summary>
    /// Completes only when every pawn in enemyPawns has hp at or below zero; an empty list also
    /// counts as no enemy left. Because finishThem stays false here, OnStepCompleted passes this
    /// step's empty next-step name straight to the manager.
    /// </summary>
    private void HandleOnHpZero(GameObject gameObject) {
        if(PawnManager.GetInstance() != null) {
            bool thereIsEnemyWithHp = false;
            foreach(Pawn enemyPawn in PawnManager.GetInstance().enemyPawns) {
                if(enemyPawn.hp > 0) {
                    thereIsEnemyWithHp = true;
                    break;
                }
            }
            if(!thereIsEnemyWithHp) {
                StopHand();
                tutosScreen.Close(true);
                OnStepCompleted();
            }
        }
    }

    /// <summary>
    /// Any player attack start hides the hand and restarts its pause timer. If that attack's touch
    /// type matches the guard-break attack, the first-guard-break FTUE step is reported.
    /// </summary>
    private void HandleOnAttackStateStart(Pawn pawn) {
        if(!pawn.isEnemy) {
            StopHand();
        }
        if(!pawn.isEnemy && !finishingThem) {
            Pawn.AttackInput attackInput = pawn.attackInfo.attackInput;
            if(Helper.GetTouchTypeFromPowerMoveType(attackInput) == attackWithGuardBreak.touchType) {
                GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial2FirstGuardBreak);
            }
        }
    }

    private void HandleOnPawnTagUnset(Pawn pawn) {
        StopHand();
    }

    /// <summary>
    /// Player hits on enemies count only for non-Normal attack types, so plain attacks cannot
    /// finish enemies. Every other target and instigator pair applies damage.
    /// </summary>
    public override bool ShouldApplyDamages(Hitable target, Hitable instigator) {
        if(target.type == Hitable.Type.Enemy && instigator.type == Hitable.Type.Player) {
            if(instigator.GetComponent<Pawn>().attackInfo.attackType != Pawn.AttackType.Normal) {
                return true;
            }
            return false;
        }
        return true;
    }

    protected override bool UsesHand() {
        return true;
    }

    /// <summary>
    /// Requires an idle player and at least one guarding enemy, then defers to the base checks:
    /// game running, explanation presented, not finishing them.
    /// </summary>
    protected override bool CanShowHand() {
        if(PawnManager.GetInstance() != null && PawnManager.GetInstance().GetPlayerPawn() != null) {
            Pawn playerPawn = PawnManager.GetInstance().GetPlayerPawn();
            if(playerPawn != null && playerPawn.pawnState == Pawn.PawnState.Idle) {
                foreach(Pawn enemyPawn in PawnManager.GetInstance().enemyPawns) {
                    if(enemyPawn.IsGuard()) {
                        return base.CanShowHand();
                    }
                }
            }
        }
        return false;
    }

    protected override string GetExplanation() {
        // The format placeholder in the explanation text is filled with the localized name of the
        // guard-break attack.
        return string.Format(Localization.Get("tuto_" + tutoId + "_explanation"), Localization.Get("attack_name_" + attackWithGuardBreak.attackName));
    }

    protected override string GetExplanationSpecialSpriteName() {
        return Helper.GetGestureSpriteName(attackWithGuardBreak.touchType);
    }

    protected override SOLRALIOTutoStep.ETutoHandType GetHandType() {
        return SOLRALIOTutoStep.ETutoHandType.PowerMove;
    }

    /// <summary>
    /// Points the hand at the first guarding enemy in list order, using the guard-break gesture.
    /// Returning false leaves handTimer untouched, so Update retries on the next frame.
    /// </summary>
    protected override bool ShowHand() {
        if(PawnManager.GetInstance() != null && PawnManager.GetInstance().enemyPawns.Count > 0) {
            if(PawnManager.GetInstance() != null && PawnManager.GetInstance().GetPlayerPawn() != null) {
                Pawn playerPawn = PawnManager.GetInstance().GetPlayerPawn();
                if(playerPawn != null && playerPawn.pawnState == Pawn.PawnState.Idle) {
                    foreach(Pawn enemyPawn in PawnManager.GetInstance().enemyPawns) {
                        if(enemyPawn.IsGuard()) {
                            tutosScreen.ShowHand(enemyPawn.gameObject, attackWithGuardBreak.touchType);
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    public override void OnExplanationRead() {
        GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial2Dialog);
        base.OnExplanationRead();
    }

    /// <summary>
    /// Returns 0 here, where the base returns the tweakable start level.
    /// </summary>
    public override int GetEnabledEnemyGuardOnFirstHitStartLevel() {
        return 0;
    }
}
