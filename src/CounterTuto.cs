/*
 * Runs a counter tutorial in which ten counters must land before the finish-them phase. Until
 * then, player hits on enemies deal no damage and the player cannot start attacks. Enemy
 * counterable set and unset events decide when the hint hand may show. Each target-counter-hit
 * event whose target is the player decrements counterAmount, refreshes the X/10 reminder and
 * reports a partial step. The last one calls OnStepCompleted, which starts finishing them because
 * finishThem is true.
 */
using UnityEngine;

public class CounterTuto : SOLRALIOTutoStep {

    /// <summary>
    /// Counts down from totalCounterToDo. The number done is the total minus this, e.g. 10 - 7 = 3,
    /// shown as "3/10".
    /// </summary>
    private int totalCounterToDo = 10;
    private int counterAmount = 0;
    /// <summary>
    /// True between an enemy's counterable set and unset events; the hand may show only then.
    /// </summary>
    private bool enemyAboutToAttack = false;

    protected override void Start() {
        base.Start();
        tutoId = "counter";
        finishThem = true;
        handPauseDuration = 0;

        counterAmount = totalCounterToDo;
        
        GameEventManager.OnTargetCounterHit += HandleOnTargetCounterHit;
        GameEventManager.OnCounterableSet += OnCounterableSet;
        GameEventManager.OnCounterableUnset += OnCounterableUnset;
    }

    protected override void OnDestroy() {
        GameEventManager.OnTargetCounterHit -= HandleOnTargetCounterHit;
        GameEventManager.OnCounterableSet -= OnCounterableSet;
        GameEventManager.OnCounterableUnset -= OnCounterableUnset;
        base.OnDestroy();
    }

    private void HandleOnTargetCounterHit(Hitable instigator, Hitable target) {
        if(target.type == Hitable.Type.Player && !finishingThem) {
            // counterAmount equals the total only before the first counter and equals 1 just
            // before the last. These branches therefore report the first and last counter FTUE
            // steps.
            if(counterAmount == totalCounterToDo) {
                GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial1FirstCounter);
            }
            else if(counterAmount == 1) {
                GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial1LastCounter);
            }
            counterAmount--;
            if(tutosScreen.IsShowingHand()) {
                StopHand();
            }
            tutosScreen.UpdateReminder(GetReminder());
            // At zero the step moves to finishing them, and the !finishingThem check above stops
            // any further counting. Before zero, each counter reports only a partial step to the
            // manager.
            if(counterAmount <= 0) {
                OnStepCompleted();
            }
            else {
                SOLRALIOTutosManager.instance.OnStepPartCompleted();
            }
        }
    }

    private void OnCounterableSet(Hitable hitable) {
        if(hitable.type == Hitable.Type.Enemy) {
            enemyAboutToAttack = true;
        }
    }

    private void OnCounterableUnset(Hitable hitable) {
        if(hitable.type == Hitable.Type.Enemy) {
            enemyAboutToAttack = false;
            if(tutosScreen.IsShowingHand()) {
                StopHand();
            }
        }
    }

    public override bool ShouldApplyDamages(Hitable target, Hitable instigator) {
        if(target.type == Hitable.Type.Enemy && instigator.type == Hitable.Type.Player && !finishingThem) {
            return false;
        }
        return true;
    }

    protected override bool UsesHand() {
        return true;
    }

    protected override bool CanShowHand() {
        if(enemyAboutToAttack && PawnManager.GetInstance() != null) {
            Pawn playerPawn = PawnManager.GetInstance().GetPlayerPawn();
            if(playerPawn != null) {
                return playerPawn.pawnState == Pawn.PawnState.Idle && base.CanShowHand();
            }
        }
        return false;
    }

    protected override SOLRALIOTutoStep.ETutoHandType GetHandType() {
        return SOLRALIOTutoStep.ETutoHandType.Counter;
    }

    protected override bool ShowHand() {
        // The tap-to-counter audio plays only while no counter has been made yet.
        if(counterAmount == totalCounterToDo) {
            GameEventManager.PlayTutoAudioEvent(TutoAudioController.TutoAudioEvent.TapToCounter);
        }
        tutosScreen.ShowHand(null);
        return true;
    }

    protected override string GetReminder() {
        // Appends progress to the localized reminder, e.g. with 4 counters left: 10 - 4 gives
        // "6/10".
        return base.GetReminder() + " " + (totalCounterToDo - counterAmount).ToString() + "/" + totalCounterToDo.ToString();
    }

    public override float GetEnemyAttackIntervalMod() {
        // Returns a much smaller enemy attack interval modifier than the base value of 1.
        return 0.001f;
    }

    public override int GetMaxSuccessiveCounterForNormalTimingMod() {
        return 1000;
    }

    /// <summary>
    /// The player can start attacks only during the finish-them phase.
    /// </summary>
    public override bool CanPlayerInstigateAttack() {
        if(!finishingThem)
            return false;
        return true;
    }

    public override void OnExplanationRead() {
        GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial1CounterDialog);
        base.OnExplanationRead();
    }
}
