using System.Collections.Generic;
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

	[Fact]
	public void MickTeamComboCountsAStrokeThatStartsWhereTheLastOneWasLifted()
	{
		TeamComboManager teamCombo = QTETests.StartTeamComboQTE("mick");
		QTEEventSuperSwipe superSwipe = Assert.IsType<QTEEventSuperSwipe>(teamCombo.qteSequence.GetCurrentQTEEvent());
		Vector3 point = teamCombo.cameraUI.WorldToScreenPoint(superSwipe.transform.position);
		// Two strokes asked, as the QTE sequence sets the count it draws.
		superSwipe.SetParams(point, 2);

		// Each stroke rubs the target, too long to be a tap, and is lifted inside its circle.
		for (int stroke = 0; stroke < 2; stroke++)
		{
			Assert.False(superSwipe.IsCompleted());
			QTETests.Touch(TouchPhase.Began, point);
			for (int i = 0; i < 10; i++)
			{
				QTETests.Touch(TouchPhase.Moved, point + new Vector3(i % 2 == 0 ? 10f : -10f, 0f, 0f));
			}
			QTETests.Touch(TouchPhase.Ended, point);
		}
		Host.Frame();

		Assert.True(superSwipe.IsCompleted());
		Assert.True(teamCombo.success);
		Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
	}

	/// <summary>
	/// Tuto round 1 in the fight scene: once the first wave's enemies have landed, CounterTuto's
	/// explanation stops the fight; read, it leaves its reminder, which counts the player's counters
	/// (taps on a flashing enemy), then asks to finish the enemies. With them down the second wave
	/// brings AllComboTypes: three swipes of each of the four gestures, then the enemies finished
	/// win the round. The player counters a flashing enemy unless Mick's own blow is on its way (a
	/// counter started then cancels it), and else taps or swipes while Mick is idle.
	/// </summary>
	[Fact]
	public void TutoRoundOneTeachesTheCounterThenTheFourGesturesAndIsWon()
	{
		StartEngine();
		MenuGamesManager.getInstance().LaunchNewGameTuto("mick", 1);
		Host.Frame();
		FightTests.LoadFightScene();
		SOLRALIOTutosScreen screen = WaitForExplanation();
		PawnManager pawns = PawnManager.GetInstance();
		PawnPlayer mick = pawns.GetPlayerPawn();
		Assert.All(pawns.enemyPawns, enemy => Assert.Equal(0f, enemy.transform.position.y));
		Assert.Equal(GUIManager.MenuState.TutoShown, GUIManager.GetInstance().menuState);
		Assert.Equal(0f, Time.timeScale);

		screen.explanationPopup.SendMessage("OnClick");
		Assert.Equal(GUIManager.MenuState.GameRunning, GUIManager.GetInstance().menuState);
		Assert.Equal("Counter the attacks 0/10", screen.reminderLabel.text);

		Hitable flashing = null;
		bool won = false;
		GameEventManager.HitableEvent onCounterable = hitable => flashing = hitable;
		GameEventManager.GameEvent onWin = () => won = true;
		GameEventManager.OnCounterableSet += onCounterable;
		GameEventManager.OnGameWin += onWin;
		try
		{
			// A tap on the flashing enemy, else on the closest one (no attack until "Finish them!").
			System.Action<System.Func<bool>> tapUntil = done =>
			{
				for (int i = 0; i < 1500 && !done(); i++)
				{
					Pawn closest = pawns.GetClosestEnemyPawn(mick.transform.position);
					if (flashing != null && flashing.counterable && mick.pawnState != Pawn.PawnState.Attack)
					{
						FightTests.Tap(flashing.GetComponent<Pawn>());
					}
					else if (mick.pawnState == Pawn.PawnState.Idle && closest != null)
					{
						FightTests.Tap(closest);
					}
					Host.Frame();
				}
				Assert.True(done());
			};
			tapUntil(() => screen.reminderLabel.text == "Finish them!");
			tapUntil(() => Object.FindObjectOfType(typeof(CounterTuto)) == null);
			for (int i = 0; i < 60 && screen; i++)
			{
				Host.Frame();
			}
			Assert.False(screen);

			screen = WaitForExplanation();
			Assert.NotNull(Object.FindObjectOfType(typeof(AllComboTypes)));
			screen.explanationPopup.SendMessage("OnClick");
			// Three swipes of each gesture, the way that the reminder tells, started on an enemy.
			string[] ways = { "down", "up", "left", "right" };
			Vector3[] directions = { -Vector3.up, Vector3.up, -Vector3.right, Vector3.right };
			List<int> taught = new List<int>();
			for (int i = 0; i < 2000 && screen.reminderLabel.text != "Finish them!"; i++)
			{
				if (mick.pawnState == Pawn.PawnState.Idle)
				{
					int way = System.Array.FindIndex(ways, w => screen.reminderLabel.text.StartsWith("Swipe " + w + " "));
					if (!taught.Contains(way))
					{
						taught.Add(way);
					}
					Swipe(pawns.GetClosestEnemyPawn(mick.transform.position), directions[way]);
				}
				Host.Frame();
			}
			Assert.Equal(new[] { 0, 1, 2, 3 }, taught);
			Assert.Equal("Finish them!", screen.reminderLabel.text);
			tapUntil(() => won);
		}
		finally
		{
			GameEventManager.OnCounterableSet -= onCounterable;
			GameEventManager.OnGameWin -= onWin;
		}
		Assert.Null(Object.FindObjectOfType(typeof(SOLRALIOTutoStep)));
		Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
	}

	static SOLRALIOTutosScreen WaitForExplanation()
	{
		SOLRALIOTutosScreen screen = null;
		for (int i = 0; i < 300 && (screen == null || !screen.explanationPopup.activeSelf); i++)
		{
			Host.Frame();
			screen = (SOLRALIOTutosScreen)Object.FindObjectOfType(typeof(SOLRALIOTutosScreen));
		}
		Assert.True(screen.explanationPopup.activeSelf);
		return screen;
	}

	/// <summary>
	/// A finger put on the enemy and drawn 200 pixels one way.
	/// </summary>
	static void Swipe(Pawn enemy, Vector3 direction)
	{
		Vector3 point = Camera.main.WorldToScreenPoint(Hitable.GetFloorProjection(enemy.transform.position, Tweakables.pawnHalfHeight));
		QTETests.Touch(TouchPhase.Began, point);
		for (int i = 1; i <= 4; i++)
		{
			QTETests.Touch(TouchPhase.Moved, point + direction * (50f * i));
		}
		QTETests.Touch(TouchPhase.Ended, point + direction * 200f);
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
