/*
 * Runs the in-level screen flow and the pause state, mostly in response to GameEventManager
 * events. When a game starts, time is frozen, and the next Update begins a chain: challenges
 * reminder, then story dialog, then inventory, then game ready. Each screen's end callback moves
 * to the next step, and any step with nothing to show passes straight through. The ready step
 * calls onEndPause, which restores time and counts down in TempBeforeTuto before GameRunning.
 * Pause requests from the button, the escape key or focus loss only set shouldPause, which
 * LateUpdate acts on. Every menuState assignment is broadcast through
 * GameEventManager.GUIStateChanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so GetInstance returns null before any instance has woken and returns the
	/// latest one after.
	/// </summary>
	private static GUIManager instance = null;
	
	public enum MenuState
	{
		NotSetupYet = 0,
		GameRunning,
		GamePaused,
		GameWin,
		GameLose,
		TutoShown,
		InventoryConstitution,
		ChallengesReminder,
		KotDialog,
		Ready,
		TempBeforeTuto,
	}
	
	/// <summary>
	/// Awake resets this to false, overriding any value set in the inspector.
	/// </summary>
	public bool showTutos = false;
	
	// set duration in seconds
	private float tempBeforeVictoryDuration = 2.0f;
	/// <summary>
	/// True from the moment the pause screen is instantiated until onEndPause runs. This stops a
	/// second pause screen and blocks automatic pause.
	/// </summary>
	private bool pauseScreenActive = false;
	/// <summary>
	/// Consumed by the next Update, so a restart's screen chain starts one frame after
	/// OnGameRestart.
	/// </summary>
	private bool shouldStartGameAfterRestart = false;
	/// <summary>
	/// Seconds left in TempBeforeTuto; it counts down with scaled time.
	/// </summary>
	private float tempBeforeRunningCounter;
	private bool tempBeforeVictory = false;
	private float tempBeforeVictoryCounter = 0f;
	/// <summary>
	/// Holds the time scale saved by ProcessPause, which onEndPause restores. Restart resets it to
	/// 1.
	/// </summary>
	private float previousTimeScale;
	/// <summary>
	/// Mirrors PauseButton.OnPauseButtonActive and gates every pause request that comes from the
	/// escape key or focus loss.
	/// </summary>
	private bool pauseButtonAccessible;

	/// <summary>
	/// A pause request raised by OnPause, the escape key or focus loss and carried out in
	/// LateUpdate.
	/// </summary>
	private bool shouldPause { get; set; }

	public MenuState menuState
	{
		get { return _menuState; }
		// The setter broadcasts even when the value does not change.
		set
		{
			_menuState = value;
			
			GameEventManager.GUIStateChanged(value);
		}
	}
	
	/// <summary>
	/// Set by OnGameStart and consumed once by Update.
	/// </summary>
	private bool readyToLaunchStartingScreens;

	private MenuState _menuState;
	
	private void Awake()
	{
		instance = this;
		// Assigned through the property so the initial state is broadcast as well.
		menuState = MenuState.NotSetupYet;
		
		// Each subscription here is removed in OnDestroy; a handler added here without a matching
		// removal would keep the static events pointing at a destroyed object.
		GameEventManager.OnGameStart += OnGameStart;
		GameEventManager.OnGameLose += OnGameLose;
		GameEventManager.OnGameWin += OnGameWin;
		GameEventManager.OnGameRestart += OnGameRestart;
		GameEventManager.OnGameReadyToStart += OnReadyScreenEnd;
		GameEventManager.OnStoryDialogScreenEnd += OnStoryDialogScreenEnd;
		GameEventManager.OnAssetBundleCacheOrDownloadDone += OnAssetBundleCacheOrDownloadDone;

		PauseButton.OnPauseButtonActive += OnPauseButtonActive;

        showTutos = false;
		previousTimeScale = 1.0f;
		shouldPause = false;

        // The cheat is for builds with the cheat codes on, like every other cheat of the game.
        if (Tweakables.activeCheatCodes)
            Helper.UltimateCheat();
	}

	private void OnDestroy()
	{
		GameEventManager.OnGameStart -= OnGameStart;
		GameEventManager.OnGameLose -= OnGameLose;
		GameEventManager.OnGameWin -= OnGameWin;
		GameEventManager.OnGameRestart -= OnGameRestart;
		GameEventManager.OnGameReadyToStart -= OnReadyScreenEnd;
		GameEventManager.OnStoryDialogScreenEnd -= OnStoryDialogScreenEnd;
		GameEventManager.OnAssetBundleCacheOrDownloadDone -= OnAssetBundleCacheOrDownloadDone;
		PauseButton.OnPauseButtonActive -= OnPauseButtonActive;
	}
	
	/// <summary>
	/// Nothing in this class clears it, so after any restart CheckStoryDialog skips the dialog and
	/// onEndPause uses the longer tempBeforeTuto duration.
	/// </summary>
	private bool hasRestarted = false;
	/// <summary>
	/// Debounces escape: -1 means ready. After a handled key-up the timer is 0.1, and a key-up on
	/// the very next frame only decrements it. Any frame without a key-up resets it to -1.
	/// </summary>
	private float escapeTimer = -1f;

	public void OnGameRestart()
	{
		pauseScreenActive = false;
		shouldStartGameAfterRestart = true;
		previousTimeScale = 1.0f;
		tempBeforeVictory = false;
		shouldPause = false;
		// Because this flag is now true, the restarted run shows no story dialog.
		hasRestarted = true;
	}
	
	public static GUIManager GetInstance()
	{
		return instance;
	}
	
	void Update()
	{
		if (shouldStartGameAfterRestart)
		{
			shouldStartGameAfterRestart = false;
			
			Time.timeScale = 0;

			// Skips the challenges reminder and resumes the chain at the story dialog check, which
			// the restart flag then skips too.
			OnChallengesReminderScreenEnd();
		}

		if (readyToLaunchStartingScreens)
		{
			readyToLaunchStartingScreens = false;
			
			LaunchStartingScreens();
			
			GameEventManager.GUIStartScreenLaunched();
		}
		
		// onEndPause has already restored the time scale, so this countdown runs in game time and
		// then switches to GameRunning.
		if (menuState == MenuState.TempBeforeTuto)
		{
			tempBeforeRunningCounter -= Time.deltaTime;
			
			if (tempBeforeRunningCounter < 0)
			{
				menuState = MenuState.GameRunning;
			}
		}

		if (tempBeforeVictory)
		{
			tempBeforeVictoryCounter -= Time.deltaTime;

			if (tempBeforeVictoryCounter < 0)
			{
				tempBeforeVictory = false;
				// The same victory screen prefab is shown after both a win and a loss, once the
				// delay set by OnGameWin or OnGameLose runs out.
				Instantiate( Resources.Load( "Screens/SOLRALIOVictoryScreen" ) );
			}
		}
		


		// on apple TV & Android touch event does not appear on the touch track log, so we should use other kind of button
		if( Input.GetKeyUp(KeyCode.Escape) )
		{
			if(escapeTimer < 0)
			{
				// An open popup takes priority over every screen, and a Loading popup swallows
				// escape entirely.
				if(MenuManager.getInstance().popUpType == PopUpMainPanel.EPopUpType.NoPopUp)
				{
					// if Victory screen is active, quit it immediately and go to victory screen.
					if (tempBeforeVictory)
					{
						Logger.Log( Logger.Mask_Others, "Start victory screen immediately because of escape button.", gameObject );
						// A negative counter makes the block above spawn the victory screen on the
						// next Update.
						tempBeforeVictoryCounter = -1f;
					}
					else if (pauseScreenActive)
					{
						SOLRALIOPauseScreen pauseScreen = (SOLRALIOPauseScreen)FindObjectOfType(typeof(SOLRALIOPauseScreen));
						SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ButtonBack);
						pauseScreen.OnContinue();
					}				
					else if (menuState == MenuState.TutoShown)
					{
						SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ButtonBack);
						SOLRALIOTutosManager.instance.OnBackDuringExplanation();
					}
					else if (menuState == MenuState.ChallengesReminder)
					{
						SOLRALIOChallengesReminderScreen challengeReminderScreen = (SOLRALIOChallengesReminderScreen)FindObjectOfType(typeof(SOLRALIOChallengesReminderScreen));
						SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ButtonBack);
						challengeReminderScreen.OnTap();
					}
					else if (menuState == MenuState.InventoryConstitution)
					{
						InventoryScreen inventoryScreen = (InventoryScreen)FindObjectOfType(typeof(InventoryScreen));
						SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ButtonBack);
						inventoryScreen.OnDone();
					}
					else if (menuState == MenuState.KotDialog)
					{
						KotDialogScreen kotDialogScreen = (KotDialogScreen)FindObjectOfType(typeof(KotDialogScreen));
						SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ButtonBack);
						kotDialogScreen.OnSkip();
					}
					else if (menuState == MenuState.GameWin)
					{
						SOLRALIOVictoryScreen victoryScreen = (SOLRALIOVictoryScreen)FindObjectOfType(typeof(SOLRALIOVictoryScreen));
						victoryScreen.OnAndroidBackButton();
					}
					else if (menuState == MenuState.NotSetupYet || menuState == MenuState.GameRunning || pauseButtonAccessible)
					{
						if (pauseButtonAccessible && menuState == MenuState.GameRunning)
						{
							Logger.Log( Logger.Mask_Others, "Pause game because of escape button.", gameObject );
							SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ButtonBack);
							shouldPause = true;
						}
						else
						{
							Logger.Log( Logger.Mask_Others, "Doing nothing because game is running but pause button is not accessible.", gameObject );
						}
					}
				}
				else if(MenuManager.getInstance().popUpType != PopUpMainPanel.EPopUpType.NoPopUp
				        && MenuManager.getInstance().popUpType != PopUpMainPanel.EPopUpType.Loading)
				{
					SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ButtonBack);
					PopUpManager.instance.OnEscape();
				}

				// Set even when nothing was handled, so a key-up on the next frame is ignored.
				escapeTimer = 0.1f;
			}
			else
			{
				escapeTimer -= Time.deltaTime;
			}
		}
		else if(escapeTimer > 0) // In case of escape never pressed
		{
			// A frame without a key-up arms the handler again.
			escapeTimer = -1f;
		}

		OnGUIUpdate();
	}

	// use LateUpdate to set shouldPause at the last moment and pausing the game when all the Updates have been run.
	private void LateUpdate()
	{
		if (shouldPause)
		{
			shouldPause = false;
			
			// Guards against a second pause overwriting previousTimeScale with 0.
			if (menuState != MenuState.GamePaused)
				ProcessPause();
		}
	}
	
	void OnGUIUpdate()
	{
		// Instantiate the GUI pauseScreen only when the status changed to GamePaused
		if (menuState == MenuState.GamePaused && ! pauseScreenActive)
		{
			Instantiate( Resources.Load( "Screens/SOLRALIOPauseScreen" ) );
			// Set at once, so later frames in GamePaused do not spawn another screen.
			pauseScreenActive = true;
		}
	}
	
	private void OnGameStart()
	{	
		Time.timeScale = 0f;
		// Deferred to Update rather than launched inside the event handler.
		readyToLaunchStartingScreens = true;
	}
	
	public void OnPause()	// callback from PauseButton script
	{
		shouldPause = true;
	}
	
	private void ProcessPause()
	{
		menuState = MenuState.GamePaused;
		
		// Saved before zeroing; for example, a scale of 1 is saved and later restored by
		// onEndPause.
		previousTimeScale = Time.timeScale;
		Time.timeScale = 0f;

		
	}
	
	private void OnGameLose()
	{		
		Logger.Log( Logger.Mask_Others, "OnGameLose", gameObject );
		menuState = MenuState.GameLose;
		
		// For example, the default 2.0 gives two seconds before the victory screen, unless escape
		// cuts it short.
		tempBeforeVictoryCounter = tempBeforeVictoryDuration;
		tempBeforeVictory = true;
		
	}
	
	private void OnGameWin()
	{
		Logger.Log( Logger.Mask_Others, "OnGameWin", gameObject );
		menuState = MenuState.GameWin;
		
		tempBeforeVictoryCounter = tempBeforeVictoryDuration;
		tempBeforeVictory = true;
		
	}
	
	
	public void onEndPause()
	{
		// the end of the pause screen calls this method (SOLRALIOPauseScreen.OnContinue()).
		Logger.Log( Logger.Mask_Others, "OnEndPause in GUIManager; restore timeScale to "+previousTimeScale, gameObject );
		pauseScreenActive = false;
		Time.timeScale = previousTimeScale;
		
		// On first launch or after a restart, the countdown uses tempBeforeTutoDuration; a resume
		// from an ordinary pause uses tempBeforeTutoDurationAfterPause.
		if (menuState == MenuState.Ready || hasRestarted)
		{
			tempBeforeRunningCounter = Tweakables.tempBeforeTutoDuration;
		}
		else
		{
			tempBeforeRunningCounter = Tweakables.tempBeforeTutoDurationAfterPause;
		}
		menuState = MenuState.TempBeforeTuto;
	}
	
	public void LaunchStartingScreens()
	{
		Time.timeScale = 0f;
		
		CheckChallengesReminder();
	}
	
	private void CheckChallengesReminder()
	{
		MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
		// The reminder only appears in Survival mode with at least one current challenge; every
		// other case passes straight to the story dialog step.
		if (currentMenuGame != null && currentMenuGame.mode == MenuGame.EMenuGameMode.Survival)
		{
			if (ChallengesManager.instance.currentChallenges != null && ChallengesManager.instance.currentChallenges.Length > 0)
			{
				menuState = MenuState.ChallengesReminder;
				Logger.Log( Logger.Mask_Others, "Prompt ChallengesReminderScreen.", gameObject );
				Instantiate( Resources.Load( "Screens/SOLRALIOChallengesReminderScreen" ) );
			}
			else
			{
				OnChallengesReminderScreenEnd();
			}
		}
		else
		{
			OnChallengesReminderScreenEnd();
		}
	}
	
	private void CheckStoryDialog()
	{
		MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
		// The dialog is shown only on a first run in Story mode when storyDialogs has an entry
		// keyed by the round number as a string.
		if (! hasRestarted && currentMenuGame != null && currentMenuGame.mode == MenuGame.EMenuGameMode.Story && GameParameters.GetInstance().storyDialogs.ContainsKey(currentMenuGame.round.ToString()))
		{
			menuState = MenuState.KotDialog;
			Instantiate( Resources.Load( "Screens/KotDialogScreen" ) );

			List<object> missionDialogs = (List<object>)GameParameters.GetInstance().storyDialogs[currentMenuGame.round.ToString()];
			// Music and voice are read from the "music" and "dialog_audio" keys of the first
			// dialog entry.
			string dialogMusic = (string)((Dictionary<string, object>)missionDialogs[0])["music"];
			if (! string.IsNullOrEmpty(dialogMusic))
				GameEventManager.PlayMusic(SoundManager.MusicType.Dialog, dialogMusic);

			// StoryDialogReady is raised here unless a bundle request is pending. In that case
			// OnAssetBundleCacheOrDownloadDone raises it once the bundle arrives.
			bool hasDialogAudio = true;
			string dialogAudioName = (string)((Dictionary<string, object>)missionDialogs[0])["dialog_audio"];
			if (! string.IsNullOrEmpty(dialogAudioName))
			{
				// Kept in a field so the bundle callback can fall back to Resources with the same
				// name.
				dialogAudioPrefab = dialogAudioName;


				// check if dialog audio bundle is cached.
				if (AssetBundleManager.instance.IsAssetBundleCached(dialogAudioPrefab))
				{	
					hasDialogAudio = false;
					Logger.Log( Logger.Mask_AssetBundle | Logger.Mask_Sound, "CheckStoryDialog() "+dialogAudioPrefab+" is cached" );
					AssetBundleManager.instance.CacheOrDownloadAssetBundle(dialogAudioPrefab, AssetBundleManager.RequestAssetBundleType.MissionDialog);
				}
				else
				{
					// load audio dialog from resources
					LoadDialogAudioFromResources(dialogAudioPrefab);
				}
			}
			if (hasDialogAudio)
				GameEventManager.StoryDialogReady();
		}
		else
		{
			GameEventManager.StoryDialogScreenEnd();
		}
	}
	
	private void LoadDialogAudioFromResources(string prefab)
	{
		string resourcesDir = "Sounds/MissionDialogs/";
		// For example, the name "a" loads "Sounds/MissionDialogs/a".
		string fullAssetPath = resourcesDir+prefab;
		Instantiate( Resources.Load( fullAssetPath ) );
	}

	private string dialogAudioPrefab;


	private void OnAssetBundleCacheOrDownloadDone(AssetBundleManager.RequestAssetBundleType requestType, bool success, AssetBundle assetBundle)
	{
		// Only MissionDialog requests are handled; completions of other request types are ignored
		// here.
		if (requestType == AssetBundleManager.RequestAssetBundleType.MissionDialog)
		{
			if (assetBundle != null)
			{
				Instantiate(assetBundle.mainAsset);
				
				// safe unload the asset bundle
				assetBundle.Unload(false);
				assetBundle = null;	
			}
			else
			{
				// if no asset bundle found, load audio dialog from resources
				LoadDialogAudioFromResources(dialogAudioPrefab);
			}

			GameEventManager.StoryDialogReady();
		}
	}

	private void CheckInventory()
	{
		MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
		
		// Cleared so OnInventoryEnd can tell whether the inventory screen built an inventory.
		BoostersManager.currentInventory = null;
		
		bool shouldInventory = false;

		if (currentMenuGame != null && PlayerParameters.getInstance().ShouldPromptInventory()) {
			// Survival mode
			if (currentMenuGame.mode == MenuGame.EMenuGameMode.Survival) {
				if (currentMenuGame.inventory != null) {
				

						foreach (KeyValuePair<string, object> pair in currentMenuGame.inventory) {
						// Inventory counts may arrive boxed as int or as long, so both are
						// checked, and the first positive count opens the screen.
						if ((pair.Value.GetType () == 1.GetType () && (int)pair.Value > 0)
					    || (pair.Value.GetType () == 1L.GetType () && (int)(long)pair.Value > 0)) {
						    Logger.Log( Logger.Mask_Menus, "Open existing inventory.");
						    shouldInventory = true;
						    break;
						}
					}
				} else {
					Logger.Log( Logger.Mask_Menus, "Create new inventory.");
					// A Survival game with no inventory yet also prompts the screen.
					shouldInventory = true;
				}
			} else if (currentMenuGame.mode == MenuGame.EMenuGameMode.Story) {
				// Story mode
				shouldInventory = true;
			}
		}
		
		if (shouldInventory)
		{	
			menuState = MenuState.InventoryConstitution;
			Logger.Log( Logger.Mask_Others, "Prompt InventoryScreen.", gameObject );
			Instantiate( Resources.Load( "Screens/SOLRALIOInventoryScreen" ) );
		}
		else
		{
			// With no inventory screen, the chain goes straight to the game-ready step.
			GameEventManager.GameReadyToStart();
		}
	}
	
	public void OnChallengesReminderScreenEnd()
	{
		CheckStoryDialog();
	}
	
	public void OnStoryDialogScreenEnd()
	{
		CheckInventory();
	}

	public void OnInventoryEnd()
	{
		// inventory can be prompted after KoT Dialogs
		if (BoostersManager.currentInventory == null)
			CheckInventory();
		else
			GameEventManager.GameReadyToStart(); 
	}
	
	public void OnReadyScreenEnd()
	{
		OnGameReadyToStart();
	}
	
	
	void OnGameReadyToStart()
	{
		// Reuses the resume path, so the game starts through the TempBeforeTuto countdown.
		onEndPause(); // end of pause under Tweakables.useTempBeforeTuto delay
		BoostersManager.GetInstance().OnGameLaunched();
		
		GameEventManager.StartGamePlayMusic();
	}
	
	public void PresentingTutoBegan()
	{
		Time.timeScale = 0f;
		menuState = MenuState.TutoShown;
    }
		
	public void PresentingTutoEnded()
	{
        // Time only resumes if a tutorial was actually shown; otherwise the current time scale is
        // kept while the state still becomes GameRunning.
        if (menuState == MenuState.TutoShown)
        {
            Time.timeScale = 1f;
        }

        menuState = MenuState.GameRunning;
    }

	private void OnPauseButtonActive(bool active)
	{
		pauseButtonAccessible = active;
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		Logger.Log( Logger.Mask_Others, "OnApplicationFocus "+focusStatus, gameObject );
		// Losing focus counts as an interruption, so focusStatus is inverted.
		ShouldCheckForAutomaticPause(!focusStatus);
	}
	
	private void ShouldCheckForAutomaticPause(bool pauseStatus)
	{
		// An automatic pause is raised only while the game runs with the pause button accessible
		// and no pause screen open.
		if (pauseStatus && ! pauseScreenActive && pauseButtonAccessible && menuState == MenuState.GameRunning)
		{
			shouldPause = true;
			Logger.Log( Logger.Mask_Others, "Game will be paused because app is interrupted and because game is pausable", gameObject );
		}
	}
}
