using UnityEngine;

public class SOLRALIOVictoryLeaderboardItem : MonoBehaviour
{
    public UILabel playerNameLabel;
    public UILabel playerScoreLabel;

    public void Init(int rank, string playerName, long playerScore, bool highlight = false)
    {
        // A negative rank means unknown and is shown as "??".
        string displayRank = rank >= 0 ? rank.ToString() : "??";
        playerNameLabel.text = displayRank + ". " + playerName;
        playerScoreLabel.text = Helper.GetSpacedScore(playerScore);

        if (highlight)
        {
            playerNameLabel.color = Color.yellow;
            playerScoreLabel.color = Color.yellow;
        }
        else
        {
            playerNameLabel.color = Color.white;
            playerScoreLabel.color = Color.white;
        }

        string truncatedName = playerNameLabel.text;
        int nameLabelWidth = playerNameLabel.width;
        int playerScoreLabelWidth = playerScoreLabel.width;
        // Space between the two labels' origins, less a 50-unit margin.
        int availableWidth = (int) (playerScoreLabel.transform.localPosition.x - playerNameLabel.transform.localPosition.x - 50);

        // Each pass drops four characters and appends "...", so the text gets one shorter per
        // pass. The loop stops once it fits, when the score label takes 3/4 or more of the space,
        // for names of seven characters or fewer, or once the text is down to seven characters.
        while (nameLabelWidth + playerScoreLabelWidth > availableWidth && playerScoreLabelWidth < availableWidth * 3/4 && (playerName.Length > 7) && (truncatedName.Length > 7))
        {
            truncatedName = truncatedName.Substring(0, truncatedName.Length - 4) + "...";
            playerNameLabel.text = truncatedName;
            nameLabelWidth = playerNameLabel.width;
        }

    }
}
