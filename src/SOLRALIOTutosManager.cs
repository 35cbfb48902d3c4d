using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the in-fight tutorials. Each wave of a tuto round names a step class (a SOLRALIOTutoStep,
/// e.g. CounterTuto); the step is started when its wave arrives, hands over to the next step it
/// names when completed, and answers the fight's questions while it runs. The round's own settings
/// (RoundInfo.tutosSettings) hide the score or the super for the whole round.
/// </summary>
public class SOLRALIOTutosManager
{
	public enum ETutoSetting
	{
		NoScoreOrComboStreak,
		ForceGuardBreakingGuardPM,
		ForceJugglePM,
		NoSuper
	}

	private static SOLRALIOTutosManager mInst = null;

	private SOLRALIOTutoStep currentStep = null;

	public static SOLRALIOTutosManager instance
	{
		get
		{
			if (mInst == null)
			{
				mInst = new SOLRALIOTutosManager();
				GameEventManager.OnNewEnnemyWave += mInst.OnNewEnnemyWave;
			}
			return mInst;
		}
	}

	/// <summary>
	/// The settings of the round being played: empty outside tuto rounds.
	/// </summary>
	private List<ETutoSetting> GetSettings()
	{
		MenuGame game = MenuManager.getInstance().currentMenuGame;
		if (game == null || game.mode != MenuGame.EMenuGameMode.Tuto)
		{
			return new List<ETutoSetting>();
		}
		return GameParameters.GetInstance().tutoRoundLists[game.round - 1].tutosSettings;
	}

	private SOLRALIOTutoStep GetStep()
	{
		// A step destroyed with its scene reads as null.
		return currentStep ? currentStep : null;
	}

	void OnNewEnnemyWave(int wave, int waveCount)
	{
		MenuGame game = MenuManager.getInstance().currentMenuGame;
		if (game != null && game.mode == MenuGame.EMenuGameMode.Tuto)
		{
			StartStep(PawnManager.GetInstance().currentRoundInfo.waveInfoList[wave - 1].tutoClassName);
		}
	}

	/// <summary>
	/// Ends the running step, then starts the named one (none for an empty name) on its own object
	/// of the fight scene.
	/// </summary>
	private void StartStep(string stepName)
	{
		SOLRALIOTutoStep step = GetStep();
		if (step != null)
		{
			Object.Destroy(step.gameObject);
		}
		currentStep = null;
		if (string.IsNullOrEmpty(stepName))
		{
			return;
		}
		Logger.Log(Logger.Mask_Others, "Tuto step: " + stepName);
		currentStep = (SOLRALIOTutoStep)new GameObject(stepName).AddComponent(System.Type.GetType(stepName));
	}

	public void OnStepCompleted(string nextStepName)
	{
		StartStep(nextStepName);
	}

	public void OnStepPartCompleted()
	{
		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.TutoChecked);
	}

	public void OnExplanationRead()
	{
		SOLRALIOTutoStep step = GetStep();
		if (step != null)
		{
			step.OnExplanationRead();
		}
	}

	public void OnBackDuringExplanation()
	{
		SOLRALIOTutoStep step = GetStep();
		if (step != null)
		{
			step.OnBackDuringExplanation();
		}
	}

	public string GetHandActionText()
	{
		SOLRALIOTutoStep step = GetStep();
		return step != null ? step.GetHandActionText() : string.Empty;
	}

	public bool ShouldApplyDamages(Hitable target, Hitable instigator)
	{
		SOLRALIOTutoStep step = GetStep();
		return step == null || step.ShouldApplyDamages(target, instigator);
	}

	public bool CanPlayerInstigateAttack()
	{
		SOLRALIOTutoStep step = GetStep();
		return step == null || step.CanPlayerInstigateAttack();
	}

	public bool CanTimerCancelTPMeter()
	{
		SOLRALIOTutoStep step = GetStep();
		return step == null || step.CanTimerCancelTPMeter();
	}

	public bool ShouldUseTutoValuesForSuperIncrements()
	{
		SOLRALIOTutoStep step = GetStep();
		return step != null && step.ShouldUseTutoValuesForSuperIncrements();
	}

	public bool ShouldTurtlePowerBeAvailable()
	{
		return !GetSettings().Contains(ETutoSetting.NoSuper);
	}

	public bool CanSuperMoveBeAvailable()
	{
		SOLRALIOTutoStep step = GetStep();
		return ShouldTurtlePowerBeAvailable() && (step == null || step.ShouldSuperMoveBeAvailable());
	}

	public bool ShouldScoreAndComboStreakBeDisplayed()
	{
		return !GetSettings().Contains(ETutoSetting.NoScoreOrComboStreak);
	}

	public float GetQTETimerModifier()
	{
		SOLRALIOTutoStep step = GetStep();
		return step != null ? step.GetQTETimerMod() : 1f;
	}

	public float GetEnemyAttackIntervalMod()
	{
		SOLRALIOTutoStep step = GetStep();
		return step != null ? step.GetEnemyAttackIntervalMod() : 1f;
	}

	public int GetMaxSuccessiveCounterForNormalTimingMod()
	{
		SOLRALIOTutoStep step = GetStep();
		return step != null ? step.GetMaxSuccessiveCounterForNormalTimingMod() : 1;
	}

	public int GetEnabledEnemyGuardOnFirstHitStartLevel()
	{
		SOLRALIOTutoStep step = GetStep();
		return step != null ? step.GetEnabledEnemyGuardOnFirstHitStartLevel() : Tweakables.enableEnemyGuardOnFirstHitStartLevel;
	}

	/// <summary>
	/// Called before the fight scene of the next game loads. A tuto round that forces a guard
	/// breaking or juggling power move (its steps look for one among the assigned moves) gets one
	/// assigned when the character has none.
	/// </summary>
	public void SetupSpecialSettings()
	{
		List<ETutoSetting> settings = GetSettings();
		if (settings.Count == 0)
		{
			return;
		}
		PlayerCharacter character = PlayerParameters.getInstance().getCharacter(MenuManager.getInstance().currentMenuGame.currentCharacter);
		if (settings.Contains(ETutoSetting.ForceGuardBreakingGuardPM))
		{
			ForceAssignedAttack(character, false);
		}
		if (settings.Contains(ETutoSetting.ForceJugglePM))
		{
			ForceAssignedAttack(character, true);
		}
	}

	private void ForceAssignedAttack(PlayerCharacter character, bool juggle)
	{
		foreach (PlayerAttack assigned in character.assignedAttackDict.Values)
		{
			if (HasEffect(character.name, assigned, juggle))
			{
				return;
			}
		}
		foreach (PlayerAttack attack in character.attackList)
		{
			if (HasEffect(character.name, attack, juggle))
			{
				// Takes the first slot whose move has not the other forced effect.
				foreach (PlayerAttack.EPowerMoveTouchType touchType in new PlayerAttack.EPowerMoveTouchType[] { PlayerAttack.EPowerMoveTouchType.LeftRight, PlayerAttack.EPowerMoveTouchType.RightLeft, PlayerAttack.EPowerMoveTouchType.UpUp, PlayerAttack.EPowerMoveTouchType.DownDown })
				{
					PlayerAttack replaced;
					if (!character.assignedAttackDict.TryGetValue(touchType, out replaced) || !HasEffect(character.name, replaced, !juggle))
					{
						if (replaced != null)
						{
							replaced.isAssigned = false;
						}
						attack.isAssigned = true;
						attack.touchType = touchType;
						character.assignedAttackDict[touchType] = attack;
						return;
					}
				}
			}
		}
	}

	private bool HasEffect(string characterName, PlayerAttack attack, bool juggle)
	{
		foreach (AnimInfo animInfo in attack.animSequence.animPairList)
		{
			List<TriggerInfo> triggers;
			GameParameters.GetInstance().GetTriggerList(characterName, animInfo.animClipName, out triggers);
			if (triggers != null)
			{
				foreach (TriggerInfo triggerInfo in triggers)
				{
					if (juggle ? triggerInfo.HasJuggleEffect() : triggerInfo.guardBreaker)
					{
						return true;
					}
				}
			}
		}
		return false;
	}
}
