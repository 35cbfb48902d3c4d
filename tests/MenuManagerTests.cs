/*
 * Checks MenuManager's scene changes against the host's list of loaded levels. The first test
 * counts the levels each state event sees. The second drives a story round through its beginning
 * cutscene into the fight. Shared things the tests change, the event handlers and the round's
 * cutscene, are put back in finally blocks.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MenuManagerTests
{
	[Fact]
	public void GoToSceneTellsOfTheStateAndAsksTheEngineForItsScene()
	{
		Host.Reset();
		MenuManager menuManager = MenuManager.getInstance();
		List<string> events = new List<string>();
		MenuManager.MenuStateEvent onWill = state => events.Add("will " + state + ", levels " + Host.loadedLevels.Count);
		MenuManager.MenuStateEvent onArrived = state => events.Add("arrived " + state + ", levels " + Host.loadedLevels.Count);
		menuManager.OnWillArriveInState += onWill;
		menuManager.OnArrivedInState += onArrived;
		try
		{
			// Set to another state first, so the check below shows that GoToScene wrote Main.
			TurtlesLairManager.initialState = TurtlesLairManager.ETurtlesLairState.Map;
			menuManager.GoToScene(MenuManager.EMenuState.TurtlesLair, TurtlesLairManager.ETurtlesLairState.Main);

			Assert.Equal(MenuManager.EMenuState.TurtlesLair, menuManager.menuState);
			Assert.Equal(TurtlesLairManager.ETurtlesLairState.Main, TurtlesLairManager.initialState);
			Assert.Equal(new List<string> { "TurtlesLair" }, Host.loadedLevels);
			// Zero levels at the will event and one at the arrived event: the first is raised
			// before the scene is asked for, the second after it.
			Assert.Equal(new List<string> { "will TurtlesLair, levels 0", "arrived TurtlesLair, levels 1" }, events);
		}
		finally
		{
			menuManager.OnWillArriveInState -= onWill;
			menuManager.OnArrivedInState -= onArrived;
		}
	}

	[Fact]
	public void AStoryRoundWithABeginningCutscenePlaysItBeforeTheFight()
	{
		Host.Reset();
		Host.prefsFolder = Path.Combine(Path.GetTempPath(), "menus-test-" + Path.GetRandomFileName());
		Directory.CreateDirectory(Host.prefsFolder);
		GameParameters.checkCachedGameParametersOnStart = false;
		GameParameters gp = GameParameters.GetInstance();
		RoundInfo round1 = gp.roundLists[0];
		// The round comes from the game parameters shared by the tests, so its cutscene is saved
		// here and restored afterwards.
		string formerCutscene = round1.beginningCutscene;
		round1.beginningCutscene = "intro2";
		try
		{
			string character = new List<string>(gp.characters.Keys)[0];
			MenuGamesManager.getInstance().LaunchNewGameStory(1, character, null);

			Assert.Equal(MenuManager.EMenuState.CutScene, MenuManager.getInstance().menuState);
			Assert.Equal("intro2", CutSceneManager.cutSceneRef);
			Assert.Equal(new List<string> { "CutScene" }, Host.loadedLevels);

			// The cutscene scene's end.
			new GameObject("CutSceneManager").AddComponent<CutSceneManager>().OnDone();
			Assert.Equal(MenuManager.EMenuState.IngameScene, MenuManager.getInstance().menuState);
			Assert.Equal(new List<string> { "CutScene", "loadingScene" }, Host.loadedLevels);
			// The fight is still round 1 once the cutscene is over.
			Assert.Equal(1, MenuManager.getInstance().currentMenuGame.round);
		}
		finally
		{
			round1.beginningCutscene = formerCutscene;
		}
	}
}
