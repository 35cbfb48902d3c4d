/*
 * A tutorial step that has the player perform four power moves in fixed order, A1, A2, B1 then B2,
 * three times each. HandleOnAttackStateStart counts player attacks matching currentPM. When that
 * count reaches zero it reports an FTUE step and takes the next move from the front of
 * remainingPowerMoves, or completes the step after the last move. Once currentPM is None, player
 * damage to enemies is allowed again and the hand is no longer shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllComboTypes : SOLRALIOTutoStep
{
	/// <summary>
	/// Moves still to teach after currentPM, consumed from the front.
	/// </summary>
	List<Pawn.AttackInput> remainingPowerMoves;

	private int totalForEach = 3;
	private int remainingCurrent;
	/// <summary>
	/// None marks that every move has been done.
	/// </summary>
	private Pawn.AttackInput currentPM = Pawn.AttackInput.None;

	/// <summary>
	/// Set once the hand has been shown for the current move and cleared when the next move starts.
	/// </summary>
	private bool hasPlayedSoundForCurrentPM = false;

	protected override void Start ()
	{
		base.Start();
		tutoId = "all_combo_types";
		finishThem = true;

		currentPM = Pawn.AttackInput.PowerMoveA1;
		remainingCurrent = totalForEach;
		
		remainingPowerMoves = new List<Pawn.AttackInput>();
		remainingPowerMoves.Add(Pawn.AttackInput.PowerMoveA2);
		remainingPowerMoves.Add(Pawn.AttackInput.PowerMoveB1);
		remainingPowerMoves.Add(Pawn.AttackInput.PowerMoveB2);
		
		GameEventManager.OnAttackStateStart += HandleOnAttackStateStart;
	}
	
	protected override void OnDestroy ()
	{
		GameEventManager.OnAttackStateStart -= HandleOnAttackStateStart;
		base.OnDestroy();
	}


	void HandleOnAttackStateStart(Pawn pawn)
	{
		// Only player attacks made before finishingThem count, and only those whose input equals
		// currentPM.
		if(!pawn.isEnemy && !finishingThem)
		{
			Pawn.AttackInput pawnInput = pawn.attackInfo.attackInput;
			if(currentPM==pawnInput)
			{
				remainingCurrent -= 1;
				if(remainingCurrent <= 0)
				{
					// Switches on the queue size before the next move is taken: with A2, B1, B2
					// still queued the first move just finished (PM1); with 0 queued the fourth
					// did (PM4).
					switch(remainingPowerMoves.Count)
					{
					case 3: GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial1PM1); break;
					case 2: GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial1PM2); break;
					case 1: GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial1PM3); break;
					case 0: GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial1PM4); break;
					}

					if(remainingPowerMoves.Count > 0)
					{
						SOLRALIOTutosManager.instance.OnStepPartCompleted();

						StopHand();
						currentPM = remainingPowerMoves[0];
						remainingPowerMoves.RemoveAt(0);
						remainingCurrent = totalForEach;
						hasPlayedSoundForCurrentPM = false;
						tutosScreen.UpdateReminder(GetReminder());
					}
					else
					{
						currentPM = Pawn.AttackInput.None;
						OnStepCompleted(true);
					}
				}
				else
				{
					tutosScreen.UpdateReminder(GetReminder());
				}
			}
		}
	}

	public override bool ShouldApplyDamages (Hitable target, Hitable instigator)
	{
		if(target.type==Hitable.Type.Enemy && instigator.type==Hitable.Type.Player)
		{
			if(currentPM == Pawn.AttackInput.None)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		
		return true;
	}
	
	protected override bool UsesHand ()
	{
		return true;
	}

	protected override string GetReminder ()
	{
		if(currentPM!=Pawn.AttackInput.None)
		{
			// The text is looked up by the move's enum name and formatted with the localized name
			// of the attack the character has assigned to that move's touch type, then followed by
			// progress, for example 2/3 after two.
			return string.Format(Localization.Get("tuto_"+tutoId+"_reminder_"+currentPM.ToString()),Localization.Get("attack_name_"+PlayerParameters.getInstance().getCharacter(MenuManager.getInstance().currentMenuGame.currentCharacter).assignedAttackDict[Helper.GetTouchTypeFromPowerMoveType(currentPM)].attackName)) + " " + (totalForEach-remainingCurrent).ToString()+"/"+totalForEach;
		}
		// Returned only once currentPM is None.
		return "finito";
	}

	protected override bool CanShowHand ()
	{
		if(currentPM!=Pawn.AttackInput.None && PawnManager.GetInstance()!=null)
		{
			Pawn player = PawnManager.GetInstance().GetPlayerPawn();
			if(player!=null)
			{
				return player.pawnState == Pawn.PawnState.Idle && base.CanShowHand();
			}
		}
		return false;
	}

	protected override ETutoHandType GetHandType ()
	{
		return ETutoHandType.PowerMove;
	}

	public override void OnExplanationRead ()
	{
		GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial1PMDialog);
		
		base.OnExplanationRead ();
	}

	protected override bool ShowHand ()
	{
		if(currentPM!=Pawn.AttackInput.None)
		{

			// Starts at a random enemy and wraps with modulo, so the hand goes to the first idle
			// enemy from a random position.
			int nEnemies = PawnManager.GetInstance().enemyPawns.Count;
			int startEnemy = Random.Range(0, nEnemies);
			GameObject enemyToShow = null;
			for(int i=startEnemy ; i<startEnemy+nEnemies ; i++)
			{
				Pawn enemy = PawnManager.GetInstance().enemyPawns[i%nEnemies];
				if(enemy.pawnState == Pawn.PawnState.Idle)
				{
					enemyToShow = enemy.gameObject;
					break;
				}
			}
			if(enemyToShow!=null)
			{
				tutosScreen.ShowHand(enemyToShow, Helper.GetTouchTypeFromPowerMoveType(currentPM));
				if(!hasPlayedSoundForCurrentPM)
				{
					hasPlayedSoundForCurrentPM = true;
				}
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Maps each power move to its two-finger swipe audio cue; any other input gives None.
	/// </summary>
	TutoAudioController.TutoAudioEvent GetAudioEventForTouchType(Pawn.AttackInput input)
	{
		switch(input)
		{
		case Pawn.AttackInput.PowerMoveA1:
			return TutoAudioController.TutoAudioEvent.SwipeDown2Fingers;
			
		case Pawn.AttackInput.PowerMoveA2:
			return TutoAudioController.TutoAudioEvent.SwipeUp2Fingers;
			
		case Pawn.AttackInput.PowerMoveB1:
			return TutoAudioController.TutoAudioEvent.SwipeLeft2Fingers;
			
		case Pawn.AttackInput.PowerMoveB2:
			return TutoAudioController.TutoAudioEvent.SwipeRight2Fingers;
			default:
			return TutoAudioController.TutoAudioEvent.None;
		}
	}

}
