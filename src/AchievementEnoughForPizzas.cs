/*
 * Achievement that measures total money coins earned against a threshold of 100000 and
 * recalculates on each coin-earned event. Its description fills the threshold into the localized
 * text.
 */
using UnityEngine;

public class AchievementEnoughForPizzas : Achievement
{
	public AchievementEnoughForPizzas()
	{
	}

    protected override void InitializeThresholdValue()
    {
        thresholdValue = 100000;
    }

    public override void Enable()
    {
        base.Enable();
        GameEventManager.OnMoneyCoinEarned += OnMoneyCoinEarned;
    }

    public override void Disable()
    {
        base.Disable();
        GameEventManager.OnMoneyCoinEarned -= OnMoneyCoinEarned;
    }

    public override float CalculatePercentComplete()
    {
        // Example: 73,500 coins earned gives 73.5 percent, floored to 73.
        float newPercentComplete = 100f * PlayerParameters.getInstance().getMoneyCoinTotalEarned() / thresholdValue;

        return ValidatePercentComplete(newPercentComplete);
	}

	private void OnMoneyCoinEarned(int increment, int newTotal)
	{
		OnEvent();
	}

    public override string GetDescription()
    {
        return GetDescriptionWithThreshold();
    }
}
