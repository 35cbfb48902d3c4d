using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Sends the first-time user experience steps and the virtual good sales to the analytics service;
/// made at start. Holds the names of the steps and of the categories of sales.
/// </summary>
public class KontagentManager
{
	private static KontagentManager _instance;

	public static KontagentManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new KontagentManager();
			}
			return _instance;
		}
	}

	private KontagentManager()
	{
		GameEventManager.OnFTUECompleteStep += OnFTUECompleteStep;
		GameEventManager.OnVirtualGoodSale += OnVirtualGoodSale;
	}

	private void OnFTUECompleteStep(FTUESteps step)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters["Step"] = ((int)step + 1).ToString("00", CultureInfo.InvariantCulture) + "_" + step;
		AnalyticsService.LogEvent("FTUE", parameters);
	}

	private void OnVirtualGoodSale(string itemName, string itemCategory, int cost)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters["ItemName"] = itemName;
		parameters["Category"] = itemCategory;
		parameters["Cost"] = cost.ToString(CultureInfo.InvariantCulture);
		AnalyticsService.LogEvent("VirtualGoodSale", parameters);
	}

	// Categories of virtual good sales
	public const string BOOST_CATEGORY = "Boost";
	public const string WEAPONS_CATEGORY = "Weapons";
	public const string NINJUTSUS_CATEGORY = "Ninjutsus";
	public const string TRAINING_CATEGORY = "Training";

	/// <summary>
	/// The first-time user experience steps, in the order a new player meets them.
	/// </summary>
	public enum FTUESteps
	{
		FrontendTuto1Dialog,
		FrontendTuto1BlinkingHand,
		FrontendTuto1TapSplinter,
		Tutorial1Fight,
		Tutorial1LastSwipe,
		Tutorial1CounterDialog,
		Tutorial1FirstCounter,
		Tutorial1LastCounter,
		Tutorial1PMDialog,
		Tutorial1PM1,
		Tutorial1PM2,
		Tutorial1PM3,
		Tutorial1PM4,
		Tutorial1Win,
		Tutorial1MapButton,
		MapMenuAfterTutorial1,
		Level1Fight,
		Level1Dialog,
		Level1Tap,
		Level1Win,
		Level1ScoreContinueButton,
		Level1LeaderboardsContinueButton,
		Level1RewardOpen,
		Level1RewardFirstTap,
		MapMenuAfterLevel1,
		Tutorial2Opening,
		Tutorial2Fight,
		Tutorial2Dialog,
		Tutorial2FirstGuardBreak,
		Tutorial2Win,
		Tutorial3Fight,
		Tutorial3Dialog,
		Tutorial3PowerButton,
		Tutorial3QTE1Success,
		Tutorial3QTE2Success,
		Tutorial3QTE3Success,
		Tutorial3QTE4Success,
		Tutorial3Win,
		Tutorial4Fight,
		Tutorial4Dialog,
		Tutorial4Combo,
		Tutorial4JuggleDialog,
		Tutorial4FirstAirAttack,
		Tutorial4LastAirAttack,
		Tutorial4Win
	}
}
