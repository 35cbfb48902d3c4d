/*
 * Runs the step that fills the super meter; no hit deals damage during it. Each change in moves
 * used shows the hand directly, because CanShowHand always returns false and Update never shows
 * it. When the super becomes available, the step sets TriggerSuper's first-try flag, completes and
 * names TriggerSuper as the next step.
 */
using UnityEngine;

public class FillTPMeter : SOLRALIOTutoStep {

    public static float superMeterIncrementPerNewMoveTuto = 0.8f;
    public static readonly float superMeterIncrementPerOldMoveTuto = 0.2f;
    public static readonly float superMeterIncrementPerOldMoveMaxTuto = 0.2f;

    protected override void Start() {
        base.Start();
        tutoId = "fill_tp_meter";

        GameEventManager.OnAttackMovesUsedChanged += HandleOnAttackMovesUsedChanged;
        GameEventManager.OnSuperAvailable += HandleOnSuperAvailable;
    }

    protected override void OnDestroy() {
        GameEventManager.OnAttackMovesUsedChanged -= HandleOnAttackMovesUsedChanged;
        GameEventManager.OnSuperAvailable -= HandleOnSuperAvailable;
        base.OnDestroy();
    }

    /// <summary>
    /// Shows the hand directly, since Update's path is closed by CanShowHand returning false.
    /// </summary>
    private void HandleOnAttackMovesUsedChanged(int intValue) {
        if(tutosScreen != null) {
            tutosScreen.ShowHand(null);
        }
    }

    private void HandleOnSuperAvailable() {
        // Set before completing so that TriggerSuper presents its first-try explanation.
        TriggerSuper.firstTry = true;
        OnStepCompleted();
    }

    public override bool ShouldApplyDamages(Hitable target, Hitable instigator) {
        return false;
    }

    protected override bool UsesHand() {
        return true;
    }

    protected override bool CanShowHand() {
        return false;
    }

    protected override SOLRALIOTutoStep.ETutoHandType GetHandType() {
        return SOLRALIOTutoStep.ETutoHandType.NewMoveUsed;
    }

    protected override string GetNextStepName() {
        return "TriggerSuper";
    }

    public override bool ShouldUseTutoValuesForSuperIncrements() {
        return true;
    }

    public override bool ShouldSuperMoveBeAvailable() {
        // The super is available only at a multiplier of 3 or more, the same threshold
        // TriggerSuper keeps the multiplier at.
        return ScoreManager.GetInstance().superMoveMultiplier >= 3;
    }

    public override void OnExplanationRead() {
        GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial3Dialog);
        base.OnExplanationRead();
    }
}
