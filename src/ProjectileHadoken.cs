/*
 * Straight-flying projectile launched in the owner's facing direction at a fixed speed. Start
 * gives it a two-second lifetime, sets its velocity, mirrors its sprite for leftward flight and
 * places the sprite at the owner's locator. On trigger contact with a pawn of the other team, it
 * applies its trigger as a power move. It skips pawns behind the owner unless the trigger affects
 * the back.
 */
using UnityEngine;

using tk2dRuntime.TileMap;

public class ProjectileHadoken : Projectile {

	public	float 	speed;

	//============================================================================================
	//
	//	Unity Methods
	//
	//============================================================================================

	public override void Start ()
	{
		// Called first so the fixed two-second air time set next replaces any default that
		// base.Start fills in.
		base.Start ();

		// variables
		airTime				= 2;

		// velocity
		float xVelocity		= speed;
		// A flipped owner fires toward negative x.
		if( owner.shouldFlipFacingDirection)
		{
			xVelocity	= -speed;
		}

		rigidbody.velocity	= new Vector3( xVelocity, 0, 0);

		// adjust sprite direction
		tk2dAnimatedSprite sprite		= GetComponentInChildren<tk2dAnimatedSprite>();
		if( sprite)
		{
			// A leftward velocity mirrors the sprite with a -1 x scale.
			if( rigidbody.velocity.x < 0)
			{
				// reverse
				sprite.transform.localScale	= new Vector3( -1, 1, 1);
			}
		}

		// trail position offset for readibility
		TrailRenderer trail				= GetComponentInChildren<TrailRenderer>();
		if( trail)
		{
			trail.transform.localPosition = new Vector3( trail.transform.localPosition.x, trail.transform.localPosition.y, trail.transform.localPosition.z + 0.1f);
		}

		// sfx
		Vector3 pawnSfxPosition				= Helper.FindPawnSfxPosition( owner, animationEventInfo.locatorName);
		// The sprite child, not the projectile root, is moved to the owner locator named by
		// animationEventInfo.
		sprite.transform.position			= pawnSfxPosition;
		Pawn.LoadSfx( "HitSprite", transform);
	}


	public override void OnTriggerEnter( Collider other)
	{
		base.OnTriggerEnter(other);

		// check if things are ok
		if( other.transform.parent								// enemy to pawn
		&& other.transform.parent.gameObject != null
		)
		{
			// check hitable bits
			Pawn pawn					= other.transform.parent.gameObject.GetComponent<Pawn>();
			// Colliders are matched through their parent's Pawn, and same-team pawns are ignored.
			if( pawn
			&& pawn.isEnemy		!= owner.isEnemy
			)
			{
				// check if projectile is behind
				bool applyDamage		= true;
				// With a flipped owner, pawns at larger x than the owner are behind; otherwise
				// pawns at smaller x are. Example: owner at x 0, not flipped, and pawn at x -1 is
				// behind, so it is skipped.
				if( ! triggerInfo.affectsBack)
				{
					if( owner.shouldFlipFacingDirection)
					{
						if( pawn.transform.position.x > owner.transform.position.x)
						{
							applyDamage	= false;	// projectile is back side
						}
					}
					else
					{
						if( pawn.transform.position.x < owner.transform.position.x)
						{
							applyDamage	= false;	// projectile is back side
						}
					}
				}

				if( applyDamage)
				{
					// check if target is valid
					Hitable otherHitable	= pawn.GetComponent<Hitable>();
					if( triggerInfo.IsTargetValid( otherHitable))
					{
						{
							// apply trigger
							Hitable projectile	= GetComponent<Hitable>();
							// The projectile's own Hitable is the instigator, and the hit counts
							// as a PowerMove.
							triggerInfo.ApplyTrigger( projectile, otherHitable, animInfo, true, animationEventInfo, owner, Pawn.AttackType.PowerMove, 1);
						}
					}
				}
			}
		}
	}

}
