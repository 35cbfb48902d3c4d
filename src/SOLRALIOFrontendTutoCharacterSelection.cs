/*
 * Tutorial that points the player to the character picker on the map screen. While active it
 * listens for map scroll changes and becomes ready when the scroll state reaches Tuto, and launch
 * also waits for the scroll menu to be shown. Once the explanation is read it raises the pawns
 * camera, highlights the character selection collider and shows a reminder. It completes when the
 * lair manager reports character selection while this tuto is in progress.
 */
using UnityEngine;

public class SOLRALIOFrontendTutoCharacterSelection : SOLRALIOFrontendTuto
{
	/// <summary>
	/// Public so the fight tuto can require this tuto to be completed before it launches.
	/// </summary>
	public static string FT_CHARACTER_SELECTION_ID = "charSelec";
	
	public Camera pawnsCamera;
	
	private float currentPawnCameraDepth;
	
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
		// The isActive check keeps repeated Enable calls from subscribing the handler twice.
		if(!isActive) MenuMap.OnMapScrollMenuChanged += HandleOnMapScrollMenuChanged;
		isActive = true;
	}
	
	protected override void Disable()
	{
		if(isActive) MenuMap.OnMapScrollMenuChanged -= HandleOnMapScrollMenuChanged;
		isActive = false;
	}
	
	protected override bool ShouldForceTuto() {
		return false;
	}

	private void HandleOnMapScrollMenuChanged ()
	{
		if(MenuMap.scrollState == MenuMap.EMapScrollState.Tuto)
		{
			TutoIsReady();
		}
	}
	
	public override string GetTutoId()
	{
		return FT_CHARACTER_SELECTION_ID;
	}
	
	protected override bool CanTutoBeLaunched()
	{
		return TurtlesLairManager.instance.scrollMenu.state == TurtlesLairScrollMenu.EScrollMenuState.Shown && base.CanTutoBeLaunched();
	}
	
	public override string GetExplanation()
	{
		return string.Empty;
	}
	
	public override void OnExplanationRead()
	{
		// Saved so Update can restore the camera's depth when the tuto completes.
		currentPawnCameraDepth = pawnsCamera.depth;

		// Set depth to tuto highest depth
		pawnsCamera.depth = 6f;
		
		string explanation = Localization.Get("tuto_"+GetTutoId()+"_explanation");
		manager.HighlightObject(TurtlesLairManager.instance.GetScreenObject(TurtlesLairManager.ETurtlesLairState.Map).GetComponent<MenuMap>().infoPopUp.characterSelectionCollider.gameObject);
		// Duplicated object
		manager.DuplicateItem(TurtlesLairManager.instance.scrollMenu.GetMapLevelButton(MenuMap.EMapScrollViewButtonType.ChangeTurtle));
		manager.ShowReminder(explanation);
	}
	
	protected override void Update()
	{
		base.Update();
		// Completion is detected by the player opening the character picker while this tuto runs,
		// not by a tap callback.
		if(isActive && TurtlesLairManager.instance.isSelectingCharacter && manager.IsThisTutoInProgress(this))
		{
			// Remove depth tuto change
			pawnsCamera.depth = currentPawnCameraDepth;
			
			CompletedTuto();
		}
	}
	
	public override Vector3 GetHandOffset()
	{
		return new Vector3(365f,0f,0f);
	}
	
	public override void OnAndroidBackButton() {
		manager.CancelTuto();
		TurtlesLairManager.instance.OnBack();
	}
}
