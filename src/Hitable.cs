/*
 * Component that gives a game object hit points, a target category and a touch zone used by super
 * moves. Awake derives the category from sibling components and sets hp, and Start computes the
 * projected height and attack offset used by the geometry methods. It registers itself with
 * GameEventManager while enabled. It tracks up to two super move touches in superMoveTouched,
 * which tagging, touch movement, touch release, restarts and super move start all update.
 * applyDamage lowers hp and raises HpZero when it reaches zero.
 */
using System;
using UnityEngine;

public class Hitable : MonoBehaviour
{
	public enum Type
	{
		Player,
		Enemy,
		Breakable,
		Projectile
	}

	// life points
	public int	hpMax					{ get; set; }
	/// <summary>
	/// Copied into hpMax and hp in Awake.
	/// </summary>
	public int	defaultHpMax;
	public int	hp						{ get; set; }

	// priority
	public int	priority				{ get; set; }

	// sensors & projected floor size
	public float				height					{ get; set; }						// height in the plane of the object
	public float				heightProjectedFloor	{ get; set; }						// height as seen through the camera

	// type
	public Type	type					{ get; set; }

	// attack position
	public float	attackPositionOffset	{ get; set; }

	// pawn
	public Pawn		pawn					{ get; set; }

	// super move touches
	public SuperMoveTouch[]	superMoveTouched{ get; set; }

	// counter
	private bool _counterable;
	/// <summary>
	/// Raises CounterableSet or CounterableUnset only when the value actually changes, so assigning
	/// the same value again sends no event.
	/// </summary>
	public bool counterable
	{
		get{ return _counterable; }
		set
		{
			if( _counterable != value)
			{
				if(value)
				{
					GameEventManager.CounterableSet(this);
				}
				else
				{
					GameEventManager.CounterableUnset(this);
				}
			}
			_counterable = value;
		}
	}

	public float				counterAlertHeightOffset		= 2f;
	public float				pawnAlertHeightOffsetFromHead	= 0.7f;

	public bool IsCounterable()
	{
		return counterable;
	}

	//==========================================================
	//
	//	Unity's Methods
	//
	//==========================================================

	void Awake()
	{
		hpMax						= defaultHpMax;
		hp							= hpMax;
		// Two slots, matching the touch index limit of 2 checked in the touch handlers.
		superMoveTouched			= new SuperMoveTouch[]{ new SuperMoveTouch(), new SuperMoveTouch()};

		pawn						= GetComponent<Pawn>();
		Projectile projectile		= GetComponent<Projectile>();			// special hitable

		// A Pawn makes the category Enemy or Player by isEnemy; otherwise a Projectile component
		// makes it Projectile; otherwise it is Breakable.
		if( pawn)
		{
			// pawn: player or enemy
			if( pawn.isEnemy)
			{
				type				= Type.Enemy;
			}
			else
			{
				type				= Type.Player;
			}
		}
		else
		if( projectile)
		{
			type					= Type.Projectile;
		}
		else
		{
			// those are destructible elements which are invisibles, such as the juggling goal post
			type					= Type.Breakable;
		}
	}

	void Start()
	{
		// sensors
		height						= Tweakables.pawnHalfHeight*2f;
		// Height seen along the camera's tilt: e.g. height 2 with a 60 degree complement angle
		// gives 2 / 0.5 = 4.
		heightProjectedFloor		= height/Mathf.Cos(Tweakables.cameraComplementAngleRad);

		// attack position
		if( pawn)
		{
			// Pawns use their radius; other objects fall back to the first child capsule's radius,
			// then to half the tweakable offset.
			attackPositionOffset	= pawn.radius;
		}
		else
		{
			// retrieve child capsule collider value
			CapsuleCollider	collider	= GetComponentInChildren<CapsuleCollider>();
			if( collider	!= null)
			{
				attackPositionOffset	= collider.radius;
			}
			else
			{
				// temporary fix while player / enemy colliders are not yet correct
				attackPositionOffset	= Tweakables.pawnAttackPositionOffset/2f;
			}
		}

		// event handling
		GameEventManager.OnGameRestart 			+= OnGameRestart;
		// Subscribed here and removed in OnDestroy; both lists must name the same handlers.
		GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;
		GameEventManager.OnSuperMoveTouchPoint	+= OnSuperMoveTouchPoint;
		GameEventManager.OnTouchReleased		+= OnTouchReleased;
		GameEventManager.OnSuperMoveTagged		+= OnSuperMoveTagged;
	}

	void OnGameRestart()
	{
		superMoveTouched[0].ResetVariables();
		superMoveTouched[1].ResetVariables();
	}

	void OnDestroy()
	{
		Deactivate();
		GameEventManager.OnGameRestart 			-= OnGameRestart;
		GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
		GameEventManager.OnSuperMoveTouchPoint	-= OnSuperMoveTouchPoint;
		GameEventManager.OnTouchReleased		-= OnTouchReleased;
		GameEventManager.OnSuperMoveTagged		-= OnSuperMoveTagged;
	}


	void OnEnable()
	{
		// Registration follows the component's enabled state; OnDisable and OnDestroy both call
		// Deactivate.
		GameEventManager.HitableActivate(this);
	}

	void OnDisable()
	{
		Deactivate();
	}

	public void Deactivate()
	{
		GameEventManager.HitableDeactivate(this);
	}

	//============================================================================================
	//
	//	Methods
	//
	//============================================================================================

	public void ResetHp()
	{
		hp					= hpMax;
	}


	void Update()
	{
		if( GameController.debugSuperMoveSwipe)
		{
			Vector3 center	= GetMiddleFloorProjection();
			// Draws the rectangle tested by IsPointInSuperTouchZone: radiusSensor either side in x
			// and half heightProjectedFloor either side in z, around the middle floor projection.
			// It reads pawn.radiusSensor.
			Vector3 topLeft	= new Vector3( center.x - pawn.radiusSensor	, center.y, center.z - heightProjectedFloor/2f);
			Vector3 top		= new Vector3( center.x - pawn.radiusSensor	, center.y, center.z + heightProjectedFloor/2f);
			Vector3 top2	= new Vector3( center.x + pawn.radiusSensor	, center.y, center.z + heightProjectedFloor/2f);
			Vector3 right	= new Vector3( center.x + pawn.radiusSensor	, center.y, center.z - heightProjectedFloor/2f);

			Debug.DrawLine( topLeft, top);
			Debug.DrawLine( top	, top2);
			Debug.DrawLine( top2	, right);
			Debug.DrawLine( right	, topLeft);
		}
	}


	public void applyDamage( int damage, Hitable instigator)
	{
		// Damage can be vetoed by the tutorial manager or by enemy god mode; otherwise it applies
		// only while hp is above 0.
		bool couldApply				= true;
		
		// tuto SOLRALIO2
		couldApply					= couldApply && SOLRALIOTutosManager.instance.ShouldApplyDamages(this, instigator);

		// god mode
		if( pawn != null)
		{
			if( pawn.isEnemy)
			{
				if( Tweakables.godModeEnemy)
				{
					couldApply		= false;
				}
			}
		}
		
		// Because hp must be positive here, HpZero fires only on the hit that brings hp to 0, not
		// on later hits, until ResetHp restores it.
		if( hp > 0 && couldApply)
		{
			// One-hit death applies to every category except projectiles.
			if( Tweakables.oneHitDeath == true
			&& type != Type.Projectile
			)
			{
				hp					= 0;
			}
			else
			{
				// Example: hp 3 and damage 5 give -2, clamped to 0, which then raises HpZero.
				hp					-= damage;
				// prevent crash
				hp					= Mathf.Max( hp, 0);
			}

			if( hp <= 0)
			{
				GameEventManager.HpZero( gameObject);
			}
		}
	}
	
	
	public Vector3 GetMiddleFloorProjection()
	{
		return GetFloorProjection( transform.position, height/2f);
	}



	/// <summary>
	/// Maps a point to the floor along the camera tilt. y becomes 0, and z grows by height /
	/// cos(a), plus y * tan(a) when the point is above ground. Example with a = 60 degrees, height
	/// 1 and y 1: z grows by 2 + 1.732 = 3.732.
	/// </summary>
	public static Vector3 GetFloorProjection( Vector3 position, float height)
	{
		// the point is up with the angle of the camera
		float		projectionHeightOffsetRelativeToPosition	= height/Mathf.Cos( Tweakables.cameraComplementAngleRad);

		// we must apply a specific offset for the projection depending on our position above ground
		float yOffset		= 0f;
		if( position.y > 0)
		{
			yOffset			= position.y * Mathf.Tan( Tweakables.cameraComplementAngleRad);
		}
		projectionHeightOffsetRelativeToPosition	+= yOffset;
		Vector3 floorPos	= new Vector3( position.x, 0, position.z + projectionHeightOffsetRelativeToPosition);

		return floorPos;
	}



	/// <summary>
	/// Returns the floor spot where an attacker at fromPosition should stand. Projectiles can be
	/// hit from any side, so the attacker's own position is returned. Otherwise it is this object's
	/// x, shifted toward the attacker's side by both attack offsets. Example: self at x 5 with
	/// offset 0.5 and attacker at x 2 with offset 0.4 gives x 4.1. Equal x counts as the right
	/// side.
	/// </summary>
	public Vector3 GetAttackPositionFromPos( Vector3 fromPosition, Hitable fromHitable)
	{
		// return coordinates, y == 0
		Vector3 attackPosition;
		if( type == Type.Projectile)
		{
			// must attack on any side
			attackPosition		= fromPosition;
		}
		else
		{
			Vector3	position	=	transform.position;
			attackPosition		= position;
			attackPosition.y	= 0;
			float attackOffset	= 0f;

			// offset
			attackOffset		+= attackPositionOffset;
			attackOffset		+= fromHitable.attackPositionOffset;

			// result
			if( fromPosition.x < position.x)
			{
				// left
				attackPosition.x	-= attackOffset;
			}
			else
			{
				// right
				attackPosition.x	+= attackOffset;
			}
		}
		return attackPosition;
	}

	public bool IgnoreTriggerImpulse()
	{
		bool ignore		= false;
		// Only projectiles ignore trigger impulses.
		if( type == Type.Projectile)
		{
			ignore		= true;
		}

		return ignore;
	}

	// check if we can directly target the hitable
	//	for the direct sequence of an attack
	public bool CanBeDirectTarget( Pawn instigator, bool forTap)
	{
		// Only enemies can be direct targets. An enemy at 0 hp qualifies only when the instigator
		// has a juggled enemy, this pawn is juggled and the request is not a tap.
		bool yesWeCan	= true;

		// not a direct target type
		if( type == Type.Player
		|| type == Type.Projectile
		|| type == Type.Breakable
		)
		{			
			yesWeCan	= false;
		}
		else
		if( hp <= 0)
		{
			// can be an enemy being juggle
			if( instigator.juggledEnemy == null
			|| pawn == null
			|| ! pawn.isJuggled
			|| forTap
			)
			{
				yesWeCan	= false;
			}
		}

		return yesWeCan;
	}

	//============================================================================================
	//
	//	Event Listeners
	//
	//============================================================================================

	void OnSuperMoveStateChange( FightManager.SuperMoveState newSuperMoveState)
	{
		// Entering the super move start state clears both touch slots, as a game restart does.
		if( newSuperMoveState == FightManager.GetInstance().GetSuperMoveStartState())
		{
			superMoveTouched[0].ResetVariables();
			superMoveTouched[1].ResetVariables();
		}
	}

	void OnSuperMoveTouchPoint( int touchIndex, Vector3 touchPoint)
	{
		// Once a tagged touch moves outside this object's zone, its slot stops counting as
		// touched. The slot keeps its touch id until release.
		if( touchIndex < 2)
		{
			if( superMoveTouched[touchIndex].touched)
			{
				Vector3 floorPoint		= touchPoint;
				floorPoint				= GameController.ConvertToFloor(floorPoint);
				if( ! IsPointInSuperTouchZone(floorPoint))
				{
					superMoveTouched[touchIndex].touched = false;
				}
			}
		}
	}

	public bool IsPointInSuperTouchZone( Vector3 floorPoint)
	{
		bool touching		= false;
		// The zone is a rectangle: within radiusSensor of this object in x and within half
		// heightProjectedFloor of the middle floor projection in z.
		if( Mathf.Abs(floorPoint.x - transform.position.x) <= pawn.radiusSensor)
		{
			// precise
			Vector3 center		= GetMiddleFloorProjection();
			if( Mathf.Abs(floorPoint.z - center.z) <= heightProjectedFloor/2f)
			{
				touching = true;
			}
		}

		return touching;
	}

	public void OnSuperMoveTagged( Hitable hitable, TouchInput arTouch)
	{
		// Marks the slot for the touch index, only for this object and only for indices 0 and 1.
		if( hitable == this && arTouch.index < 2)
		{
			superMoveTouched[arTouch.index].touched		= true;
			superMoveTouched[arTouch.index].touchId		= arTouch.id;
		}
	}

	void OnTouchReleased( int id)
	{
		// Only the first slot holding the released id is reset.
		for( int iTouch = 0; iTouch < 2; iTouch++)
		{
			// check one the 2 arTouches
			if( superMoveTouched[iTouch].touchId == id)
			{
				// reset variables
				superMoveTouched[iTouch].ResetVariables();

				// exit the loop
				break;
			}
		}
	}


	public bool CanBeSuperMoveTarget()
	{
		// True only while neither slot is marked touched.
		bool isTarget		= true;

		// both touches still exist on the element
		isTarget			= ! superMoveTouched[0].touched && ! superMoveTouched[1].touched;

		return isTarget;
	}
}
