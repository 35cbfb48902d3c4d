/*
 * Keeps the splash object alive across the load that follows and starts loading game parameters.
 * Once they are ready, it creates the startup managers and loads either the intro cutscene or the
 * next menu scene. It removes itself only after the next scene or cutscene reports ready and at
 * least two seconds of real time have passed since Start. The three event subscriptions made in
 * Start are removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Splash screen.
/// </summary>
public class SplashScreen : MonoBehaviour
{
	//scenes
	static string introScene = "intro2";

	private float  timeStamp { get; set; }

	private float timeFromStart
	{
		get {return Time.realtimeSinceStartup - timeStamp;}
	}

	private bool doneLoading = false;

	public bool automaticLoadNextScene = true;

	/// <summary>
	/// Here we start loading the game parameters
	/// </summary>
	void Start ()
	{	

		// This object must survive the scene change it triggers so it can still receive the ready
		// events.
		Object.DontDestroyOnLoad(this.gameObject);
		// Real time, so the two-second minimum is unaffected by time scale.
		timeStamp = Time.realtimeSinceStartup;
		Logger.Log(Logger.Mask_Startup, "SplashScreen Start realtimeSinceStartup: " + Time.realtimeSinceStartup);
		GameEventManager.OnFrontendScreenIsReady += OnNextSceneReady;
		GameEventManager.OnCutSceneStarted += OnCutSceneStarted;
		GameEventManager.OnGameParametersReady += OnGameParametersReady;

		Logger.Log(Logger.Mask_Startup, "GameParameters.GetInstance()");
		GameParameters.checkCachedGameParametersOnStart = true;
		GameParameters.GetInstance();
	}

	void OnDestroy()
	{
		Logger.Log (Logger.Mask_Startup, "--- Loading Async Time " + timeFromStart);
		GameEventManager.OnFrontendScreenIsReady -= OnNextSceneReady;
		GameEventManager.OnCutSceneStarted -= OnCutSceneStarted;
		GameEventManager.OnGameParametersReady -= OnGameParametersReady;
	}

	void OnGameParametersReady()
	{
		Logger.Log(Logger.Mask_Startup, "OnGameParametersReady()");
		if (SoundManager.Instance == null)
		{
			Instantiate(Resources.Load("Sounds/Manager/SoundManager"));
		}

		//Create user
		PlayerParameters.getInstance();
		PlayerParameters.getInstance().CheckCheatPacks();
		
		//Create state machine
		MenuManager.getInstance();
		WrapUpHintsManager hints = WrapUpHintsManager.instance;
		GCManager gcManager = GCManager.instance;
		if (AnalyticManager.GetInstance() == null)
		{
			new GameObject("AnalyticManager").AddComponent<AnalyticManager>();
		}
		KontagentManager kontagent = KontagentManager.instance;

		LoadNextScene();
	}
	/// <summary>
	/// Loads the level asynchronously
	/// </summary>
	void  LoadNextScene ()
	{
		// When this is off, nothing is loaded after the parameters are ready.
		if (automaticLoadNextScene)
		{
			StartCoroutine(LoadLevel());
		}
	}
	
	void OnNextSceneReady()
	{
		Logger.Log(Logger.Mask_Startup, "SplashScreen Done loading next scene after splash screen. Took: " + timeFromStart);
		doneLoading = true;
	}

	void OnCutSceneStarted()
	{
		Logger.Log(Logger.Mask_Startup, "Waited for cutscene to start. Took: " + timeFromStart);
		doneLoading = true;
	}

	/// <summary>
	/// Loads the level using Async API
	/// </summary>
	/// <returns>The level.</returns>
	private IEnumerator LoadLevel() 
	{
		bool showIntro = ShouldShowIntro ();
		// A stored user age of zero or more goes to the lair, otherwise to the lair entry.
		MenuManager.EMenuState nextState = (PlayerParameters.getInstance().GetUserAge() >= 0) ? MenuManager.EMenuState.TurtlesLair : MenuManager.EMenuState.LairEntry;
		AsyncOperation async;
		if (showIntro) 
		{
			MenuManager.getInstance().GoToCutScenePre(introScene, nextState, TurtlesLairManager.ETurtlesLairState.Main);
			async = Application.LoadLevelAdditiveAsync("CutScene");
		} 
		else 
		{
			MenuManager.getInstance().GoToScene(nextState, TurtlesLairManager.ETurtlesLairState.Main);
			async = null;
		}
		// A null yield only waits one frame; with the intro, GoToCutScenePost runs after the
		// additive load of CutScene completes.
		yield return async;

		if (showIntro) {
			MenuManager.getInstance().GoToCutScenePost();
		}
	}
	
	void Update () 
	{
		if (doneLoading && Time.realtimeSinceStartup - timeStamp > 2.0f) 
		{
			Logger.Log(Logger.Mask_Startup, "SplashScreen Done loading and this scene has been shown " + timeFromStart + " Destroying splash screen");
			Destroy(gameObject);
		}
	}

	private bool ShouldShowIntro()
	{
		
		bool doit = true;

		// With the tweakable off, the intro always plays; with it on, the first call clears the
		// stored flag and later launches skip the intro.
		if (Tweakables.showIntroOnlyOnFirstLaunch) 
		{
			if (PlayerPrefsX.GetBool ("showIntroFirstLaunch", true)) 
			{
				PlayerPrefsX.SetBool ("showIntroFirstLaunch", false);
				doit = true;
			}
			else
			{
				doit = false;
			}


		}
		return doit;
	}

}
