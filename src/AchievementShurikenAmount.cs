/*
 * Achievement that measures the x component of GetThumbsAmount(-1) against a required count, which
 * subclasses set as thresholdValue. It recalculates on every thumb win and fills the threshold
 * into its description.
 */
using UnityEngine;

public class AchievementShurikenAmount : Achievement
{
	public AchievementShurikenAmount()
	{
	}

    public override void Enable()
    {
        base.Enable();
        GameEventManager.OnThumbWon += OnThumbWon;
    }

    public override void Disable()
    {
        base.Disable();
        GameEventManager.OnThumbWon -= OnThumbWon;
    }

	protected virtual int GetRequiredThumbAmount()
	{
		return thresholdValue;
	}

	private void OnThumbWon()
	{
		OnEvent();
	}
	
	public override float CalculatePercentComplete()
	{
		// Example: 21 owned of 35 required gives 60 percent.
		float newPercentComplete = 100f * PlayerParameters.getInstance().GetThumbsAmount(-1).x / GetRequiredThumbAmount();

        return ValidatePercentComplete(newPercentComplete);
	}

    public override string GetDescription()
    {
        return GetDescriptionWithThreshold();
    }
}
