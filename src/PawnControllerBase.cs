/*
 * Shared base for pawn controllers. It caches the Pawn component in Start and keeps the last
 * trigger, animation and animation-event data that a callback delivered. It also spawns player
 * projectiles on throw events.
 */
using UnityEngine;

public class PawnControllerBase : MonoBehaviour {

	protected Pawn pawn;
	public TriggerInfo lastTriggerInfo { get; set; }
	public AnimInfo lastAnimInfo  { get; set; }
	public AnimationEventInfo lastAnimationEventInfo { get; set; }

	protected virtual void Start () 
	{
		pawn = gameObject.GetComponent<Pawn>();
		
		// ResetVariables is virtual, so this call already runs a subclass override before that
		// subclass's own Start continues.
		ResetVariables();
	}

	protected virtual void OnDestroy () 
	{
	}

	public virtual void ResetVariables()
	{
		lastTriggerInfo = null;
		lastAnimInfo = null;
		lastAnimationEventInfo = null;
	}

	protected virtual void Update () 
	{
	}

	protected virtual void FixedUpdate () 
	{
	}

	public virtual void OnAnimThrow(TriggerInfo triggerInfo, AnimInfo animInfo, AnimationEventInfo animationEventInfo)
	{
		lastTriggerInfo = triggerInfo;
		lastAnimInfo = animInfo;
		lastAnimationEventInfo = animationEventInfo;

		if( !pawn.isEnemy )
		{	
			// Only non-enemy pawns throw. The projectile prefab is loaded from Resources by the
			// path in locatorNameBack, placed at the named locator and tilted about X by the
			// camera angle.
			Vector3 origin = Helper.FindWorldLogicalPosition(pawn, animationEventInfo.locatorName);
			
			if( !string.IsNullOrEmpty(animationEventInfo.locatorNameBack) )
			{
				Object projectilePrefab = Resources.Load(animationEventInfo.locatorNameBack);
				
				GameObject projectileObject = (GameObject)Instantiate(projectilePrefab, origin, Quaternion.AngleAxis(Tweakables.cameraAngle, Vector3.right));
				ProjectileHadoken projectile = projectileObject.GetComponent<ProjectileHadoken>();

				projectile.airTime = Tweakables.projectileAirTime; 
				projectile.owner = pawn;
				projectile.triggerInfo = triggerInfo;
				projectile.animInfo = animInfo;
				projectile.animationEventInfo = animationEventInfo;
			}
			else
			{
				Debug.LogWarning("For MC throw event, you must specify the hadoken prefab in the locatorNameBack field");
			}		
		}		
	}
}
