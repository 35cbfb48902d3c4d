/*
 * Fills the short-of-money popup. The LightMoney selection uses the plain title and explanation
 * keys, and every other selected item type uses the "_hard" variants.
 */
using UnityEngine;

public class PopUpShortMoneyPanel : PopUpPanel
{
    public UILabel titleLabel;
    public UILabel contentLabel;
    // Use this for initialization
    void Start()
    {
        if (TurtlesLairScrollMenu.specialSelectedItemType == TurtlesLairScrollMenu.ESpecialSelectedItemType.LightMoney)
        {
            titleLabel.text = Localization.Get("pop_up_short_money_title");
            contentLabel.text = Localization.Get("pop_up_short_money_explanation");
        }
        else
        {
            titleLabel.text = Localization.Get("pop_up_short_money_title_hard");
            contentLabel.text = Localization.Get("pop_up_short_money_explanation_hard");
        }
    }
}
