/*
 * A tutorial step in which only Normal-type player attacks damage enemies. While the player is
 * idle, the hand points at a guarding enemy, and any player attack hides it. The step completes
 * once no enemy has hp above zero.
 */
using UnityEngine;

public class BreakGuardCharged : SOLRALIOTutoStep
{
	protected override void Start ()
	{
		base.Start();
		tutoId = "break_guard_charged";
		handPauseDuration = 0.2f;

		GameEventManager.OnHpZero += HandleOnHpZero;
		GameEventManager.OnAttackStateStart += HandleOnAttackStateStart;
	}

	protected override void OnDestroy ()
	{
		GameEventManager.OnHpZero -= HandleOnHpZero;
		GameEventManager.OnAttackStateStart -= HandleOnAttackStateStart;
		base.OnDestroy();
	}

	void HandleOnHpZero (GameObject gameObject)
	{
		// Any hp-zero event triggers a check of every enemy; if none has hp above zero, the hand
		// stops, the screen closes and the step completes. An empty enemy list also completes it.
		if(PawnManager.GetInstance()!=null)
		{
			bool thereIsEnemyWithHp = false;
			foreach(Pawn enemy in PawnManager.GetInstance().enemyPawns)
			{
				if(enemy.hp>0)
				{
					thereIsEnemyWithHp = true;
					break;
				}
			}
			if(!thereIsEnemyWithHp)
			{
				StopHand();
				tutosScreen.Close(true);
				OnStepCompleted(true);
			}
		}
	}

	void HandleOnAttackStateStart(Pawn pawn)
	{
		if(!pawn.isEnemy)
		{
			StopHand();
		}
	}
	
	public override bool ShouldApplyDamages (Hitable target, Hitable instigator)
	{
		if(target.type==Hitable.Type.Enemy && instigator.type==Hitable.Type.Player)
		{
			// Reads the instigator's Pawn component; attack types other than Normal deal no damage
			// to enemies, while every other target and instigator pair takes damage.
			if(instigator.GetComponent<Pawn>().attackInfo.attackType==Pawn.AttackType.Normal)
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

	protected override bool CanShowHand ()
	{
		if(PawnManager.GetInstance()!=null)
		{
			Pawn player = PawnManager.GetInstance().GetPlayerPawn();
			if(player!=null && base.CanShowHand())
			{
				foreach(Pawn enemy in PawnManager.GetInstance().enemyPawns)
				{
					// True only when some enemy is guarding and the player is idle.
					if(enemy.IsGuard() && player.pawnState == Pawn.PawnState.Idle)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	protected override string GetExplanation ()
	{
		return Localization.Get("tuto_"+tutoId+"_explanation");
	}


	protected override ETutoHandType GetHandType ()
	{
		return ETutoHandType.Charge;
	}

	protected override bool ShowHand ()
	{
		if(PawnManager.GetInstance()!=null && PawnManager.GetInstance().enemyPawns.Count>0)
		{
			foreach(Pawn enemy in PawnManager.GetInstance().enemyPawns)
			{
				if(enemy.IsGuard())
				{
					// Points at the first guarding enemy found, with a null touch type.
					tutosScreen.ShowHand(enemy.gameObject, null);
					return true;
				}
			}
		}
		
		return false;
	}
}
