/// <summary>
/// Rewards given once for good, kept in the profile's hidden rewards: the gold medal of each story
/// level.
/// </summary>
public class HiddenRewardsManager
{
	private const string GOLD_MEDAL_KEY = "goldMedal_";

	private static HiddenRewardsManager mInst = null;

	public static HiddenRewardsManager instance
	{
		get
		{
			if (mInst == null)
			{
				mInst = new HiddenRewardsManager();
			}
			return mInst;
		}
	}

	public void EarnedGoldMedal(int round)
	{
		PlayerParameters.getInstance().EarnedHiddenReward(GOLD_MEDAL_KEY + round.ToString());
		PlayerParameters.getInstance().Save();
	}

	public bool HasPlayerWonGoldMedal(int round)
	{
		return PlayerParameters.getInstance().DidPlayerEarnHiddenReward(GOLD_MEDAL_KEY + round.ToString());
	}
}
