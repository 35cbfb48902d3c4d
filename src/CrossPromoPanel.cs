/*
 * Fills the cross-promotion popup's title and body from downloaded JSON. Each field is either a
 * plain string or a dictionary that maps a language code to a string.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrossPromoPanel : PopUpPanel 
{
	public UILabel titleLabel;
	public UILabel contentLabel;

	public void Init()
	{
		object title = JsonDownloader.instance.crossPromoDict["popUpTitle"];
		// Matches only an exact runtime type of string.
		if(title.GetType() == "a".GetType()) //string
			titleLabel.text = (string)title;
		else
		{
			// The device language is tried first, then "en"; if neither key exists, the label
			// keeps its previous text.
			Dictionary<string, object> titledict = (Dictionary<string, object>)title;
			string isoLanguage = Helper.GetISOLanguage();
			if(titledict.ContainsKey(isoLanguage))
			   titleLabel.text = (string)titledict[isoLanguage];
			else if(titledict.ContainsKey("en"))
				titleLabel.text = (string)titledict["en"];
		}
		
		object content = JsonDownloader.instance.crossPromoDict["popUpContent"];
		if(content.GetType() == "a".GetType()) //string
			contentLabel.text = (string)content;
		else
		{
			Dictionary<string, object> contentdict = (Dictionary<string, object>)content;
			string isoLanguage = Helper.GetISOLanguage();
			if(contentdict.ContainsKey(isoLanguage))
			   contentLabel.text = (string)contentdict[isoLanguage];
			else if(contentdict.ContainsKey("en"))
				contentLabel.text = (string)contentdict["en"];
		}
	}

}
