/*
 * Sprite-only breakable: punches its rotation about z when hit, and when OnHpZero names its own
 * object it flags deactivation, which Update applies on the next frame. A game restart reactivates
 * it and resets its hp.
 */
using UnityEngine;

public class BreakableSprite : MonoBehaviour {
	
	public bool shouldDeactivate{ get; set; }
	
	// Use this for initialization
	void Start () 
	{
		OnGameRestart();
		
		GameEventManager.OnHpZero += OnHpZero;
		GameEventManager.OnGameRestart += OnGameRestart;
		GameEventManager.OnTargetHit += OnTargetHit;
	}
	
	private void OnDestroy()
	{
		GameEventManager.OnHpZero -= OnHpZero;		
		GameEventManager.OnGameRestart -= OnGameRestart;
		GameEventManager.OnTargetHit -= OnTargetHit;
	}
	
	private void OnGameRestart()
	{
		gameObject.SetActive( true );
		shouldDeactivate = false;
		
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
			// Only the flag is set here; SetActive(false) happens later in Update.
			shouldDeactivate = true;
		}
	}
	
	private void OnTargetHit( Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage, bool isCritical )
	{
        if ( target.transform.gameObject == this.gameObject )
		{
			iTween.PunchRotation(this.gameObject, new Vector3(0,0,30f), 1f);
		}
	}
}
