/// <summary>
/// Holds the parts of one scored attack (base score, multiplier, variety score, damage, total and
/// attack name), stored as given by the constructor; it computes nothing itself.
/// </summary>
public class ScoreElements
{
    public int baseScore;
    public int multiplier;
    public int varietyScore;
    public int damage;
    public int totalScore;
    public string attackName;

    public ScoreElements(int baseScore_, int multiplier_, int varietyScore_, int damage_, int totalScore_, string attackName_)
    {
        this.baseScore = baseScore_;
        this.multiplier = multiplier_;
        this.varietyScore = varietyScore_;
        this.damage = damage_;
        this.totalScore = totalScore_;
        this.attackName = attackName_;
    }
}
