/*
 * Fills the UILabel with the localized version format and the bundle version on Start. It refills
 * the label whenever ForeignFontManager reports a language change, and removes that subscription
 * in OnDestroy.
 */
using UnityEngine;

public class VersionLabel : MonoBehaviour
{
	void Start()
	{
		string version = Tweakables.GetBundleVersionToDisplay();
		GetComponent<UILabel>().text = string.Format(Localization.Get("options_version_label"), version);
		ForeignFontManager.LanguageChanged += LanguageChanged;
	}
	
	void OnDestroy()
	{
		ForeignFontManager.LanguageChanged -= LanguageChanged;
	}
	
	private void LanguageChanged()
	{
		string version = Tweakables.GetBundleVersionToDisplay();
		GetComponent<UILabel>().text = string.Format(Localization.Get("options_version_label"), version);
	}
}
