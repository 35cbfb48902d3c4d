using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The fight's own screens, made from their prefabs by the game's code and used through the calls
/// their buttons make (a click on a button object) and the back key.
/// </summary>
[Collection("Engine")]
public class FightScreensTests
{
	[Fact]
	public void ThePauseScreenContinuesOnItsButtonAndTheBackKeyAndQuitsToTheMap()
	{
		StartEngine();
		MenuGamesManager.getInstance().LaunchNewGameStory(1, "mick", null);
		GUIManager gui = LoadFightScene();
		gui.menuState = GUIManager.MenuState.GameRunning;

		SOLRALIOPauseScreen pauseScreen = Pause(gui);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("Round 1", pauseScreen.roundLabel.text);
		Assert.True(pauseScreen.storyItems.activeSelf);

		Click(pauseScreen.gameObject, "Buttons/ContinueButton");
		Host.Frame();
		Assert.Null(Object.FindObjectOfType(typeof(SOLRALIOPauseScreen)));
		Assert.Equal(1f, Time.timeScale);
		RunUntil(gui, GUIManager.MenuState.GameRunning);

		Pause(gui);
		Host.keysDown.Add(KeyCode.Escape);
		Host.Frame();
		Host.Frame();
		Assert.Null(Object.FindObjectOfType(typeof(SOLRALIOPauseScreen)));
		RunUntil(gui, GUIManager.MenuState.GameRunning);

		Click(Pause(gui).gameObject, "Buttons/QuitButton");
		Host.Frame();
		Assert.Equal("TurtlesLair", Host.loadedLevels[Host.loadedLevels.Count - 1]);
		Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
	}

	/// <summary>
	/// Mick's team combo QTE is a super swipe: the target counts the passes of the finger into it
	/// and the QTE is won once none is left.
	/// </summary>
	[Fact]
	public void MickTeamComboIsWonBySwipingThroughTheTargetAsOftenAsItAsks()
	{
		TeamComboManager teamCombo = QTETests.StartTeamComboQTE("mick");
		QTEEventSuperSwipe superSwipe = Assert.IsType<QTEEventSuperSwipe>(teamCombo.qteSequence.GetCurrentQTEEvent());
		Vector3 target = teamCombo.cameraUI.WorldToScreenPoint(superSwipe.transform.position);
		Vector3 aside = target + new Vector3(300f, 0f, 0f);

		// No input, no win.
		Host.Frame();
		Assert.Equal(TeamComboManager.State.QTE, teamCombo.currentState);

		// Round 1 asks for 3 to 5 passes.
		QTETests.Touch(TouchPhase.Began, aside);
		int passes = 0;
		while (!superSwipe.IsCompleted() && passes < 10)
		{
			QTETests.Touch(TouchPhase.Moved, target);
			QTETests.Touch(TouchPhase.Moved, aside);
			passes++;
		}
		QTETests.Touch(TouchPhase.Ended, aside);
		Host.Frame();

		Assert.InRange(passes, 3, 5);
		Assert.Equal(TeamComboManager.State.Playing, teamCombo.currentState);
		Assert.True(teamCombo.success);
		Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
	}

	/// <summary>
	/// Tuto round 1 in the fight scene: once the first wave's enemies have landed, CounterTuto's
	/// explanation stops the fight; read, it leaves its reminder, which counts the player's counters
	/// (taps on a flashing enemy), then asks to finish the enemies; with them down the round goes on
	/// to its next step.
	/// </summary>
	[Fact]
	public void TheCounterTutoExplainsOnceAnEnemyIsDownCountsTheCountersAndEndsWhenTheEnemiesAreFinished()
	{
		StartEngine();
		MenuGamesManager.getInstance().LaunchNewGameTuto("mick", 1);
		Host.Frame();
		LoadFightSceneWithPawns();
		SOLRALIOTutosScreen screen = null;
		for (int i = 0; i < 300 && screen == null; i++)
		{
			Host.Frame();
			screen = (SOLRALIOTutosScreen)Object.FindObjectOfType(typeof(SOLRALIOTutosScreen));
		}
		PawnManager pawns = PawnManager.GetInstance();
		Assert.All(pawns.enemyPawns, enemy => Assert.Equal(0f, enemy.transform.position.y));
		Assert.True(screen.explanationPopup.activeSelf);
		Assert.Equal(GUIManager.MenuState.TutoShown, GUIManager.GetInstance().menuState);
		Assert.Equal(0f, Time.timeScale);

		screen.explanationPopup.SendMessage("OnClick");
		Assert.Equal(GUIManager.MenuState.GameRunning, GUIManager.GetInstance().menuState);
		Assert.Equal("Counter the attacks 0/10", screen.reminderLabel.text);

		Hitable flashing = null;
		GameEventManager.HitableEvent onCounterable = hitable => flashing = hitable;
		GameEventManager.OnCounterableSet += onCounterable;
		try
		{
			for (int i = 0; i < 600 && screen.reminderLabel.text != "Finish them!"; i++)
			{
				if (flashing != null)
				{
					FightTests.Tap(flashing.GetComponent<Pawn>());
					flashing = null;
				}
				Host.Frame();
			}
		}
		finally
		{
			GameEventManager.OnCounterableSet -= onCounterable;
		}
		Assert.Equal("Finish them!", screen.reminderLabel.text);

		// The enemies finished (their fall is the fight's part).
		foreach (Pawn enemy in pawns.enemyPawns)
		{
			enemy.hp = 0;
		}
		for (int i = 0; i < 60; i++)
		{
			Host.Frame();
		}
		Assert.Null(Object.FindObjectOfType(typeof(CounterTuto)));
		Assert.False(screen);
		Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
	}

	static void StartEngine()
	{
		Host.Reset();
		Host.prefsFolder = Path.Combine(Path.GetTempPath(), "fight-screens-test-" + Path.GetRandomFileName());
		Directory.CreateDirectory(Host.prefsFolder);
		GameParameters.checkCachedGameParametersOnStart = false;
		GameParameters.GetInstance();
		MenuManager.getInstance().popUpType = PopUpMainPanel.EPopUpType.NoPopUp;
	}

	/// <summary>
	/// The frame that loads the fight scene, and the scene's managers, with the GUI's own loop running.
	/// </summary>
	static GUIManager LoadFightScene()
	{
		Host.Frame();
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<TeamComboManager>().enabled = false;
		managers.AddComponent<PawnManager>().enabled = false;
		managers.AddComponent<FightManager>().enabled = false;
		managers.AddComponent<ScoreManager>();
		managers.AddComponent<HUDManager>().enabled = false;
		GUIManager gui = managers.AddComponent<GUIManager>();
		Host.Frame();
		return gui;
	}

	/// <summary>
	/// The HUD's pause button (HUDManager.OnPause) and the frames that bring up the pause screen.
	/// </summary>
	static SOLRALIOPauseScreen Pause(GUIManager gui)
	{
		gui.OnPause();
		Host.Frame();
		Host.Frame();
		Host.Frame();
		Assert.Equal(GUIManager.MenuState.GamePaused, gui.menuState);
		return (SOLRALIOPauseScreen)Object.FindObjectOfType(typeof(SOLRALIOPauseScreen));
	}

	/// <summary>
	/// The fight scene's own objects, as FightTests builds them: cameras, and the SceneLoaderManager
	/// with its managers and HUD (whose camera the tutorials' hand reads).
	/// </summary>
	static void LoadFightSceneWithPawns()
	{
		GameObject mainCamera = FightTests.NewCamera("Main Camera");
		mainCamera.tag = "MainCamera";
		mainCamera.transform.position = new Vector3(0f, 6f, -10f);
		mainCamera.transform.rotation = Quaternion.Euler(30f, 0f, 0f);
		mainCamera.AddComponent<CameraManager>();
		FightTests.NewCamera("CameraTeamCombo");
		FightTests.NewCamera("CameraTeamComboUI");
		new GameObject("AnimatedCamera").AddComponent<Animation>();
		new GameObject("AnimatedPawnLocator").AddComponent<Animation>();
		GameObject assets = new GameObject("Assets");
		assets.SetActive(false);
		GameObject managers = FightTests.Child(assets, "Managers");
		managers.AddComponent<PawnManager>();
		managers.AddComponent<FightManager>().arenaLimits = new Rect(-5f, -4f, 10f, 8f);
		managers.AddComponent<HitableManager>();
		managers.AddComponent<ScoreManager>();
		managers.AddComponent<BoostersManager>();
		managers.AddComponent<GameController>();
		GameObject hud = FightTests.Child(assets, "HUD");
		hud.AddComponent<GUIManager>();
		FightTests.Wire(hud.AddComponent<HUDManager>(), 3);
		FightTests.NewCamera("HUDCamera").transform.parent = hud.transform;
		GameObject scene = new GameObject("SceneLoader");
		scene.SetActive(false);
		SceneLoaderManager loader = scene.AddComponent<SceneLoaderManager>();
		loader.managers = managers;
		loader.HUD = hud;
		loader.loadBasicStructures = true;
		scene.SetActive(true);
	}

	static void RunUntil(GUIManager gui, GUIManager.MenuState state)
	{
		for (int i = 0; i < 300 && gui.menuState != state; i++)
		{
			Host.Frame();
		}
		Assert.Equal(state, gui.menuState);
	}

	static void Click(GameObject root, string path)
	{
		root.transform.Find(path).gameObject.SendMessage("OnClick");
	}
}
