using UnityEngine;

/// <summary>
/// HUD line showing the name and score of the player's last scoring attack, until the combo
/// streak breaks.
/// </summary>
public class HUDCurrentAttackDisplay : MonoBehaviour
{
	public UILabel attackNameLabel;
	public UILabel scoreLabel;

	public void Init()
	{
		Hide();
	}

	public void Show(string attackName, string score)
	{
		attackNameLabel.text = attackName;
		scoreLabel.text = score;
		NGUITools.SetActive(attackNameLabel.gameObject, true);
		NGUITools.SetActive(scoreLabel.gameObject, true);
	}

	public void Hide()
	{
		NGUITools.SetActive(attackNameLabel.gameObject, false);
		NGUITools.SetActive(scoreLabel.gameObject, false);
	}
}
