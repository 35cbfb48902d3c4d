using UnityEngine; 

public class MenuMapRankingsPlayerItem : MonoBehaviour
{
	public UILabel playerNameLabel;
	public UILabel playerScoreLabel;

	public void Init(int rank, string playerName, long playerScore, bool highlight = false)
	{
		// Negative ranks are shown as "??".
		string rankString = (rank >= 0) ? rank.ToString() : "??";
		playerNameLabel.text = rankString + ". " + playerName;
		playerScoreLabel.text = Helper.GetSpacedScore(playerScore);

		if(highlight)
		{
			playerNameLabel.color = Color.yellow;
			playerScoreLabel.color = Color.yellow;
		}
		else
		{
			playerNameLabel.color = Color.white;
			playerScoreLabel.color = Color.white;
		}

		// Adjust to remove string
		string playerNameText = playerNameLabel.text;
		int playerNameWidth = playerNameLabel.width;
		int playerScoreWidth = playerScoreLabel.width;
		int maxWidth = (int)(playerScoreLabel.transform.localPosition.x - playerNameLabel.transform.localPosition.x - 50f);
		// Each pass drops four characters and adds "..." (net one shorter) until the name fits,
		// but stops if the score alone takes three quarters of the width, the name has 7
		// characters or fewer, or the text is down to 7 characters.
		while(playerNameWidth + playerScoreWidth > maxWidth && playerScoreWidth < maxWidth * 3 / 4 && playerName.Length > 7 && playerNameText.Length > 7)
		{
			playerNameText = playerNameText.Substring(0, playerNameText.Length - 4) + "...";
			playerNameLabel.text = playerNameText;
			playerNameWidth = playerNameLabel.width;
		}
		// The labels are told their parent changed after the text and width edits.
		playerNameLabel.ParentHasChanged();
		playerScoreLabel.ParentHasChanged();
	}
}
