/*
 * Shows a score in the format Helper.GetSpacedScore produces.
 */
using UnityEngine;

public class MapYourScoreItem : MonoBehaviour
{
	public UILabel scoreLabel;
	
	public void UpdateScore(long score)
	{
		scoreLabel.text = Helper.GetSpacedScore(score);
	}
}
