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
	/// Tuto round 1 starts with CounterTuto: once an enemy is down its explanation shows, the
	/// counters count on the reminder, then the enemies are to be finished and the step ends.
	/// </summary>
	[Fact]
	public void TheCounterTutoExplainsOnceAnEnemyIsDownCountsTheCountersAndEndsWhenTheEnemiesAreFinished()
	{
		StartEngine();
		MenuGamesManager.getInstance().LaunchNewGameTuto("mick", 1);
		GUIManager gui = LoadFightScene();
		gui.menuState = GUIManager.MenuState.GameRunning;
		PawnPlayer player = QTETests.NewPawn<PawnPlayer>("mick");
		player.gameObject.SetActive(true);
		PawnAI enemy = QTETests.NewPawn<PawnAI>("Punk");
		enemy.gameObject.SetActive(true);
		PawnManager.GetInstance().enemyPawns.Add(enemy);

		// As FightManager does when it spawns the round's first wave.
		GameEventManager.NewEnnemyWave(1, 2);
		Host.Frame();
		SOLRALIOTutosScreen screen = (SOLRALIOTutosScreen)Object.FindObjectOfType(typeof(SOLRALIOTutosScreen));
		Assert.True(screen.explanationPopup.activeSelf);
		Assert.Equal(GUIManager.MenuState.TutoShown, gui.menuState);
		Assert.Equal(0f, Time.timeScale);

		screen.explanationPopup.SendMessage("OnClick");
		Assert.Equal(GUIManager.MenuState.GameRunning, gui.menuState);
		Assert.True(screen.reminderPanel.activeSelf);

		for (int i = 0; i < 10; i++)
		{
			GameEventManager.TargetCounterHit(enemy.GetComponent<Hitable>(), player.GetComponent<Hitable>());
		}
		Assert.Equal("Finish them!", screen.reminderLabel.text);
		Assert.NotNull(Object.FindObjectOfType(typeof(CounterTuto)));

		enemy.hp = 0;
		for (int i = 0; i < 60; i++)
		{
			Host.Frame();
		}
		Assert.Null(Object.FindObjectOfType(typeof(CounterTuto)));
		Assert.Null(Object.FindObjectOfType(typeof(SOLRALIOTutosScreen)));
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
