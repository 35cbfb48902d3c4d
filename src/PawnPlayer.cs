/*
 * Describes the player-controlled fighter: its turtle identity, how long it has stood idle, its
 * charge time, and the numbers used to work out its damage. Awake and Start read per-character
 * values from PlayerParameters, and OnSaveCharacter re-reads the damage bonus while the pawn
 * lives. GetDamageForPowerMoveAttackInput adds up a power move's damage by walking its animation
 * clips' "Hit" events. The other damage methods combine the base multiplier, the level modifier
 * and a flat bonus that only some hits receive. The power move dictionaries are created and filled
 * by PawnPlayerController, not here.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PawnPlayer : Pawn {
	public enum TurtleName
	{
		Mick = 0,
		Leo,
		Don,
		Raph,
		/// <summary>
		/// Max is listed but GetTurtleNameFromPawnName never returns it.
		/// </summary>
		Max
	}
	
	public TurtleName turtleName { get; set; }
	
	/// <summary>
	/// Seconds spent continuously in the Idle state; Update resets it to zero as soon as the state
	/// changes.
	/// </summary>
	public float idleTime { get; set; }
	public float fullChargeTime { get; set; }
	
	/// <summary>
	/// These three tables are keyed by the four power move inputs and stay null until
	/// PawnPlayerController.Awake creates them.
	/// </summary>
	public Dictionary<AttackInput, bool> powerMoveAvailable { get; set; }
	public Dictionary<AttackInput, string> powerMoveName { get; set; }
	public Dictionary<AttackInput, int> moveDamage { get; set; }
	
	private int _baseDamagesMultiplier = 0;
	public int baseDamagesMultiplier
	{
		get
		{
			return _baseDamagesMultiplier;
		}
		// Every assignment notifies GameEventManager, even when the value is unchanged, so Awake
		// and ResetVariables each send a notification too.
		set
		{
			_baseDamagesMultiplier = value;
			GameEventManager.PlayerBaseDamagesMultiplierChange();
		}
	}
	
	public int baseAdditionnalDamages { get; set; }
	
	public Vector3 enemyDistanceAttackTargetLocation { get; set; }
	
	public float turtleMeterSpeedMultiplier { get; set; }
	
	public override bool isEnemy {
		get {
			return false;
		}
	}
	
	// Awake is called when the script instance is being loaded.
	protected override void Awake() {
		base.Awake();
		
		// Set through the property, so this already goes through the GameEventManager
		// notification.
		baseDamagesMultiplier = 1;
		// Flat damage bonus for this character; OnSaveCharacter refreshes it later.
		baseAdditionnalDamages = PlayerParameters.getInstance().GetDamagesMod( this.pawnName );
		
		SetupTurtleName();
		
		if( ShouldLoadInGameSfx() )
		{
			LoadSfx("ChargeAnimations", this.transform);
		}

		// Two trail objects are built from the same resource; the first is used as loaded, and
		// only the second is flagged with isSecond.
		string slashTrailBladeName = "Trails/SlashTrailObject_" + pawnName;
		LoadSfx(slashTrailBladeName, this.transform);

		GameObject slashTrailSwordObject = LoadSfx(slashTrailBladeName, this.transform);
		SlashTrail slashTrail = slashTrailSwordObject.GetComponent<SlashTrail>();
		slashTrail.isSecond = true;
	}
	
	// Start is called just before any of the Update methods is called the first time.
	protected override void Start () {
		base.Start();
		fullChargeTime = PlayerParameters.getInstance().getChargeTimeForCharacter( pawnName );
		// Paired with the removal in OnDestroy, so a destroyed pawn stops receiving save
		// notifications.
		GameEventManager.OnSaveCharacter += OnSaveCharacter;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		GameEventManager.OnSaveCharacter -= OnSaveCharacter;
	}
	
	public override void ResetVariables()
	{
		idleTime = 0f;
		enemyDistanceAttackTargetLocation = Vector3.zero;
		
		baseDamagesMultiplier = 1;
		// The turtle meter speed is re-read from the character data on every reset.
		turtleMeterSpeedMultiplier = PlayerParameters.getInstance().getCharacter( pawnName ).getTurtleMeterSpeed();
		
		// The player fields are reset before the base reset runs.
		base.ResetVariables();
	}
	
	private void OnSaveCharacter()
	{
		baseAdditionnalDamages = PlayerParameters.getInstance().GetDamagesMod( this.pawnName );
	}
	
	/// <summary>
	/// The comparison is exact and case-sensitive, so "Leo" or any unknown name falls through to
	/// Raph, and a null name throws on Equals.
	/// </summary>
	public static TurtleName GetTurtleNameFromPawnName( string pawnName_ )
	{
		TurtleName turtleName;
		
		if( pawnName_.Equals( "mick" ) )
			turtleName = TurtleName.Mick;
		else if( pawnName_.Equals( "leo" ) )
			turtleName = TurtleName.Leo;
		else if( pawnName_.Equals( "don" ) )
			turtleName = TurtleName.Don;
		else
			turtleName = TurtleName.Raph;
		
		return turtleName;
	}

	private void SetupTurtleName()
	{
		turtleName = GetTurtleNameFromPawnName( this.pawnName );
	}
	
	// Update is called every frame, if the MonoBehaviour is enabled.
	protected override void Update () {
		base.Update();

		if( this.pawnState == PawnState.Idle )
		{
			idleTime += Time.deltaTime;
		}
		else
		{
			idleTime = 0f;
		}
	}
	
	/// <summary>
	/// Returns 0 when the input has no AttackInfo, no animation list, or no event list for this
	/// pawn type.
	/// </summary>
	public int GetDamageForPowerMoveAttackInput( AttackInput attackInput )
	{
		int totalDamages = 0;
		
		AttackInfo attackInfo = GameParameters.GetInstance().GetAttackInfoForInput( pawnName, attackInput );
		
		if( attackInfo != null )
		{
			// Written on the AttackInfo object that GameParameters returned, and left holding the
			// number of "Hit" events found.
			attackInfo.ordinalHitPosition = 0;
			string animId = attackInfo.animId;
			List<AnimInfo> animInfoList = null;
			GameParameters.GetInstance().GetAnimNameList( pawnName, animId, out animInfoList );
			
			if( animInfoList != null )
			{
				List<AnimationEventInfo> animationEventInfoList = null;
				// The event list is looked up by pawnType, while the attack and animations are
				// looked up by pawnName.
				if( GameParameters.GetInstance().animationEventDictionary.TryGetValue( pawnType, out animationEventInfoList ) )
				{
					string eventName = "Hit";
					foreach( AnimInfo animInfo in animInfoList )
					{
						foreach( AnimationEventInfo animationEventInfo in animationEventInfoList )
						{
							// Every matching "Hit" event moves the ordinal forward before its
							// damage is computed, so the first hit is position 1. Events with no
							// trigger, or with a zero range, still take a position but add no
							// damage.
							if( string.Equals( animationEventInfo.clipName, animInfo.animClipName ) && string.Equals( animationEventInfo.eventName, eventName ) )
							{	
								attackInfo.ordinalHitPosition += 1;
								TriggerInfo triggerInfo = GameParameters.GetInstance().GetTriggerInfo( animationEventInfo.triggerName );
								if( triggerInfo != null )
								{
									// Only a trigger with a nonzero X or Z range counts. For
									// example, clips with three hits where the middle trigger has
									// rangeX = rangeZ = 0 give positions 1, 2 and 3, but only hits
									// 1 and 3 add damage.
									if( triggerInfo.rangeX != 0 || triggerInfo.rangeZ != 0 )
									{
										int damage = GetDamageForAttack( animInfo, animationEventInfo, attackInfo );
										totalDamages += damage;
									}
								}
							}
						}
					}
				}
			}
		}
		
		return totalDamages;
	}
	
	/// <summary>
	/// The base multiplier applies only to the attack types that ShouldUseBaseDamageModifier
	/// accepts. For example, a multiplier of 2 and a level modifier of 1.5 give 3.0 for those types
	/// and 1.5 for the rest.
	/// </summary>
	public override float GetDamageModifier( AttackType attackType )
	{
		float damageModifier = 1f;
		
		if( ShouldUseBaseDamageModifier( attackType ) )
			damageModifier *= baseDamagesMultiplier;
		
		return GetDamageModifierForLevel( this.currentLevel ) * damageModifier;
	}
	
	public override float GetDamageAdderFromAttackInfo( AttackInfo ai )
	{
		return GetDamageAdder( ai.attackType, ai.ordinalHitPosition );
	}
	
	/// <summary>
	/// With no position given, power moves are treated as their first hit and so get the bonus.
	/// </summary>
	public override float GetDamageAdder( AttackType attackType, int ordinalHitPosition = 1 )
	{
		return GetDamageAdderPlayer( baseAdditionnalDamages, attackType, ordinalHitPosition );
	}
	
	/// <summary>
	/// With a bonus of 5, every Normal hit adds 5. A PowerMove adds 5 only on its first hit and 0
	/// on later hits. Every other attack type adds 0.
	/// </summary>
	public static float GetDamageAdderPlayer( int baseAdditionnalDamages_, AttackType attackType, int ordinalHitPosition )
	{
		float damageAdder = 0f;
		
		if( attackType == AttackType.Normal || (attackType == AttackType.PowerMove && ordinalHitPosition == 1 ) )
		{
			damageAdder = baseAdditionnalDamages_;
		}
		
		return damageAdder;
	}
}
