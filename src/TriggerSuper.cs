/*
 * Runs the step that teaches firing the super. While the super is off, Update raises the super
 * move multiplier to at least 3 and clears the HUD's super flag. Reaching the super's start state
 * reports the FTUE step, hides the hand and completes the step, naming QTETuto as next. The
 * explanation waits until the super is off, and its text depends on firstTry.
 */
using UnityEngine;

public class TriggerSuper : SOLRALIOTutoStep {

    /// <summary>
    /// True selects the first-try explanation and false the second-try one. FillTPMeter sets it,
    /// and QTETuto clears it after a failed combo.
    /// </summary>
    public static bool firstTry = false;

    protected override void Start() {
        base.Start();
        tutoId = "trigger_super";

        GameEventManager.OnSuperMoveStateChange += HandleOnSuperMoveStateChange;
    }

    protected override void OnDestroy() {
        GameEventManager.OnSuperMoveStateChange -= HandleOnSuperMoveStateChange;
        base.OnDestroy();
    }

    private void HandleOnSuperMoveStateChange(FightManager.SuperMoveState newSuperMoveState) {
        // Compares against the start state that FightManager reports, not a fixed enum value.
        if(newSuperMoveState == FightManager.GetInstance().GetSuperMoveStartState()) {
            GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial3PowerButton);
            StopHand();
            OnStepCompleted();
        }
    }

    public override bool ShouldApplyDamages(Hitable target, Hitable instigator) {
        return false;
    }

    protected override string GetExplanation() {
        if(firstTry) {
            return base.GetExplanation();
        }
        return Localization.Get("tuto_" + tutoId + "_explanation_second_try");
    }

    public override bool CanPresentExplanation() {
        return base.CanPresentExplanation() && FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Off;
    }

    protected override bool UsesHand() {
        return true;
    }

    protected override bool CanShowHand() {
        return base.CanShowHand();
    }

    protected override ETutoHandType GetHandType() {
        return ETutoHandType.SuperButton;
    }

    protected override string GetNextStepName() {
        return "QTETuto";
    }

    protected override void Update() {
        // Resets only below 3: for example, a multiplier of 2 becomes 3, the level FillTPMeter
        // treats as super available.
        if(FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Off && ScoreManager.GetInstance().superMoveMultiplier < 3) {
            HUDManager.GetInstance().superAvailable = false;
            ScoreManager.GetInstance().superMoveMultiplier = 3;
        }
        base.Update();
    }

    public override void OnExplanationRead() {
        GameEventManager.PlayTutoAudioEvent(TutoAudioController.TutoAudioEvent.TapPowerButton);
        base.OnExplanationRead();
    }

    public override bool CanTimerCancelTPMeter() {
        return false;
    }
}
