/*
 * Defines the shared pawn component for fighters: string tables for several attack and state
 * enums, the pawn state machine, health and level scaling, damage calculation, and per-pawn flags
 * that other components read and set. In Awake, the component builds colliders and attaches effect
 * sprites. In Start, it assigns an id, resets its variables and subscribes to GameEventManager.
 * Setting pawnState, currentEnemy or isDizzy raises GameEventManager events. Every pawn receives
 * the enemy-set, enemy-unset and zero-hp broadcasts and acts only when the target is its own
 * object. Update ages timers and clears one-frame flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pawn : MonoBehaviour
{
	public bool isGamingPawn = true;

	public enum AttackType
	{
		Normal,
		Counter,
		PowerMove,
		Air,
		None
	}

	/// <summary>
	/// Indexed by the integer value of PawnState, so entries must stay in the same order as the
	/// enum; GuardUpper (10) maps to "guard".
	/// </summary>
	private static string[] pawnStateStrings = new string[] { "idle",
		"idle_menu",
		"move",
		"move_to_attack",
		"attack",
		"receive_hit",
		"receive_hit_dead",
		"receive_hit_propulsed",
		"idle_ground",
		"getting_up",
		"guard",
		"guard_end",
		"guard_full",
		"guard_full_end",
		"dizzy",
		"fatigue",
		"counter_guard",
		"distance_attack_anticipation_rush",
		"distance_attack_anticipation_jump",
		"distance_attack_anticipation_projectile",
		"distance_attack_anticipation_dual_rush",
		"dual_rush_success",
		"dual_rush_fail",
		"victory",
		"treasure_dead",
		"morph",
		"cooldown",
		"land_idle",
		"land_end",
		"post_turtle_power_attack_2t",
		"post_turtle_power_attack_3t",
		"post_turtle_power_attack_4t",
		"none" };

	public enum PawnState
	{
		Idle, // 0
		IdleMenu, // 1
		Moving, // 2
		MoveToAttack, // 3
		Attack, // 4
		ReceiveHit, // 5
		ReceiveHitDead, // 6
		ReceiveHitPropulsed, // 7
		IdleGround, // 8
		GettingUp, // 9
		GuardUpper, // 10
		GuardUpperEnd, // 11
		GuardFull, // 12
		GuardFullEnd, // 13
		Dizzy, // 14
		Fatigue, // 15
		CounterGuard, // 16
		DistanceAttackAnticipationRush, // 17
		DistanceAttackAnticipationJump, // 18
		DistanceAttackAnticipationProjectile, // 19
		DistanceAttackAnticipationDualRush, // 20
		DualRushSuccess, // 21
		DualRushFail, // 22
		Victory, // 23
		TreasureDead, // 24
		Morph, // 25
		Cooldown, // 26
		LandIdle, // 27
		LandEnd, // 28
		PostTurtlePowerAttack2, // 29
		PostTurtlePowerAttack3, // 30
		PostTurtlePowerAttack4, // 31
		None // 32
	};

	private static string[] attackTypeStrings = new string[] { "normal",
		"counter",
		"power_move",
		"air",
		"none" };

	/// <summary>
	/// Static field initializers run in textual order, so attackTypeStrings must stay declared
	/// above this dictionary or the lookups would read a null array while the type is initialised.
	/// Keys use the default case-sensitive comparer.
	/// </summary>
	private static Dictionary<string,AttackType> attackTypeDict = new Dictionary<string, AttackType>()
	{
		{attackTypeStrings[0], AttackType.Normal},
		{attackTypeStrings[1], AttackType.Counter},
		{attackTypeStrings[2], AttackType.PowerMove},
		{attackTypeStrings[3], AttackType.Air},
		{attackTypeStrings[4], AttackType.None},
	};

	/// <summary>
	/// Casts the enum to an index into the parallel string array, e.g. PawnState.Dizzy (14) returns
	/// "dizzy".
	/// </summary>
	public static string GetPawnStateString(PawnState pawnState)
	{
		return pawnStateStrings[(int)pawnState];
	}

	public static string GetAttackTypeString(AttackType attackType)
	{
		return attackTypeStrings[(int)attackType];
	}

	/// <summary>
	/// The Dictionary indexer throws KeyNotFoundException for any string not in attackTypeStrings,
	/// including differently cased ones.
	/// </summary>
	public static AttackType GetAttackTypeFromString(string attackTypeString)
	{
		return attackTypeDict[attackTypeString];
	}

	public enum AttackOrientation
	{
		Straight, // 0
		Reverse, // 1
		Up, // 2
		Down, // 3
		None // 4
	};

	public static string[] attackOrientationStrings = new string[] {
		"straight",
		"reverse",
		"up",
		"down",
		"none" };

	public enum AttackTypeCombo
	{
		Normal, // 0
		Counter, // 1
		Charged, // 2
		Air, // 3
		PowerMoveA1, // 4
		PowerMoveA2, // 5
		PowerMoveB1, // 6
		PowerMoveB2, // 7
		TurtlePower, // 8
		Count //9
	};

	/// <summary>
	/// Parallel to AttackTypeCombo, so Count (9) reads "none"; PowerMoveB1 and B2 are labelled
	/// "power move 3" and "power move 4".
	/// </summary>
	static string[] attackTypeComboStrings = new string[]
	{
		"normal",
		"counter",
		"charge",
		"air",
		"power move 1",
		"power move 2",
		"power move 3",
		"power move 4",
		"turtle_power",
		"none"
	};

	public static string GetStringForAttackTypeCombo(AttackTypeCombo atc)
	{
		return attackTypeComboStrings[(int)atc];
	}

	public enum AttackInput
	{
		Normal, // 0
		NormalShort, // 1
		NormalBridge, // 2
		Counter, // 3
		PowerMoveA1, // 4
		PowerMoveA2, // 5
		PowerMoveB1, // 6
		PowerMoveB2, // 7
		TeamCombo, // 8
		Air, // 9
		SuperMove, // 10
		Rush, // 11
		Jump, // 12
		Projectile, // 13
		BigSlap, // 14
		DualRush, // 15
		None // 16
	};

	static string[] attackInputStrings = new string[]
	{
		"normal",
		"normal_short",
		"normal_bridge",
		"counter",
		"power_move_a1",
		"power_move_a2",
		"power_move_b1",
		"power_move_b2",
		"team_combo",
		"air",
		"super_move",
		"rush",
		"jump",
		"projectile",
		"big_slap",
		"dual_rush",
		"none"
	};

	/// <summary>
	/// Built from attackInputStrings, which must stay declared earlier for the same
	/// initialization-order reason as attackTypeDict; an unknown key throws on lookup.
	/// </summary>
	private static Dictionary<string,AttackInput> attackInputDict = new Dictionary<string, AttackInput>()
	{
		{attackInputStrings[0], AttackInput.Normal},
		{attackInputStrings[1], AttackInput.NormalShort},
		{attackInputStrings[2], AttackInput.NormalBridge},
		{attackInputStrings[3], AttackInput.Counter},
		{attackInputStrings[4], AttackInput.PowerMoveA1},
		{attackInputStrings[5], AttackInput.PowerMoveA2},
		{attackInputStrings[6], AttackInput.PowerMoveB1},
		{attackInputStrings[7], AttackInput.PowerMoveB2},
		{attackInputStrings[8], AttackInput.TeamCombo},
		{attackInputStrings[9], AttackInput.Air},
		{attackInputStrings[10], AttackInput.SuperMove},
		{attackInputStrings[11], AttackInput.Rush},
		{attackInputStrings[12], AttackInput.Jump},
		{attackInputStrings[13], AttackInput.Projectile},
		{attackInputStrings[14], AttackInput.BigSlap},
		{attackInputStrings[15], AttackInput.DualRush},
		{attackInputStrings[16], AttackInput.None}
	};

	/// <summary>
	/// A charged attack maps to Charged whatever the input is. Otherwise, the three Normal variants
	/// collapse to Normal, and SuperMove and TeamCombo both map to TurtlePower.
	/// </summary>
	public static AttackTypeCombo ConvertAttackInputToAttackTypeCombo(AttackInput attackInput, bool isCharged)
	{
		// Rush, Jump, Projectile, BigSlap, DualRush and None match no branch and return Count,
		// whose label is "none".
		AttackTypeCombo atc = AttackTypeCombo.Count;
		
		if (isCharged)
		{
			atc = AttackTypeCombo.Charged;
		}
		else if (attackInput == AttackInput.Normal ||
		         attackInput == AttackInput.NormalShort ||
		         attackInput == AttackInput.NormalBridge)
		{
			atc = AttackTypeCombo.Normal;
		}
		else if (attackInput == AttackInput.Counter)
		{
			atc = AttackTypeCombo.Counter;
		}
		else if (attackInput == AttackInput.Air)
		{
			atc = AttackTypeCombo.Air;
		}
		else if (attackInput == AttackInput.PowerMoveA1)
		{
			atc = AttackTypeCombo.PowerMoveA1;
		}
		else if (attackInput == AttackInput.PowerMoveA2)
		{
			atc = AttackTypeCombo.PowerMoveA2;
		}
		else if (attackInput == AttackInput.PowerMoveB1)
		{
			atc = AttackTypeCombo.PowerMoveB1;
		}
		else if (attackInput == AttackInput.PowerMoveB2)
		{
			atc = AttackTypeCombo.PowerMoveB2;
		}
		else if (attackInput == AttackInput.SuperMove || attackInput == AttackInput.TeamCombo)
		{
			atc = AttackTypeCombo.TurtlePower;
		}

		return atc;
	}

	public bool ShouldUseBaseDamageModifier(AttackType attackType)
	{
		return true;
	}

	// the parameter name used in the PawnParameters.json file
	public string pawnName;

	public static string GetAttackInputString(AttackInput attackInput)
	{
		return attackInputStrings[(int)attackInput];
	}

	public static AttackInput GetAttackInputFromString(string attackInputString)
	{
		return attackInputDict[attackInputString];
	}
	
	public string pawnType;

	public SoundManager.CharacterVoiceType characterVoiceType { get; set; }
	
	public Hitable hitable { get; set; }

	// hack for special levels using the PawnManager
	// which loads pawn prefabs that don't have a hitable
	public int hpMaxBonus { get; set; }

	/// <summary>
	/// The getter adds hpMaxBonus on top of the Hitable value, but the setter writes only the
	/// Hitable value. Reading 0 means no Hitable is attached yet; hitable is assigned at the end of
	/// Awake.
	/// </summary>
	public int hpMax
	{
		get
		{
			// With hitable.hpMax 100 and hpMaxBonus 20, the getter returns 120, while assigning
			// 120 would store 120 and read back 140.
			int result = 0;
			if (hitable)
			{
				result = hitable.hpMax + hpMaxBonus;
			}
			return result;
		}
		set
		{
			if (hitable)
			{
				hitable.hpMax = value;
			}
		}
	}

	public int hp
	{
		get
		{
			int result = 0;
			if (hitable)
			{
				result = hitable.hp;
			}
			return result;
		}
		set
		{
			if (hitable)
			{
				hitable.hp = value;
			}
		}
	}

	public int currentLevel { get; set; }

	public void SetBaseLevel(int baseLevel)
	{
		int currentPlaythrough = 1;
		// With currentPlaythrough fixed at 1, the increment term is zero, so currentLevel equals
		// baseLevel. This must run before Start or OnGameRestart for enemy health scaling to use
		// the level.
		currentLevel = (baseLevel + (currentPlaythrough - 1) * Tweakables.levelIncrementPerPlaythrough);
	}

	public virtual bool isEnemy
	{
		get
		{
			return false;
		}
	}

	public bool isMainPlayerPawn
	{
		get
		{
			bool result = false;
			// Looked up on every access; a pawn without a PawnController reports false.
			PawnController pc = gameObject.GetComponent<PawnController>();
			if (pc)
			{
				result = pc.isMainPlayerPawn;
			}
			return result;
		}
	}

	public bool shouldFlipFacingDirection { get; set; }
	
	private Hitable _currentEnemy = null;
	/// <summary>
	/// Assigning a different value raises CurrentEnemyUnset for the previous target before
	/// CurrentEnemySet for the new one. Assigning null raises only the unset event, and assigning
	/// the same value raises nothing.
	/// </summary>
	public Hitable currentEnemy
	{
		get
		{
			return _currentEnemy;
		}
		set
		{
			if (_currentEnemy != value)
			{
				if (_currentEnemy)
					GameEventManager.CurrentEnemyUnset(_currentEnemy, this);
				
				_currentEnemy = value;
				
				if (_currentEnemy)
					GameEventManager.CurrentEnemySet(_currentEnemy, this);
			}
		}
	}

	public bool isCurrentEnemy { get; set; }
	
	private PawnState _pawnState = PawnState.Idle;
	/// <summary>
	/// PawnStateChange is raised on every assignment, even when the value is unchanged; the
	/// remaining logic runs only on a real change.
	/// </summary>
	public PawnState pawnState
	{
		get
		{
			return _pawnState;
		}
		set
		{
			GameEventManager.PawnStateChange(this, _pawnState, value);
			// When a change leaves the attack group, currentEnemy is cleared (raising its unset
			// event) before AttackStateEnd fires, so listeners to the end event already see no
			// enemy.
			if (value != _pawnState)
			{
				// clear currentEnemy ref when closing attack state
				if (IsAttackState(_pawnState) && !IsAttackState(value))
				{
					if (currentEnemy)
					{
						currentEnemy = null;
					}
				}

				if (IsAttackState(_pawnState) && !IsAttackState(value))
				{
					GameEventManager.AttackStateEnd(this);
				}
				
				_pawnState = value;
				
				// Checked after the assignment, so AttackStateStart fires on every change into an
				// attack state, including attack-to-attack changes such as MoveToAttack to Attack,
				// which raise no end event.
				if (IsAttackState(pawnState))
				{
					GameEventManager.AttackStateStart(this);
				}
			}
		}
	}

	/// <summary>
	/// The attack group is Attack, MoveToAttack, CounterGuard and the four distance-attack
	/// anticipation states; the pawnState setter uses it to decide start and end events.
	/// </summary>
	public static bool IsAttackState(PawnState pawnState)
	{
		bool result = false;
		if ((pawnState == PawnState.Attack) ||
		    (pawnState == PawnState.MoveToAttack) ||
		    (pawnState == PawnState.CounterGuard) ||
		    IsDistanceAttackAnticipationState(pawnState))
		{
			result = true;
		}
		return result;
	}

	public static bool IsReceivingHitState(PawnState pawnState)
	{
		bool result = false;
		if ((pawnState == PawnState.ReceiveHit) ||
		    (pawnState == PawnState.ReceiveHitDead) ||
		    (pawnState == PawnState.ReceiveHitPropulsed))
		{
			result = true;
		}
		return result;
	}

	public static bool IsDistanceAttackAnticipationState(PawnState pawnState)
	{
		bool result = false;
		if ((pawnState == PawnState.DistanceAttackAnticipationJump) ||
		    (pawnState == PawnState.DistanceAttackAnticipationProjectile) ||
		    (pawnState == PawnState.DistanceAttackAnticipationRush) ||
		    (pawnState == PawnState.DistanceAttackAnticipationDualRush))
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Excludes CounterGuard and the two guard-end states.
	/// </summary>
	public static bool IsGuardState(PawnState pawnState)
	{
		bool result = false;
		if ((pawnState == PawnState.GuardFull) ||
		    (pawnState == PawnState.GuardUpper))
		{
			result = true;
		}
		return result;
	}

	public static bool IsPostTurtlePowerAttackState(PawnState pawnState)
	{
		bool result = false;
		if ((pawnState == PawnState.PostTurtlePowerAttack2) ||
		    (pawnState == PawnState.PostTurtlePowerAttack3) ||
		    (pawnState == PawnState.PostTurtlePowerAttack4))
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Inputs that are not distance attacks fall back to jump anticipation rather than signalling
	/// an error.
	/// </summary>
	public static PawnState GetPawnStateForDistanceAttackInput(AttackInput attackInput)
	{
		PawnState result = PawnState.DistanceAttackAnticipationJump;

		if (attackInput == AttackInput.Jump)
		{
			result = PawnState.DistanceAttackAnticipationJump;
		}
		else if (attackInput == AttackInput.Rush)
		{
			result = PawnState.DistanceAttackAnticipationRush;
		}
		else if (attackInput == AttackInput.Projectile)
		{
			result = PawnState.DistanceAttackAnticipationProjectile;
		}
		else if (attackInput == AttackInput.DualRush)
		{
			result = PawnState.DistanceAttackAnticipationDualRush;
		}

		return result;
	}

	public float lastReceivedHitTime { get; set; }

	public bool lastReceivedHitWasFromAlly { get; set; }

	public float timeSinceSpawned { get; set; }

	public bool isLocked { get; set; }

	private bool _isDizzy = false;
	public bool isDizzy
	{
		get
		{
			return _isDizzy;
		}
		// Events fire only on an actual change, so repeated resets to false raise no PawnDizzyEnd.
		set
		{
			if (_isDizzy != value)
			{
				_isDizzy = value;
				if (isDizzy)
					GameEventManager.PawnDizzyStart(this);
				else
					GameEventManager.PawnDizzyEnd(this);
			}
		}
	}

	public float dizzyTimer { get; set; }

	// the AttackInfo returned by the PawnController needed
	// for damage-related logic
	public AttackInfo attackInfo { get; set; }

	public bool willBePropulsed { get; set; }
	
	public bool propulsedInitiatedByPawnAttack { get; set; }
	
	public bool propulsedInitiatedByPawnAttackFromEnemey { get; set; }
	
	public bool willBeKnockedDown { get; set; }
	
	public bool isOutsideCamera { get; set; }

	public bool outRightSide { get; set; }

	public float arenaBorderMultiplier { get; set; }

	// used for hit FX sprite
	public GameObject hitInstanceFront { get; set; }
	public GameObject hitInstanceBack { get; set; }

	public bool isJuggled { get; set; }
	
	public Pawn juggledEnemy { get; set; }

	public int pawnId { get; set; }

	public float radiusSensor { get; set; }
	public float radius { get; set; }

	// used for remapping the skin
	// do the fetch on start
	private SkinnedMeshRenderer skinMeshRenderer { get; set; }
	
	private FacialAnimation facialAnimation { get; set; }

	public bool isBigSlapTarget { get; set; }

	public float pawnAngle { get; set; }

	public bool hasBladeWeapon { get; set; }

	/// <summary>
	/// Shared across all pawns and bumped once per Start, so ids follow start order: the first pawn
	/// to start gets 0.
	/// </summary>
	public static int nextId = 0;
	
	private static string sfxPrefabFolder = "SFX Prefabs/";
	
	/// <summary>
	/// Picks the menu angle only when a PawnMenuController sits on the same object.
	/// </summary>
	protected virtual void Awake()
	{
		// adjust camera angle if on menu page
		PawnMenuController pawnMenuController = GetComponent<PawnMenuController>();
		if (pawnMenuController == null)
		{
			pawnAngle = Tweakables.pawnAngle;
		}
		else
		{
			pawnAngle = Tweakables.pawnMenuAngle;
		}
		
		// Runs in Awake, before Start replaces an empty pawnName with "default", so the collider
		// radius lookup sees the serialized name as it is.
		SetupColliders();
		
		// load shadow sprite
		LoadSfx("ShadowSprite", transform);

		// When the animation controller declines in-game effects, both hit sprite references stay
		// null.
		if (ShouldLoadInGameSfx())
		{
			// load hit sprite
			hitInstanceFront = LoadSfx("HitSprite", transform);
			hitInstanceBack = LoadSfx("HitSprite", transform);
		}
		
		LoadAnimationEventSfx();

		// Assigned last in Awake; hp and hpMax read 0 and ignore writes until this line has run.
		hitable = gameObject.GetComponent<Hitable>();
	}

	/// <summary>
	/// Defaults to true when the object has no PawnAnimControllerBase.
	/// </summary>
	protected bool ShouldLoadInGameSfx()
	{
		bool result = true;

		PawnAnimControllerBase pawnAnimController = GetComponent<PawnAnimControllerBase>();
		if (pawnAnimController != null)
		{
			result = pawnAnimController.ShouldLoadInGameSfx();
		}

		return result;
	}
	
	protected virtual void Start()
	{
		if (pawnName == null || pawnName == string.Empty)
		{
			pawnName = "default";
		}

		// Taken before ResetVariables so the id is set by the time PawnSpawned is raised.
		pawnId = nextId++;

		ResetVariables();

		skinMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
		facialAnimation = GetComponentInChildren<FacialAnimation>();
		
		GameEventManager.PawnSpawned(this);
		
		// Each subscription here is removed in OnDestroy; the handlers filter broadcasts by
		// comparing against this pawn's own object.
		GameEventManager.OnCurrentEnemySet += OnCurrentEnemySet;
		
		GameEventManager.OnCurrentEnemyUnset += OnCurrentEnemyUnset;

		GameEventManager.OnGameRestart += OnGameRestart;
		GameEventManager.OnHpZero += OnHpZero;
	}

	private void SetupColliders()
	{
		float r = GameParameters.GetInstance().getColliderRadius(pawnName, isEnemy);
		// The trigger sensor is 0.05 wider than the solid collider, e.g. r = 0.5 gives a sensor of
		// 0.55, so the trigger overlaps before the solid colliders touch.
		float rSensor = r + 0.05f;
		radius = r;
		radiusSensor = rSensor;

		SetCapsuleColliderRadius("PawnColliderSensor", rSensor, true);
		SetCapsuleColliderRadius("PawnCollider", r, false);
	}

	// helper method, granted that colliders have been assigned manually
	private void SetCapsuleColliderRadius(string name, float radius, bool isTrigger)
	{
		// Nothing happens when no child of that name exists.
		Transform t = transform.Find(name);
		if (t)
		{
			// If the named child has a CapsuleCollider, that one is destroyed and replaced on the
			// child. If the child has none, the new collider is added to the pawn's own object
			// instead.
			GameObject go = gameObject;
			CapsuleCollider cc = t.GetComponent<CapsuleCollider>();
			if (cc)
			{
				go = cc.gameObject;
				Destroy(cc);
			}

			cc = go.AddComponent<CapsuleCollider>();
			cc.radius = radius;
			// Height spans twice the half height and the centre sits at half the height, so the
			// capsule's bottom is at the local origin.
			cc.height = 2f * Tweakables.pawnHalfHeight;
			cc.center = new Vector3(0f, cc.height / 2f, 0f);
			cc.isTrigger = isTrigger;
		}
	}

	/// <summary>
	/// Removing a handler that was never added is a no-op for C# events, so this holds even if
	/// Start never ran.
	/// </summary>
	protected virtual void OnDestroy()
	{
		GameEventManager.OnCurrentEnemySet -= OnCurrentEnemySet;
		GameEventManager.OnCurrentEnemyUnset -= OnCurrentEnemyUnset;
		GameEventManager.OnGameRestart -= OnGameRestart;
		GameEventManager.OnHpZero -= OnHpZero;

		GameEventManager.PawnDestroyed(this);
	}

	public virtual void OnGameRestart()
	{
		ResetVariables();
	}
	
	/// <summary>
	/// Used by Start and OnGameRestart. Enemy health depends on currentLevel, which must already be
	/// set, while player pawns are forced to level 1.
	/// </summary>
	public virtual void ResetVariables()
	{
		// get max health from tweakables
		hpMaxBonus = 0;

		if (isEnemy)
		{
			hpMax = GameParameters.GetInstance().getMaxHealthForCharacter(pawnName, isEnemy);
			hpMax = GetLevelModifiedHp(hpMax, currentLevel);
			int hpMaxCap = GameParameters.GetInstance().getMaxHealthCapForCharacter(pawnName, isEnemy);
			// A cap of zero or less means uncapped. For example, a level-modified 150 with cap 120
			// becomes 120.
			if (hpMaxCap > 0)
			{
				hpMax = Mathf.Min(hpMax, hpMaxCap);
			}
		}
		else
		{
			currentLevel = 1;
			hpMax = PlayerParameters.getInstance().getMaxHealthForCharacter(pawnName);
		}
		
		string voiceType = (string)GameParameters.GetInstance().GetObjectForCharacter(pawnName, isEnemy, "voice_type");
		characterVoiceType = SoundManager.GetVoiceTypeFromString(voiceType);
		
		MenuGame menuGame = MenuManager.getInstance().currentMenuGame;

		// When the menu's current character name compares equal to pawnName, its stored health is
		// carried over instead of refilling to hpMax.
		if (menuGame != null && menuGame.currentCharacter.CompareTo(pawnName) == 0)
		{
			hp = menuGame.currentHealth;
		}
		else
		{
			// fill health
			hp = hpMax;
		}

		// reset enemy state
		isCurrentEnemy = false;
		// Goes through the property, so an existing target raises CurrentEnemyUnset here.
		currentEnemy = null;
		
		isCurrentEnemy = false;
		shouldFlipFacingDirection = false;
		lastReceivedHitTime = 0f;
		lastReceivedHitWasFromAlly = false;
		timeSinceSpawned = 0f;
		isLocked = false;
		// Also through the property, so a dizzy pawn raises PawnDizzyEnd during the reset.
		isDizzy = false;
		dizzyTimer = 0f;
		attackInfo = null;
		
		propulsedInitiatedByPawnAttack = false;
		willBePropulsed = false;
		willBeKnockedDown = false;
		isOutsideCamera = false;
		arenaBorderMultiplier = 0f;
		isJuggled = false;
		juggledEnemy = null;

		isBigSlapTarget = false;
	}

	/// <summary>
	/// Loads from the Resources folder "SFX Prefabs/" and instantiates at the world origin, tilted
	/// by the camera angle about the X axis, then parents the instance to t. It logs a warning and
	/// returns null when the prefab is missing.
	/// </summary>
	public static GameObject LoadSfx(string prefabName, Transform t)
	{
		GameObject go = null;
		
		string prefabResource = sfxPrefabFolder + prefabName;
		Object sfxPrefab = Resources.Load(prefabResource);
		if (sfxPrefab)
		{
			go = (GameObject) Instantiate(sfxPrefab, Vector3.zero,
			                                  Quaternion.AngleAxis(Tweakables.cameraAngle, Vector3.right));
			go.transform.parent = t.transform;
		}
		else
		{
			Debug.LogWarning("Can't load prefab " + prefabResource + ", check that it exists");
		}

		return go;
	}

	/// <summary>
	/// Of the checked triggers, the impact-ground trigger loads two prefabs and the smoke trigger
	/// one, all parented under this pawn.
	/// </summary>
	private void LoadAnimationEventSfx()
	{
		// check gameparameters to see if this pawn has any animation events with sfx
		// that need to be preloaded

		// if so then preload them
		if (HasTrigger(pawnType, RailgunAnimatedSprite.sfxTriggerName))
		{

		}
		
		if (HasTrigger(pawnType, PhantomPunchAnimatedSprite.sfxTriggerName))
		{
		}
		
		if (HasTrigger(pawnType, ImpactGroundAnimatedSprite.sfxTriggerName))
		{
			LoadSfx("ImpactGroundAnimation", transform);
			LoadSfx("ImpactGroundGroundAnimation", transform);
		}

		if (HasTrigger(pawnType, SmokeAnimatedSprite.sfxTriggerName))
		{
			LoadSfx("SmokeAnimation", transform);
		}

		if (HasTrigger(pawnType, LesterGunSfxAnimatedSprite.sfxTriggerName))
		{
		}
	}
	
	/// <summary>
	/// A pawn type absent from animationEventDictionary yields false. Otherwise, it scans the list
	/// and stops at the first case-sensitive trigger name match.
	/// </summary>
	private bool HasTrigger(string pawnType_, string triggerName)
	{
		bool result = false;
		
		List<AnimationEventInfo> triggerInfos;
		
		if (GameParameters.GetInstance().animationEventDictionary.TryGetValue(pawnType_, out triggerInfos)) {
			foreach (AnimationEventInfo eventInfo in triggerInfos)
			{
				if (string.Equals(eventInfo.triggerName, triggerName))
				{
					result = true;
					break;
				}
			}
		}
		
		return result;
	}

	/// <summary>
	/// Levels of 1 or below leave baseHp unchanged.
	/// </summary>
	private int GetLevelModifiedHp(int baseHp, int level_)
	{
		int result = baseHp;
		
		if (level_ > 1)
		{
			// Adds (level - 1) raised to hpModifierPower, truncated. For example, a power of 2 at
			// level 3 adds 4, so a base of 100 becomes 104.
			int incrementSlope = (int)Mathf.Pow(level_ - 1, Tweakables.hpModifierPower);
			result = baseHp + incrementSlope;
		}
		
		return result;
	}
	
	// method should be overridden, called when attacking
	// used for scaling attack damage with level
	public virtual float GetDamageModifier(AttackType attackType)
	{
		float result = 0;

		result = GetDamageModifierForLevel(currentLevel);

		return result;
	}

	public virtual float GetDamageAdderFromAttackInfo(AttackInfo ai)
	{
		float result = 0;

		return result;
	}

	public virtual float GetDamageAdder(AttackType attackType, int ordinalHitPosition = 1)
	{
		float result = 0;

		return result;
	}

	/// <summary>
	/// Linear in level. For example, with a slope of 0.1, level 1 gives 1.0 and level 4 gives 1.3;
	/// levels below 2 always give 1.
	/// </summary>
	protected float GetDamageModifierForLevel(int level_)
	{
		float result = 1f;
		
		if (level_ > 1)
		{
			result = 1f + (level_ - 1) * Tweakables.damageModifierSlope;
		}
		
		return result;
	}

	/// <summary>
	/// The overloads funnel into the integer form: this one reads attackType and ordinalHitPosition
	/// from attackInfo, and the next reads damage from the animation event.
	/// </summary>
	public int GetDamageForAttack(AnimInfo animInfo,
	                              AnimationEventInfo animEventInfo,
	                              AttackInfo attackInfo)
	{
		return GetDamageForAttack(
			animInfo, 
			animEventInfo,
			attackInfo.attackType,
			attackInfo.ordinalHitPosition);
	}

	public int GetDamageForAttack(AnimInfo animInfo,
	                              AnimationEventInfo animEventInfo,
	                              AttackType attackType,
	                              int ordinalHitPosition = 1)
	{
		return GetDamageForAttack(
			animInfo, 
			animEventInfo.damage,
			attackType,
			ordinalHitPosition);
	}

	public int GetDamageForAttack(AnimInfo animInfo,
	                              int animationEventInfoDamage,
	                              AttackType attackType,
	                              int ordinalHitPosition = 1)
	{
		// Computed as multiplier × (event damage + adder) × modifier, then truncated. For example,
		// 1.5 × (10 + 0) × 1.3 = 19.5 becomes 19.
		int result = (int)(animInfo.damageMultiplier * 
		                   (animationEventInfoDamage +
		                GetDamageAdder(attackType, ordinalHitPosition)) *
		                   GetDamageModifier(attackType));
		return result;
	}

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	public override string ToString()
	{
		return base.ToString() + ": " + pawnId.ToString();
	}

	/// <summary>
	/// lastReceivedHitTime and timeSinceSpawned grow by frame time, so each reads seconds elapsed
	/// since it was last set to zero.
	/// </summary>
	protected virtual void Update()
	{
		lastReceivedHitTime += Time.deltaTime;
		timeSinceSpawned += Time.deltaTime;
		// When the countdown crosses zero, it is clamped and isDizzy is cleared, raising
		// PawnDizzyEnd. A timer that starts at zero or below never counts down.
		if (dizzyTimer > 0f)
		{
			dizzyTimer -= Time.deltaTime;
			if (dizzyTimer <= 0f)
			{
				dizzyTimer = 0f;
				isDizzy = false;
			}
		}
		// willBePropulsed and willBeKnockedDown last at most until this pawn's next Update, while
		// propulsedInitiatedByPawnAttack is kept as long as the pawn stays in ReceiveHitPropulsed.
		if (willBePropulsed) willBePropulsed = false;
		if (propulsedInitiatedByPawnAttack && pawnState != Pawn.PawnState.ReceiveHitPropulsed) propulsedInitiatedByPawnAttack = false;
		if (willBeKnockedDown) willBeKnockedDown = false;
	}
	
	// face the pawns left to right (negative to facing y axis rotation) or right to left 
	public void FacePoint(Vector3 point)
	{
		// Only a point strictly to the right keeps the default facing; an equal x flips the pawn.
		if (point.x > transform.position.x)
		{
			shouldFlipFacingDirection = false;
		}
		else
		{
			shouldFlipFacingDirection = true;
		}
	}
	
	public void FacePoint(GameObject go)
	{
		FacePoint(go.transform.position);
	}

	/// <summary>
	/// Every pawn gets this broadcast and marks itself only when the target Hitable belongs to its
	/// own object.
	/// </summary>
	public void OnCurrentEnemySet(Hitable hitableTarget, Pawn instigatorPawn)
	{
		if (hitableTarget.gameObject == gameObject) isCurrentEnemy = true;
	}

	/// <summary>
	/// Losing enemy status also releases the lock flag.
	/// </summary>
	public void OnCurrentEnemyUnset(Hitable hitableTarget, Pawn instigatorPawn)
	{
		if (hitableTarget.gameObject == gameObject)
		{
			isCurrentEnemy = false;
			isLocked = false;
		}
	}
	
	/// <summary>
	/// Holds 12 colours while AttackInput has 17 values, so any input from Jump (12) onward
	/// falls past the end and reads as white.
	/// </summary>
	private static Color[] attackInputColors = new Color[]
	{
		Color.red,
		Color.red,
		Color.red,
		Color.green,
		Color.white,
		Color.blue,
		Color.yellow,
		Color.magenta,
		new Color(1, .2f, .2f),
		Color.black,
		Color.black,
		Color.white
	};

	public static Color GetAttackInputColor(AttackInput attackInput)
	{
		int index = (int)attackInput;
		return index < attackInputColors.Length ? attackInputColors[index] : Color.white;
	}
	
	/// <summary>
	/// Relies on PowerMoveA1 and A2 being adjacent in AttackInput (4 and 5), and on B1 and B2 being
	/// 6 and 7 for the B check; reordering the enum changes these results.
	/// </summary>
	public static bool IsAttackInputPowerMoveA(AttackInput attackInput)
	{
		bool result = false;
		if ((attackInput >= AttackInput.PowerMoveA1) &&
		    (attackInput <= AttackInput.PowerMoveA2))
		{
			result = true;
		}
		return result;
	}
	
	public static bool IsAttackInputPowerMoveB(AttackInput attackInput)
	{
		bool result = false;
		if ((attackInput >= AttackInput.PowerMoveB1) &&
		    (attackInput <= AttackInput.PowerMoveB2))
		{
			result = true;
		}
		return result;
	}

	public static bool IsAttackInputPowerMove(AttackInput attackInput)
	{
		bool result = false;

		if (IsAttackInputPowerMoveA(attackInput) ||
		    IsAttackInputPowerMoveB(attackInput))
		{
			result = true;
		}

		return result;
	}

	public static bool IsAttackInputPowerMove1(AttackInput attackInput)
	{
		bool result = false;

		if (attackInput == AttackInput.PowerMoveA1 ||
		    attackInput == AttackInput.PowerMoveB1)
		{
			result = true;
		}
		
		return result;
	}
	
	public static bool IsAttackInputPowerMove2(AttackInput attackInput)
	{
		bool result = false;

		if (attackInput == AttackInput.PowerMoveA2 ||
		    attackInput == AttackInput.PowerMoveB2)
		{
			result = true;
		}
		
		return result;
	}

	public static bool IsAttackInputDistanceAttack(AttackInput attackInput)
	{
		bool result = false;

		if (attackInput == AttackInput.Rush ||
		    attackInput == AttackInput.DualRush ||
		    attackInput == AttackInput.Jump ||
		    attackInput == AttackInput.Projectile)
		{
			result = true;
		}

		return result;
	}

	public bool IsInAir()
	{
		bool result = false;
		if (transform.position.y > 0f)
		{
			result = true;
		}
		return result;
	}
	
	/// <summary>
	/// CounterGuard counts as both an upper guard and a full guard.
	/// </summary>
	public bool IsGuardedUpper()
	{
		bool result = false;
		if (pawnState == Pawn.PawnState.GuardUpper ||
		    pawnState == Pawn.PawnState.CounterGuard)
		{
			result = true;
		}
		return result;
	}
	
	public bool IsGuardedFull()
	{
		bool result = false;
		if (pawnState == Pawn.PawnState.GuardFull ||
		    pawnState == Pawn.PawnState.CounterGuard)
		{
			result = true;
		}
		return result;
	}
	
	public bool IsGuard()
	{
		bool result = false;
		if (pawnState == Pawn.PawnState.GuardFull ||
		    pawnState == Pawn.PawnState.GuardUpper)
		{
			result = true;
		}
		return result;
	}

	public virtual bool IsRepulsiveCounterGuard()
	{
		return false;
	}
	
	/// <summary>
	/// Sets the flag first, which raises PawnDizzyStart only if the pawn was not already dizzy,
	/// then arms the countdown that Update runs.
	/// </summary>
	public void SetDizzy(float timer)
	{
		isDizzy = true;
		dizzyTimer = timer;
	}

	public virtual bool IsCounterable()
	{
		return false;
	}

	/// <summary>
	/// Every pawn receives this broadcast and reacts only to its own object.
	/// </summary>
	public void OnHpZero(GameObject go)
	{
		if (go == gameObject)
		{
			if (isEnemy)
			{
				GameEventManager.EnemyZeroHp(this);
			}

			// god mode!
			bool godModeActive = Tweakables.godMode;
			// The revive branches require a player pawn, so an enemy always falls through to the
			// KO sound. A player revived by god mode or a booster plays no KO sound.
			if (godModeActive && !isEnemy)
			{
				RefillHp();
			}
			else if (!isEnemy && BoostersManager.GetInstance().ShouldRevivePlayer()) // if normal and player has revive boosters, refill hp
			{
				RefillHp(BoostersManager.GetInstance().GetPlayerReviveRatio());
			}
			
			else
			{
				// play KO sound, either voice, yell, or other KO sound
				// variations on voice type per character
				SoundManager.TriggerSound(SoundManager.GetKoSoundEvent(characterVoiceType));
			}
		}
	}
	
	/// <summary>
	/// Uses hpMax, including any bonus, and truncates. For example, with hpMax 150 and ratio 0.5,
	/// hp becomes 75.
	/// </summary>
	public void RefillHp(float maxRatio = 1)
	{
		hp = (int)(hpMax * maxRatio);
	}

	/// <summary>
	/// These attack checks require both a non-null attackInfo and pawnState Attack, so during
	/// anticipation they return false.
	/// </summary>
	public bool IsRushing()
	{
		bool result = false;

		if (attackInfo != null)
		{
			if ((attackInfo.attackInput == AttackInput.Rush ||
				attackInfo.attackInput == AttackInput.DualRush) &&
			   pawnState == PawnState.Attack)
			{
				result = true;
			}
		}

		return result;
	}

	public bool IsJumping()
	{
		bool result = false;

		if ((attackInfo != null) &&
		    (attackInfo.attackInput == AttackInput.Jump) &&
		    (pawnState == PawnState.Attack))
		{
			result = true;
		}

		return result;
	}

	public bool IsThrowing()
	{
		bool result = false;

		if ((attackInfo != null) &&
		    (attackInfo.attackInput == AttackInput.Projectile) &&
		    (pawnState == PawnState.Attack))
		{
			result = true;
		}
		
		return result;
	}

	/// <summary>
	/// attackInfo is checked only for null; the state alone decides which anticipation is active.
	/// </summary>
	public bool IsDistanceAttackAnticipation()
	{
		bool result = false;

		if ((attackInfo != null) &&
		    (IsDistanceAttackAnticipationState(pawnState)))
		{
			result = true;
		}
		
		return result;
	}

	public virtual bool canAttack()
	{
		return true;
	}

	public virtual bool IsVulnerable()
	{
		return true;
	}

	public virtual bool CanBlink()
	{
		return true;
	}

	/// <summary>
	/// Both renderers are fetched in Start, so before then this does nothing.
	/// </summary>
	public void SetVisible(bool visible)
	{
		if (skinMeshRenderer != null)
		{
			// toggle the mesh renderer
			skinMeshRenderer.enabled = visible;
		}
		if (facialAnimation != null)
		{
			facialAnimation.SetVisible(visible);
		}
	}

	/// <summary>
	/// Reflects only the skinned mesh renderer, and a pawn without one reports invisible.
	/// </summary>
	public bool IsVisible()
	{
		bool isVisible = false;

		if (skinMeshRenderer != null &&
		    skinMeshRenderer.enabled)
		{
			isVisible = true;
		}

		return isVisible;
	}
}
