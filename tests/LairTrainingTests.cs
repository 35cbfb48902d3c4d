using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The lair's training screen on the game's data: mick's first perk costs 500 coins.
/// </summary>
[Collection("Engine")]
public class LairTrainingTests
{
	[Fact]
	public void APerkBoughtInTrainingIsGivenAndTheTurtleOnScreenCheers()
	{
		Host.Reset();
		Host.prefsFolder = Path.Combine(Path.GetTempPath(), "training-test-" + Path.GetRandomFileName());
		Directory.CreateDirectory(Host.prefsFolder);
		GameParameters.checkCachedGameParametersOnStart = false;
		GameParameters.GetInstance();
		// The profile outlives a test: mick is the last turtle chosen, as after a character selection.
		PlayerParameters.getInstance().SetLastCharacterChosen("mick");
		Object.Instantiate(Resources.Load("Sounds/Manager/SoundManager"));
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.TurtlesLair, TurtlesLairManager.ETurtlesLairState.Main);
		Host.Frame();
		TurtlesLairManager lair = SceneObjects.MakeLair();
		// The scene's buy button with its label, and the scroll menu's item.
		MenuTraining training = lair.menuTraining.GetComponent<MenuTraining>();
		SceneObjects.Wire(training.buyButton, 1);
		SceneObjects.Add<TurtlesLairScrollMenuItem>(lair.scrollMenu.menuItemPrefab, 1);
		lair.scrollMenu.menuItemPrefab.AddComponent<BoxCollider>();
		lair.scrollMenu.menuItemPrefab.AddComponent<ButtonSoundArena>();
		for (int i = 0; i < 400; i++)
		{
			// The lair starts; then the training screen is reached as the shop's training item reaches it.
			if (i == 30)
			{
				lair.GoTo(TurtlesLairManager.ETurtlesLairState.Training);
			}
			// Three seconds on, the screen has come and takes input again.
			if (i == 120)
			{
				Assert.False(lair.transitionCollider.activeSelf);
			}
			Host.Frame();
		}
		Pawn turtle = lair.currentDisplayedPawn.GetComponent<Pawn>();
		Assert.Equal("mick", turtle.pawnName);
		Assert.Equal("mick_health", MenuTraining.selectedPurchaseItemName);
		PlayerParameters player = PlayerParameters.getInstance();
		Assert.False(player.getCharacter("mick").IsPerkUnlocked("mick_health"));
		player.addMoneyCoin(500 - player.getMoneyCoin());
		Host.log.Clear();

		training.OnPurchase();

		Assert.Equal(0, player.getMoneyCoin());
		Assert.True(player.getCharacter("mick").IsPerkUnlocked("mick_health"));
		Assert.Equal(Pawn.PawnState.Victory, turtle.pawnState);
		Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
	}
}
