using UnityEngine;

public class SOLRALIOFrontendTutoTutorial : SOLRALIOFrontendTuto
{
	/// <summary>
	/// Keeps the round 1 voice-over to once per instance even if the tuto is restarted.
	/// </summary>
	private bool hasPlayedVO = false;

	public SOLRALIOFrontendTutoTutorial() : base()
    {
	}
	
	public override void Start()
    {
		base.Start();
    }

	protected override void OnDestroy()
    {
		base.OnDestroy();
    }

	protected override void Enable()
    {
		if (!isActive)
        {
			// listen to the events
			GameEventManager.OnArrivedInNewTurtlesLairState += new GameEventManager.GameEvent(this.HandleOnArrivedInNewTurtlesLairState);
			GameEventManager.OnGoToLairState += new GameEventManager.TurtlesLairStateEvent(HandleOnGoToLairState);
			MenuMap.OnMapScrollMenuChanged += new MenuMap.MenuMapEvent(HandleOnMapScrollMenuChanged);
			
			isActive = true;
		}
	}
	
	protected override void Disable()
    {
		if (isActive)
        {
			// stop listening events
			GameEventManager.OnArrivedInNewTurtlesLairState -= new GameEventManager.GameEvent(this.HandleOnArrivedInNewTurtlesLairState);
            MenuMap.OnMapScrollMenuChanged -= new MenuMap.MenuMapEvent(HandleOnMapScrollMenuChanged);
            GameEventManager.OnGoToLairState -= new GameEventManager.TurtlesLairStateEvent(HandleOnGoToLairState);
			
			isActive = false;
		}
	}
	
	protected override bool ShouldForceTuto()
    {
		return Tweakables.forceTutorialsWhenNew;
	}
	
	protected override bool CanTutoBeLaunched()
    {
		// Waits until the scroll menu is fully shown, in addition to the base conditions.
		return (TurtlesLairManager.instance.scrollMenu.state == TurtlesLairScrollMenu.EScrollMenuState.Shown) && 
				base.CanTutoBeLaunched();
	}
	
	public override string GetExplanation()
    {
		// The explanation key depends on the round to play, e.g. round 2 gives
		// "tuto_tutorial_explanation_2".
		return Localization.Get("tuto_" + GetTutoId() + "_explanation_" + PlayerParameters.getInstance().GetTutoRoundToPlay().ToString());
	}
	
	private void HandleOnArrivedInNewTurtlesLairState()
    {
		// A round to play of zero or less means there is nothing left to teach, so the tuto is not
		// offered.
		if (TurtlesLairManager.instance.currentState == TurtlesLairManager.ETurtlesLairState.Map &&
			PlayerParameters.getInstance().GetTutoRoundToPlay() > 0)
        {
			base.TutoIsReady();
		}
	}
	
	private void HandleOnGoToLairState(TurtlesLairManager.ETurtlesLairState lairState)
    {
		// Leaving the map while this tuto runs cancels it rather than leaving the highlight on
		// another screen.
		if (lairState != TurtlesLairManager.ETurtlesLairState.Map && manager.IsThisTutoInProgress(this))
        {
			// kill tuto if game left map screen
			manager.CancelTuto();
		}
	}
	   
	private void HandleOnMapScrollMenuChanged()
    {
        // Opening the tutorials screen completes this step; closing the map with rounds left
        // offers it again.
        if (MenuMap.scrollState == MenuMap.EMapScrollState.Tuto)
        {// we open the tutorials screen, continue to next step
            CompletedTuto();
        }
        else if (MenuMap.scrollState == MenuMap.EMapScrollState.Default && !manager.IsThisTutoInProgress(this) && PlayerParameters.getInstance().GetTutoRoundToPlay() > 0)
        {// we close the map screen
            TutoIsReady();
        }
    }
	
	/// <summary>
	/// The voice-over plays before the base start so it lines up with the explanation.
	/// </summary>
	protected override void StartTuto()
    {
		// if tuto set to 1, play vo for this round
		if (PlayerParameters.getInstance().GetTutoRoundToPlay() == 1 && !hasPlayedVO)
        {
			GameEventManager.PlayTutoAudioEvent(TutoAudioController.TutoAudioEvent.honeskills01);
			hasPlayedVO = true;
		}
		
		base.StartTuto();
	}
	
	public override string GetTutoId()
    {
		return "tutorial";
	}
	
	public override void OnExplanationRead()
    {
		// tell kontagent about the tutorial passing
		GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.FrontendTuto1Dialog);

		// highlight categories item
		manager.HighlightObject(TurtlesLairManager.instance.scrollMenu.GetCategoryItem(TurtlesLairManager.ETurtlesLairState.Tutorials));
        // create a duplicate of the options item, on top of other ones
        manager.DuplicateItem(TurtlesLairManager.instance.scrollMenu.GetCategoryItem(TurtlesLairManager.ETurtlesLairState.Options));
        // create a duplicate of the top left back button, on top of other ones
        manager.DuplicateItem(TurtlesLairManager.instance.topMenuItems.mapBackButton);
        
        // tell kontagent that the hand is displayed
        GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.FrontendTuto1BlinkingHand);
	}
	/// <summary>
	/// Hand offset in local UI units from the highlighted object.
	/// </summary>
	public override Vector3 GetHandOffset()
    {
		return new Vector3(116, -107, 0);
	}
	
	public override void OnAndroidBackButton()
    {
		manager.CancelTuto();
		TurtlesLairManager.instance.OnBack();
	}
}
