/// <summary>
/// Shuriken-amount achievement with the lowest of the three requirements, 35.
/// </summary>
public class AchievementGeninNinja : AchievementShurikenAmount
{
    public AchievementGeninNinja() {}

    protected override void InitializeThresholdValue()
    {
        thresholdValue = 35;
    }
}
