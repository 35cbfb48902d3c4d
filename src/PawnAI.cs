using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enemy (or bystander) pawn driven by PawnAIController. Its behaviour settings come from the
/// enemy's entry in the enemies stats, its attacks from the enemy's attack settings, and are read
/// again on every reset.
/// </summary>
public class PawnAI : Pawn
{
	public float moveSpeed { get; set; }
	public float moveSpeedAttack { get; set; }

	public bool canGuard { get; set; }
	public bool canGuardFull { get; set; }
	public float guardRatio { get; set; }
	public float guardTime { get; set; }
	public bool hasRepulsiveCounterGuard { get; set; }

	public bool canCounterGuard { get; set; }
	public float counterGuardRatio { get; set; }
	public bool canCounterAttack { get; set; }
	public float counterAttackRatio { get; set; }

	public bool isBystander { get; set; }
	// Time left for a bystander to hang around before it walks out; counted down by the controller.
	public float bystanderTimer { get; set; }
	public bool canPlayTreasureDead { get; set; }

	public bool escapesWhenDead { get; set; }
	public bool morphWhenDead { get; set; }
	// Enemy type spawned in place of this one when it dies; empty for none.
	public string transformsWhenDead { get; set; }

	public bool canBigSlap { get; set; }
	public bool canDualRush { get; set; }

	// The attacks the pawn picks at random when sent to attack; big slap and dual rush are
	// picked by the fight manager only.
	private List<Pawn.AttackInput> randomAttackInputs = new List<Pawn.AttackInput>();

	private EnemyPlacementPoint _placementPoint = null;
	/// <summary>
	/// The point the pawn waits at; setting it frees the previous point for other pawns and claims
	/// the new one.
	/// </summary>
	public EnemyPlacementPoint placementPoint
	{
		get
		{
			return _placementPoint;
		}
		set
		{
			if (_placementPoint != null && _placementPoint.pawn == this)
			{
				_placementPoint.pawn = null;
			}
			_placementPoint = value;
			if (_placementPoint)
			{
				_placementPoint.pawn = this;
			}
		}
	}

	/// <summary>
	/// Whether the player can counter the pawn's attack now; kept on the pawn's Hitable, which
	/// announces the changes.
	/// </summary>
	public bool counterable
	{
		get
		{
			return hitable != null && hitable.counterable;
		}
		set
		{
			if (hitable)
			{
				hitable.counterable = value;
			}
		}
	}

	public override bool isEnemy
	{
		get
		{
			return true;
		}
	}

	protected override void Start()
	{
		base.Start();
		GameEventManager.OnAttackStateEnd += OnAttackStateEnd;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GameEventManager.OnAttackStateEnd -= OnAttackStateEnd;
	}

	public override void ResetVariables()
	{
		base.ResetVariables();

		GameParameters gp = GameParameters.GetInstance();
		moveSpeed = GetFloat(GameParameters.GP_MOVE_SPEED_KEY);
		moveSpeedAttack = GetFloat(GameParameters.GP_MOVE_SPEED_ATTACK_KEY);
		canGuard = (bool)gp.GetObjectForCharacter(pawnName, true, GameParameters.GP_CAN_GUARD_KEY);
		guardRatio = GetFloat(GameParameters.GP_GUARD_RATIO_KEY);
		guardTime = GetFloat(GameParameters.GP_GUARD_TIME_KEY);
		hasRepulsiveCounterGuard = (bool)gp.GetObjectForCharacter(pawnName, true, GameParameters.GP_HAS_REPULSIVE_COUNTER_GUARD_KEY);
		canCounterGuard = (bool)gp.GetObjectForCharacter(pawnName, true, GameParameters.GP_CAN_COUNTER_GUARD_KEY);
		counterGuardRatio = GetFloat(GameParameters.GP_COUNTER_GUARD_RATIO_KEY);
		canCounterAttack = (bool)gp.GetObjectForCharacter(pawnName, true, GameParameters.GP_CAN_COUNTER_ATTACK_KEY);
		counterAttackRatio = GetFloat(GameParameters.GP_COUNTER_ATTACK_RATIO_KEY);
		isBystander = (bool)gp.GetObjectForCharacter(pawnName, true, GameParameters.GP_IS_BYSTANDER_KEY);
		bystanderTimer = GetFloat(GameParameters.GP_BYSTAND_TIME_KEY);
		escapesWhenDead = (bool)gp.GetObjectForCharacter(pawnName, true, GameParameters.GP_ESCAPES_WHEN_DEAD);
		morphWhenDead = (bool)gp.GetObjectForCharacter(pawnName, true, GameParameters.GP_MORPH_WHEN_DEAD);
		transformsWhenDead = (string)gp.GetObjectForCharacter(pawnName, true, GameParameters.GP_TRANSFORM_WHEN_DEAD);

		// Full guard and the treasure death are only played by pawns that have their animation.
		canGuardFull = HasAnim(PawnState.GuardFull);
		canPlayTreasureDead = HasAnim(PawnState.TreasureDead);

		List<Pawn.AttackInput> attackInputs;
		gp.GetAttackInputList(pawnName, AttackType.Normal, out attackInputs);
		canBigSlap = attackInputs.Remove(AttackInput.BigSlap);
		canDualRush = attackInputs.Remove(AttackInput.DualRush);
		randomAttackInputs = attackInputs;

		placementPoint = null;
		counterable = false;
	}

	private float GetFloat(string key)
	{
		return (float)(double)GameParameters.GetInstance().GetObjectForCharacter(pawnName, true, key);
	}

	private bool HasAnim(PawnState state)
	{
		List<AnimInfo> animList;
		GameParameters.GetInstance().GetAnimNameList(pawnName, GameParameters.GetInstance().GetAnimId(pawnName, state), out animList);
		return animList != null;
	}

	/// <summary>
	/// One of the pawn's own attacks, each as likely; None when it has none.
	/// </summary>
	public AttackInput GetRandomPawnInput()
	{
		AttackInput result = AttackInput.None;
		if (randomAttackInputs.Count > 0)
		{
			result = randomAttackInputs[Random.Range(0, randomAttackInputs.Count)];
		}
		return result;
	}

	public bool HasAttack()
	{
		return randomAttackInputs.Count > 0 || canBigSlap || canDualRush;
	}

	/// <summary>
	/// An attack that ends without reaching its hit, such as one cut short by a counter, is no
	/// longer counterable.
	/// </summary>
	private void OnAttackStateEnd(Pawn pawn)
	{
		if (pawn == this)
		{
			counterable = false;
		}
	}

	public override bool IsCounterable()
	{
		return counterable;
	}

	public override bool IsRepulsiveCounterGuard()
	{
		return hasRepulsiveCounterGuard;
	}

	/// <summary>
	/// Bystanders never attack. Others can set off only when alive, standing or walking on the
	/// ground and not dizzy.
	/// </summary>
	public override bool canAttack()
	{
		return !isBystander && HasAttack() && hp > 0 && !isDizzy && !IsInAir() &&
			(pawnState == PawnState.Idle || pawnState == PawnState.Moving);
	}
}
