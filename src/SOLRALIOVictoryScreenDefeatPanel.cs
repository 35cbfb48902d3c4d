/*
 * Defeat panel showing the level reached and, in Survival mode only, the final score with spacing;
 * in other modes the score label is hidden.
 */
using UnityEngine;

public class SOLRALIOVictoryScreenDefeatPanel : SOLRALIOVictoryScreenPanel
{
	public UILabel levelLabel;
	public UILabel survivalScoreLabel;

	public void Init(SOLRALIOVictoryScreen _manager, bool _lastScreen, int level)
	{
		levelLabel.text = string.Format(Localization.Get("victory_level"), level.ToString());

		if (MenuManager.getInstance().currentMenuGame != null && MenuManager.getInstance().currentMenuGame.mode == MenuGame.EMenuGameMode.Survival)
		{
			long score = MenuManager.getInstance().currentMenuGame.score;
			survivalScoreLabel.text = string.Format(Localization.Get("victory_survival_defeat_score"), Helper.GetSpacedScore(score));
		}
		else
		{
			NGUITools.SetActive(survivalScoreLabel.gameObject, false);
		}
		
		// base method
		base.Init(_manager, _lastScreen);
	}
	
	public override void Begin ()
	{
		// base.Init leaves the panel inactive, so it is reactivated here before its buttons pop
		// immediately.
		NGUITools.SetActive(gameObject, true);

		base.Begin();
		
		PopButtons(true);
	}
}
