/*
 * Base behaviour for a tutorial step: subclasses set tutoId and flags in Start and override hooks
 * for damage rules, hand hints, text and tuning values. LateUpdate presents the localized
 * explanation once the game is running with an enemy on the floor. It does this by loading the
 * screen prefab and initialising the hand. Update then shows the hand, pausing for
 * handPauseDuration between shows. OnStepCompleted either starts a finish-them phase, ended by
 * LateUpdate once no enemy has hp, or passes the next step name to the tutorials manager.
 */
using UnityEngine;

public class SOLRALIOTutoStep : MonoBehaviour {

	public enum ETutoHandType {
		None,
		Swipe,
		Counter,
        Charge,
		PowerMove,
		SuperButton,
		SuperGesture,
		BreakGuard,
		AirAttack,
		NewMoveUsed,
		QTE,
		FrontendTap,
        PMAirAttack
	}

    protected SOLRALIOTutosScreen tutosScreen = null;
    protected bool hasPresentedExplanation = false;
    /// <summary>
    /// When true, reaching the goal starts a finish-them phase instead of ending the step.
    /// </summary>
    protected bool finishThem = false;
    /// <summary>
    /// Set once the finish-them phase begins. It blocks the hand and the explanation and lets
    /// LateUpdate end the step.
    /// </summary>
    protected bool finishingThem = false;
    /// <summary>
    /// Prefix for localization keys, e.g. "tuto_counter_explanation".
    /// </summary>
    protected string tutoId = "default";
    protected bool shouldPresentExplanation = true;
    /// <summary>
    /// Seconds until the hand may show again; zero or below means it may show now.
    /// </summary>
    protected float handTimer = -1;
    protected float handPauseDuration = 0.8f;

    protected virtual void Start() {
		GameEventManager.OnGUIStateChanged += HandleOnGUIStateChanged;
	}

	protected virtual void OnDestroy() {
        if(tutosScreen != null) {
            DestroyTutosScreen();
        }
		GameEventManager.OnGUIStateChanged -= HandleOnGUIStateChanged;
	}

    protected virtual void DestroyTutosScreen() {
        tutosScreen.Close();
    }

	private void HandleOnGUIStateChanged(GUIManager.MenuState state) {
		// The pre-tutorial state re-arms the explanation unless the step is finishing them.
		// Reaching GameRunning then sets shouldPresentExplanation, so LateUpdate presents it
		// again.
		if(state == GUIManager.MenuState.TempBeforeTuto) {
            if(!finishingThem) {
                hasPresentedExplanation = false;
            }
		}
        else if(state == GUIManager.MenuState.GameRunning) {
            if(!hasPresentedExplanation) {
                shouldPresentExplanation = true;
            }
        }
        else if(state == GUIManager.MenuState.GamePaused) {
            if(tutosScreen != null && tutosScreen.IsShowingHand()) {
                tutosScreen.StopHand();
            }
        }
	}

	private void LoadTutosScreen() {
		if(tutosScreen == null) {
			// Created at most once per step and reused; closed through DestroyTutosScreen when the
			// step is destroyed.
			GameObject tutosScreenGO = (GameObject)Instantiate(Resources.Load("Screens/SOLRALIOTutosScreen"));
			tutosScreen = tutosScreenGO.GetComponent<SOLRALIOTutosScreen>();
		}
	}

	public void OnBackDuringExplanation() {
		tutosScreen.OnExplanationTap();
	}

    /// <summary>
    /// Shows the reminder only when the localized text is non-empty. Subclasses report their FTUE
    /// step before calling this.
    /// </summary>
    public virtual void OnExplanationRead() {
        string reminderText = GetReminder();
        if(!string.IsNullOrEmpty(reminderText)) {
            tutosScreen.ShowReminder(reminderText);
        }
    }

    protected virtual string GetExplanation() {
		return Localization.Get("tuto_" + tutoId + "_explanation");
	}

    protected virtual string GetExplanationSpecialSpriteName() {
        return string.Empty;
    }

	protected virtual string GetReminder() {
		return Localization.Get("tuto_" + tutoId + "_reminder");
	}

    public virtual string GetHandActionText() {
        return Localization.Get("tuto_" + tutoId + "_hand_action");
    }

    protected virtual bool UsesHand() {
        return false;
    }

    protected virtual bool CanShowHand() {
        // Shared gate for all hand hints: the game must be running, the explanation must have been
        // presented, and the step must not be finishing them.
        return GUIManager.GetInstance().menuState == GUIManager.MenuState.GameRunning && hasPresentedExplanation && !finishingThem;
    }

	protected virtual ETutoHandType GetHandType() {
		return ETutoHandType.None;
	}

    public virtual bool ShouldApplyDamages(Hitable target, Hitable instigator) {
        return true;
    }

    public virtual bool CanPresentExplanation() {
        return true;
    }

	protected virtual void LateUpdate() {
        // Every condition must hold in the same frame. The two flags then stop a second
        // presentation until HandleOnGUIStateChanged re-arms them.
        if(!hasPresentedExplanation && shouldPresentExplanation && CanPresentExplanation() && PawnManager.GetInstance() != null && PawnManager.GetInstance().IsEnemyWithHpOnFloor()
            && GUIManager.GetInstance() != null && GUIManager.GetInstance().menuState == GUIManager.MenuState.GameRunning && !finishingThem) {
			LoadTutosScreen();
			PresentExplanation();
            hasPresentedExplanation = true;
            shouldPresentExplanation = false;
            if(UsesHand()) {
                tutosScreen.InitHand(GetHandType());
            }
		}
        // Checked every frame during the finish-them phase. Here OnStepCompleted takes its else
        // branch, closing the screen and passing the next step name to the manager.
        if(finishingThem && PawnManager.GetInstance() != null && !PawnManager.GetInstance().IsEnemyWithHp() && GUIManager.GetInstance() != null && GUIManager.GetInstance().menuState == GUIManager.MenuState.GameRunning) {
            OnStepCompleted();
        }
	}

	protected virtual void PresentExplanation() {
        tutosScreen.ShowExplanation(GetExplanation(), GetExplanationSpecialSpriteName());
	}

    protected virtual void Update() {
        // The timer counts down only while the hand could show but isn't showing. If ShowHand
        // returns false, the timer stays at or below zero and the hand is retried next frame. If
        // it returns true, the timer is set to handPauseDuration, e.g. 0.8 seconds by default.
        if(UsesHand() && CanShowHand() && !tutosScreen.IsShowingHand() && !finishingThem) {
            if(handTimer <= 0) {
                if(ShowHand()) {
                    handTimer = handPauseDuration;
                }
            }
            else {
                handTimer -= Time.deltaTime;
            }
        }
    }

    protected virtual bool ShowHand() {
        tutosScreen.ShowHand(null);
        return true;
    }

    /// <summary>
    /// Resets handTimer even when no hand is showing, so every call delays the next hint by
    /// handPauseDuration.
    /// </summary>
    protected virtual void StopHand() {
        if(tutosScreen != null && tutosScreen.IsShowingHand()) {
            tutosScreen.StopHand();
        }
        handTimer = handPauseDuration;
    }

	protected virtual void OnStepCompleted(bool canFinishThem = true) {
        // The first completion with finishThem set and canFinishThem true starts finishing them
        // instead of ending the step. UpdateReminder replaces an existing reminder, while
        // ShowReminder is used when the step had no reminder text.
        if(!finishingThem && finishThem && canFinishThem) {
            finishingThem = true;
            SOLRALIOTutosManager.instance.OnStepPartCompleted();
            if(tutosScreen != null) {
                if(!string.IsNullOrEmpty(GetReminder())) {
                    tutosScreen.UpdateReminder(Localization.Get("tuto_finish_them_reminder"));
                }
                else {
                    tutosScreen.ShowReminder(Localization.Get("tuto_finish_them_reminder"));
                }
            }
        }
        else {
            if(finishingThem && tutosScreen != null) {
                tutosScreen.Close(true);
            }
            SOLRALIOTutosManager.instance.OnStepCompleted(GetNextStepName());
        }
    }

    protected virtual string GetNextStepName() {
        return string.Empty;
    }

    public virtual bool ShouldUseTutoValuesForSuperIncrements() {
        return false;
    }

    public virtual bool ShouldSuperMoveBeAvailable() {
        return true;
    }

    public virtual bool CanTimerCancelTPMeter() {
        return true;
    }

    public virtual float GetQTETimerMod() {
        return 1;
    }

    public virtual float GetEnemyAttackIntervalMod() {
        return 1;
    }

    public virtual int GetMaxSuccessiveCounterForNormalTimingMod() {
        return 1;
    }

    public virtual bool CanPlayerInstigateAttack() {
        return true;
    }

    public virtual int GetEnabledEnemyGuardOnFirstHitStartLevel() {
        return Tweakables.enableEnemyGuardOnFirstHitStartLevel;
    }
}
