using UnityEngine;

/// <summary>
/// Shows a story challenge completed during the fight: a copy of the feedback panel prefab slides in
/// with the challenge, stays, and goes (SOLRALIORewardFeedbackPanel.Launch).
/// </summary>
public class SOLRALIORewardFeedbackManager
{
	static SOLRALIORewardFeedbackManager mInst = null;

	public static SOLRALIORewardFeedbackManager instance
	{
		get
		{
			if (mInst == null)
			{
				mInst = new SOLRALIORewardFeedbackManager();
			}
			return mInst;
		}
	}

	public void PlayReward(Challenge challenge)
	{
		GameObject panelObject = (GameObject)Object.Instantiate(Resources.Load("Screens/ScreenElements/SOLRALIORewardFeedbackPanel"));
		panelObject.GetComponent<SOLRALIORewardFeedbackPanel>().Launch(challenge);
	}
}
