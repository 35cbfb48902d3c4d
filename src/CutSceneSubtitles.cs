/*
 * Shows a cut scene's localized subtitles on an NGUI label and fades each entry in and out by a
 * timer that starts on the cut-scene-started event. Init must run first: it loads the entries for
 * screen and category from GameParameters animationsTexts, scales the layout to the screen and
 * subscribes to the event. Each entry also says whether it sits on the left, on the right or in
 * the center.
 */
using UnityEngine;
using System.Collections.Generic;

public class CutSceneSubtitles : MonoBehaviour
{
    private const string CL_KEY_KEY = "key";
    private const string CL_START_KEY = "start";
    private const string CL_END_KEY = "end";
    private const string CL_IS_LEFT_KEY = "isLeft";
    private const string CL_IS_RIGHT_KEY = "isRight";

	public UILabel subtitlesLabel;

	private string screen;
	private string category;
	private int currentItem = 0;
	private float currentBeginning = -1f;
	private float currentEnd = -1f;

	private float labelYPos;
	private float centerXPos;
	/// <summary>
	/// The left offset and the widths are given in a 2048×1536 layout and are multiplied by the
	/// screen ratio in Init; right placement mirrors leftXPos.
	/// </summary>
	private float leftXPos = -580f;
	
	private float centerWidth = 1700f;
	private float leftWidth = 1430f;
	
	private float fadeTime = 0.2f;

	private float timer = -1f;
	private List<object> texts;

	public void Init(string _screen, string _category) {

		screen = _screen;
		category = _category;

        texts = (List<object>)((Dictionary<string, object>)GameParameters.GetInstance().animationsTexts[screen])[category];
		subtitlesLabel.alpha = 0f;

		// The ratio compares the screen aspect with 4:3; at 1920×1080 it is 1920×1536 /
		// (1080×2048) ≈ 1.333, so y, font size, left offset and widths grow by a third.
		float boardWidth = 2048;
		float boardHeight = 1536;
		float ratio = Screen.width*boardHeight/(Screen.height*boardWidth);
		Vector3 pos = subtitlesLabel.transform.localPosition;
		pos.y *= ratio;
		subtitlesLabel.transform.localPosition = pos;
		labelYPos = subtitlesLabel.transform.localPosition.y;
		subtitlesLabel.fontSize = (int)(subtitlesLabel.fontSize*ratio);
        subtitlesLabel.height = subtitlesLabel.fontSize*2+1;
		leftXPos*=ratio;
		centerWidth*=ratio;
		leftWidth*=ratio;

		// The timer stays negative until the started event, so subtitles wait for the cut scene
		// even when Init runs earlier.
		timer = -1f;

		// Inscription aux events
		GameEventManager.OnCutSceneStarted += HandleOnCutSceneLoaded;

		if(texts.Count > 0){
			currentBeginning = GetBeginning(0);
			currentEnd = GetEnd(0);
			subtitlesLabel.text = Localization.Get(GetText(0));
			UpdateLabelPos(0);
		}
	}

     void OnDestroy(){
           GameEventManager.OnCutSceneStarted -= HandleOnCutSceneLoaded;
     }

		void HandleOnCutSceneLoaded ()
		{
			timer = 0f;
		}

	void Update () {
		if(timer >= 0f){
			timer += Time.deltaTime;
			// When the current end has passed, the label is hidden and the next entry is loaded
			// with its placement; after the last entry, the timer goes negative and Update stops.
			if(currentEnd < timer){
				subtitlesLabel.alpha = 0f;
				if(texts.Count > currentItem + 1){
					currentItem++;
					currentBeginning = GetBeginning(currentItem);
					currentEnd = GetEnd(currentItem);
					subtitlesLabel.text = Localization.Get(GetText(currentItem));
					UpdateLabelPos(currentItem);
				}else{
					timer = -1f;
					return;
				}
			}

			// With fadeTime 0.2, start 2.0 and end 4.0, alpha is 0.5 at 2.1, 1 between 2.2 and
			// 3.8, and 0.5 at 3.9; at the exact boundaries no branch runs and alpha is left as it
			// is.
			if(timer > currentBeginning && timer < currentBeginning+fadeTime){
				float alpha = 1f - ((currentBeginning+fadeTime) - timer) / fadeTime;
				subtitlesLabel.alpha = alpha;
			}else if(timer > currentBeginning+fadeTime && timer < currentEnd-fadeTime && subtitlesLabel.alpha < 1f){
				subtitlesLabel.alpha = 1f;
			}else if(timer > currentEnd-fadeTime && timer < currentEnd){
				float alpha = (currentEnd - timer) / fadeTime;
				subtitlesLabel.alpha = alpha;
			}
		}
	}
	void UpdateLabelPos(int currentItem){
		int pos = GetPosition(currentItem);
		// A value of 0 centers the label at the wide width; -1 anchors its left edge at leftXPos
		// and 1 anchors its right edge at the mirrored position, both at the narrower width.
		if(pos == 0){
			subtitlesLabel.alignment = NGUIText.Alignment.Center;
			subtitlesLabel.width = (int)centerWidth;
			subtitlesLabel.pivot = UIWidget.Pivot.Center;
			subtitlesLabel.transform.localPosition = new Vector3(centerXPos, labelYPos, 0);
		}else{
			subtitlesLabel.width = (int)leftWidth;
			if(pos == -1){
				subtitlesLabel.alignment = NGUIText.Alignment.Left;
				subtitlesLabel.pivot = UIWidget.Pivot.Left;
				subtitlesLabel.transform.localPosition = new Vector3(leftXPos, labelYPos, 0);
			}else{
				subtitlesLabel.alignment = NGUIText.Alignment.Right;
				subtitlesLabel.pivot = UIWidget.Pivot.Right;
				subtitlesLabel.transform.localPosition = new Vector3(-leftXPos, labelYPos, 0);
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
    int GetPosition(int index)
    {
        if (texts.Count > index)
        {
            // isLeft is checked first; every entry that reaches the isRight test needs that key as
            // a bool, or the lookup or the cast throws.
            return (bool)((Dictionary<string, object>)texts[index])[CL_IS_LEFT_KEY] ? -1 : ((bool)((Dictionary<string, object>)texts[index])[CL_IS_RIGHT_KEY] ? 1 : 0);
        }
        return 0;
    }
}
