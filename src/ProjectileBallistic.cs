/*
 * Bomb projectile that can be countered. While a player pawn is in CounterGuard, Update checks
 * whether the bomb is close enough and raises a counter hit. A hit on the bomb itself
 * (OnTargetHit) sends it flying, makes it invincible and deactivates its Hitable. When its air
 * time ends, an uncountered bomb damages every valid hitable in range, hides its sprite and waits
 * for the explosion sound event before destroying itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProjectileBallistic : Projectile
{
	/// <summary>
	/// Prefab instantiated as a child alert when counter alerts are enabled.
	/// </summary>
	public	GameObject		alertSfx;

	public 	Pawn			touchedPlayerPawn {get; set;}
	public	bool			playerIsGuarding {get; set;}
	public 	bool			hasBeenCountered {get; set;}
	public	bool			hasExploded {get; set;}
	public	bool			isInvicible{get; set;}

	public override void	Start()
	{
		base.Start();

		// values
		touchedPlayerPawn	= null;
		playerIsGuarding	= false;
		hasBeenCountered	= false;
		hasExploded			= false;
		isInvicible			= false;

		// sfx
		SoundManager.TriggerSound( SoundManager.SoundEvent.BombShoot);

		// Hitable variables
		Hitable hitable			= GetComponent<Hitable>();
		// Makes the bomb a counter candidate through the Hitable setter's event; DisableHitable
		// clears it again.
		hitable.counterable		= true;

		// alert		
		LoadAlertSfx();

		// event handling
		GameEventManager.OnTargetHit 			+= OnTargetHit;
		GameEventManager.OnPawnStateChange 		+= OnPawnStateChange;
		GameEventManager.OnBombExplodeSfxEnd 	+= OnBombExplodeSfxEnd;
	}

	public override void	OnDestroy()
	{
		base.OnDestroy();
		GameEventManager.OnTargetHit 			-= OnTargetHit;
		GameEventManager.OnPawnStateChange 		-= OnPawnStateChange;
		GameEventManager.OnBombExplodeSfxEnd 	-= OnBombExplodeSfxEnd;
	}

	GameObject	LoadAlertSfx()
	{
		GameObject	instance	= null;
		
		if( Tweakables.showCounterAlert && alertSfx)
		{
			// parent
			instance				= (GameObject)Instantiate( 	alertSfx,
																Vector3.zero,
																Quaternion.AngleAxis( Tweakables.cameraAngle, Vector3.right)
															);
			// Parented to the bomb so it is destroyed with it.
			instance.transform.parent	= transform;
		}

		return instance;
	}

	void DebugDistance( Hitable me, Hitable target)
	{
		float xDistance			= Mathf.Abs(me.transform.position.x - target.transform.position.x);
		float zDistance			= Mathf.Abs(me.transform.position.z - target.transform.position.z);
		float totalDistance		= (me.transform.position - target.transform.position).magnitude;
		
		UnityEngine.Debug.LogWarning( "Target counter x " + xDistance + " z " + zDistance + " total " + totalDistance);

	}

	/// <summary>
	/// Any non-enemy pawn entering CounterGuard is remembered while the bomb is not invincible.
	/// touchedPlayerPawn and playerIsGuarding are set together, which Update relies on.
	/// </summary>
	public void OnPawnStateChange( Pawn pawn_, Pawn.PawnState oldState, Pawn.PawnState newState)
	{
		// on guard
		if( ! isInvicible && ! pawn_.isEnemy)
		{
			// guard press
			if( newState == Pawn.PawnState.CounterGuard)
			{
				touchedPlayerPawn	= pawn_;
				playerIsGuarding	= true;
			}
		}
	}

	public override void 	Update()
	{
		// The counter check runs before base.Update, so a counter in the frame when air time ends
		// sets hasBeenCountered first and the explosion damage is skipped.
		if( ! isInvicible && playerIsGuarding)
		{
			// check position
			Hitable me			= GetComponent<Hitable>();
			Hitable target		= touchedPlayerPawn.GetComponent<Hitable>();

			// check xomething close
			float xDistance		= Mathf.Abs(me.transform.position.x - target.transform.position.x);
			float zDistance		= Mathf.Abs(me.transform.position.z - target.transform.position.z);
					
			float counterZDist	= 0.55f;
			// Counter window: less than 1.4 units apart in x and less than 0.55 in z. Example: 1.0
			// in x with 0.3 in z counters; 1.0 with 0.6 does not.
			if( xDistance < 1.4f && zDistance < counterZDist)
			{
				// COUNTER BOY
				
				// raz
				playerIsGuarding	= false;
				hasBeenCountered	= true;	// block apply damages

				// event
				GameEventManager.TargetCounterHit( me, target);
			}
		}

		// base
		base.Update();
	}


	public override void OnExplode()
	{
		// Countered bombs skip the blast; the immediate destroy below runs only when the bomb is
		// both countered and invincible.
		if( ! hasBeenCountered)
		{
			// apply damages
			Hitable myHitable				= GetComponent<Hitable>();
			// Without triggerInfo no damage is applied, but the bomb still goes through the
			// explosion steps below.
			if( triggerInfo != null)
			{
				// get hitables
				List<Hitable>	hitables	= HitableManager.GetInstance().hitableList;
				bool hitSomething			= false;

				// go through hitables
				foreach( Hitable hitable in hitables)
				{
					// Null entries in the shared list are skipped.
					if( hitable == null)
					{
						continue;
					}

					if( myHitable != hitable && triggerInfo.IsTargetValid(hitable))
					{
						// check range, wihtout checking angle
						if( triggerInfo.IsInRange( transform, hitable.transform, true))
						{
							// apply trigger
							hitSomething			= true;
							triggerInfo.ApplyTrigger( myHitable, hitable, animInfo, true, animationEventInfo, owner, Pawn.AttackType.Normal, 1);
						}
					}
				}

				// nothing hit: shake the camera anyway
				if( ! hitSomething)
				{
					GameEventManager.CameraShake( 0);
				}
			}

			// anim
			hasExploded						= true;
			// The bomb stops moving and its animated sprite is hidden, but the object stays until
			// OnBombExplodeSfxEnd reports the end of its explosion sound.
			rigidbody.isKinematic			= true;
			Animation anim					= GetComponentInChildren<Animation>();
			if( anim)
			{
				anim.renderer.enabled		= false;
			}

			// event: bomb explosion, for sfx
			GameEventManager.BombExplode( gameObject);
			DisableHitable();

			// sfx
			SoundManager.TriggerSound( SoundManager.SoundEvent.BombExplode);
		}
		else if( isInvicible)
		{
			// bypass base	, immediate kill game object
			base.OnExplode();	
		}
	}


	void OnBombExplodeSfxEnd( GameObject go)
	{
		// The event is broadcast for every bomb, so only the matching object destroys itself.
		// base.OnExplode is called because this class's OnExplode would run the blast again.
		if( go == gameObject)
		{
			base.OnExplode();
		}
	}

	//============================================================================================
	//
	//	Event Methods
	//
	//============================================================================================

	// targat counter
	void OnTargetHit( Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage, bool isCritical)
	{
		if( !hasExploded	// avoid counter hit on explosion
		&& target.gameObject == this.gameObject)
		{
			// prepare destination
			Vector3	currentPos 			= transform.position;
			// The destination is 12 to 15 units from the bomb in x and 3 to 5 in z, toward the
			// owner's side on each axis. Example: bomb at x 2, owner at x 0 and a draw of 13 give
			// x -11.
			float	offscreenXCoord		= Random.Range( 12f, 15f);
			float	offscreenZCoord		= Random.Range( 3f, 5f);
			if( transform.position.x - owner.transform.position.x > 0)
			{	offscreenXCoord			= transform.position.x - offscreenXCoord;
			}
			else
			{	offscreenXCoord			= transform.position.x + offscreenXCoord;
			}
			if( transform.position.z - owner.transform.position.z > 0)
			{	offscreenZCoord			= transform.position.z - offscreenZCoord;
			}
			else
			{	offscreenZCoord			= transform.position.z + offscreenZCoord;
			}

			Vector3 destination			= new Vector3( offscreenXCoord, 0, offscreenZCoord);


			// trigger specific variables
			rigidbody.isKinematic		= false;
			// Velocity is solved for the counter air time, and airTime is reset to the same value,
			// so the countdown ends when that flight time is up.
			rigidbody.velocity			= Helper.GetInitialVelocity( currentPos, destination, Tweakables.projectileAirTimeOnCounter);
			airTime						= Tweakables.projectileAirTimeOnCounter;
			// Invincible stops further guard tracking in OnPawnStateChange and Update.
			isInvicible					= true;

			// remove hitable to prevent multiple attack events - must be done after to prevent nullpointer on hitable.DeactivateHitable
			DisableHitable();

			// event
			GameEventManager.BombCountered();

			// thumbs
			if( instigator)
			{
				// The counter counts as a player success only when the instigator has a non-enemy
				// Pawn.
				Pawn pawn		= instigator.GetComponent<Pawn>();
				if( pawn && pawn.isEnemy == false)
				{
					GameEventManager.PlayerTargetHitSuccess(Pawn.AttackInput.Counter, false, 1);
				}
			}
		}
	}

	void DisableHitable()
	{
		Hitable hitable			= GetComponent<Hitable>();
		// Unregisters through Hitable.Deactivate, and clearing counterable raises CounterableUnset
		// if it was set.
		hitable.Deactivate();
		hitable.counterable		= false;
	}

}
