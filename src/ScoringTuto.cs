/*
 * Runs the scoring tutorial, which uses no hand. Player hits on enemies deal no damage until the
 * combo streak exceeds 50. At that point the step reports its FTUE step and starts the finish-them
 * phase.
 */
using UnityEngine;

public class ScoringTuto : SOLRALIOTutoStep {

    private const int comboStreakGoal = 50;

    protected override void Start() {
        base.Start();
        tutoId = "scoring";
        finishThem = true;

        GameEventManager.OnComboStreakChanged += HandleOnComboStreakChanged;
    }

    protected override void OnDestroy() {
        GameEventManager.OnComboStreakChanged -= HandleOnComboStreakChanged;
        base.OnDestroy();
    }

    private void HandleOnComboStreakChanged(int intValue) {
        // The comparison is strictly greater than the goal, so a streak of 51 is the first to
        // complete. The finishingThem check stops later changes from completing twice.
        if(intValue > comboStreakGoal && !finishingThem) {
            GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial4Combo);
            OnStepCompleted();
        }
    }

    public override bool ShouldApplyDamages(Hitable target, Hitable instigator) {
        if(target.type == Hitable.Type.Enemy && instigator.type == Hitable.Type.Player && !finishingThem) {
            return false;
        }
        return true;
    }

    protected override bool UsesHand() {
        return false;
    }

    public override void OnExplanationRead() {
        GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial4Dialog);
        base.OnExplanationRead();
    }
}
