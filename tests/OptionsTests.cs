/*
 * Checks that the options screen's reset, once confirmed through its pop-up, clears the profile's
 * battle count, so that the next game start counts exactly one battle.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The lair's options screen: its reset button, confirmed with the pop-up's Ok button.
/// </summary>
[Collection("Engine")]
public class OptionsTests
{
	[Fact]
	public void AResetProfileCountsEachLaterBattleOnce()
	{
		Host.Reset();
		// A new random folder under the temp path gives this run its own prefs storage.
		Host.prefsFolder = Path.Combine(Path.GetTempPath(), "options-test-" + Path.GetRandomFileName());
		Directory.CreateDirectory(Host.prefsFolder);
		GameParameters.checkCachedGameParametersOnStart = false;
		GameParameters.GetInstance();
		PlayerParameters player = PlayerParameters.getInstance();
		GameEventManager.GameReadyToStart();
		// The count is above zero before the reset, so the zero checked later comes from the reset
		// itself.
		Assert.True(player.GetBattleCount() > 0);
		// The lair, with its front-end tutorials, which a reset offers again.
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.TurtlesLair, TurtlesLairManager.ETurtlesLairState.Main);
		Host.Frame();
		TurtlesLairManager lair = SceneObjects.MakeLair();
		lair.gameObject.AddComponent<SOLRALIOFrontendTutosManager>();
		// Thirty frames let the lair start up before the log is cleared, so only exceptions raised
		// by the reset are checked.
		for (int i = 0; i < 30; i++)
		{
			Host.Frame();
		}
		Host.log.Clear();

		lair.menuOptions.GetComponent<MenuOptions>().OnReset();
		Host.Frame();
		Assert.Equal(PopUpMainPanel.EPopUpType.ResetGameConfirmation, MenuManager.getInstance().popUpType);
		// Nothing is cleared until the pop-up's Ok button receives its click.
		PopUpManager.instance.mainPanel.transform.Find("ResetGameConfirmation/OkButton").gameObject.SendMessage("OnClick");

		Assert.Equal(0, player.GetBattleCount());
		GameEventManager.GameReadyToStart();
		// Going from 0 to 1 shows that one game start adds one battle after a reset.
		Assert.Equal(1, player.GetBattleCount());
		Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
	}
}
