/// <summary>
/// Shuriken-amount achievement requiring 105, the highest of the three thresholds.
/// </summary>
public class AchievementJoninNinja : AchievementShurikenAmount
{
    public AchievementJoninNinja() {}

    protected override void InitializeThresholdValue()
    {
        thresholdValue = 105;
    }
}
