/*
 * Runs the team-combo QTE tutorial. The explanation is held until the combo-ready animation event.
 * Each QTE start records its event type, so the hand can point at the current QTE and play that
 * type's voice line once. Success reports numbered FTUE steps for the first four QTEs. If the end
 * animation reports success, the step enters finishing them. On failure it closes the screen,
 * clears TriggerSuper's first-try flag and names TriggerSuper as the next step.
 */
using UnityEngine;

public class QTETuto : SOLRALIOTutoStep {
    /// <summary>
    /// Stays false until the combo-ready animation event, which holds back the explanation until
    /// then.
    /// </summary>
    private bool canPresentExplanation;
    private bool success = false;
    /// <summary>
    /// None between QTEs; set by each QTE start and reset on success, so the hand shows only while
    /// a QTE is active.
    /// </summary>
    private QTEEvent.EQTEEventType currentEventType = QTEEvent.EQTEEventType.None;
    /// <summary>
    /// One-based index of the QTE awaiting success; only values 1 to 4 map to FTUE steps.
    /// </summary>
    private int qteNumber = 1;
    private bool hasPlayedCurrentQTESound = false;
    /// <summary>
    /// Returned by GetQTETimerMod in place of the base value of 1.
    /// </summary>
    private float qteTimerMod = 5;

    protected override void Start() {
        base.Start();
        tutoId = "qte";
        finishThem = true;

        handPauseDuration = 0.2f;
        qteNumber = 1;

        GameEventManager.OnTeamComboReadyToLaunchAnim += HandleOnTeamComboReadyToLaunchAnim;
        GameEventManager.OnNewQTEStart += HandleOnNewQTEStart;
        GameEventManager.OnQTEInteraction += HandleOnQTEInteraction;
        GameEventManager.OnQTESucess += HandleOnQTESucess;
        GameEventManager.OnTeamComboReadyToLaunchEndAnim += HandleOnTeamComboReadyToLaunchEndAnim;
    }

    protected override void OnDestroy() {
        GameEventManager.OnTeamComboReadyToLaunchAnim -= HandleOnTeamComboReadyToLaunchAnim;
        GameEventManager.OnNewQTEStart -= HandleOnNewQTEStart;
        GameEventManager.OnQTEInteraction -= HandleOnQTEInteraction;
        GameEventManager.OnQTESucess -= HandleOnQTESucess;
        GameEventManager.OnTeamComboReadyToLaunchEndAnim -= HandleOnTeamComboReadyToLaunchEndAnim;
        base.OnDestroy();
    }

    private void HandleOnTeamComboReadyToLaunchAnim() {
        canPresentExplanation = true;
    }

    /// <summary>
    /// Clearing the sound flag lets each new QTE play its voice line once.
    /// </summary>
    private void HandleOnNewQTEStart(QTEEvent.EQTEEventType eventType) {
        currentEventType = eventType;
        hasPlayedCurrentQTESound = false;
    }

    private void HandleOnQTEInteraction() {
        StopHand();
    }

    /// <summary>
    /// qteNumber advances on every success, so a fifth or later success reports nothing.
    /// </summary>
    private void HandleOnQTESucess() {
        switch(qteNumber) {
            case 1:
                GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial3QTE1Success);
                break;
            case 2:
                GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial3QTE2Success);
                break;
            case 3:
                GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial3QTE3Success);
                break;
            case 4:
                GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial3QTE4Success);
                break;
        }
        qteNumber++;
        currentEventType = QTEEvent.EQTEEventType.None;
    }

    /// <summary>
    /// On failure, OnStepCompleted(false) skips finishing them and passes "TriggerSuper" to the
    /// manager, because success is false.
    /// </summary>
    private void HandleOnTeamComboReadyToLaunchEndAnim(bool _success) {
        success = _success;
        if(success) {
            OnStepCompleted();
        }
        else {
            tutosScreen.Close(false);
            TriggerSuper.firstTry = false;
            OnStepCompleted(false);
        }
    }

    protected override string GetNextStepName() {
        if(!success) {
            return "TriggerSuper";
        }
        // After success the next step name is empty. The finish-them phase then completes through
        // LateUpdate once no enemy has hp.
        return string.Empty;
    }

    public override bool CanPresentExplanation() {
        return canPresentExplanation;
    }

    public override bool ShouldApplyDamages(Hitable target, Hitable instigator) {
        // Damage applies only once the finish-them phase has started.
        return finishingThem;
    }

    protected override bool UsesHand() {
        return true;
    }

    /// <summary>
    /// With an empty reminder, OnExplanationRead shows none, and OnStepCompleted uses ShowReminder
    /// rather than UpdateReminder for the finish text.
    /// </summary>
    protected override string GetReminder() {
        return string.Empty;
    }

    protected override bool CanShowHand() {
        return currentEventType != QTEEvent.EQTEEventType.None && base.CanShowHand();
    }

    protected override SOLRALIOTutoStep.ETutoHandType GetHandType() {
        return SOLRALIOTutoStep.ETutoHandType.QTE;
    }

    /// <summary>
    /// Returns false when the sequence has no current event, so Update retries on the next frame
    /// without resetting handTimer.
    /// </summary>
    protected override bool ShowHand() {
        if(currentEventType != QTEEvent.EQTEEventType.None) {
            QTEEvent qteEvent = TeamComboManager.GetInstance().qteSequence.GetCurrentQTEEvent();
            if(qteEvent != null) {
                tutosScreen.ShowHand(qteEvent.gameObject, currentEventType);

                if(!hasPlayedCurrentQTESound) {
                    switch(currentEventType) {
                        case QTEEvent.EQTEEventType.Drag:
                            GameEventManager.PlayTutoAudioEvent(TutoAudioController.TutoAudioEvent.DragOrder);
                            break;
                        case QTEEvent.EQTEEventType.SuperSwipe:
                            GameEventManager.PlayTutoAudioEvent(TutoAudioController.TutoAudioEvent.SwipeTargetQuickly);
                            break;
                        case QTEEvent.EQTEEventType.Swipe:
                            GameEventManager.PlayTutoAudioEvent(TutoAudioController.TutoAudioEvent.SwipeArrows);
                            break;
                        case QTEEvent.EQTEEventType.Tap:
                            GameEventManager.PlayTutoAudioEvent(TutoAudioController.TutoAudioEvent.TapTargets);
                            break;
                    }
                    hasPlayedCurrentQTESound = true;
                }
                return true;
            }
            return false;
        }
        return false;
    }

    public override float GetQTETimerMod() {
        return qteTimerMod;
    }
}
