/*
 * Decides, round by round, which end-of-round hints may be active, using a persisted play count
 * per hint id. The base class loads how many times its id was already shown. CanBePlayed allows a
 * hint only under the subclass's quota, after at least two ended rounds since its last showing,
 * and once survival is unlocked. Each subclass supplies its id and quota and, in OnRoundBegins,
 * sets active from CanBePlayed plus its own test; two subscribe to game events to clear active
 * mid-round.
 */
using System.Collections.Generic;
using UnityEngine;

public class WrapUpHint
{
    private const int minimumRoundsAmountBeforeRepeating = 2;
    
    public bool active;
    
    protected int totalOccurences;
    protected int currentOccurences;
    
    /// <summary>
    /// Starts at the minimum gap of 2, so a new hint passes the spacing test in its first round.
    /// </summary>
    public int roundsSinceLastPlay = minimumRoundsAmountBeforeRepeating;
    
    public WrapUpHint()
    {
        // GetId is virtual, and even inside this base constructor the call dispatches to the
        // subclass override; the overrides only return constants, so they work before the subclass
        // constructor body runs. totalOccurences is still 0 here and is set afterwards by the
        // subclass.
        currentOccurences = GetAlreadyPlayedOccurences();
    }

    protected virtual void OnDestroy()
    {
    }

    public virtual void OnRoundBegins()
    {        
    }

	public virtual string GetId()
	{
		return string.Empty;
	}
	
	public void OnRoundEnds()
	{
		roundsSinceLastPlay++;
	}
	
	/// <summary>
	/// Resets the spacing and bumps the in-memory and persisted counts together. Example: shown in
	/// round N, the following OnRoundEnds makes the gap 1, so round N+1 fails the spacing test;
	/// after the next OnRoundEnds it is 2 and round N+2 may show it again.
	/// </summary>
	public void DidShow()
	{
		roundsSinceLastPlay = 0;
		currentOccurences++;
		PlayerParameters.getInstance().WrapUpHintHasBeenPlayed(GetId());
	}
	
	protected int GetAlreadyPlayedOccurences()
	{
		return PlayerParameters.getInstance().GetWrapUpHintPlayedOccurences(GetId());
	}
	
	/// <summary>
	/// With a quota of 3 and 3 plays already recorded, the hint never activates again, even in a
	/// later session, because the count is reloaded from PlayerParameters.
	/// </summary>
	protected bool CanBePlayed()
	{
		return (currentOccurences < totalOccurences) && (roundsSinceLastPlay >= minimumRoundsAmountBeforeRepeating) && PlayerParameters.getInstance().ShouldSurvivalBeUnlocked();
	}
}

public class WrapUpHintAirAttack : WrapUpHint
{
	public WrapUpHintAirAttack() :
		base()
	{
		// Subscribes on construction and unsubscribes in OnDestroy. Any air attack hit clears
		// active, so the hint stays on only through rounds in which none landed.
		GameEventManager.OnAirAttackHit += HandleOnAirAttackHit;
		totalOccurences = 3;
	}
	
    protected override void OnDestroy()
    {
        GameEventManager.OnAirAttackHit -= HandleOnAirAttackHit;
    }
	
	public override string GetId()
	{
		return "air";
	}
	
	public override void OnRoundBegins()
	{
		if (CanBePlayed())
		{
			active = true;
		}
		else
		{
			active = false;
		}
	}
	
	private void HandleOnAirAttackHit (int intValue, List<string> enemiesTypes)
	{
		active = false;
	}
}

public class WrapUpHintChargedAttack : WrapUpHint
{
	public WrapUpHintChargedAttack() :
		base()
	{
		GameEventManager.OnPlayerTargetHitSuccess += HandleOnPlayerTargetHitSuccess;
		totalOccurences = 3;
	}
	
    protected override void OnDestroy()
    {
        GameEventManager.OnPlayerTargetHitSuccess -= HandleOnPlayerTargetHitSuccess;
    }
	
	public override string GetId()
	{
		return "charge";
	}
	
	public override void OnRoundBegins()
	{
        MenuGame menuGame = MenuManager.getInstance().currentMenuGame;

		// A null current menu game keeps the hint off, as does a character whose charged attack is
		// not unlocked.
		if (CanBePlayed() && (menuGame != null) && PlayerParameters.getInstance().IsChargedAttackUnlocked(menuGame.currentCharacter))
		{
			active = true;
		}
		else
		{
			active = false;
		}
	}
	
	private void HandleOnPlayerTargetHitSuccess (Pawn.AttackInput attackInput, bool isCharged, int damage)
	{
		// Only charged hits clear the hint; normal hits leave it active.
		if (isCharged)
		{
			active = false;
		}
	}
}

public class WrapUpHintLocalizedHit : WrapUpHint
{
	public WrapUpHintLocalizedHit() :
		base()
	{
		totalOccurences = 2;
	}
	
    protected override void OnDestroy()
    {
    }
	
	public override string GetId()
	{
		return "localized_hit";
	}
	
	public override void OnRoundBegins()
	{
		// The x component is truncated to int, and the test is strictly greater, so 10 keeps this
		// hint off and 11 passes. The other thumb-based hints follow the same pattern with
		// thresholds 15, 30, 45, 60 and 70.
		int thumbs = (int)PlayerParameters.getInstance().GetThumbsAmount(-1).x;
		if (CanBePlayed() && thumbs > 10)
		{
			active = true;
		}
		else
		{
			active = false;
		}
	}
}

public class WrapUpHintCounter : WrapUpHint
{
	public WrapUpHintCounter() :
		base()
	{
		totalOccurences = 3;
	}
	
    protected override void OnDestroy()
    {
    }
	
	public override string GetId()
	{
		return "counter";
	}
	
	public override void OnRoundBegins()
	{
		// Only the shared quota, spacing and survival conditions apply.
		if (CanBePlayed())
		{
			active = true;
		}
		else
		{
			active = false;
		}
	}
}

public class WrapUpHintDodging : WrapUpHint
{
	public WrapUpHintDodging() :
		base()
	{
		totalOccurences = 2;
	}
	
    protected override void OnDestroy()
    {
    }
	
	public override string GetId()
	{
		return "dodging";
	}
	
	public override void OnRoundBegins()
	{
		int thumbs = (int)PlayerParameters.getInstance().GetThumbsAmount(-1).x;
		if (CanBePlayed() && thumbs > 70)
		{
			active = true;
		}
		else
		{
			active = false;
		}
	}
}

public class WrapUpHintGuardBreaker : WrapUpHint
{
	public WrapUpHintGuardBreaker() :
		base()
	{
		totalOccurences = 2;
	}
	
    protected override void OnDestroy()
    {
    }
	
	public override string GetId()
	{
		return "guard_breaker";
	}
	
	public override void OnRoundBegins()
	{
        MenuGame menuGame = MenuManager.getInstance().currentMenuGame;

		// Scans every assigned attack's animation clips for a trigger marked guardBreaker and
		// leaves both outer loops once one is found; clips with no trigger list are skipped.
		// Without a current menu game the flag is set true, which keeps the hint off.
		bool hasGuardBreaker = false;
		if (menuGame != null)
        {
        	PlayerCharacter player = PlayerParameters.getInstance().getCharacter(menuGame.currentCharacter);
        	
			foreach (KeyValuePair<PlayerAttack.EPowerMoveTouchType, PlayerAttack> attackPair in player.assignedAttackDict)
	        {
				foreach (AnimInfo animInfo in attackPair.Value.animSequence.animPairList)
				{
	                List<TriggerInfo> triggerInfoList;
	                GameParameters.GetInstance().GetTriggerList(menuGame.currentCharacter, animInfo.animClipName, out triggerInfoList);
	                if (triggerInfoList != null)
	                {
	                	foreach (TriggerInfo trigger in triggerInfoList)
	                	{
	                		if (trigger.guardBreaker)
	                		{
	                			hasGuardBreaker = true;
	                		}
	                	}
	                }
	                
	                if (hasGuardBreaker)
	                {
	                	break;
	                }
				}
				
                if (hasGuardBreaker)
                {
                	break;
                }
	        }
		}
		else
		{
			hasGuardBreaker = true;
		}

		// Active only when the character has no guard-breaking move assigned.
		if (CanBePlayed() && !hasGuardBreaker)
		{
			active = true;
		}
		else
		{
			active = false;
		}
	}
}

public class WrapUpHintJuggle : WrapUpHint
{
	public WrapUpHintJuggle() :
		base()
	{
		totalOccurences = 2;
	}
	
    protected override void OnDestroy()
    {
    }
	
	public override string GetId()
	{
		return "juggle";
	}
	
	public override void OnRoundBegins()
	{
        MenuGame menuGame = MenuManager.getInstance().currentMenuGame;
		
		// Same scan as the guard breaker hint, but it looks for any trigger with a juggle effect.
		bool hasJuggleMove = false;
		if (menuGame != null)
        {
        	PlayerCharacter player = PlayerParameters.getInstance().getCharacter(menuGame.currentCharacter);
        	
			foreach (KeyValuePair<PlayerAttack.EPowerMoveTouchType, PlayerAttack> attackPair in player.assignedAttackDict)
	        {
				foreach (AnimInfo animInfo in attackPair.Value.animSequence.animPairList)
				{
	                List<TriggerInfo> triggerInfoList;
	                GameParameters.GetInstance().GetTriggerList(menuGame.currentCharacter, animInfo.animClipName, out triggerInfoList);
	                if (triggerInfoList != null)
	                {
	                	foreach (TriggerInfo trigger in triggerInfoList)
	                	{
	                		if (trigger.HasJuggleEffect())
	                		{
	                			hasJuggleMove = true;
	                		}
	                	}
	                }
	                
	                if (hasJuggleMove)
	                {
	                	break;
	                }
				}
				
	            if (hasJuggleMove)
	            {
	            	break;
	            }
	        }
		}
		else
		{
			hasJuggleMove = true;
		}

		if (CanBePlayed() && !hasJuggleMove)
		{
			active = true;
		}
		else
		{
			active = false;
		}
	}
}

public class WrapUpHintVaryingMoves : WrapUpHint
{
	public WrapUpHintVaryingMoves() :
		base()
	{
		totalOccurences = 2;
	}
	
    protected override void OnDestroy()
    {
    }
	
	public override string GetId()
	{
		return "varying_moves";
	}
	
	public override void OnRoundBegins()
	{
		int thumbs = (int)PlayerParameters.getInstance().GetThumbsAmount(-1).x;
		if (CanBePlayed() && thumbs > 30)
		{
			active = true;
		}
		else
		{
			active = false;
		}
	}
}

public class WrapUpHintTurtlePower : WrapUpHint
{
	public WrapUpHintTurtlePower() :
		base()
	{
		totalOccurences = 2;
	}
	
    protected override void OnDestroy()
    {
    }
	
	public override string GetId()
	{
		return "turtle_power";
	}
	
	public override void OnRoundBegins()
	{
		int thumbs = (int)PlayerParameters.getInstance().GetThumbsAmount(-1).x;
		if (CanBePlayed() && thumbs > 15)
		{
			active = true;
		}
		else
		{
			active = false;
		}
	}
}

public class WrapUpHintFasterTurtlePower : WrapUpHint
{
	public WrapUpHintFasterTurtlePower() :
		base()
	{
		totalOccurences = 2;
	}
	
    protected override void OnDestroy()
    {
    }
	
	public override string GetId()
	{
		return "faster_turtle_power";
	}
	
	public override void OnRoundBegins()
	{
		int thumbs = (int)PlayerParameters.getInstance().GetThumbsAmount(-1).x;
		if (CanBePlayed() && thumbs > 60)
		{
			active = true;
		}
		else
		{
			active = false;
		}
	}
}

public class WrapUpHintBackHit : WrapUpHint
{
	public WrapUpHintBackHit() :
		base()
	{
		totalOccurences = 2;
	}
	
    protected override void OnDestroy()
    {
    }
	
	public override string GetId()
	{
		return "back_hit";
	}
	
	public override void OnRoundBegins()
	{
		int thumbs = (int)PlayerParameters.getInstance().GetThumbsAmount(-1).x;
		if (CanBePlayed() && thumbs > 45)
		{
			active = true;
		}
		else
		{
			active = false;
		}
	}
}
