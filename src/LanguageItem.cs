using UnityEngine;

/// <summary>
/// One language button of the options screen: shows the language's name in that language and
/// a mark when it is the current one. Tapping it hands it to the options screen.
/// </summary>
public class LanguageItem : MonoBehaviour
{
	public UILabel nameLabel;
	public GameObject selectedMark;

	[HideInInspector] public string languageName;
	[HideInInspector] public bool isSelected = false;

	private MenuOptions menuOptions;

	/// <summary>
	/// False when the game has no text for this language, so it cannot be offered.
	/// </summary>
	public bool Init(string language, MenuOptions options)
	{
		languageName = language;
		menuOptions = options;
		string key = "options_language_" + language;
		string languageText = Localization.Get(key);
		if (languageText == key)
		{
			return false;
		}
		nameLabel.text = languageText;
		Unselect();
		return true;
	}

	public void Select()
	{
		isSelected = true;
		NGUITools.SetActive(selectedMark, true);
	}

	public void Unselect()
	{
		isSelected = false;
		NGUITools.SetActive(selectedMark, false);
	}

	private void OnClick()
	{
		if (!isSelected)
		{
			menuOptions.OnLanguageTapped(this);
		}
	}
}
