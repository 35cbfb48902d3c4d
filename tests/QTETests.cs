using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// A team combo's QTE, built from the round's QTE settings when the combo animation raises its
/// slow motion event, and played with touches that go through the game's GameController as in a
/// fight.
/// </summary>
[Collection("Engine")]
public class QTETests
{
	[Fact]
	public void RaphTeamComboTapsEveryTargetAndTheQTESucceeds()
	{
		TeamComboManager teamCombo = StartTeamComboQTE("raph");
		Assert.Equal(TeamComboManager.State.QTE, teamCombo.currentState);

		// Round 1 asks for 2 or 3 taps, on a 3 x 3 grid where each point takes its neighbours' cells
		// (the middle one leaves no other); each is tapped where the event shows on the UI camera.
		int taps = 0;
		QTEEvent qte;
		while ((qte = teamCombo.qteSequence.GetCurrentQTEEvent()) != null && taps < 10)
		{
			Assert.IsType<QTEEventTap>(qte);
			Vector3 point = teamCombo.cameraUI.WorldToScreenPoint(qte.transform.position);
			Touch(TouchPhase.Began, point);
			Touch(TouchPhase.Ended, point);
			Assert.True(qte.IsCompleted());
			taps++;
		}
		Host.Frame();

		Assert.InRange(taps, 1, 3);
		Assert.Equal(TeamComboManager.State.Playing, teamCombo.currentState);
		Assert.True(teamCombo.success);
		Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
	}

	[Fact]
	public void LeoTeamComboSwipesTheArrowFromItsOriginToItsEnd()
	{
		TeamComboManager teamCombo = StartTeamComboQTE("leo");
		QTEEventSwipe swipe = (QTEEventSwipe)teamCombo.qteSequence.GetCurrentQTEEvent();

		// A tap on the arrow's origin is no swipe.
		Touch(TouchPhase.Began, swipe.origin);
		Touch(TouchPhase.Ended, swipe.origin);
		Assert.False(swipe.IsCompleted());

		Touch(TouchPhase.Began, swipe.origin);
		for (int i = 1; i <= 6; i++)
		{
			Touch(TouchPhase.Moved, Vector3.Lerp(swipe.origin, swipe.destination, i / 6f));
		}
		Touch(TouchPhase.Ended, swipe.destination);
		Host.Frame();

		Assert.True(swipe.IsCompleted());
		Assert.Null(teamCombo.qteSequence.GetCurrentQTEEvent());
		Assert.Equal(TeamComboManager.State.Playing, teamCombo.currentState);
		Assert.True(teamCombo.success);
		Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
	}

	/// <summary>
	/// The fight's managers and cameras, the player pawn (the given turtle) and its target, with the
	/// team combo playing when the player's animation raises the slow motion event.
	/// </summary>
	internal static TeamComboManager StartTeamComboQTE(string turtle)
	{
		Host.Reset();
		Host.prefsFolder = Path.Combine(Path.GetTempPath(), "qte-test-" + Path.GetRandomFileName());
		Directory.CreateDirectory(Host.prefsFolder);
		GameParameters.checkCachedGameParametersOnStart = false;
		GameParameters.GetInstance();

		FightTests.NewCamera("Main Camera").tag = "MainCamera";
		FightTests.NewCamera("CameraTeamCombo");
		FightTests.NewCamera("CameraTeamComboUI");
		new GameObject("AnimatedCamera").AddComponent<Animation>();
		new GameObject("AnimatedPawnLocator").AddComponent<Animation>();

		GameObject managers = new GameObject("Managers");
		TeamComboManager teamCombo = managers.AddComponent<TeamComboManager>();
		// Only their state is used: the pawns are placed here, not spawned from the round's
		// waves, and the fight's own loop (which needs the HUD) is not run.
		managers.AddComponent<PawnManager>().enabled = false;
		FightManager fightManager = managers.AddComponent<FightManager>();
		fightManager.enabled = false;
		managers.AddComponent<GameController>();
		Host.Frame();

		PawnPlayer player = NewPawn<PawnPlayer>(turtle);
		// Its controller wakes (it makes the pawn the main player's) but is not run: there is no
		// animation rig to drive.
		player.gameObject.AddComponent<PawnPlayerController>().enabled = false;
		player.gameObject.SetActive(true);
		PawnAI enemy = NewPawn<PawnAI>("Punk");
		enemy.gameObject.SetActive(true);
		Host.Frame();

		fightManager.superMoveState = FightManager.SuperMoveState.TeamCombo;
		teamCombo.target = enemy;
		teamCombo.currentState = TeamComboManager.State.Playing;
		GameEventManager.TeamComboSlowMotion(player, null);
		Host.Frame();
		return teamCombo;
	}

	/// <summary>
	/// Made inactive so that its name is set before it wakes, as a prefab's would be.
	/// </summary>
	static T NewPawn<T>(string pawnName) where T : Pawn
	{
		GameObject go = new GameObject(pawnName);
		go.SetActive(false);
		go.AddComponent<Rigidbody>();
		go.AddComponent<Hitable>();
		T pawn = go.AddComponent<T>();
		pawn.pawnName = pawnName;
		pawn.pawnType = pawnName;
		return pawn;
	}

	internal static void Touch(TouchPhase phase, Vector3 position)
	{
		Touch touch = new Touch();
		touch.fingerId = 0;
		touch.phase = phase;
		touch.position = new Vector2(position.x, position.y);
		Host.touches.Clear();
		Host.touches.Add(touch);
		Host.Frame();
		Host.touches.Clear();
	}
}
