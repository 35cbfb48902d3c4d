/*
 * Drives the bank screen, which sells the cheat packs listed in the shop dictionary for real
 * money. OnEnable picks a default selection and raises needsPreviewUpdate, so the next Update
 * fills in the sprite, name, description and price; taps on scroll items change the selection the
 * same way. Prices come from the store manager, and IapLoaded refreshes the label when the product
 * list arrives, since the price may be empty before that. OnPurchase starts a store purchase, and
 * the success callback grants the pack's items or currency and saves the player data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuBank : MenuScene
{
    public GameObject flyingItemPanel;
    public GameObject buyButton;
    public UILabel purchaseNameLabel;
    public UILabel purchaseDescriptionLabel;
    public UISprite itemSprite;
    public UILabel costLabel;
    public GameObject boostFlyingItemPrefab;

    private string selectedPurchaseItemName;

    /// <summary>
    /// Set whenever the selection changes. Update rebuilds the preview once and clears the flag, so
    /// several changes within one frame cost a single refresh.
    /// </summary>
    private bool needsPreviewUpdate = false;

    void Start()
    {
        
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        
        // Register to the "products loaded" event
        IAPManager.instance.ProductsListLoaded += IapLoaded;

        var bank_dict = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.CheatPacks);

        var keys = bank_dict.Keys.GetEnumerator();
        // Starts at the first key and then skips entries flagged hidden. This expects at least one
        // entry whose hidden flag is false.
        keys.MoveNext();

        var val = (Dictionary<string, object>)bank_dict[keys.Current];
        while ((bool) val["hidden"])
        {
            Debug.Log("Bad first item; moving to next.");
            keys.MoveNext();
            val = (Dictionary<string, object>)bank_dict[keys.Current];
        }
        selectedPurchaseItemName = keys.Current;
        // When another screen has asked for a money type, the first visible entry is kept if its
        // matching reward is positive. Otherwise the remaining entries are scanned for the next
        // visible one with such a reward. If none has one, the first visible entry stays selected.
        if (TurtlesLairScrollMenu.specialSelectedItemType != TurtlesLairScrollMenu.ESpecialSelectedItemType.None)
        {
            // Let's use the special item as a default option
            var d = (Dictionary<string, object>) bank_dict[keys.Current];
            // Rewards are unboxed as long and then narrowed, because a boxed long cannot be
            // unboxed straight to int.
            if ((TurtlesLairScrollMenu.specialSelectedItemType == TurtlesLairScrollMenu.ESpecialSelectedItemType.HardMoney
                 && d["hard_reward"] != null && (int)(long)d["hard_reward"] > 0) ||
                (TurtlesLairScrollMenu.specialSelectedItemType == TurtlesLairScrollMenu.ESpecialSelectedItemType.LightMoney
                 && d["coins_reward"] != null && (int)(long)d["coins_reward"] > 0))
            {
                selectedPurchaseItemName = keys.Current;
            }
            else
            {
                while (keys.MoveNext())
                {
                    d = (Dictionary<string, object>)bank_dict[keys.Current];
                    if (!((bool)d["hidden"]) && (
                        (TurtlesLairScrollMenu.specialSelectedItemType == TurtlesLairScrollMenu.ESpecialSelectedItemType.HardMoney
                         && d["hard_reward"] != null && (int)(long)d["hard_reward"] > 0) ||
                        (TurtlesLairScrollMenu.specialSelectedItemType == TurtlesLairScrollMenu.ESpecialSelectedItemType.LightMoney
                         && d["coins_reward"] != null && (int)(long)d["coins_reward"] > 0)))
                    {
                        selectedPurchaseItemName = keys.Current;
                        break;
                    }
                }
            }
        }
        // The preview is not built here; Update builds it on the next frame.
        needsPreviewUpdate = true;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Unsubscribes so the store event no longer calls into this disabled menu.
        IAPManager.instance.ProductsListLoaded -= IapLoaded;
    }

    void Update()
    {
        if (needsPreviewUpdate)
        {
            var bank_dict = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.CheatPacks);
            var val = (Dictionary<string, object>)bank_dict[selectedPurchaseItemName];
            var atlasName = (string)val["atlas"];

            // The atlas is loaded by name from Resources each time the selection changes.
            itemSprite.atlas = ((GameObject)Resources.Load(atlasName, typeof(GameObject))).GetComponent<UIAtlas>();
            itemSprite.spriteName = (string)val["sprite_name"];
            itemSprite.MakePixelPerfect();

            purchaseNameLabel.text = Localization.Get("bank_" + selectedPurchaseItemName + "_name");
            purchaseDescriptionLabel.text = Localization.Get("bank_" + selectedPurchaseItemName + "_description");

            // we display a purchase button if and only if the player doesn't own the selected object already
            int number_of_objects = PlayerParameters.getInstance().GetItemAmount(selectedPurchaseItemName);
            if (number_of_objects > 0)
            {
                NGUITools.SetActive(buyButton, false);
            }
            else
            {
                NGUITools.SetActive(buyButton, true);

                var is_real_money = (bool)val["real_money"];

                if (is_real_money)
                {
                    var iap_price = IAPManager.instance.GetProductPrice(GetSelectedObjectId());
                    
                    // An empty price means the store has not returned this product yet. A dash is
                    // shown until IapLoaded replaces it.
                    if (!String.IsNullOrEmpty(iap_price))
                    {
                        costLabel.text = iap_price;
                    }
                    else
                    {
                        costLabel.text = "-";
                    }
                }
                else
                {
                    // Entries not sold for real money keep the previous cost label and only log a
                    // warning.
                    Logger.LogWarning(Logger.Mask_Menus, "Warning: an item in bank menu does not cost real money.");
                }
            }

            needsPreviewUpdate = false;
        }
    }

    public override void OnScrollMenuItemTapped(object tappedObject)
    {
        var objectId = (string)tappedObject;

        // Tapping the current selection again does nothing.
        if (objectId != selectedPurchaseItemName)
        {
            selectedPurchaseItemName = objectId;
            needsPreviewUpdate = true;
        }
    }

    /// <summary>
    /// Runs when the store's product list arrives. It only rewrites the cost label and leaves the
    /// buy button's visibility to Update.
    /// </summary>
    private void IapLoaded()
    {
        var bank_dict = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.CheatPacks);
        var val = (Dictionary<string, object>)bank_dict[selectedPurchaseItemName];

        var is_real_money = (bool)val["real_money"];

        if (is_real_money)
        {
            var iap_price = IAPManager.instance.GetProductPrice(GetSelectedObjectId());

            if (!String.IsNullOrEmpty(iap_price))
            {
                costLabel.text = iap_price;
            }
            else
            {
                costLabel.text = "-";
            }
        }
    }

    public void OnPurchase()
    {
        var bank_dict = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.CheatPacks);
        var val = (Dictionary<string, object>)bank_dict[selectedPurchaseItemName];

        var is_real_money = (bool)val["real_money"];
        if (is_real_money)
        {
            var iap_price = IAPManager.instance.GetProductPrice(GetSelectedObjectId());

            // Without a price the product is treated as unavailable and an information popup is
            // shown. Otherwise entries flagged unique are bought as non-consumable products and
            // the rest as consumable ones.
            if (!String.IsNullOrEmpty(iap_price))
            {
                if ((bool) val["unique"])
                {
                    IAPManager.instance.BuyNonConsumableProduct(GetSelectedObjectId(),
                                                                Localization.Get("bank_" + this.selectedPurchaseItemName + "_name"),
                                                                this.gameObject);
                }
                else
                {
                    IAPManager.instance.BuyConsumableProduct(GetSelectedObjectId(),
                                                                Localization.Get("bank_" + this.selectedPurchaseItemName + "_name"),
                                                                this.gameObject);
                }
            }
            else
            {
                PopUpMainPanel.informationKey = "purchase_not_available";
                MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Information);
            }
        }
    }

    public override void OnRealMoneyPurchaseSucceeded()
    {
        // The store success callback reuses the same grant path.
        this.OnPurchaseSuceeded();
    }

    public void OnPurchaseSuceeded()
    {
        // play sound
        SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.BuyOk);

        // tell kontagent about a new money value
        GameEventManager.ItemPurchased(MenuManager.EShopType.CheatPacks, this.selectedPurchaseItemName);

        var bank_dict = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.CheatPacks);
        var val = (Dictionary<string, object>)bank_dict[selectedPurchaseItemName];

        if ((bool) val["unique"])
        {
            // increment number of this object
            PlayerParameters.getInstance().AddItemAmount(selectedPurchaseItemName, 1);
            // process purchase (e.g. give shop artifacts)
            PlayerParameters.getInstance().ProvideCheatPack(selectedPurchaseItemName);

            // update the artifact to see the artifact background added
            TurtlesLairManager.instance.scrollMenu.UpdateCurrentItem();
            // Hidden here as well, because Update only reruns when the selection changes.
            NGUITools.SetActive(buyButton, false);
        }
        else
        {
            // Both reward keys are read for every non-unique entry, so such entries must hold
            // numeric values for both.
            var nb_coins = (int)(long)val["coins_reward"];
            var nb_hard = (int)(long)val["hard_reward"];
            PlayerParameters.getInstance().addMoneyCoin(nb_coins);
            PlayerParameters.getInstance().addMoneyFist(nb_hard);

            // say game manager that amount of game money has changed
            GameEventManager.MoneyLabelReadyForUpdate();
        }
        
        // Save the new parameters and send them to server    
        PlayerParameters.getInstance().Save();
    }

    /// <summary>
    /// Builds the store product id as the bundle id, a dot, then the entry's id for the active
    /// store; e.g. bundle X and id Y give X.Y.
    /// </summary>
    private string GetSelectedObjectId()
    {
        var bank_dict = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.CheatPacks);
        var val = (Dictionary<string, object>)bank_dict[selectedPurchaseItemName];
        // The flag selects which store-specific id key of the entry is read.
        if (Tweakables.useAmazonIAPInsteadOfGooglePlay)
        {
            return Tweakables.GetIapBundleId() + "." + (string) val[GameParameters.GetIapAmazonIdKey()];
        }
        else
        {
            return Tweakables.GetIapBundleId() + "." + (string)val[GameParameters.GetIapGoogleIdKey()];
        }
    }
}
