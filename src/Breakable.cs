/*
 * A hittable prop that shakes when struck and, once its hp is gone, swaps its sprite for a hidden
 * rigidbody mesh, pushes the pieces away from the attacker, raises BreakableBreak and destroys
 * itself two seconds later. Start resets state, caches the Hitable, sprite and mesh root, hides
 * the mesh and subscribes to game events; OnGameRestart reactivates the object and restores hp.
 * The sprite renderer is hidden during a team combo super move.
 */
using UnityEngine;

public class Breakable : MonoBehaviour {
	
	public float extraRange = 1f;
	
	public bool shouldDeactivate{ get; set; }
	public Hitable hitable{ get; set; }
	public GameObject meshObject{ get; set; }
	public GameObject spriteObject{ get; set; }
	private bool destroyed{ get; set; }
	
	// Use this for initialization
	void Start () 
	{
		// OnGameRestart runs before hitable is cached here, so it fetches the Hitable itself to
		// reset hp.
		OnGameRestart();
		
		hitable = GetComponent<Hitable>();
		
		tk2dSprite sprite = GetComponentInChildren<tk2dSprite>();
		if( sprite )
		{
			spriteObject = sprite.transform.gameObject;
			sprite.transform.rotation = Quaternion.Euler( new Vector3(Tweakables.pawnAngle, 0, 0 ) );
		}
		else
		{
			Debug.LogError( "missing tk2dSprite from Breakable " + this.gameObject );	
		}
		
		Rigidbody rigidbody = GetComponentInChildren<Rigidbody>();
		if( rigidbody )
		{
			// The mesh root is the parent of the first child Rigidbody; it is kept inactive until
			// Destruct turns it on.
			meshObject = rigidbody.transform.parent.gameObject;
			meshObject.SetActive( false );
		}
		else
		{
			Debug.LogError( "missing gameobject with rigidbodies from Breakable " + this.gameObject );	
		}
		
		GameEventManager.OnHpZero += OnHpZero;
		GameEventManager.OnGameRestart += OnGameRestart;
		GameEventManager.OnTargetHit += OnTargetHit;
		GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;
	}
	
	private void OnDestroy()
	{
		GameEventManager.OnHpZero -= OnHpZero;		
		GameEventManager.OnGameRestart -= OnGameRestart;
		GameEventManager.OnTargetHit -= OnTargetHit;
		GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
	}
	
	private void OnGameRestart()
	{
		gameObject.SetActive( true );
		shouldDeactivate = false;
		destroyed = false;
		
		Hitable hitable = GetComponent<Hitable>();
		if( hitable )
		{
			hitable.ResetHp();
		}
	}
	
	private void Update()
	{
		if( shouldDeactivate )
		{
			shouldDeactivate = false;
			this.gameObject.SetActive( false );
		}
	}
	
    public void OnHpZero( GameObject go )
    {
        if( go == gameObject )
        {
		}
	}
	
	private void OnTargetHit( Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage, bool isCritical )
	{
        if ( target.transform.gameObject == this.gameObject )
		{
			// With hp still above zero the hit only punches the rotation (mostly 30 degrees about
			// z, over one second); at zero or below the prop breaks.
			if( hitable.hp > 0 )
			{
				iTween.PunchRotation(this.gameObject, new Vector3(1f,1f,30f), 1f);
			}
			else
			{
				Destruct( instigator );
			}
		}
	}
	
	private void Destruct( Hitable instigator )
	{
		// The flag stops further hits during the two seconds before removal from running Destruct
		// and raising BreakableBreak again.
		if( !destroyed )
		{
			if( meshObject )
			{
				if( spriteObject )
				{
					spriteObject.SetActive( false );	
				}
				
				// Activating the mesh first matters: GetComponentsInChildren skips inactive
				// objects by default, so the rigidbodies below would not be found.
				meshObject.SetActive( true );
				
				Vector3 appliedforce;
				float force = 10f;
				
				// Pieces fly away from the attacker: attacker at x=2 and prop at x=5 gives
				// (+10,0,0); the impulse is applied half a unit above the prop's pivot.
				if( instigator.transform.position.x < transform.position.x )
				{
					appliedforce = new Vector3(force, 0f, 0f);
				}
				else
				{
					appliedforce = new Vector3(-force, 0f, 0f);
				}
				
				Rigidbody[] rigidbodyList = GetComponentsInChildren<Rigidbody>();
				foreach( Rigidbody rigidbody in rigidbodyList )
				{
		            rigidbody.isKinematic = false;
					rigidbody.AddForceAtPosition( appliedforce, transform.position + new Vector3(0f,0.5f,0f), ForceMode.Impulse);
				}
			}
			
	        GameEventManager.BreakableBreak( gameObject );
			
			Destroy( gameObject, 2f );
			destroyed = true;
		}
	}
	
	 private void OnSuperMoveStateChange( FightManager.SuperMoveState newState )
	 {
		if( newState == FightManager.SuperMoveState.TeamCombo )
		{
			// Hidden for TeamCombo, shown again on Off or PostTeamCombo; any other state leaves
			// the renderer as it is.
			spriteObject.renderer.enabled = false;
		}
		else if( (newState == FightManager.SuperMoveState.Off) || 
				(newState == FightManager.SuperMoveState.PostTeamCombo) )
		{
			spriteObject.renderer.enabled = true;
		}
	}
}
