using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class TutorialTests
{
	/// <summary>
	/// Tuto round 3 of the game's data: its first wave runs TriggerSuper, whose completion (the
	/// super's start) hands over to QTETuto; a won QTE lets the player finish the enemies, and once
	/// none has hp left the tutorial has no step any more.
	/// </summary>
	[Fact]
	public void TheSuperTutoRoundGoesFromTriggerSuperThroughTheQTEToItsEnd()
	{
		Host.Reset();
		Host.prefsFolder = Path.Combine(Path.GetTempPath(), "tuto-test-" + Path.GetRandomFileName());
		Directory.CreateDirectory(Host.prefsFolder);
		GameParameters.checkCachedGameParametersOnStart = false;
		string character = new List<string>(GameParameters.GetInstance().characters.Keys)[0];
		// The map's launch of the tuto round; the frame loads the fight scene.
		MenuGamesManager.getInstance().LaunchNewGameTuto(character, 3);
		Host.Frame();

		// The loaded fight scene's managers: only their state is used, their loops mostly not run.
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<TeamComboManager>().enabled = false;
		managers.AddComponent<PawnManager>().enabled = false;
		managers.AddComponent<FightManager>().enabled = false;
		managers.AddComponent<ScoreManager>();
		managers.AddComponent<HUDManager>().enabled = false;
		GUIManager gui = managers.AddComponent<GUIManager>();
		gui.enabled = false;
		gui.menuState = GUIManager.MenuState.GameRunning;
		SOLRALIOTutosManager tutos = SOLRALIOTutosManager.instance;

		// As FightManager does when it spawns the round's first wave.
		GameEventManager.NewEnnemyWave(1, 2);
		Host.Frame();
		Assert.NotNull(Object.FindObjectOfType(typeof(TriggerSuper)));
		Assert.False(tutos.CanTimerCancelTPMeter());
		Assert.Equal(3, ScoreManager.GetInstance().superMoveMultiplier);

		// The super button starts the team combo (raised as FightManager's superMoveState does).
		GameEventManager.SuperMoveStateChange(FightManager.GetInstance().GetSuperMoveStartState());
		Host.Frame();
		Assert.Null(Object.FindObjectOfType(typeof(TriggerSuper)));
		Assert.NotNull(Object.FindObjectOfType(typeof(QTETuto)));
		Assert.Equal(5f, tutos.GetQTETimerModifier());
		Assert.False(tutos.ShouldApplyDamages(null, null));

		// As TeamComboManager does when the combo's QTE is won: the enemies may now be finished.
		GameEventManager.LaunchTeamComboUIEndAnim(true);
		Assert.True(tutos.ShouldApplyDamages(null, null));
		Host.Frame();

		Assert.Null(Object.FindObjectOfType(typeof(SOLRALIOTutoStep)));
		Assert.Equal(1f, tutos.GetQTETimerModifier());
		Assert.True(tutos.CanTimerCancelTPMeter());
		Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
	}
}
