using System.Collections.Generic;

/// <summary>
/// Starts a game from the map: makes its MenuGame, hands it to MenuManager and goes to the fight,
/// through the round's beginning cutscene when it has one.
/// </summary>
public class MenuGamesManager
{
	private static MenuGamesManager instance;

	public static MenuGamesManager getInstance()
	{
		if (instance == null)
		{
			instance = new MenuGamesManager();
		}
		return instance;
	}

	public void LaunchNewGameStory(int round, string character, Dictionary<string, object> inventory)
	{
		MenuGame game = new MenuGame(character, MenuGame.EMenuGameMode.Story);
		game.round = round;
		game.inventory = inventory;
		LaunchGame(game);
	}

	/// <summary>
	/// The new game replaces the saved survival game (PlayerParameters saves it on the event).
	/// </summary>
	public void LaunchNewGameSurvival(string character, Dictionary<string, object> inventory)
	{
		MenuGame game = new MenuGame(character, MenuGame.EMenuGameMode.Survival);
		game.inventory = inventory;
		GameEventManager.PlayerLaunchedASurvivalGame(game);
		LaunchGame(game);
	}

	public void LaunchNewGameTuto(string character, int round)
	{
		MenuGame game = new MenuGame(character, MenuGame.EMenuGameMode.Tuto);
		game.round = round;
		// A tuto has no inventory.
		game.inventory = null;
		LaunchGame(game);
	}

	public void LaunchGame(MenuGame game)
	{
		Logger.Log(Logger.Mask_Menus, "Launch " + game.mode + " game, round " + game.round + ", " + game.currentCharacter);
		MenuManager.getInstance().currentMenuGame = game;
		if (!MenuManager.getInstance().CheckAndLaunchStoryBeginningCutScene())
		{
			SOLRALIOTutosManager.instance.SetupSpecialSettings();
			MenuManager.getInstance().GoToScene(MenuManager.EMenuState.IngameScene, TurtlesLairManager.ETurtlesLairState.Main);
		}
	}
}
