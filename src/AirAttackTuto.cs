/*
 * A tutorial step that asks the player to land three air attacks on juggled enemies. Start picks
 * the character's first assigned attack whose animation triggers carry a juggle effect, then
 * subscribes to hit, interaction and attack-start events. Update switches between a ground phase
 * and an in-the-air phase. In the ground phase the hand prompts the juggle attack on an idle
 * enemy. The air phase begins once any enemy is airborne and juggled; there ShowHand freezes time
 * until the player interacts. Each air hit counts down remainingAirAttacks, and the player's
 * damage to enemies is blocked until finishingThem.
 */
using UnityEngine;
using System.Collections.Generic;

public class AirAttackTuto : SOLRALIOTutoStep
{
	/// <summary>
	/// Set in Start to the first attack found with a juggle trigger and stays null if there is
	/// none; every use below then falls back to the default touch type or an empty attack name.
	/// </summary>
	PlayerAttack attackWithJuggle;
	private int totalAirAttacksToDo = 3;
	/// <summary>
	/// Counts down from totalAirAttacksToDo on each air hit; the reminder shows total minus
	/// remaining, so after one hit it reads 1/3.
	/// </summary>
	private int remainingAirAttacks;

	private bool gameFrozen = false;
	/// <summary>
	/// Time scale saved by ShowHand just before freezing, so HandleOnPlayerDidInteract restores
	/// that value rather than assuming 1.
	/// </summary>
	private float previousTimeScale;

	private float pmHandPauseDuration = 0.5f;
	/// <summary>
	/// Assigned to handPauseDuration on entering the air phase, in place of the 0.5 used on the
	/// ground.
	/// </summary>
	private float airAttackHandPauseDuration = -1;

	private bool inEnemyInTheAirPhase = false;

	private float timerBeforeEnemyInTheAirValidDuration = 0.15f;
	/// <summary>
	/// Decremented by deltaTime each frame of the air phase; CanShowHand allows the hand only once
	/// it reaches zero, 0.15 s after the phase starts.
	/// </summary>
	private float timerBeforeEnemyInTheAirValid;

	/// <summary>
	/// Makes the freeze and the audio cue happen once per air phase; Update clears it each time the
	/// phase is entered.
	/// </summary>
	private bool isPromptingHand = false;

	protected override void Start ()
	{
		base.Start();
		tutoId = "air_attack";
		finishThem = true;

		string characterName = MenuManager.getInstance().currentMenuGame.currentCharacter;
		PlayerCharacter character = PlayerParameters.getInstance().getCharacter(characterName);
		// The inner break only leaves the trigger loop; the two null checks carry it out of the
		// animation and attack loops, so the first match in dictionary enumeration order wins.
		foreach(KeyValuePair<PlayerAttack.EPowerMoveTouchType, PlayerAttack> attackEntry in character.assignedAttackDict)
		{
			foreach(AnimInfo animInfo in attackEntry.Value.animSequence.animPairList)
			{
				List<TriggerInfo> triggers;
				// Clips with no trigger list come back null and are skipped.
				GameParameters.GetInstance().GetTriggerList(characterName, animInfo.animClipName, out triggers);
				if(triggers!=null)
				{
					foreach(TriggerInfo triggerInfo in triggers)
					{
						if(triggerInfo.HasJuggleEffect())
						{
							attackWithJuggle = attackEntry.Value;
							break;
						}
					}
				}

				if(attackWithJuggle != null)
				{
					break;
				}
			}
			if(attackWithJuggle != null)
			{
				break;
			}
		}
		if(attackWithJuggle==null)
		{
			Logger.LogWarning(Logger.Mask_All, "Warning: no attack with juggle found!");
		}

		remainingAirAttacks = totalAirAttacksToDo;
		handPauseDuration = pmHandPauseDuration;

		// Each subscription here is removed in OnDestroy, so any new handler needs a matching
		// removal there.
		GameEventManager.OnAirAttackHit += HandleOnAirAttackHit;
		GameEventManager.OnPlayerDidInteract += HandleOnPlayerDidInteract;
		GameEventManager.OnAttackStateStart += HandleOnAttackStateStart;
	}

	protected override void OnDestroy ()
	{
		GameEventManager.OnAirAttackHit -= HandleOnAirAttackHit;
		GameEventManager.OnPlayerDidInteract -= HandleOnPlayerDidInteract;
		GameEventManager.OnAttackStateStart -= HandleOnAttackStateStart;
		base.OnDestroy();
	}


	void HandleOnAirAttackHit (int intValue, List<string> enemiesTypes)
	{
		if(!finishingThem)
		{
			// Compared before the decrement: with 3 required, the first hit reports the
			// first-air-attack step, the third reports the last, and the second reports nothing.
			if (remainingAirAttacks == totalAirAttacksToDo)
			{
				GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial4FirstAirAttack);
			}
			else if (remainingAirAttacks == 1)
			{
				GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial4LastAirAttack);
			}
			remainingAirAttacks--;

			tutosScreen.StopHand();
			// After a hit the hand is stopped and given a 1000 pause; Update puts back the ground
			// value once no juggled enemy is left in the air.
			handPauseDuration = 1000;
			if(remainingAirAttacks<=0)
			{
				OnStepCompleted(true);
			}
			else
			{
				SOLRALIOTutosManager.instance.OnStepPartCompleted();
			}
		}
		
	}

	void HandleOnPlayerDidInteract ()
	{
		if(!finishingThem)
		{
			// Unfreezes only if ShowHand froze the game, putting back the saved time scale.
			if(gameFrozen)
			{
				Time.timeScale = previousTimeScale;
				gameFrozen = false;
				GameEventManager.TutoUnfreezeGame();
			}
			if(inEnemyInTheAirPhase)
			{
				handPauseDuration = 1000;
			}
			StopHand();
		}
	}


	void HandleOnAttackStateStart(Pawn pawn)
	{
		if(!finishingThem)
		{
			// On the ground the hand stops only when the player starts the juggle attack, matched
			// by touch type; in the air phase any player attack with Air input stops it.
			if(!inEnemyInTheAirPhase && !pawn.isEnemy)
			{
				Pawn.AttackInput pawnInput = pawn.attackInfo.attackInput;
				if(attackWithJuggle!=null && Helper.GetTouchTypeFromPowerMoveType(pawnInput)==attackWithJuggle.touchType)
				{
					StopHand();
				}
			}
			else if(inEnemyInTheAirPhase && !pawn.isEnemy)
			{
				Pawn.AttackInput pawnInput = pawn.attackInfo.attackInput;
				if(pawnInput==Pawn.AttackInput.Air)
				{
					StopHand();
				}
			}
		}
	}


	public override bool ShouldApplyDamages (Hitable target, Hitable instigator)
	{
		// Player hits on enemies deal no damage until finishingThem, so the enemies stay alive
		// through all three air attacks.
		if(target.type==Hitable.Type.Enemy && instigator.type==Hitable.Type.Player && !finishingThem)
		{
			return false;
		}
		
		return true;
	}

	protected override bool UsesHand ()
	{
		return true;
	}

	protected override bool CanShowHand ()
	{
		// Ground phase needs an idle player plus the base check; the air phase ignores player
		// state and waits only for the timer. In the air phase while finishingThem, this returns
		// false.
		if(!inEnemyInTheAirPhase && PawnManager.GetInstance()!=null)
		{
			Pawn player = PawnManager.GetInstance().GetPlayerPawn();
			if(player!=null)
			{
				return player.pawnState == Pawn.PawnState.Idle && base.CanShowHand();
			}
		}
		else if(inEnemyInTheAirPhase && PawnManager.GetInstance()!=null && !finishingThem)
		{
			Pawn player = PawnManager.GetInstance().GetPlayerPawn();
			if(player!=null && timerBeforeEnemyInTheAirValid<=0)
			{
				return true;
			}
		}
		return false;
	}
	
	protected override string GetExplanation ()
	{
		// The localized explanation is formatted with the juggle attack's localized name, or with
		// an empty string if none was found.
		return string.Format(Localization.Get("tuto_"+tutoId+"_explanation"),attackWithJuggle!=null ? Localization.Get("attack_name_"+attackWithJuggle.attackName) : "");
	}

	protected override string GetExplanationSpecialSpriteName()
	{
		return Helper.GetGestureSpriteName(attackWithJuggle!=null ? attackWithJuggle.touchType : PlayerAttack.EPowerMoveTouchType.Default);
	}
	
	protected override ETutoHandType GetHandType ()
	{
		return ETutoHandType.PMAirAttack;
	}

	protected override string GetReminder ()
	{
		if(!inEnemyInTheAirPhase)
		{
			// For example, with 2 remaining the reminder ends in 1/3.
			return Localization.Get("tuto_"+tutoId+"_reminder")+" "+(totalAirAttacksToDo-remainingAirAttacks).ToString()+"/"+totalAirAttacksToDo;
		}
		else
		{
			return Localization.Get("tuto_"+tutoId+"_reminder_air");
		}
	}

	protected override bool ShowHand ()
	{
		// Scans all enemies starting at a random index and wrapping with modulo; with 5 enemies
		// and start 3 it checks 3, 4, 0, 1, 2 and picks the first idle one. If none is idle, it
		// falls through to the air check below.
		if(!inEnemyInTheAirPhase)
		{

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
				tutosScreen.ShowHand(enemyToShow, attackWithJuggle!=null ? attackWithJuggle.touchType : PlayerAttack.EPowerMoveTouchType.Default);
				return true;
			}
		}
		
		if(PawnManager.GetInstance() != null && PawnManager.GetInstance().enemyPawns.Count>0)
		{
			foreach(Pawn enemy in PawnManager.GetInstance().enemyPawns)
			{
				// Takes the first enemy that is both airborne and juggled. Only the first prompt
				// of an air phase freezes time, and the audio cue plays only before the first and
				// second air hits.
				if(enemy.IsInAir() && enemy.isJuggled)
				{
					if(!isPromptingHand)
					{
						if (remainingAirAttacks == totalAirAttacksToDo)
						{
							GameEventManager.PlayTutoAudioEvent(TutoAudioController.TutoAudioEvent.SwipeAir1Finger);
						}
						else if (remainingAirAttacks == totalAirAttacksToDo-1)
						{
							GameEventManager.PlayTutoAudioEvent(TutoAudioController.TutoAudioEvent.SwipeAir);
						}

						// Setting timeScale to 0 stops gameplay; the next player interaction
						// restores previousTimeScale.
						previousTimeScale = Time.timeScale;
						Time.timeScale = 0;
						gameFrozen = true;
						isPromptingHand = true;
						GameEventManager.TutoFreezeGame();
					}
					
					tutosScreen.ShowHand(enemy.gameObject, PlayerAttack.EPowerMoveTouchType.Default);

					return true;
				}
			}
		}

		return false;
	}

	protected override void Update ()
	{
		if(!finishingThem)
		{
			// The air phase ends when no enemy is both in the air and juggled. That restores the
			// ground pause, stops the hand and refreshes the reminder text.
			if(inEnemyInTheAirPhase)
			{
				timerBeforeEnemyInTheAirValid -= Time.deltaTime;

				bool canDisplayInTheAir = false;
				if(PawnManager.GetInstance() != null && PawnManager.GetInstance().enemyPawns.Count>0)
				{
					foreach(Pawn enemy in PawnManager.GetInstance().enemyPawns)
					{
						if(enemy.IsInAir() && enemy.isJuggled)
						{
							canDisplayInTheAir = true;
						}
					}
				}
				
				if(!canDisplayInTheAir)
				{
					inEnemyInTheAirPhase = false;
					handPauseDuration = pmHandPauseDuration;
					StopHand();
					tutosScreen.UpdateReminder(GetReminder());
				}
			}
			else
			{
				// The first airborne juggled enemy starts the air phase: the timer is reset, the
				// air pause is used, and isPromptingHand is cleared so ShowHand freezes again.
				if(PawnManager.GetInstance() != null && PawnManager.GetInstance().enemyPawns.Count>0)
				{
					foreach(Pawn enemy in PawnManager.GetInstance().enemyPawns)
					{
						if(enemy.IsInAir() && enemy.isJuggled)
						{
							inEnemyInTheAirPhase = true;
							timerBeforeEnemyInTheAirValid = timerBeforeEnemyInTheAirValidDuration;
							handPauseDuration = airAttackHandPauseDuration;
							isPromptingHand = false;
							StopHand();
							tutosScreen.UpdateReminder(GetReminder());
							break;
						}
					}
				}
			}
		}

		// base.Update runs every frame, including while finishingThem.
		base.Update();
	}

	public override void OnExplanationRead ()
	{
		GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial4JuggleDialog);
		
		GameEventManager.PlayTutoAudioEvent(TutoAudioController.TutoAudioEvent.Juggle);
		base.OnExplanationRead ();
	}
}
