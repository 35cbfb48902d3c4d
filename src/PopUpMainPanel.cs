using UnityEngine;

/// <summary>
/// The pop-up window: shows the content panel of the opened type. A button closes it, does the
/// type's own action and tells the opener, through OnPopUpClosed, which button was pressed.
/// </summary>
public class PopUpMainPanel : MonoBehaviour
{
	public enum EPopUpType
	{
		NoPopUp,
		Loading,
		Information,
		ShortMoney,
		Appirater,
		QuitGameConfirmation,
		ResetGameConfirmation,
		DeleteSurvivalConfirmation,
		DownloadVoError,
		CrossPromo,
	}

	public enum EPopUpButtonType
	{
		Ok,
		Yes,
		No,
		Button_1,
		Button_2,
	}

	public delegate void PopUpButtonEvent(EPopUpButtonType button);

	/// <summary>
	/// Openers subscribe before opening and unsubscribe in their handler.
	/// </summary>
	public static event PopUpButtonEvent OnPopUpClosed;

	/// <summary>
	/// Set before opening an Information pop-up: its texts are "pop_up_[key]_title" and
	/// "pop_up_[key]_explanation".
	/// </summary>
	public static string informationKey;

	public PopUpPanel[] panels = new PopUpPanel[0];
	public UILabel informationTitleLabel;
	public UILabel informationContentLabel;

	public void Show(EPopUpType type)
	{
		foreach (PopUpPanel panel in panels)
		{
			NGUITools.SetActive(panel.gameObject, panel.popUpType == type);
			if (panel.popUpType == type && panel is CrossPromoPanel)
			{
				((CrossPromoPanel)panel).Init();
			}
		}
		// Without the window's art (no labels) only the state is kept.
		if (type == EPopUpType.Information && informationTitleLabel)
		{
			informationTitleLabel.text = Localization.Get("pop_up_" + informationKey + "_title");
			informationContentLabel.text = Localization.Get("pop_up_" + informationKey + "_explanation");
		}
	}

	public void OnOk()
	{
		Close(EPopUpButtonType.Ok);
	}

	public void OnYes()
	{
		Close(EPopUpButtonType.Yes);
	}

	public void OnNo()
	{
		Close(EPopUpButtonType.No);
	}

	public void OnButton1()
	{
		Close(EPopUpButtonType.Button_1);
	}

	public void OnButton2()
	{
		Close(EPopUpButtonType.Button_2);
	}

	public void Close(EPopUpButtonType button)
	{
		EPopUpType type = MenuManager.getInstance().popUpType;
		MenuManager.getInstance().popUpType = EPopUpType.NoPopUp;
		NGUITools.SetActive(gameObject, false);

		if (type == EPopUpType.QuitGameConfirmation && button == EPopUpButtonType.Yes)
		{
			Application.Quit();
		}
		else if (type == EPopUpType.ShortMoney && button == EPopUpButtonType.Yes)
		{
			// The caller has chosen which currency the bank shows.
			TurtlesLairManager.instance.GoTo(TurtlesLairManager.ETurtlesLairState.Bank);
		}
		else if (type == EPopUpType.Appirater && button == EPopUpButtonType.Button_1)
		{
			Appirater.RateApp();
		}
		else if (type == EPopUpType.Appirater && button == EPopUpButtonType.Button_2)
		{
			Appirater.DontAskAgain();
		}

		if (OnPopUpClosed != null)
		{
			OnPopUpClosed(button);
		}
	}
}
