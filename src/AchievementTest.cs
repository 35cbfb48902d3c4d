/*
 * Test achievement advanced by test events. Each event adds 30 to a pending value, and
 * CalculatePercentComplete adds that value to current progress and then consumes it.
 */
using UnityEngine;

public class AchievementTest : Achievement
{
	private float testValue;
	
	public AchievementTest()
	{
		testValue = 0f;
	}

    public override void Enable()
    {
        base.Enable();
        GameEventManager.OnAchievementTest += OnAchievementTest;
    }

    public override void Disable()
    {
        base.Disable();
        GameEventManager.OnAchievementTest -= OnAchievementTest;
    }

    public override float CalculatePercentComplete()
    {
        // Example: four events give 30, 60, 90, then 120 capped to 100.
        float testPercentComplete = percentComplete + testValue;
        testValue = 0f;

        return ValidatePercentComplete(testPercentComplete);
	}

	private void OnAchievementTest()
	{
		testValue += 30f;
		
		OnEvent();
	}
}
