/*
 * Runs the options screen, which shows one of five panels at a time. The audio panel is shown on
 * each arrival, and a scroll menu tap whose payload is a category picks another. Start subscribes
 * the two volume sliders and builds the language buttons, and OnDestroy removes the same slider
 * handlers. Tapping a language applies it, refreshes fonts, the top label and the scroll menu,
 * then rebuilds the buttons. Reset asks for confirmation through a popup whose close handler
 * unsubscribes itself before acting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MenuOptions:MenuScene
{
    /// <summary>
    /// Max comes after the five real categories and has no panel or string key of its own.
    /// </summary>
    public enum EOptionsCategory
    {
        Audio,
        Language,
        Privacy,
        RestorePurchases,
        Credits,
        Max
    }

    /// <summary>
    /// Maps each category to a lowercase key, and Max or any value outside the enum gives
    /// String.Empty.
    /// </summary>
    public static String GetOptionsCategoryString(EOptionsCategory category)
    {
        switch (category)
        {
            case EOptionsCategory.Audio:
                return "audio";
            case EOptionsCategory.Credits:
                return "credits";
            case EOptionsCategory.Language:
                return "language";
            case EOptionsCategory.Privacy:
                return "privacy";
            case EOptionsCategory.RestorePurchases:
                return "restorePurchases";
            default:
                return String.Empty;
        }

    }

    public GameObject AudioPanel;
    public GameObject LanguagePanel;
    public GameObject PrivacyPanel;
    public GameObject RestorePurchasesPanel;
    public GameObject CreditsPanel;

    public UISlider musicSlider;
	public UISlider fxSlider;

    public LanguageItem[] languageItems;
    public UIButton downloadVOButton;

	// Use this for initialization
    void Start()
    {

		// These handlers are removed in OnDestroy with the same delegates, so each Add here needs
		// a matching Remove there.
		EventDelegate.Add(musicSlider.onChange, OnMusicSliderValueChanged);
		EventDelegate.Add(fxSlider.onChange, OnFxSliderValueChanged);

        // The buttons are built once here and rebuilt after every language change in
        // OnLanguageTapped.
        UpdateLanguagesButtons();
	}

    void OnDestroy()
    {
		EventDelegate.Remove(musicSlider.onChange, OnMusicSliderValueChanged);
		EventDelegate.Remove(fxSlider.onChange, OnFxSliderValueChanged);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }


    public override void ArriveOnScreen(TurtlesLairManager.ETurtlesLairState formerScreen)
    {
        // Every arrival opens on audio whatever formerScreen was, so the last panel viewed is not
        // kept.
        SwitchTo(EOptionsCategory.Audio);
    }

    public override void QuitScreen(TurtlesLairManager.ETurtlesLairState destScreen)
    {
        // Clears the top label, which OnLanguageTapped fills with the localized options title.
        TurtlesLairManager.instance.topMenuItems.SetTopLabelText(String.Empty);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public override void OnScrollMenuItemTapped(object tappedObject)
    {
        // The tapped item's payload is unboxed as a category, so scroll items for this screen must
        // carry EOptionsCategory values.
        SwitchTo((EOptionsCategory)tappedObject);
    }

    /// <summary>
    /// Each panel is active only when its category matches, so one panel shows for a real category
    /// and Max hides all five.
    /// </summary>
    void SwitchTo(EOptionsCategory category)
    {
        NGUITools.SetActive(AudioPanel, category == EOptionsCategory.Audio);
        NGUITools.SetActive(LanguagePanel, category == EOptionsCategory.Language);
        NGUITools.SetActive(PrivacyPanel, category == EOptionsCategory.Privacy);
        NGUITools.SetActive(RestorePurchasesPanel, category == EOptionsCategory.RestorePurchases);
        NGUITools.SetActive(CreditsPanel, category == EOptionsCategory.Credits);
    }



	public void OnMusicSliderValueChanged()
	{		
		// Passes the NGUI slider value, which lies between 0 and 1, as the music volume.
		GameEventManager.AudioVolumeChange(VolumeSetter.AudioType.Music, musicSlider.value);
		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.CoinsIncrement);
	}
	public void OnFxSliderValueChanged()
	{
		// Same as the music handler, but for the sound effects volume.
		GameEventManager.AudioVolumeChange(VolumeSetter.AudioType.Sound, fxSlider.value);		
		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.CoinsIncrement);
	}


    /// <summary>
    /// Pairs the eight fixed language names with languageItems by position. With six items, for
    /// example, English through Italian take slots 0 to 5 and Portuguese and Russian get none.
    /// Items beyond the language count are left as they are.
    /// </summary>
    void UpdateLanguagesButtons()
    {
		List<string> AdmittedLanguages   = new List<string>();

		AdmittedLanguages.Add("English");
		AdmittedLanguages.Add("French");
		AdmittedLanguages.Add("German");
		AdmittedLanguages.Add("Spanish");
		AdmittedLanguages.Add("SpanishEU");
		AdmittedLanguages.Add("Italian");
		AdmittedLanguages.Add("Portuguese");
		AdmittedLanguages.Add("Russian");

        int itemIndex = 0;
		string currentLanguage = Localization.language;

		foreach (string lang in AdmittedLanguages) 
        {
            if (itemIndex < languageItems.Length)
            {
                NGUITools.SetActive(languageItems[itemIndex].gameObject, true);
                // An item whose Init fails is hidden but still uses up its slot, so the next
                // language goes to the next item.
                if (languageItems[itemIndex].Init(lang, this))
                {
                    // The name must match Localization.language exactly, including case, for the
                    // item to start selected.
                    if (lang.Equals(currentLanguage))
                        languageItems[itemIndex].Select();
                }
                else
                {
                    NGUITools.SetActive(languageItems[itemIndex].gameObject, false);
                }
                itemIndex++;
            }
        }

		// The voice download button shows only while AssetBundleManager reports a bundle still to
		// download.
		NGUITools.SetActive(downloadVOButton.gameObject, AssetBundleManager.instance.HasAssetBundleToDownload());

    }

    public void OnLanguageTapped(LanguageItem tappedItem)
    {
        // Clears every other selected item first, so only the tapped one stays selected.
        foreach (LanguageItem item in languageItems)
        {
            if (item.isSelected && item != tappedItem)
                item.Unselect();
        }

        tappedItem.Select();

        // The language is set before fonts, the label and the scroll menu refresh, so they read
        // the new language.
        Localization.language = tappedItem.languageName;
        ForeignFontManager.UpdateAfterLanguageChanged();
        TurtlesLairManager.instance.topMenuItems.SetTopLabelText(Localization.Get("scroll_view_category_options"));
        TurtlesLairManager.instance.scrollMenu.UpdateItemsAndSelect(null);

		NGUITools.SetActive(downloadVOButton.gameObject, AssetBundleManager.instance.HasAssetBundleToDownload());

        UpdateLanguagesButtons();
    }

    public void OnDownloadVO()
    {
        // The static flag is set before the scene change, which goes to the download scene with
        // Main as the lair state.
        DownloadVOScene.downloadImmediately = true;
        MenuManager.getInstance().GoToScene(MenuManager.EMenuState.DownloadVo, TurtlesLairManager.ETurtlesLairState.Main);
    }

    public void OnPrivacy()
    {
        Application.OpenURL(Tweakables.optionsPrivacyPolicyLink);
    }
    
    public void OnEULA()
    {
        Application.OpenURL(Tweakables.eulaLink);
    }

    public void OnRestorePurchases()
    {
		IAPManager.instance.RestorePurchases();
    }

    public void OnReset()
    {
        // Subscribes to the static popup close event just before opening the confirmation popup.
        PopUpMainPanel.OnPopUpClosed += HandleOnPopUpClosedForReset;
        MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.ResetGameConfirmation);
    }

    void HandleOnPopUpClosedForReset(PopUpMainPanel.EPopUpButtonType button)
    {
        // Unsubscribes first, so a later popup closing does not trigger a reset again.
        PopUpMainPanel.OnPopUpClosed -= HandleOnPopUpClosedForReset;

        // Only the Ok button resets the player parameters, and any other button just ends the
        // subscription.
        if (button == PopUpMainPanel.EPopUpButtonType.Ok)
        {
            PlayerParameters.getInstance().Reset();
        }
    }



}
