/*
 * Runs the front-end menu scene: it keeps one menu screen active per ETurtlesLairState and slides
 * screens in and out, moving the 3D pawn camera along with them. GoTo starts a transition and
 * stores a real-time deadline. Update eases the leaving and coming screens each frame and, at the
 * deadline, calls FinalizeComingScreen to start loading the new screen's content. Every load step
 * increments newSceneObjectsLoadingAmount and ends with OnLoadingEnded or DoNotLoad. When the
 * counter is back at zero, CheckLoadingEnd hides the loading screen and shows the scroll menu.
 * Screens, the scroll menu and the character selection call back into the shared instance to
 * report their progress.
 */
using UnityEngine;
using System.Collections;

public class TurtlesLairManager : MonoBehaviour
{
	/// <summary>
	/// Screen states. Init uses NotInitialized as the previous state at startup. GetScreenObject
	/// has no screen object for NotInitialized, Survival or Tutorials, so ActivateScreen and GoTo
	/// just skip those.
	/// </summary>
	public enum ETurtlesLairState
	{
		NotInitialized,
		Main,
		Options,
		Ninjas,
		Training,
		Gear,
		Food,
		Bank,
		Trophies,
		Map,
		Shop,
		Survival,
		Tutorials,
		Credits
	}
	
	/// <summary>
	/// The duration of the screens transitions in seconds.
	/// </summary>
	public 	float 		transitionDuration			= 1.4f;
	
	/// <summary>
	/// The percentage of the duration of the screens transitions that should be at a constant speed. The rest of the tranisiton will be at a slow in slow out
	/// </summary>
	public 	float		constantSpeedTransitionPercent	= 0.5f;
	
	/// <summary>
	/// The percentage of the Y translation that should be done at constant speed rate
	/// </summary>
	public	float 		heightPercentAtConstantSpeed	=	0.9f;
	
	/// <summary>
	/// Offsets set by GoTo: the leaving screen moves from the origin to leavingTarget, and the
	/// coming screen moves from comingTarget to the origin.
	/// </summary>
	private	Vector3	leavingTarget;
	private	Vector3	comingTarget;
	
	/// <summary>
	/// Static, so it can be set before the scene loads to choose which screen Init opens on.
	/// </summary>
	public		static	ETurtlesLairState 	initialState	= 	ETurtlesLairState.Main;
	/// <summary>
	/// Static, so it stays false after the first Init and the launch event fires only once while
	/// the application runs, even across scene reloads.
	/// </summary>
	private		static	bool				landsOnTitleScreenAfterLaunch	= true;
	
	
	/// <summary>
	/// To avoid fadable menus shaking when switching scene.
	/// </summary>
	public		static float 	playingPawnCameraTransitionScale = 	0.0031738281f;
	
	
	#region Interface
	
	private static TurtlesLairManager _instance;
	
	/// <summary>
	/// Returns the object registered in Awake, or searches the scene when none is registered; it
	/// can still return null if no manager exists. OnDestroy clears the reference.
	/// </summary>
	public static TurtlesLairManager instance
	{
		get
		{
			if(_instance == null)
			{
				TurtlesLairManager found = (TurtlesLairManager)FindObjectOfType(typeof(TurtlesLairManager));
				
				if(found != null)
				{
					_instance = found;
				}
			}
			
			return _instance;
		}
	}
	#endregion
	
	public	GameObject 					transitionCollider;
	public	GameObject 					interactionsCollider;
	public 	GameObject 					loadingScreen;
	public	TurtlesLairScrollMenu		scrollMenu;
	public	TopMenuItems				topMenuItems;
	public	FormattedInfoTurtlesLairPopUp					formattedInfoPopUp;
	public	TurtlesLairBackgroundImage	backgroundImage;
	
	#region PlayingPawn
	public	GameObject	playingPawn;
	public	GameObject	playingPawnCamera;
	private	GameObject	_currentDisplayedPawn;
	private	string		_currentDisplayedPawnName	=	string.Empty;
	private	string		_currentCharacter	=	string.Empty;
	
	public GameObject currentDisplayedPawn
	{
		get	{			return _currentDisplayedPawn;		}		set { _currentDisplayedPawn = value;	}
	}
	public string currentDisplayedPawnName
	{
		get	{			return _currentDisplayedPawnName;		}		set { _currentDisplayedPawnName = value;	}
	}
	public string currentCharacter
	{
		get
		{
			if(string.IsNullOrEmpty(_currentCharacter))
			{
				// Lazily reads the first entry of the saved character list and casts it to string.
				// The setter writes the value back to PlayerParameters and saves it.
				_currentCharacter	=	(string)PlayerParameters.getInstance().GetLastCharactersChosen()[0];
			}
			return _currentCharacter;
		}
		set
		{
			PlayerParameters.getInstance().SetLastCharacterChosen(value);
			PlayerParameters.getInstance().Save();
			_currentCharacter	=	value;
		}
	}
	#endregion
	
	public		CharacterSelection3D	characterSelection;
	[HideInInspector]
	public		bool					isSelectingCharacter	=		false;
	/// <summary>
	/// Set while the character selection is closing. It blocks CheckLoadingEnd in Update, and it
	/// stops CheckLoadingEnd and DidPopulateScrollMenu from showing the scroll menu, until
	/// OnCharacterChosen resets it.
	/// </summary>
	private		bool					closingCharacterSelection	=	false;
	
	#region MenusGameObjects
	public	GameObject menuMain;
	public	GameObject menuNinja;
	public	GameObject menuBoosts;
	public	GameObject menuGears;
	public	GameObject menuTraining;
	public	GameObject menuMap;
	public	GameObject menuOptions;
	public	GameObject menuBank;
	public	GameObject menuShop;
	public	GameObject menuTrophies;
	public	GameObject menuCredits;
	#endregion
	
	
	
	/// <summary>
	/// The destination state as soon as GoTo starts; formerState keeps the screen that is still
	/// sliding out.
	/// </summary>
	public	ETurtlesLairState		currentState			{get; private set;}
	
	private	bool		initialized;
	/// <summary>
	/// Frame counter for the delayed initialization in Update.
	/// </summary>
	private	int			firstUpdate;
	
	
	
	/// <summary>
	/// Set by InitPlayingPawn. Update clears it once the pawn's animation controller exists, and
	/// only then swaps the pawn object for its camera.
	/// </summary>
	private	bool		hidePlayingPawn;
	
	/// <summary>
	/// Nesting counter for LockScreenInteractions and UnlockScreenInteractions;
	/// interactionsCollider stays active while it is above zero.
	/// </summary>
	private	int			lockedScreen		=	0;
	
	/// <summary>
	/// Negative when idle. UnlockScreenInteractions sets it to lockedTimerDuration, and Update
	/// hides interactionsCollider once it runs below zero.
	/// </summary>
	private	float		lockedTimer			=	-1;
	private	float		lockedTimerDuration	=	0.01f;
	
	
	private	GameObject	comingScreen;
	private	GameObject	leavingScreen;
	
	//needs this value to check when loading all the new scene
	//values are increment when loading is needed, and decremented when loading is finished
	//check is done when value is strictly positive
	//check should only be done once per frame, to make sure everything has been completed
	private	int			newSceneObjectsLoadingAmount		=	0;
	/// <summary>
	/// Set by OnLoadingEnded so that Update runs CheckLoadingEnd at most once per frame.
	/// </summary>
	private	bool		shouldCheckLoadingEnd				=	false;
	
	//as OnLoadingEnded is sent from return of Coroutine, it might be sent in the same frame where we increment newSceneObjectsLoadingAmount
	//in order to avoid that, we use a secondary counter and a delayed check to avoid inconsistency
	private	int			doNotLoadAmount	=	0;
	
	
	/// <summary>
	/// Marks that the next scroll menu hide was requested by UpdateScrollMenu, so ScrollMenuDidHide
	/// refreshes the items; DidPopulateScrollMenu clears it.
	/// </summary>
	private	bool		updatingScrollMenu;
	
	
	private	bool		menuTutoAudioReady	= false;	//this value in initialized just before creating the Coroutine of Loading of the Frontend scene
	
	/// <summary>
	/// For scroll menu items adapt their size depending on the scale of their parent, we need to calculate everything in two steps.
	/// Screen transitions are delayed because of that
	/// This also means nothing should be activated and deactivated on screen transition, not even a single sprite
	/// </summary>
	private		float	transitionTimer = -1.0f;
	
	
	
	/// <summary>
	/// The state being left during a transition; Update deactivates its screen when the deadline
	/// passes.
	/// </summary>
	private	ETurtlesLairState			formerState;
	
	/// <summary>
	/// Escape debounce: negative means the next key release is handled. It is set to 0.1 after
	/// handling and reset on the next frame that has no key release.
	/// </summary>
	private	float						escapeTimer			=	-1;
	
	/// <summary>
	/// Registers the instance before any Start runs, so other objects can reach it during their own
	/// Start.
	/// </summary>
	void Awake()
    {
        _instance = this;
    }

	// Use this for initialization
	void Start ()
	{	
		// Multi-touch is off while this scene exists and is switched back on in OnDestroy,
		// together with removing the event handler.
		Input.multiTouchEnabled = false;
		GameEventManager.OnMenuTutoAudioReady += OnMenuTutoAudioReady;
		Init();
	}
	
	void OnDestroy()
	{
		Input.multiTouchEnabled = true;
		GameEventManager.OnMenuTutoAudioReady -= OnMenuTutoAudioReady;
		_instance = null;
	}
	
	/// <summary>
	/// Puts the scene into its starting state: screens, music, scroll menu, playing pawn and audio
	/// loads. The order matters: all screens are deactivated first, then only the start screen is
	/// reactivated, so the scene looks as if it had been entered directly on that screen.
	/// </summary>
	private void Init()
	{
		currentState	=	initialState;
		
		
		//Play music if not already done
		if (SoundManager.Instance.currentMusicType != SoundManager.MusicType.Menu)
		{
			GameEventManager.PlayMusic(SoundManager.MusicType.Menu);
		}
		
		NGUITools.SetActive(scrollMenu.gameObject,	true);
		scrollMenu.Init();
		
		NGUITools.SetActive(topMenuItems.gameObject,	true);
		
		NGUITools.SetActive(loadingScreen,	false);
		
		NGUITools.SetActive(formattedInfoPopUp.gameObject,	false);

		// Deactivates every screen that has an object, including its connected objects, before the
		// start screen is activated again below.
		ActivateScreen(ETurtlesLairState.Main,	false);
		ActivateScreen(ETurtlesLairState.Options,	false);
		ActivateScreen(ETurtlesLairState.Ninjas,	false);
		ActivateScreen(ETurtlesLairState.Food,	false);
		ActivateScreen(ETurtlesLairState.Gear,	false);
		ActivateScreen(ETurtlesLairState.Training,	false);
		ActivateScreen(ETurtlesLairState.Map,	false);
		ActivateScreen(ETurtlesLairState.Bank,	false);
		ActivateScreen(ETurtlesLairState.Shop,	false);
		ActivateScreen(ETurtlesLairState.Trophies,	false);
		ActivateScreen(ETurtlesLairState.Credits,	false);
		
		// Resets the time scale to normal speed; transitions use real time anyway, but other
		// animations in the scene do not.
		Time.timeScale = 1.0F;
		
		//force the current screen to be actived. So, its as if we loaded the scene at the correct screen
		ActivateScreen(currentState,	true);
		
		//Load elements needed for the current menu
		comingScreen	=	GetScreenObject(currentState);
		
		FinalizeComingScreen();
		
		// NotInitialized as the previous state lets the top menu set itself up for the start
		// screen; the third argument is true only here.
		topMenuItems.ChangeScreen(TurtlesLairManager.ETurtlesLairState.NotInitialized, currentState, true);
		
		MenuManager.getInstance().ArrivedInFrontendScene();
		
		
		//both the audio manager 3D and SOLRALIOFrontendTutosManager are initialized in Awake. so we have to manage it here
		//if the tuto manager is instracn,iated later in code, we will move this call in awake (or rethink how we load the audio manager3Ds)
		SoundManager.Instance.FrontEndAudioLoad();
		// Cleared before the load starts, so IsLoading stays true and IsIdle stays false until
		// OnMenuTutoAudioReady sets it again.
		menuTutoAudioReady	=	false;
		SoundManager.Instance.MenuTutoAudioLoad();
		
		
		
		// Gear, Ninjas, Training, Shop and Map set up their own pawn, so the default pawn is
		// created only for the other screens.
		if(!DoesThisMenuLoadItsOwnPlayingPawn(currentState))
		{
			InitPlayingPawn();
		}
		
		characterSelection.LoadCharacterSelectionPawns();
		
		// Static flag: the title-screen event fires only on the first Init after launch.
		if(landsOnTitleScreenAfterLaunch)
		{
			landsOnTitleScreenAfterLaunch = false;
			GameEventManager.LandsOnTitleScreenAfterLaunch();
		}
	}
	
	/// <summary>
	/// load menu pawn
	/// </summary>
	private void InitPlayingPawn()
	{
		// When no character has been saved, the default is assigned through the setter, which also
		// saves it.
		if(string.IsNullOrEmpty(currentCharacter) ==	true)
		{
			currentCharacter = Tweakables.defaultSelectedCharacter;
		}
		
		string character = currentCharacter;
		
		currentDisplayedPawnName = character;
		
		// Capitalises the first letter and appends "_Basic"; for example "leo" becomes "Leo_Basic"
		// and loads "Pawns/players/Leo_Basic". A one-letter name "x" gives "X_Basic".
		string characterToLoad	=	character.Substring(0,	1).ToUpper()+character.Substring(1,	character.Length	-	1)	+	"_Basic";
		Object	playingPawnObject = Resources.Load("Pawns/players/"+characterToLoad);
		Logger.Log(Logger.Mask_Menus, "Loading "+characterToLoad);
		GameObject playingPawnGO	=	(GameObject)Object.Instantiate(playingPawnObject);
		playingPawnGO.transform.parent	=	playingPawn.transform;
		
		currentDisplayedPawn	=	playingPawnGO;
		
		// The pawn is shown with its camera off until Update sees that the animation controller is
		// ready.
		NGUITools.SetActive(playingPawn,	true);
		NGUITools.SetActive(playingPawnCamera,	false);
		hidePlayingPawn = true;
	}
	
	/// <summary>
	/// Starts a slide from the current screen to destScreen; a call for the current state does
	/// nothing. It computes both slide offsets, activates the new screen at its start offset, moves
	/// the pawn camera, starts the transition timer and updates the scroll menu and top menu.
	/// Update drives the rest of the transition.
	/// </summary>
	public	void GoTo(ETurtlesLairState destScreen)
	{
		if(destScreen == currentState)
		{ return; }
		
		Logger.Log(Logger.Mask_Menus, "Go to "+destScreen);
		
		backgroundImage.GoTo(destScreen);
		
		
		GameEventManager.GoToLairState(destScreen);
		
		
		// The direction is scaled by screen width on X and by 1536 on Y. For Main to Shop, the
		// leaving direction (0.5,0) gives x = half the screen width, and the coming direction
		// (-1,0) starts the shop one full width to the left.
		Vector2	direc	=	GetLeavingDirection(currentState,	destScreen);
		float	leaveY	=	1536f	*	direc.y;
		float	leaveX	=	direc.x		*	AdaptableUIElement.screenWidth;
		leavingTarget	=	new	Vector3(leaveX,	leaveY,	0);

		Vector2	dir	=	GetComingDirection(currentState,	destScreen);
		float	deltaY	=	1536f	*	dir.y;
		float	deltaX	=	dir.x		*	AdaptableUIElement.screenWidth;
		comingTarget	=	new	Vector3(deltaX,	deltaY,	0);
		
		// Notifies the leaving screen before anything moves. Screens with no object
		// (NotInitialized, Survival, Tutorials) leave leavingScreen null, and Update then skips
		// them.
		GameObject	leavingScreenObject	=	GetScreenObject(currentState);
		if(leavingScreenObject !=	null)
		{
			leavingScreen		=	leavingScreenObject;
			leavingScreen.GetComponent<MenuScene>().QuitScreen(destScreen);
		}
		else
		{
			leavingScreen	=	null;
		}
		
		GameObject	comingScreenObject	=	GetScreenObject(destScreen);
		if(comingScreenObject != null)
		{
			ActivateScreen(destScreen,	true);
			
			// Placed at its start offset right away, so the first eased frame does not show it at
			// the origin.
			comingScreenObject.transform.localPosition	=	comingTarget;
		
			MenuScene	screen	=	comingScreenObject.GetComponent<MenuScene>();
			GameObject[]	connectedObjects	=	screen.getConnectedGameObjects();
			
			if(connectedObjects	!=	null)
			{
				foreach(GameObject obj	in	connectedObjects)
				{
					obj.transform.localPosition	=	new	Vector3(deltaX,	deltaY,	0);
				}
			}

			comingScreen		=	comingScreenObject;
			screen.ArriveOnScreen(currentState);
		}
		else
		{
			comingScreen	=	null;
		}
		
		
		// Three camera cases. When only the coming screen has a pawn, the camera jumps to a start
		// point and then eases in. When both screens have one, it eases straight to the new final
		// position. When only the leaving screen has one, it eases out of view.
		if(comingScreen != null && comingScreen.GetComponent<MenuScene>().HasPlayingPawn() == true)
		{
			Vector3	comingPosition	=	comingScreen.GetComponent<MenuScene>().GetFinalPawnCameraPosition();
			
			if(leavingScreen != null && leavingScreen.GetComponent<MenuScene>().HasPlayingPawn() == false)
			{
				// The camera start point is the opposite of the screen's UI offset, scaled by
				// playingPawnCameraTransitionScale, plus the final camera position, so the pawn
				// appears to travel with the screen.
				Vector3	playingPawnCameraOffset	=	-comingTarget	*	playingPawnCameraTransitionScale	+	comingPosition;
				
				if(playingPawnCameraOffset.y	!=	0.0f)
				{
					// For vertical offsets, Z is shifted by tan(camera pitch) times the height
					// difference, which keeps a tilted camera on the same line of sight.
					playingPawnCameraOffset.z	+=	Mathf.Tan(playingPawnCamera.transform.localRotation.eulerAngles.x	*	Mathf.PI/180) * (playingPawnCameraOffset.y - comingPosition.y);
				}
				
				playingPawnCamera.transform.localPosition	=	playingPawnCameraOffset;
			}
			
			UITweener	tween	=	TweenPosition.Begin(playingPawnCamera,	transitionDuration,		comingPosition);
				tween.method	=	UITweener.Method.EaseIn;
			
			NGUITools.SetActive(playingPawn,	true);
		}
		else if(leavingScreen != null && leavingScreen.GetComponent<MenuScene>().HasPlayingPawn() == true)
		{
			// Same projection as for the coming screen, but toward the leaving offset, and the
			// height difference is taken from the camera's current Y.
			Vector3	leavingPosition	=	-leavingTarget	*	playingPawnCameraTransitionScale	+	leavingScreen.GetComponent<MenuScene>().GetFinalPawnCameraPosition();
			
			if(leavingPosition.y	!=	0.0f)
			{
				float	angleX	=	playingPawnCamera.transform.localRotation.eulerAngles.x;
				float	angleTangent	=	Mathf.Tan(angleX * Mathf.PI / 180);
				float	height	=	leavingPosition.y	-	playingPawnCamera.transform.localPosition.y;
				leavingPosition.z	+=		angleTangent	*	height;
			}
			
			UITweener	tween	=	TweenPosition.Begin(playingPawnCamera,	transitionDuration,		leavingPosition);
				tween.method	=	UITweener.Method.EaseOut;
		}
		
		// transitionTimer is a realtimeSinceStartup deadline, so the slide lasts
		// transitionDuration seconds (1.4 by default) whatever the time scale. transitionCollider
		// blocks input until the end.
		formerState		=	currentState;
		transitionTimer	=	Time.realtimeSinceStartup	+	transitionDuration;
		NGUITools.SetActive(transitionCollider,	true);
		
		currentState	=	destScreen;
		
		//Frontend is already locked, allowing us to hide the scroll menu
		if(DoesThisMenuRequireScrollMenu(formerState))
		{
			// Hides the scroll menu when leaving a screen that uses it, if the new one doesn't use
			// it or either one is special. Every state with a screen object that needs the scroll
			// menu is also special, so leaving any of them hides it.
			if(!DoesThisMenuRequireScrollMenu(currentState)	||	DoesThisMenuRequireSpecialScrollMenu(currentState) || DoesThisMenuRequireSpecialScrollMenu(formerState))
			{
				scrollMenu.Hide();
			}
		}
		
		topMenuItems.ChangeScreen(formerState,	destScreen);
	}
	
	
	/// <summary>
	/// Refreshes the scroll menu items behind a hide. If the menu is shown, hiding it leads to
	/// ScrollMenuDidHide through its callback; otherwise the refresh starts right away.
	/// transitionCollider blocks input during the refresh.
	/// </summary>
	public	void	UpdateScrollMenu()
	{
		updatingScrollMenu	=	true;
		
		NGUITools.SetActive(transitionCollider, true);
		
		if(scrollMenu.state	==	TurtlesLairScrollMenu.EScrollMenuState.Shown)
		{
			scrollMenu.Hide();
		}
		else
		{
			ScrollMenuDidHide();
		}
	}
	
	
	/// <summary>
	/// Also called for hides started elsewhere; the refresh only starts when UpdateScrollMenu asked
	/// for it. The refresh is counted as a load, and its end has to arrive through OnLoadingEnded.
	/// </summary>
	public	void	ScrollMenuDidHide()
	{
		if(updatingScrollMenu)
		{
			newSceneObjectsLoadingAmount++;
			scrollMenu.StartCoroutine(scrollMenu.RefreshItems());
		}
	}
	
	
	
	/// <summary>
	/// These three forward scroll menu events to the current screen's MenuScene. They assume the
	/// current state has a screen object with that component.
	/// </summary>
	public void OnSpecialScrollMenuItemTapped(object item)
	{
		GetScreenObject(currentState).GetComponent<MenuScene>().OnScrollMenuItemTapped(item);
	}

	public	void OnScrollMenuItemDropped (object droppedObject, Vector3 droppedPosition)
	{
		GetScreenObject(currentState).GetComponent<MenuScene>().OnScrollMenuItemDropped(droppedObject, droppedPosition);
	}
	
	public	void	OnScrollMenuItemDragBegan(object draggedObject)
	{
		GetScreenObject(currentState).GetComponent<MenuScene>().OnScrollMenuItemDragBegan(draggedObject);
	}
	
	
	
	
	
	
	
	/// <summary>
	/// Marks the selection as open before the scroll menu refresh starts, so the new items are
	/// built for selection mode, then tells the current screen.
	/// </summary>
	public void OpenCharacterSelection()
	{
		isSelectingCharacter	=	true;
	
		characterSelection.OpenCharacterSelection();
		
		UpdateScrollMenu();
		
		GameObject		currentMenu	=	GetScreenObject(currentState);
		if(currentMenu	!=	null)
		{
			MenuScene		screen	=		currentMenu.GetComponent<MenuScene>();
			if(screen	!=	null)
			{
				screen.OnCharacterSelectionOpening();
			}
		}
	}
	
	
	/// <summary>
	/// Tells the screen first, then refreshes the scroll menu with closingCharacterSelection set.
	/// CheckLoadingEnd does not run in Update until OnCharacterChosen clears the flag.
	/// </summary>
	public void ClosingCharacterSelection()
	{
		isSelectingCharacter	=	false;
		
		GameObject		currentMenu	=	GetScreenObject(currentState);
		if(currentMenu	!=	null)
		{
			MenuScene		screen	=		currentMenu.GetComponent<MenuScene>();
			if(screen	!=	null)
			{
				screen.OnCharacterSelectionClosing();
			}
		}
		
		closingCharacterSelection	=	true;
		UpdateScrollMenu();
	}
	
	
	private	string	newCharacterName	=	string.Empty;
	
	/// <summary>
	/// Finishes a selection and counts each coroutine it starts. For a new character on Gear,
	/// Ninjas or Training the count is 3 (screen reload, scroll refresh, selection close); for the
	/// same character it is 1. The loading screen therefore opens in both cases.
	/// </summary>
	public void	OnCharacterChosen(string newCurrentCharacter)
	{
		newCharacterName	=	newCurrentCharacter;
		bool	newCharacter	=	false;
		
		MenuScene		screen	=		GetScreenObject(currentState).GetComponent<MenuScene>();
		if(newCharacterName.Equals(currentCharacter)	==	false)
		{
			newCharacter	=	true;
			
			PlayerParameters.getInstance().SetLastCharacterChosen(newCharacterName);
			PlayerParameters.getInstance().Save();
			currentCharacter	=	newCharacterName;
			
			// Counted once; the scroll menu refresh started below is counted separately.
			newSceneObjectsLoadingAmount++;
			screen.StartCoroutine(screen.OnNewCharacterChosen());
			
			if(DoesCurrentMenuScrollViewDependsOnCharacter())
			{
				newSceneObjectsLoadingAmount++;
				scrollMenu.StartCoroutine(scrollMenu.RefreshItems());
			}
		}
		else
		{
			screen.OnCancelledCharacterSelection();
		}
		
		newCharacterName	=	string.Empty;
		
		// Always counted, because the selection closes whether or not the character changed.
		newSceneObjectsLoadingAmount++;
		characterSelection.StartCoroutine(characterSelection.UpdateAndCloseCharacterSelection(newCharacter));
		
		// Cleared only after all counts are in place, so a CheckLoadingEnd in a later frame sees
		// the full count.
		closingCharacterSelection	=	false;
		
		if(newSceneObjectsLoadingAmount > 0)
		{
			StartCoroutine(ActivateLoadingScreen());
		}
	}
	
	
	/// <summary>
	/// only called in the elements menu when selecting another item or switching mode with the character already choosed
	/// 
	/// </summary>
	public void	ChangeCurrentCharacter(string newCurrentName)
	{
		// Switches the character without the cancel path; an unchanged name does nothing. Unlike
		// OnCharacterChosen, the scroll refresh goes through UpdateScrollMenu, so it is counted
		// only when ScrollMenuDidHide runs.
		if(newCurrentName.Equals(currentCharacter)	==	false)
		{
			MenuScene		screen	=		GetScreenObject(currentState).GetComponent<MenuScene>();
			
			PlayerParameters.getInstance().SetLastCharacterChosen(newCurrentName);
			PlayerParameters.getInstance().Save();
			currentCharacter	=	newCurrentName;
			
			newSceneObjectsLoadingAmount++;
			screen.StartCoroutine(screen.OnNewCharacterChosen());
			
			if(DoesCurrentMenuScrollViewDependsOnCharacter())
			{
				UpdateScrollMenu();
			}
			
			newSceneObjectsLoadingAmount++;
			// The selection object is activated first so its close coroutine can run;
			// StartCoroutine needs an active object.
			NGUITools.SetActive(characterSelection.gameObject, true);
			characterSelection.StartCoroutine(characterSelection.UpdateAndCloseCharacterSelection(true));
			
			if(newSceneObjectsLoadingAmount > 0)
			{
				StartCoroutine(ActivateLoadingScreen());
			}
		}
	}
	
	
	
	
	
	/// <summary>
	/// Activates the pop-up before opening it and filling in text, so its components are running
	/// when they receive the data.
	/// </summary>
	public	void	OpenFormattedInfoPopUp(string title,	string content, GameObject sender)
	{
		NGUITools.SetActive(formattedInfoPopUp.gameObject,	true);
		formattedInfoPopUp.OpenPopUp();
		
		formattedInfoPopUp.UpdateText(title,	content);
		
		formattedInfoPopUp.UpdateAdditionnalElements(sender);
	}
	
	/// <summary>
	/// Back navigation priority: info pop-up, then character selection, then the state map. Options
	/// goes to Map; Credits goes to Options; Bank, Food, Gear, Ninjas and Training go to Shop; Shop
	/// and Trophies go to Map; Main asks to quit. Map defers to its own screen.
	/// </summary>
	public void OnBack()
	{
		//none of the Back/EscapeButton action can procede while loading
		if(IsLoading() == true)
		{	return;	}
	
		if(formattedInfoPopUp.gameObject.activeSelf)
		{
			formattedInfoPopUp.ClosePopUp();
		}
		else if(isSelectingCharacter)
		{
			characterSelection.OnCancel();
		}
		else if(currentState == ETurtlesLairState.Map)
		{
			menuMap.GetComponent<MenuMap>().OnBack();
		}
		else if(currentState == ETurtlesLairState.Options)
		{
			GoTo(ETurtlesLairState.Map);
		}
		else if(currentState == ETurtlesLairState.Credits)
		{
			GoTo(ETurtlesLairState.Options);
		}
		else if(currentState == ETurtlesLairState.Bank || currentState == ETurtlesLairState.Food || currentState == ETurtlesLairState.Gear || currentState == ETurtlesLairState.Ninjas || currentState == ETurtlesLairState.Training)
		{
			OnBackToShop();
		}
		else if(currentState ==	ETurtlesLairState.Main)
		{
			MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.QuitGameConfirmation);
		}
		else if(currentState == ETurtlesLairState.Shop || currentState == ETurtlesLairState.Trophies)
		{
			OnBackToMap();
		}
	}
	
	public void OnBackFromMap()
	{
		GoTo(ETurtlesLairState.Main);
	}
	
	public void OnBackToMap()
	{
		GoTo(ETurtlesLairState.Map);
	}
	
	public void OnBackToShop()
	{
		GoTo(ETurtlesLairState.Shop);
	}


	/// <summary>
	/// Already in the bank, the currency tab is switched directly. Otherwise the static selection
	/// is stored first, so it is set when the bank screen arrives.
	/// </summary>
	public	void OnMoneyLight()
	{	
		if(currentState == ETurtlesLairState.Bank)
		{
			scrollMenu.SelectCurrencyTypeInBank(TurtlesLairScrollMenu.ESpecialSelectedItemType.LightMoney);
		}
		else
		{
			TurtlesLairScrollMenu.specialSelectedItemType = TurtlesLairScrollMenu.ESpecialSelectedItemType.LightMoney;
			GoTo(ETurtlesLairState.Bank);
		}
	}
	
	
	
	public	void OnMoneyHard()
	{
		if(currentState == ETurtlesLairState.Bank)
		{
			scrollMenu.SelectCurrencyTypeInBank(TurtlesLairScrollMenu.ESpecialSelectedItemType.HardMoney);
		}
		else
		{
			TurtlesLairScrollMenu.specialSelectedItemType = TurtlesLairScrollMenu.ESpecialSelectedItemType.HardMoney;
			GoTo(ETurtlesLairState.Bank);
		}		
	}
	
	
	
	/// <summary>
	/// Runs, in order: delayed init, pawn reveal, transition easing and completion, Escape
	/// handling, deferred DoNotLoad counts, the loading check, and the interaction unlock timer.
	/// </summary>
	void Update () 
	{
		if(initialized ==	false)
		{
			//being at 1 made some bug appear. System is now being initialized sooner. 4 seems to be good
			//looks like onscreen DoNotLoad() is called but not OnLoadingEnded()
			if(firstUpdate < 5)
			{
				// Counts up to 5; initialization runs on the sixth Update call, when
				// transitionCollider and, if nothing is locked, interactionsCollider are turned
				// off.
				firstUpdate++;
			}
			else
			{
				NGUITools.SetActive(transitionCollider,	false);
				
				if(lockedScreen ==	0)
				{
					NGUITools.SetActive(interactionsCollider,	false);
				}
				
				initialized	=	true;
			}
		}
		
		
		// Polls each frame until the pawn's animation controller exists, then hides the pawn
		// object and enables its camera.
		if(hidePlayingPawn)
		{
			if(currentDisplayedPawn.GetComponent<PawnMenuController>() !=	null)
			{
				if(currentDisplayedPawn.GetComponent<PawnMenuController>().pawnAnimController != null)
				{
					NGUITools.SetActive(playingPawn,	false);
					NGUITools.SetActive(playingPawnCamera,	true);
					hidePlayingPawn	=	false;
				}
			}
		}
		
		// A positive transitionTimer means a GoTo slide is running; -1 means none.
		if(transitionTimer >	0)
		{
			if(transitionTimer	-	Time.realtimeSinceStartup	<=	0)
			{
				// At the deadline, the former screen is deactivated unless its MenuScene asks to
				// stay on for the new state; a missing object or component counts as "deactivate".
				transitionTimer	=	-1;
				
				//inform the hide to destroy the elements before scroll menu animation
				if(GetScreenObject(formerState) == null || GetScreenObject(formerState).GetComponent<MenuScene>() == null || GetScreenObject(formerState).GetComponent<MenuScene>().DeactivateWhenGoingOnNewScreen(currentState))
				{
					ActivateScreen(formerState,	false);
				}
				
				// If the scroll menu still has to appear, transitionCollider stays on;
				// DidShowScrollMenu turns it off later, because transitionTimer is now negative.
				if(!DoesThisMenuRequireScrollMenu(currentState) ||	scrollMenu.state	==	TurtlesLairScrollMenu.EScrollMenuState.Shown)
				{
					NGUITools.SetActive(transitionCollider,	false);
				}
				
				// The pawn stays visible only when the new screen has one.
				if(GetScreenObject(currentState) !=	null)
				{
					if(GetScreenObject(currentState).GetComponent<MenuScene>().HasPlayingPawn() ==	false)
					{
						NGUITools.SetActive(playingPawn,	false);
					}
				}
				
				FinalizeComingScreen();
			}
			else
			{
				// Linear progress 0..1 over transitionDuration, reshaped into a fast constant
				// phase and a slow ease-out phase.
				float	pct		=	1	-	(transitionTimer	-	Time.realtimeSinceStartup)	/	transitionDuration;
				
				//slow in slow out
				if(pct	<	constantSpeedTransitionPercent)
				{
					// With defaults 0.5 and 0.9, the first half of the time covers 90% of the
					// distance: pct 0.25 gives 0.45, and pct 0.5 gives 0.9.
					pct	=	pct	*	heightPercentAtConstantSpeed	/	constantSpeedTransitionPercent;
				}
				else
				{
					// Quadratic ease-out over the remaining 10%: pct 0.75 gives faster = 0.5, then
					// 1-0.5² = 0.75, times 0.1 = 0.075, so the result is 0.975; pct 1 gives
					// exactly 1.
					float	faster	=	(pct - constantSpeedTransitionPercent)	/	(1	-	constantSpeedTransitionPercent);
					
					//going slower from 0 to 1 in "faster"
					faster	=	1	-	faster;
					//smooth slowing
					faster	*=	faster;
					//going slower from 1 to 0 in "faster"
					faster	=	1	-	faster;
					
					faster	*=	1	-	heightPercentAtConstantSpeed;
					pct	=	heightPercentAtConstantSpeed	+	faster;
				}
				
				
			
				
				if(leavingScreen != null)
				{
					// Lerps from the origin toward leavingTarget.
					leavingScreen.transform.localPosition	=	Vector3.Lerp(new	Vector3(0,	0, 0),	leavingTarget,	pct);

					MenuScene	screen	=	leavingScreen.GetComponent<MenuScene>();
					GameObject[]	connectedObjects	=	screen.getConnectedGameObjects();
					if(connectedObjects	!=	null)
					{
						foreach(GameObject obj	in	connectedObjects)
						{
							// Each connected object moves by the same offset scaled on X and Y by
							// its own factor, so it can move more or less than the screen.
							float	transitionScale		=	screen.getTransitionScaleForConnectedObject(obj);
							Vector3	transitionTarget	=	Vector3.Scale(leavingTarget,	new	Vector3(transitionScale,	transitionScale, 1));
							obj.transform.localPosition	=	Vector3.Lerp(new	Vector3(0,	0, 0),	transitionTarget,	pct);
						}
					}
				}
				
				if(comingScreen != null)
				{
					// Lerps the other way, from its start offset to the origin.
					comingScreen.transform.localPosition	=	Vector3.Lerp(comingTarget,	new	Vector3(0,	0, 0),	pct);

					MenuScene	screen	=	comingScreen.GetComponent<MenuScene>();
					GameObject[]	connectedObjects	=	screen.getConnectedGameObjects();
					if(connectedObjects	!=	null)
					{
						foreach(GameObject obj	in	connectedObjects)
						{
							float	transitionScale		=	screen.getTransitionScaleForConnectedObject(obj);
							Vector3	transitionTarget	=	Vector3.Scale(comingTarget,	new	Vector3(transitionScale,	transitionScale, 1));
							obj.transform.localPosition	=	Vector3.Lerp(transitionTarget, new Vector3(0,	0, 0),	pct);
						}
					}
				}
			}
		}
		
		
		
		// Escape is handled on key release. Screen back actions run only when no transition,
		// pop-up, lock, loading or tutorial is in progress and both the scroll menu and the
		// current screen are idle. Otherwise an open pop-up, except the loading one, receives it.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(escapeTimer	<	0)
			{
				bool	escapeHandled	=	false;
				
				if(transitionTimer	<=	0	&&	MenuManager.getInstance().popUpType	==	PopUpMainPanel.EPopUpType.NoPopUp)
				{
					if(!DoesThisMenuRequireScrollMenu(currentState) ||	scrollMenu.state	==	TurtlesLairScrollMenu.EScrollMenuState.Shown)
					{
						if(IsIdle() && lockedScreen	==	0	&&	characterSelection.isIdle())
						{
							GameObject	currentScreenObject	=	GetScreenObject(currentState);
							if(currentScreenObject	==	null	||	currentScreenObject.GetComponent<MenuScene>()	==	null	||	currentScreenObject.GetComponent<MenuScene>().IsIdle())
							{						
								if(!SOLRALIOFrontendTutosManager.tutoInProgress)
								{
									SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ButtonBack);
									
									OnBack();
								}
								else
								{
									SOLRALIOFrontendTutosManager tutoManager	=	(SOLRALIOFrontendTutosManager)FindObjectOfType(typeof(SOLRALIOFrontendTutosManager));
									tutoManager.OnAndroidBackButton();
								}
								
								escapeHandled	=	true;
							}
						}
					}
				}
				
				if(!escapeHandled	&&	MenuManager.getInstance().popUpType !=	PopUpMainPanel.EPopUpType.NoPopUp	&&	MenuManager.getInstance().popUpType	!=	PopUpMainPanel.EPopUpType.Loading)
				{
					SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ButtonBack);
					
					PopUpManager.instance.OnEscape();
				}
				
				// Set after any release, handled or not.
				escapeTimer	=	0.1f;
			}
			else
			{
				escapeTimer	-=	Time.deltaTime;
			}
		}
		else if(escapeTimer > 0)
		{
			// A frame without the key release re-arms the handler.
			escapeTimer	=	-1;
		}
		
		
		// Replays DoNotLoad calls one frame later as OnLoadingEnded, so a load that reports
		// "nothing to load" during the same frame it is counted cannot decrement before the
		// increment.
		if(doNotLoadAmount	>	0)
		{
			for(int	i = 0;	i < doNotLoadAmount;	i++)
			{
				OnLoadingEnded();
			}
			doNotLoadAmount	=	0;
		}
		
		// While closingCharacterSelection is set, the check waits and shouldCheckLoadingEnd stays
		// true for a later frame.
		if(shouldCheckLoadingEnd	&&	!closingCharacterSelection)
		{
			CheckLoadingEnd();
		}
		
		// The 0.01 s delay after the last unlock keeps input blocked for a frame or so. The timer
		// is then left negative, so it fires once.
		if(lockedScreen == 0 && lockedTimer >= 0)
		{
			lockedTimer -= Time.deltaTime;
			
			if(lockedTimer	<	0)
			{
				NGUITools.SetActive(interactionsCollider,	false);
			}
		}
	}
	
	
	
	/// <summary>
	/// Snaps the arrived screen and its connected objects to the origin and starts its content
	/// load, counted. If the scroll menu is hidden and needed, it is refreshed, also counted;
	/// otherwise the ready event fires now. Any count above zero raises the loading screen.
	/// </summary>
	private void FinalizeComingScreen()
	{
		if(comingScreen != null)
		{
			comingScreen.transform.localPosition =	new Vector3(0,	0, 0);

			MenuScene	screen	=	comingScreen.GetComponent<MenuScene>();
			GameObject[]	connectedObjects	=	screen.getConnectedGameObjects();
			
			if(connectedObjects	!=	null)
			{
				foreach(GameObject obj	in	connectedObjects)
				{
					obj.transform.localPosition	=	new	Vector3(0,	0,	0);
				}
			}
			
			// LoadContent is expected to end with OnLoadingEnded or DoNotLoad; otherwise the
			// counter never returns to zero and IsLoading stays true.
			newSceneObjectsLoadingAmount++;
			screen.StartCoroutine(screen.LoadContent());
				
			//in case we land in a screen with a pawn
			if(screen.HasPlayingPawn())
			{
				playingPawnCamera.transform.localPosition	=	screen.GetFinalPawnCameraPosition();
			}
		}
		
		// Only a hidden menu is refreshed here. When it was not hidden during the transition, its
		// items are kept and the screen is already ready.
		if(scrollMenu.state	==	TurtlesLairScrollMenu.EScrollMenuState.Hiding	&&	DoesThisMenuRequireScrollMenu(currentState))
		{
			newSceneObjectsLoadingAmount++;
			scrollMenu.StartCoroutine(scrollMenu.RefreshItems());
		}
		else
		{	GameEventManager.FrontendScreenIsReady();	}

		if(newSceneObjectsLoadingAmount > 0)
		{
			StartCoroutine(ActivateLoadingScreen());
		}
		
		GameEventManager.ArrivedInNewTurtlesLairState();
	}
	
	
	/// <summary>
	/// Activates the loading screen; the coroutine just yields one frame.
	/// </summary>
	private IEnumerator ActivateLoadingScreen()
	{
		NGUITools.SetActive(loadingScreen, true);
		yield return null;
	}
	
	/// <summary>
	/// Counted now, applied in the next Update.
	/// </summary>
	public void	DoNotLoad()
	{
		doNotLoadAmount++;
	}
	
	/// <summary>
	/// Ignored when nothing is pending, so extra calls cannot push the counter below zero. The
	/// actual check is deferred to Update.
	/// </summary>
	public	void	OnLoadingEnded()
	{
		if(newSceneObjectsLoadingAmount	>	0)
		{
			newSceneObjectsLoadingAmount--;
			shouldCheckLoadingEnd	=	true;
		}
	}
	
	
	/// <summary>
	/// When every counted load has finished, it hides the loading screen, tells the character
	/// selection, shows the scroll menu if it is hidden and needed, and sends the ready event. The
	/// pending flag is cleared in both cases; the next OnLoadingEnded sets it again.
	/// </summary>
	private	void CheckLoadingEnd()
	{
		if(newSceneObjectsLoadingAmount	==	0)
		{
			NGUITools.SetActive(loadingScreen, false);
			
			characterSelection.LoadingDidEnd();
			
			//should only be done once everything is loaded
			if(DoesThisMenuRequireScrollMenu(currentState) &&	scrollMenu.state ==	TurtlesLairScrollMenu.EScrollMenuState.Hiding	&&	!closingCharacterSelection)
			{
				scrollMenu.Show();
			}
			
			//if the scroll menu summons all-awaited events (like Message center mission failed pop up update), then this event should be sent latter
			GameEventManager.FrontendScreenIsReady();
		}
		
		shouldCheckLoadingEnd = false;
	}
	
	
	
	/// <summary>
	/// Event handler registered in Start; releases IsLoading and IsIdle once the tutorial audio has
	/// loaded.
	/// </summary>
	private	void	OnMenuTutoAudioReady()
	{
		menuTutoAudioReady	=	true;
	}
	
	
	/// <summary>
	/// True while any counted load is pending or the tutorial audio is not yet ready.
	/// </summary>
	public	bool IsLoading()
	{
		return	(newSceneObjectsLoadingAmount	!=	0	||	menuTutoAudioReady == false);
	}
	
	/// <summary>
	/// Idle means no transition or refresh is blocking input (transitionCollider off) and the
	/// tutorial audio is ready.
	/// </summary>
	public	bool IsIdle()
	{
		return	!transitionCollider.activeSelf	&&	menuTutoAudioReady;
	}
	
	/// <summary>
	/// Calls must be paired with UnlockScreenInteractions; each lock raises the counter by one.
	/// </summary>
	public	void LockScreenInteractions()
	{
		lockedScreen++;
		NGUITools.SetActive(interactionsCollider,	true);
	}
	
	/// <summary>
	/// Extra unlocks are clamped at zero. Reaching zero starts the short release timer instead of
	/// hiding the collider at once.
	/// </summary>
	public void UnlockScreenInteractions()
	{
		lockedScreen--;
		
		if(lockedScreen <=	0)
		{
			lockedScreen	=	0;
			lockedTimer	=	lockedTimerDuration;
		}
	}
	
	/// <summary>
	/// Shows the scroll menu right away if nothing else is loading. Otherwise CheckLoadingEnd shows
	/// it when the last load ends.
	/// </summary>
	public	void	DidPopulateScrollMenu()
	{
		if(newSceneObjectsLoadingAmount	==	0	&&	DoesThisMenuRequireScrollMenu(currentState)	&&	scrollMenu.state ==	TurtlesLairScrollMenu.EScrollMenuState.Hiding	&&	!closingCharacterSelection)
		{
			scrollMenu.Show();
		}
		
		if(updatingScrollMenu)
		{
			updatingScrollMenu	=	false;
		}
	}
	
	
	/// <summary>
	/// During a running GoTo, the transition end in Update removes the collider instead.
	/// </summary>
	public	void	DidShowScrollMenu()
	{
		if(transitionTimer	<	0)
		{
			NGUITools.SetActive(transitionCollider,	false);
		}
	}
	
	
	
	/// <summary>
	/// Maps a state to its screen object; Food uses menuBoosts. NotInitialized, Survival and
	/// Tutorials return null.
	/// </summary>
	public	GameObject	GetScreenObject(ETurtlesLairState	newScreen)
	{
		GameObject screen	=	null;
		
		switch(newScreen)
		{
		case ETurtlesLairState.Main:
			screen	=	menuMain;
			break;
		case ETurtlesLairState.Options:
			screen	=	menuOptions;
			break;
		case ETurtlesLairState.Ninjas:
			screen	=	menuNinja;
			break;
		case ETurtlesLairState.Food:
			screen	=	menuBoosts;
			break;
		case ETurtlesLairState.Gear:
			screen	=	menuGears;
			break;
		case ETurtlesLairState.Training:
			screen	=	menuTraining;
			break;
		case ETurtlesLairState.Map:
			screen	=	menuMap;
			break;
		case ETurtlesLairState.Bank:
			screen	=	menuBank;
			break;
		case ETurtlesLairState.Shop:
			screen	=	menuShop;
			break;
		case ETurtlesLairState.Trophies:
			screen	=	menuTrophies;
			break;
		case ETurtlesLairState.Credits:
			screen	=	menuCredits;
			break;
		}
		
		return screen;
	}
	
	
	//bit of a duplication with the instanciating part of GoTo, but it needs and returns less values
	/// <summary>
	/// Makes a screen appear without the transition. (called at the beginning)
	/// </summary>
	/// <param name="screen">Screen.</param>
	/// <param name="activate">If set to <c>true</c> activate.</param>
	private void ActivateScreen(ETurtlesLairState screen,	bool activate)
	{
		// Toggles the screen, its MenuScene and all connected objects together. States without an
		// object are ignored.
		GameObject	newScreenObject	=	GetScreenObject(screen);
		if(newScreenObject !=	null)
		{
			NGUITools.SetActive(newScreenObject,	activate);
			
			MenuScene	screenInfo	=	newScreenObject.GetComponent<MenuScene>();
			screenInfo.ActivatingScreen(activate);
			
			GameObject[]	connectedObjects	=	screenInfo.getConnectedGameObjects();
	
			if(connectedObjects	!=	null)
			{
				foreach(GameObject obj	in	connectedObjects)
				{
					NGUITools.SetActive(obj,	activate);
				}
			}
		}
	}
	
	
	/// <summary>
	/// Map returns "missions". Main, Credits and NotInitialized fall through and return an empty
	/// string.
	/// </summary>
	public	static	string	GetTurtleLairStateString(ETurtlesLairState	state)
	{
		string stateString = string.Empty;
		
		switch(state)
		{				
		case ETurtlesLairState.Bank:		{
			stateString = "bank";
			break;
		}
			
		case ETurtlesLairState.Food:		{
			stateString = "food";
			break;
		}
			
		case ETurtlesLairState.Gear:		{
			stateString = "gear";
			break;
		}
			
		case ETurtlesLairState.Map:		{
			stateString = "missions";
			break;
		}
			
		case ETurtlesLairState.Ninjas:		{
			stateString = "ninjas";
			break;
		}
			
		case ETurtlesLairState.Training:		{
			stateString = "training";
			break;
		}
			
		case ETurtlesLairState.Trophies:		{
			stateString = "trophies";
			break;
		}
			
		case ETurtlesLairState.Shop:		{
			stateString = "shop";
			break;
		}
			
		case ETurtlesLairState.Survival:		{
			stateString = "survival";
			break;
		}
			
		case ETurtlesLairState.Tutorials:		{
			stateString = "tutorials";
			break;
		}
			
		case ETurtlesLairState.Options:		{
			stateString = "options";
			break;
		}
		}

		return stateString;
	}
	
	/// <summary>
	/// if true, some interaction with the character can change some display
	/// </summary>
	/// <returns><c>true</c>, if menu recquire character selection was done, <c>false</c> otherwise.</returns>
	/// <param name="state">State.</param>
	public static bool DoesThisMenuRecquireCharacterSelection(ETurtlesLairState state)
	{
		// Gear, Ninjas and Training are the screens where a selected character can change the
		// display.
		if(state == ETurtlesLairState.Gear || state == ETurtlesLairState.Ninjas || state == ETurtlesLairState.Training)
		{
			return true;
		}
		return false;
	}

	
	/// <summary>
	/// Projects the pawn into UI coordinates as seen from the current screen's final camera
	/// position. The camera is moved temporarily and restored; the pawn's local position is left at
	/// zero. For a 1024x768 screen and a pawn at pixel (600,500): (88,116) times 1536/768 =
	/// (176,232), returned as (176,382,0).
	/// </summary>
	public Vector3 GetCharacterSelectionPosition()
	{
		Vector3	oldPos	=	playingPawnCamera.transform.localPosition;
		playingPawnCamera.transform.localPosition	=	Vector3.zero;
		if(GetScreenObject(currentState)	!=	null	&&	GetScreenObject(currentState).GetComponent<MenuScene>()	!=	null)
		{
			playingPawnCamera.transform.localPosition = GetScreenObject(currentState).GetComponent<MenuScene>().GetFinalPawnCameraPosition();
		}
		
		playingPawn.transform.localPosition	=	Vector3.zero;
		
		Vector3	screenCoordinates = playingPawnCamera.GetComponent<Camera>().WorldToScreenPoint(playingPawn.transform.position);
		
		screenCoordinates.x	-=	Screen.width/2;
		screenCoordinates.y	-=	Screen.height/2;
		// Scales pixels so that Screen.height maps to 1536 units, the same vertical span GoTo uses
		// for slides.
		float	conversion	=	1536f/Screen.height;
		screenCoordinates.Scale(new Vector3(conversion ,conversion, conversion));
		
		playingPawnCamera.transform.localPosition = oldPos;
		return new	Vector3(screenCoordinates.x, screenCoordinates.y + 150, 0);
	}
	
	/// <summary>
	/// Defers to the current screen; without a screen or MenuScene, selecting a character closes
	/// the selection.
	/// </summary>
	public	bool	ShouldSelectingACharacterCloseCharacterSelection()
	{
		GameObject		currentMenu	=	GetScreenObject(currentState);
		if(currentMenu	!=	null)
		{
			MenuScene		screen	=		currentMenu.GetComponent<MenuScene>();
			if(screen	!=	null)
			{
				return screen.ShouldSelectingACharacterCloseCharacterSelection();
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Only Main, Trophies and Credits run without the scroll menu.
	/// </summary>
	public static bool DoesThisMenuRequireScrollMenu(ETurtlesLairState state)
	{
		if(state == ETurtlesLairState.Main ||
		   state == ETurtlesLairState.Trophies ||
		   state == ETurtlesLairState.Credits)
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Sometimes type of menu does not allow to use these tabs, so we have to hide them, including the Select button and the Current Selection display on it
	/// </summary>
	/// <returns><c>true</c>, if this menu uses special scroll menu items, <c>false</c> otherwise.</returns>
	/// <param name="state">State.</param>
	public static bool DoesThisMenuRequireSpecialScrollMenu(ETurtlesLairState state)
	{
		// The eight states that use special scroll menu items; it decides, with
		// DoesThisMenuRequireScrollMenu, whether GoTo hides the menu.
		if(state == ETurtlesLairState.Ninjas ||
		   state == ETurtlesLairState.Gear ||
		   state == ETurtlesLairState.Food ||
		   state == ETurtlesLairState.Training ||
		   state == ETurtlesLairState.Bank ||
		   state == ETurtlesLairState.Shop ||
		   state == ETurtlesLairState.Map ||
		   state == ETurtlesLairState.Options)
		{
			return true;
		}
		return false;
	}
	
	/// <returns><c>true</c>, if current menu recquire selected object always in center was dones, <c>false</c> otherwise.</returns>
	public	bool	DoesCurrentMenuRecquireSelectedObjectAlwaysInCenter()
	{
		// Never during character selection. Map qualifies only while MenuMap is in booster
		// selection.
		if(isSelectingCharacter)
		{
			return false;
		}
		
		if(currentState == ETurtlesLairState.Bank ||
		   currentState == ETurtlesLairState.Food ||
		   currentState == ETurtlesLairState.Gear ||
		   currentState == ETurtlesLairState.Ninjas ||
		   currentState == ETurtlesLairState.Training ||
		   (currentState == ETurtlesLairState.Map && MenuMap.scrollState	==	MenuMap.EMapScrollState.BoosterSelection))
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Items cannot be selected during character selection or on the map.
	/// </summary>
	public	bool 	AreScrollMenuitemsSelectableRightNow()
	{
		if(isSelectingCharacter || currentState == ETurtlesLairState.Map)
		{
			return	false;
		}
		return	true;
	}

	/// <summary>
	/// Doesn't need the default character, completely rearranged the playing pawn
	/// </summary>
	/// <returns><c>true</c>, if menu loads it's one playing pawn was done, <c>false</c> otherwise.</returns>
	/// <param name="state">State.</param>
	private bool DoesThisMenuLoadItsOwnPlayingPawn(ETurtlesLairState state)
	{
		// Used only by Init to decide whether the default pawn must be loaded.
		if(state == ETurtlesLairState.Gear || state == ETurtlesLairState.Ninjas || state == ETurtlesLairState.Training || state == ETurtlesLairState.Shop
			|| state == ETurtlesLairState.Map)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Needs to know if the current character changed to reparse the list
	/// </summary>
	/// <returns><c>true</c>, if current menu scroll view depends on character was done, <c>false</c> otherwise.</returns>
	private bool DoesCurrentMenuScrollViewDependsOnCharacter()
	{
		// Decides whether a character change also refreshes the scroll menu items.
		if(currentState == ETurtlesLairState.Gear || currentState == ETurtlesLairState.Ninjas || currentState == ETurtlesLairState.Training)
		{
			return true;
		}
		return false;
	}
	
	
	
	
	
	
	
	
	/// <summary>
	/// Leaving Main, or going from Map to Main, slides half a width right. Leaving Map for any
	/// other state slides down (-1 on Y), entering Map slides up, and every other case slides one
	/// full width right.
	/// </summary>
	private Vector2	GetLeavingDirection(ETurtlesLairState	currentState,	ETurtlesLairState	newState)
	{
		if(currentState	==	ETurtlesLairState.Main)
		{
			return	new	Vector2(0.5f,0);
		}
		else if(currentState == ETurtlesLairState.Map && newState == ETurtlesLairState.Main)
		{
			return	new	Vector2(0.5f,0);
		}
		else if(currentState ==	ETurtlesLairState.Map)
		{
			return	new	Vector2(0,-1);
		}
		else if(newState ==	ETurtlesLairState.Map)
		{
			return	new	Vector2(0,1);
		}
		return	new	Vector2(1,0);
	}
	
	/// <summary>
	/// Mirror of GetLeavingDirection. Entering Main, or entering Map from Main, comes from half a
	/// width left. Entering Map from any other state comes from below, leaving Map comes from
	/// above, and every other case comes from one full width left.
	/// </summary>
	private Vector2	GetComingDirection(ETurtlesLairState	currentState,	ETurtlesLairState	newState)
	{
		if(newState	==	ETurtlesLairState.Main)
		{
			return	new	Vector2(-0.5f,0);
		}
		else if(newState ==	ETurtlesLairState.Map && currentState ==	ETurtlesLairState.Main)
		{
			return	new	Vector2(-0.5f,0);
		}
		else if(newState ==	ETurtlesLairState.Map)
		{
			return	new	Vector2(0,-1);
		}
		else if(currentState == ETurtlesLairState.Map)
		{
			return	new	Vector2(0,1);
		}
		return	new	Vector2(-1,0);
	}
}
