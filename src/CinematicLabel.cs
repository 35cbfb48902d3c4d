/*
 * Shows a timed sequence of localized captions on an NGUI label and fades each one in and out by
 * real time since Start. The entries come from GameParameters animationsTexts under screen, then
 * category, and each one is a dictionary with key, start and end.
 */
using UnityEngine;
using System.Collections.Generic;

public class CinematicLabel : MonoBehaviour {
    private const string CL_KEY_KEY = "key";
    private const string CL_START_KEY = "start";
    private const string CL_END_KEY = "end";

	public string screen;
	public string category;

	public float fadeTime = 0.2f;
	private UILabel linkedLabel;
	public bool doNotShowIfEnglish = true;

	private float startDate = -1f;
	private int currentItem = 0;
	private float currentBeginning = -1f;
    private float currentEnd = -1f;
	private List<object> texts;

	void Start () {
		// When the flag is set and the system language is English, the object is destroyed before
		// any text is loaded.
		if(doNotShowIfEnglish && Application.systemLanguage == SystemLanguage.English){
			NGUITools.Destroy(gameObject);
			return;
		}
		
        texts = (List<object>) ((Dictionary<string, object>)GameParameters.GetInstance().animationsTexts[screen])[category];
		linkedLabel = GetComponent<UILabel>();
		linkedLabel.alpha = 0f;

		// Real time is used, so the captions keep advancing regardless of Time.timeScale.
		startDate = Time.realtimeSinceStartup;

		if(texts.Count > 0){
			currentBeginning = GetBeginning(0);
			currentEnd = GetEnd(0);
			linkedLabel.text = Localization.Get(GetText(0));
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(startDate >= 0f){
			float currentPosition = Time.realtimeSinceStartup - startDate;
			// Once the current entry's end has passed, the label is hidden and the next entry is
			// loaded; after the last entry, startDate goes negative and Update stops.
			if(currentEnd < currentPosition){
				linkedLabel.alpha = 0f;
				if(texts.Count > currentItem + 1){
					currentItem++;
					currentBeginning = GetBeginning(currentItem);
					currentEnd = GetEnd(currentItem);
					linkedLabel.text = Localization.Get(GetText(currentItem));
				}else{
					startDate = -1f;
					return;
				}
			}
			
			// With fadeTime 0.2, start 1.0 and end 3.0, alpha is 0.5 at 1.1, 1 from 1.2 to 2.8,
			// and 0.5 at 2.9.
			if(currentPosition > currentBeginning && currentPosition < currentBeginning+fadeTime){
				float alpha = 1f - ((currentBeginning+fadeTime) - currentPosition) / fadeTime;
				linkedLabel.alpha = alpha;
			}else if(currentPosition > currentBeginning+fadeTime && currentPosition < currentEnd-fadeTime && linkedLabel.alpha < 1f){
				linkedLabel.alpha = 1f;
			}else if(currentPosition > currentEnd-fadeTime && currentPosition < currentEnd){
				float alpha = (currentEnd - currentPosition) / fadeTime;
				linkedLabel.alpha = alpha;
			}
		}
	}

	string GetText(int index){
		if(texts.Count > index){
            return (string)((Dictionary<string, object>)texts[index])[CL_KEY_KEY];
		}
		return null;
	}

	float GetBeginning(int index){
		if(texts.Count > index){
            return (float)(double)((Dictionary<string, object>)texts[index])[CL_START_KEY];
		}
		return 0f;
	}
	float GetEnd(int index){
		if(texts.Count > index){
			return (float)(double)((Dictionary<string, object>)texts[index])[CL_END_KEY];
		}
		return 0f;
	}
}
