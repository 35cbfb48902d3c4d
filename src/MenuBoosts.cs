/*
 * Drives the boost shop screen, which sells boosts from the shop dictionary either through the
 * store or for coins or hard currency. As in the bank, needsPreviewUpdate defers the preview and
 * buy button setup to the next Update. A successful purchase adds one boost, saves, and launches a
 * BoostFlyingItem from the preview sprite toward the boost's scroll item, locking screen
 * interactions until that item calls FlyingItemArrived. When a purchase fails for lack of money,
 * the screen records which currency ran out so the bank can preselect a matching pack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuBoosts : MenuScene
{
    public GameObject flyingBoostPanel;
    public UILabel purchaseNameLabel;
    public UILabel purchaseDescriptionLabel;
    public UISprite itemSprite;
    public UILabel quantityLabel;
    public BuyButton buyButton;
    public GameObject boostFlyingItemPrefab;

    private string selectedPurchaseItemName;
    private bool needsPreviewUpdate = false;

    // Use this for initialization
    void Start()
    {
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        IAPManager.instance.ProductsListLoaded += IapLoaded;

        var boosts_dict = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Boosters);

        var keys = boosts_dict.Keys.GetEnumerator();
        // The first key is selected with no hidden check, unlike the bank screen.
        keys.MoveNext();

        selectedPurchaseItemName = keys.Current;
        needsPreviewUpdate = true;

        // Subscribed here and removed in OnDisable, so the handler runs only while this screen is
        // enabled.
        GameEventManager.OnBoostPlayhavenRewardGiven += HandleOnBoostPlayhavenRewardGiven;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        IAPManager.instance.ProductsListLoaded -= IapLoaded;
        GameEventManager.OnBoostPlayhavenRewardGiven -= HandleOnBoostPlayhavenRewardGiven;
    }

    void Update()
    {
        if (needsPreviewUpdate)
        {
            var boosts_dict = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Boosters);
            var val = (Dictionary<string, object>)boosts_dict[selectedPurchaseItemName];
            var atlasName = (string)val["atlas"];

            itemSprite.atlas = ((GameObject)Resources.Load(atlasName, typeof(GameObject))).GetComponent<UIAtlas>();
            itemSprite.spriteName = (string)val["sprite_name"];
            itemSprite.MakePixelPerfect();

            purchaseNameLabel.text = Localization.Get("shop_" + selectedPurchaseItemName + "_name");
            purchaseDescriptionLabel.text = Localization.Get("shop_" + selectedPurchaseItemName + "_description");

            NGUITools.SetActive(quantityLabel.gameObject, false);

            var is_real_money = (bool)val["real_money"];

            if (is_real_money)
            {
                var iap_price = IAPManager.instance.GetProductPrice(GetSelectedObjectId());
                // The price string may still be empty before the product list loads. IapLoaded
                // calls Init again once it arrives.
                buyButton.Init(BuyButton.EBuyButtonType.RealMoney, iap_price);
            }
            else
            {
                // The fists flag picks the hard-currency button, otherwise coins. The cost is
                // unboxed as long before it is narrowed.
                var is_fists = (bool)val["fists"];
                buyButton.Init(is_fists ? BuyButton.EBuyButtonType.HardMoney : BuyButton.EBuyButtonType.LightMoney, (int)(long)val["cost"]);
            }

            needsPreviewUpdate = false;
        }
    }

    public override void OnScrollMenuItemTapped(object tappedObject)
    {
        var objectId = (string)tappedObject;

        // Repeated taps on the selected boost do not rebuild the preview.
        if (objectId != selectedPurchaseItemName)
        {
            selectedPurchaseItemName = objectId;
            needsPreviewUpdate = true;
        }
    }

    private void IapLoaded()
    {
        var boosts_dict = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Boosters);
        var val = (Dictionary<string, object>)boosts_dict[selectedPurchaseItemName];

        var is_real_money = (bool)val["real_money"];

        if (is_real_money)
        {
            var iap_price = IAPManager.instance.GetProductPrice(GetSelectedObjectId());
            buyButton.Init(BuyButton.EBuyButtonType.RealMoney, iap_price);
        }
    }

    public void OnPurchase()
    {
        var boosts_dict = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Boosters);
        var val = (Dictionary<string, object>)boosts_dict[selectedPurchaseItemName];

        var is_real_money = (bool)val["real_money"];
        if (is_real_money)
        {
            var iap_price = IAPManager.instance.GetProductPrice(GetSelectedObjectId());

            if (!String.IsNullOrEmpty(iap_price))
            {
                // Boosts bought through the store always use the non-consumable call.
                IAPManager.instance.BuyNonConsumableProduct(GetSelectedObjectId(),
                                                            Localization.Get("shop_" + this.selectedPurchaseItemName + "_name"),
                                                            this.gameObject);
            }
            else
            {
                PopUpMainPanel.informationKey = "purchase_not_available";
                MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Information);
            }
        }
        else
        {
            var is_fists = (bool) val["fists"];
            var cost = (int)(long) val["cost"];
            // The cost is checked against the currency the entry names; e.g. cost 50 with 40 coins
            // fails and with 60 passes. A passing purchase is paid by adding the negative cost.
            if ((is_fists && PlayerParameters.getInstance().getMoneyFist() >= cost) || (!is_fists && PlayerParameters.getInstance().getMoneyCoin() >= cost))
            {
                if (is_fists)
                {
                    PlayerParameters.getInstance().addMoneyFist(-cost);
                }
                else
                {
                    PlayerParameters.getInstance().addMoneyCoin(-cost);
                }

                OnPurchaseSuceeded();
            }
            else
            {
                SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.BuyNotOk);

                // Stores the missing currency in the shared special-selection field, which the
                // bank screen reads on enable to preselect a pack with that reward.
                if (is_fists)
                {
                    TurtlesLairScrollMenu.specialSelectedItemType = TurtlesLairScrollMenu.ESpecialSelectedItemType.HardMoney;
                }
                else
                {
                    TurtlesLairScrollMenu.specialSelectedItemType = TurtlesLairScrollMenu.ESpecialSelectedItemType.LightMoney;
                }

                MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.ShortMoney);
                Debug.Log("Not enough money!");
            }
        }
    }

    public override void OnRealMoneyPurchaseSucceeded()
    {
        Debug.Log("Real money purchase succeeded!");
        // A store success reaches the same path as a currency purchase.
        this.OnPurchaseSuceeded();
    }

    public void OnPurchaseSuceeded()
    {
        // play sound
        SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.BuyOk);

        // increment number of this object
        PlayerParameters.getInstance().AddItemAmount(selectedPurchaseItemName, 1);
        PlayerParameters.getInstance().ObtainsABooster();

        // tell kontagent about a new object purchased
        GameEventManager.ItemPurchased(MenuManager.getInstance().selectedShopType, this.selectedPurchaseItemName);

        var boosts_dict = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Boosters);
        var val = (Dictionary<string, object>)boosts_dict[selectedPurchaseItemName];

        // The cost field is read for every entry, including store-priced ones, and reported as the
        // sale value.
        var cost = (int)(long)val["cost"];
        // tell kontagent about the VG sell
        GameEventManager.VirtualGoodSale(selectedPurchaseItemName, KontagentManager.BOOST_CATEGORY, cost);

        // make item fly to insert in menu
        this.PlayItemBoughtAnimation();

        // Save the new parameters and send them to server
        PlayerParameters.getInstance().Save();
    }

    private void PlayItemBoughtAnimation()
    {
        // Targets the boost's scroll item, shifted 100 units right, in the same
        // summed-local-position space as the start point.
        var dest = GetRootPosition(TurtlesLairManager.instance.scrollMenu.GetBoostItem(this.selectedPurchaseItemName)) + new Vector3(100, 0, 0);

        // Stays locked until FlyingItemArrived, which the flying item calls on arrival or when it
        // is disabled early.
        TurtlesLairManager.instance.LockScreenInteractions();

        var animItem = NGUITools.AddChild(flyingBoostPanel, boostFlyingItemPrefab);
        animItem.transform.localPosition = GetRootPosition(itemSprite.gameObject);
        // A clone of the preview sprite becomes the visible part of the flying item. Its local
        // position is reset and its scale copied from the preview, because reparenting keeps world
        // values.
        var animSprite = (GameObject)GameObject.Instantiate(itemSprite.gameObject);
        animSprite.transform.parent = animItem.transform;
        animSprite.transform.localPosition = Vector3.zero;
        animSprite.transform.localScale = itemSprite.transform.localScale;
        animItem.GetComponent<BoostFlyingItem>().GoTo(dest, this.selectedPurchaseItemName, this);
    }

    public override void FlyingItemArrived(string itemName)
    {
        // Refreshing the selected item shows the new count once the animation lands.
        TurtlesLairManager.instance.scrollMenu.UpdateCurrentItem();
        TurtlesLairManager.instance.UnlockScreenInteractions();
    }

    void HandleOnBoostPlayhavenRewardGiven()
    {
        // play sound
        SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.BuyOk);
        // Refreshes every scroll item rather than only the selected one.
        TurtlesLairManager.instance.scrollMenu.UpdateAllItems();
    }

    /// <summary>
    /// Adds up local positions from the target through its parents, stopping before the first
    /// parent that holds a MenuScene or UIAnchor. E.g. a target at (10, 0) under a parent at (20,
    /// 5), whose own parent holds a MenuScene, gives (30, 5). Parent scale and rotation are
    /// ignored.
    /// </summary>
    private Vector3 GetRootPosition(GameObject target)
    {
        Vector3 position = target.transform.localPosition;
        for (Transform parent = target.transform.parent; parent.gameObject.GetComponent<MenuScene>() == null && parent.gameObject.GetComponent<UIAnchor>() == null; parent = parent.parent)
            position += parent.localPosition;
        return position;
    }

    /// <summary>
    /// Uses the same product id rule as the bank: bundle id, a dot, then the id for the active
    /// store.
    /// </summary>
    private string GetSelectedObjectId()
    {
        var boosts_dict = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Boosters);
        var val = (Dictionary<string, object>)boosts_dict[selectedPurchaseItemName];
        if (Tweakables.useAmazonIAPInsteadOfGooglePlay)
        {
            return Tweakables.GetIapBundleId() + "." + (string)val[GameParameters.GetIapAmazonIdKey()];
        }
        else
        {
            return Tweakables.GetIapBundleId() + "." + (string)val[GameParameters.GetIapGoogleIdKey()];
        }
    }
}
