/*
 * A tutorial step that points the player to the first level on the map. It becomes ready when the
 * map's level animations finish, provided tutorial round 1 has been played. Once the explanation
 * is read it highlights the first level item, and it completes when the map scroll menu switches
 * to a level.
 */
using UnityEngine;

public class SOLRALIOFrontendTutoFirstLevel : SOLRALIOFrontendTuto
{
	
	public SOLRALIOFrontendTutoFirstLevel() : base()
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
		// isActive stops a second Enable from subscribing twice. Removing with a new delegate
		// works because delegates compare equal by target and method.
		if (!isActive)
        {
			// listen to the events
			GameEventManager.OnMapLevelsAnimsEnded += new GameEventManager.GameEvent(this.HandleOnMapLevelsAnimsEnded);
			MenuMap.OnMapScrollMenuChanged += new MenuMap.MenuMapEvent(HandleOnMapScrollMenuChanged);
			
			isActive = true;
		}
		
	}
	
	protected override void Disable()
    {
		if (isActive)
        {
			// stop listening events
			GameEventManager.OnMapLevelsAnimsEnded -= new GameEventManager.GameEvent(this.HandleOnMapLevelsAnimsEnded);
			MenuMap.OnMapScrollMenuChanged -= new MenuMap.MenuMapEvent(HandleOnMapScrollMenuChanged);
			
			isActive = false;
		}
		
	}
	
	private void HandleOnMapLevelsAnimsEnded()
    {
		if (TurtlesLairManager.instance.currentState == TurtlesLairManager.ETurtlesLairState.Map &&
			PlayerParameters.getInstance().HasTutoRoundBeenPlayed(1))
        {
			base.TutoIsReady();
		}
	}
	
	private void HandleOnMapScrollMenuChanged()
    {
		if (MenuMap.scrollState == MenuMap.EMapScrollState.Level) { // we opened a level
			// let's finish the tuto !
			CompletedTuto();
		}
	}
	
	public override string GetTutoId()
    {
		return "firstLevel";
	}
	
	public override void OnExplanationRead()
    {
		// tell kontagent about the tutorial passing
		GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Level1Dialog);
		
		// The first level item is taken from the MenuMap component on the map screen object.
		manager.HighlightObject(TurtlesLairManager.instance.GetScreenObject(TurtlesLairManager.ETurtlesLairState.Map).
			GetComponent<MenuMap>().GetFirstLevelItem());
	}
	
	public override Vector3 GetHandOffset()
    {
		return new Vector3(98, 13, 0);
	}
	
	public override void OnAndroidBackButton()
    {
		// Back cancels the tutorial before the lair manager handles the back navigation.
		manager.CancelTuto();
		TurtlesLairManager.instance.OnBack();
	}
}
