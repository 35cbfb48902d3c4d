/// <summary>
/// Shuriken-amount achievement requiring 70, the middle of the three thresholds.
/// </summary>
public class AchievementChuninNinja : AchievementShurikenAmount
{
    public AchievementChuninNinja() {}

    protected override void InitializeThresholdValue()
    {
        thresholdValue = 70;
    }
}
