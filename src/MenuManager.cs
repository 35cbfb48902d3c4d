using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game-wide menu state machine, a plain object made on first use (SplashScreen creates it):
/// the scene the game is in, the game being played, the open pop-up and the shop being browsed.
/// </summary>
public class MenuManager
{
	public enum EMenuState
	{
		None,
		LairEntry,
		TurtlesLair,
		CutScene,
		IngameScene,
		GameOverScene,
		DownloadVo,
	}

	public enum EShopType
	{
		Boosters,
		Perks,
		Comfort,
		Skins,
		CheatPacks,
	}

	public delegate void MenuStateEvent(EMenuState state);

	/// <summary>
	/// Raised before the state's scene is asked of the engine, while menuState is still the old one.
	/// </summary>
	public event MenuStateEvent OnWillArriveInState;
	public event MenuStateEvent OnArrivedInState;

	private static MenuManager instance;

	public EMenuState menuState { get; private set; }

	/// <summary>
	/// The game being played, set by MenuGamesManager when a game is launched; kept after it ends.
	/// </summary>
	public MenuGame currentMenuGame;

	public EShopType selectedShopType = EShopType.Boosters;

	/// <summary>
	/// The open pop-up; PopUpMainPanel sets it back to NoPopUp when it closes.
	/// </summary>
	public PopUpMainPanel.EPopUpType popUpType = PopUpMainPanel.EPopUpType.NoPopUp;

	/// <summary>
	/// Mesh types whose animation events the menu pawns have already added (see PawnMenuAnimController).
	/// </summary>
	public List<string> meshAnimEvents = new List<string>();

	public static MenuManager getInstance()
	{
		if (instance == null)
		{
			instance = new MenuManager();
		}
		return instance;
	}

	public void GoToScene(EMenuState state, TurtlesLairManager.ETurtlesLairState lairState)
	{
		Logger.Log(Logger.Mask_Menus, "GoToScene " + state + " " + lairState);
		if (state == EMenuState.TurtlesLair)
		{
			// The lair opens on this screen when its scene starts.
			TurtlesLairManager.initialState = lairState;
		}
		WillArriveInState(state);
		GameEventManager.ChangeScene(GetSceneName(state));
		ArrivedInState();
	}

	/// <summary>
	/// Plays a cutscene, then CutSceneManager goes on to nextState.
	/// </summary>
	public void GoToCutScene(string cutSceneRef, EMenuState nextState, TurtlesLairManager.ETurtlesLairState lairState)
	{
		GoToCutScenePre(cutSceneRef, nextState, lairState);
		GameEventManager.ChangeScene(GetSceneName(EMenuState.CutScene));
		GoToCutScenePost();
	}

	/// <summary>
	/// First half of GoToCutScene for a caller that loads the CutScene scene itself (SplashScreen,
	/// additively); it calls GoToCutScenePost once the scene is loaded.
	/// </summary>
	public void GoToCutScenePre(string cutSceneRef, EMenuState nextState, TurtlesLairManager.ETurtlesLairState lairState)
	{
		CutSceneManager.cutSceneRef = cutSceneRef;
		CutSceneManager.nextState = nextState;
		CutSceneManager.turtleLairState = lairState;
		WillArriveInState(EMenuState.CutScene);
	}

	public void GoToCutScenePost()
	{
		ArrivedInState();
	}

	/// <summary>
	/// Plays the current story round's beginning cutscene, which then goes on to the fight; false
	/// when there is none (not a story game, or no cutscene for the round).
	/// </summary>
	public bool CheckAndLaunchStoryBeginningCutScene()
	{
		if (currentMenuGame == null || currentMenuGame.mode != MenuGame.EMenuGameMode.Story)
		{
			return false;
		}
		string cutScene = GameParameters.GetInstance().roundLists[currentMenuGame.round - 1].beginningCutscene;
		if (string.IsNullOrEmpty(cutScene))
		{
			return false;
		}
		GoToCutScene(cutScene, EMenuState.IngameScene, TurtlesLairManager.ETurtlesLairState.Main);
		return true;
	}

	/// <summary>
	/// Called by the lair once its scene is set up.
	/// </summary>
	public void ArrivedInFrontendScene()
	{
		menuState = EMenuState.TurtlesLair;
		// Set by the victory screen on some gold medals: ask for a rating back in the lair.
		if (PlayerParameters.getInstance().ShouldAppiraterBeShown())
		{
			Appirater.Ask();
		}
	}

	public void OpenPopUp(PopUpMainPanel.EPopUpType type)
	{
		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.PopupAlert);
		ChangePopUp(type);
	}

	/// <summary>
	/// Shows another pop-up in the open window (e.g. Loading becomes Information).
	/// </summary>
	public void ChangePopUp(PopUpMainPanel.EPopUpType type)
	{
		Logger.Log(Logger.Mask_Menus, "Pop-up " + type);
		popUpType = type;
		PopUpManager.instance.Open(type);
	}

	public void ResetMeshAnimEvent()
	{
		meshAnimEvents.Clear();
	}

	private void WillArriveInState(EMenuState state)
	{
		if (OnWillArriveInState != null)
		{
			OnWillArriveInState(state);
		}
		menuState = state;
		// The pawns of the next scene add their animation events again.
		ResetMeshAnimEvent();
	}

	private void ArrivedInState()
	{
		if (OnArrivedInState != null)
		{
			OnArrivedInState(menuState);
		}
	}

	/// <summary>
	/// The fight is reached through its loading scene, as the victory screen does.
	/// </summary>
	private static string GetSceneName(EMenuState state)
	{
		switch (state)
		{
		case EMenuState.IngameScene:
			return "loadingScene";
		case EMenuState.DownloadVo:
			return "DownloadVOScene";
		default:
			return state.ToString();
		}
	}
}
