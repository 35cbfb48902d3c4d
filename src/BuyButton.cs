/*
 * Sets up a price button for one of three currency types. The two in-game currencies show a
 * half-scale coin sprite beside a left-pivoted price label, while real money hides the sprite and
 * centers the label at zero. The integer overload formats the price through Helper.GetSpacedScore
 * and then uses the string overload.
 */
using UnityEngine;

public class BuyButton : MonoBehaviour 
{
    public enum EBuyButtonType
    { 
        LightMoney, HardMoney, RealMoney
    };

    public UISprite moneySprite;
    public UILabel priceLabel;
    private Vector3 priceLabelPosition = Vector3.zero;

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}
    public void Init(EBuyButtonType type, int price)
    {
        Init(type, Helper.GetSpacedScore(price));
    }

    public void Init(EBuyButtonType type, string price)
    {
        // The label's authored position is captured on the first call, before any case moves it.
        // Switching from RealMoney, which centers the label at zero, back to a currency can then
        // restore the authored spot.
        if (priceLabelPosition.Equals(Vector3.zero))
        {
            priceLabelPosition = priceLabel.transform.localPosition;
        }
        switch (type)
        {
            case EBuyButtonType.LightMoney:
                NGUITools.SetActive(this.moneySprite.gameObject, true);
                this.moneySprite.spriteName = "iconLightMoney";
                this.priceLabel.text = price;
                this.priceLabel.pivot = UIWidget.Pivot.Left;
                this.priceLabel.transform.localPosition = priceLabelPosition;
                // MakePixelPerfect resizes the sprite to its native size, and the half scale is
                // applied after that resize.
                this.moneySprite.MakePixelPerfect();
                this.moneySprite.transform.localScale = Vector3.one * 0.5f;
                break;

            case EBuyButtonType.HardMoney:
                NGUITools.SetActive(this.moneySprite.gameObject, true);
                this.moneySprite.spriteName = "iconHardMoney";
                this.priceLabel.text = price;
                this.priceLabel.pivot = UIWidget.Pivot.Left;
                this.priceLabel.transform.localPosition = priceLabelPosition;
                this.moneySprite.MakePixelPerfect();
                this.moneySprite.transform.localScale = Vector3.one * 0.5f;
                break;

            case EBuyButtonType.RealMoney:
                NGUITools.SetActive(this.moneySprite.gameObject, false);
                this.priceLabel.text = price;
                this.priceLabel.pivot = UIWidget.Pivot.Center;
                this.priceLabel.transform.localPosition = Vector3.zero;
                break;
        }
    }

}
