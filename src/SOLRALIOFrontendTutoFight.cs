/*
 * Tutorial that points to the map's Fight button and is forced whenever
 * Tweakables.forceTutorialsWhenNew is set. Instead of reacting to an event, Update marks it ready
 * when the map scroll is in the Tuto state, no tuto is in progress, a tutorial round remains and
 * no launch is pending. Launch waits for the scroll menu, for loading to end and for a completed
 * character-selection tuto. Opening the character picker during the tuto cancels it. The pawns
 * camera depth is raised on start and restored on completion or cancel.
 */
using UnityEngine;

public class SOLRALIOFrontendTutoFight : SOLRALIOFrontendTuto
{
	public Camera pawnsCamera;
	
	private float currentPawnCameraDepth;

	public override void Start() 
	{
		// Quickly launch sequence to avoid being offset when waiting for char selection tut to be displayed
		launchTimerDuration = 0.001f;
		
		base.Start();
	}
	
	protected override void OnDestroy() 
	{
		base.OnDestroy();
	}
	
	protected override void Enable()
	{
		// Only happen for force tutos
		if(!isActive && Tweakables.forceTutorialsWhenNew) isActive = true;
	}
	
	protected override void Disable()
	{
		// Only happen for force tutos
		if(isActive && Tweakables.forceTutorialsWhenNew) isActive = false;
	}
	
	protected override bool ShouldForceTuto() {
		return Tweakables.forceTutorialsWhenNew;
	}

	public override string GetTutoId()
	{
		return "fight";
	}
	
	protected override bool CanTutoBeLaunched()
	{
		// All four conditions must hold on the same frame; if any fails, the base Update resets
		// the countdown to 0.001 s.
		return TurtlesLairManager.instance.scrollMenu.state == TurtlesLairScrollMenu.EScrollMenuState.Shown &&
			   base.CanTutoBeLaunched() &&
			   PlayerParameters.getInstance().hasTutoBeenCompleted(SOLRALIOFrontendTutoCharacterSelection.FT_CHARACTER_SELECTION_ID) &&
			   !TurtlesLairManager.instance.isSelectingCharacter;
	}
	
	public override string GetExplanation()
	{
		return string.Empty;
	}
	
	protected override void StartTuto()
	{
		currentPawnCameraDepth = pawnsCamera.depth;
		
		// Set depth to tuto highest depth
		pawnsCamera.depth = 6f;
		
		base.StartTuto();
	}
	
	public override void CompletedTuto()
	{
		pawnsCamera.depth = currentPawnCameraDepth;
		base.CompletedTuto();
	}
	
	public override void OnExplanationRead()
	{
		manager.HighlightObject(TurtlesLairManager.instance.scrollMenu.GetMapLevelButton(MenuMap.EMapScrollViewButtonType.Fight));
		manager.DuplicateItem(TurtlesLairManager.instance.GetScreenObject(TurtlesLairManager.ETurtlesLairState.Map).GetComponent<MenuMap>().infoPopUp.characterSelectionCollider.gameObject);
		manager.DuplicateItem(TurtlesLairManager.instance.scrollMenu.GetMapLevelButton(MenuMap.EMapScrollViewButtonType.ChangeTurtle));
	}
	
	protected override void Update()
	{
		base.Update();
		if(isActive && TurtlesLairManager.instance.isSelectingCharacter
			   && manager.IsThisTutoInProgress(this))
		{
			// Remove depth tuto change
			pawnsCamera.depth = currentPawnCameraDepth;
			
			manager.CancelTuto();
		}
		// The readyToLaunch < 0 condition keeps this from restarting the countdown on every frame
		// while one is already running.
		if(isActive && !TurtlesLairManager.instance.isSelectingCharacter
			&& MenuMap.scrollState == MenuMap.EMapScrollState.Tuto
			&& !SOLRALIOFrontendTutosManager.tutoInProgress
			&& PlayerParameters.getInstance().GetTutoRoundToPlay() > 0
			&& readyToLaunch < 0)
		{
			TutoIsReady();
		}
	}

	public override Vector3 GetHandOffset()
	{
		return new Vector3(116f,-90f,0f);
	}
	
	public override void OnAndroidBackButton() {
		manager.CancelTuto();
		TurtlesLairManager.instance.OnBack();
	}
}
