/*
 * Holds one tag: the targeted Hitable, the attack input and orientation chosen for it, the touch
 * that made it, and hitables gathered for a super move. Setting the enemy or the input raises
 * PawnTagUnset/PawnTagSet or PawnTagActionChange, except while isCloning is true, which DeepClone
 * uses to copy state silently. The constructor subscribes to touch-release and super-move events
 * that update touchRelease and superMoveList.
 */
using System.Collections.Generic;

public class PawnTagInfo 
{ 
	private Hitable _taggedEnemy;
	
	private Pawn.AttackInput _taggedAttackInput;
	
	public List<Hitable> superMoveList;
	
	private int _touchId;
	
    public PawnTagInfo()
    {
		superMoveList = new List<Hitable>();
		
        Reset();
		
		GameEventManager.OnTouchReleased += OnTouchReleased;
		GameEventManager.OnAddForSuperMove += OnAddForSuperMove;
    }
    
	/// <summary>
	/// Called by the owner that lets go of this tag info: while its handlers stay registered, the
	/// static events keep it, and them, alive.
	/// </summary>
	public void UnsubscribeFromGameEvents()
	{
		GameEventManager.OnTouchReleased -= OnTouchReleased;
		GameEventManager.OnAddForSuperMove -= OnAddForSuperMove;
	}
	
	public Hitable taggedEnemy 
	{ 
		get 
		{ 
			return _taggedEnemy;
		} 
		set 
		{ 
			if( isCloning )
			{
				_taggedEnemy = value;
			}
			else
			{
				// Assigning the same enemy raises nothing; a change unsets the old pawn before
				// setting the new one, skipping either side when it is null or has no Pawn.
				if( _taggedEnemy != value )
				{
			        if( _taggedEnemy )
			        {
						Pawn tagged = _taggedEnemy.gameObject.GetComponent<Pawn>();
				        if ( tagged )
			            {
			                GameEventManager.PawnTagUnset( tagged );
			            }
					}
					
		            _taggedEnemy = value;
					
			        if( _taggedEnemy )
			        {
						Pawn tagged = _taggedEnemy.gameObject.GetComponent<Pawn>();
			            if ( tagged )
			            {
			               GameEventManager.PawnTagSet( tagged );
			            }
			        }
			    }
			}
		} 
	}
	
	public Pawn.AttackInput taggedAttackInput 
	{ 
		get 
		{ 
			return _taggedAttackInput;
		} 
		set 
		{ 
			_taggedAttackInput = value;
					
            // Unlike taggedEnemy, this fires even when the value is unchanged, as long as an enemy
            // is tagged.
            if ( _taggedEnemy != null && !isCloning )
            {
               GameEventManager.PawnTagActionChange( _taggedEnemy, _taggedAttackInput );
            }
		} 
	}
	
	public Pawn.AttackOrientation taggedAttackOrientation{ get; set;	}
	
	public int touchId
	{
		get 
        {
            return _touchId;
        }
        set
        {
            // A new id clears touchRelease so a release of the old touch does not carry over; the
            // same id keeps it.
            if( _touchId != value )
            {
                _touchId = value;
                touchRelease = false;
            }
        }
	}
	
	public bool touchRelease{ get; set;	}
	
	public bool isCloning{ get; set;	}

	public PawnTagInfo DeepClone()
	{
		// The clone's constructor subscribes it to game events too, so it needs its own
		// unsubscribe.
		PawnTagInfo result = new PawnTagInfo();
		
		result.isCloning = true;
		
		result.taggedEnemy = taggedEnemy;
		result.taggedAttackInput = taggedAttackInput;
		result.taggedAttackOrientation = taggedAttackOrientation;
		// A new list, so later additions to one copy do not show in the other; the Hitables
		// themselves are shared.
		result.superMoveList = new List<Hitable>( superMoveList );
		result.touchId = touchId;
		// Set after touchId, because assigning a different touchId clears touchRelease.
		result.touchRelease = touchRelease;
		
		result.isCloning = false;
		
		return result;	
	}
	
    public void Reset()
    {
        // Clearing the enemy first means the input change below raises no PawnTagActionChange.
        taggedEnemy = null;
        taggedAttackInput = Pawn.AttackInput.None;
        taggedAttackOrientation = Pawn.AttackOrientation.Up;
		superMoveList.Clear();
		touchId = -1;
        touchRelease = false;
		isCloning = false;
    }
	
	public void OnTouchReleased( int touchReleaseId )
    {
        if ( touchReleaseId == touchId )
        {
            touchRelease = true;
        }
    }
	
	public void OnAddForSuperMove( Hitable hitable )
	{
		// Each subscribed instance appends the hitable; duplicates are not filtered.
		if( superMoveList != null )
		{
			superMoveList.Add( hitable );
		}
	}
}
