/*
 * Base for projectiles that live for airTime seconds. Update counts airTime down and calls
 * OnExplode once it reaches zero, and the default OnExplode destroys the object. A game restart,
 * or a switch to the super move start state, destroys it at once. The subclasses shown call the
 * base Start, and ballistic ones also the base Update, to keep the countdown and subscriptions.
 */
using UnityEngine;


public class Projectile : MonoBehaviour {

	public	float		airTime				{ get; set; }

	public	Pawn		owner				{ get; set; }

	public	TriggerInfo triggerInfo			{ get; set; }
	public	AnimInfo	animInfo			{ get; set; }

	public	AnimationEventInfo animationEventInfo{ get; set; }


	//============================================================================================
	//
	//	Unity Methods
	//
	//============================================================================================

	public	virtual void	Start()
	{
		// retrieve variables
		if( airTime == 0)
		{
			// An airTime of 0 means none was set before Start, so the tweakable default applies;
			// subclasses may overwrite it after base.Start.
			airTime				= Tweakables.projectileAirTime;
		}
		
		// event handling
		GameEventManager.OnGameRestart 			+= OnGameRestart;
		GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;
	}

	public	virtual void	OnDestroy()
	{
		GameEventManager.OnGameRestart 			-= OnGameRestart;
		GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
	}


	public virtual void Update()
	{
		if( airTime > 0)
		{
			airTime 			-= Time.deltaTime;
			if( airTime <= 0)
			{
				// Clamping to 0 keeps later frames out of the countdown, so OnExplode runs once
				// per countdown.
				airTime 		= 0;
				OnExplode();
			}
		}
	}



	public virtual void OnTriggerEnter( Collider other)
	{
	}
	
	
	public virtual void OnExplode()
	{
		Destroy( gameObject);
	}


	//============================================================================================
	//
	//	Event Listeners
	//
	//============================================================================================

	void OnGameRestart()
	{
		Destroy(gameObject);
	}

	void OnSuperMoveStateChange( FightManager.SuperMoveState newSuperMoveState)
	{
		if( newSuperMoveState == FightManager.GetInstance().GetSuperMoveStartState())
		{
			Destroy(gameObject);
		}
	}

}
