/// <summary>
/// Plain record of an enemy type name with its count and level.
/// </summary>
public class WaveEnemyInfo
{
	public WaveEnemyInfo(int count_, string type_, int level_)
	{
		count = count_;
		type = type_;
		level = level_;
	}
	
	public int count { get; set; }
	public string type { get; set; }
	public int level { get; set; }
}
