/*
 * Slide-in pop-up for a map level. It shows either a thumbs count against a threshold or the
 * tutorial level the player still needs. Both update methods fill the labels, set the top menu
 * title from the level's environment name, and call Open. Open fades in a dark background and
 * slides the panel in from the left. Close slides it out to the right and deactivates the object
 * when that tween finishes. isOpen and isClosing make repeated Open or Close calls do nothing.
 */
using UnityEngine; 

public class ThresholdExplanationPopUp : MonoBehaviour 
{
	public UILabel countLabel; 
	public UILabel explanationLabel;

	public UISprite medalSprite,
					darkBg;
	
	public GameObject itemToMoveToOpenOrClose;
	
	private bool isOpen, 
				isClosing;
	
	public void UpdateThumbsCountLabel(int currentTotal, int threshold, int level) 
	{
		// level is 1-based: level 1 reads roundLists[0].
		RoundInfo roundInfo = GameParameters.GetInstance().roundLists[level - 1];
		
		NGUITools.SetActive(countLabel.gameObject, true);
		NGUITools.SetActive(medalSprite.gameObject, true);
		
		countLabel.text = currentTotal.ToString() + "/" + threshold.ToString();
		explanationLabel.text = Localization.Get("map_missing_thumbs_explanation");

		TurtlesLairManager.instance.topMenuItems.SetTopLabelText(string.Format(Localization.Get("map_level_info_level_name"), level.ToString(), Localization.Get("map_level_info_environment_name_" + roundInfo.backgroundPrefabName)));
		
		Open();
	}

	// update for tuto
	public void UpdateTutoThresholdLabel(int tutoLevel, int level)
	{
		RoundInfo roundInfo = GameParameters.GetInstance().roundLists[level - 1];

		NGUITools.SetActive(countLabel.gameObject, false);
		NGUITools.SetActive(medalSprite.gameObject, false);

		explanationLabel.text = string.Format(Localization.Get("map_missing_tuto_explanation"), tutoLevel.ToString());
		
		TurtlesLairManager.instance.topMenuItems.SetTopLabelText(string.Format(Localization.Get("map_level_info_level_name"), level.ToString(), Localization.Get("map_level_info_environment_name_" + roundInfo.backgroundPrefabName)));
		
		Open();
	}
	
	
	private void Open()
	{
		if(!isOpen)
		{
			// Reopening while a close is still running removes the pending OnPopUpClosed callback.
			// Without this, the callback would deactivate the pop-up just after it reopened.
			if(isClosing)
			{
				UITweener tween = itemToMoveToOpenOrClose.GetComponent<TweenPosition>();
				EventDelegate.Remove(tween.onFinished, new EventDelegate.Callback(OnPopUpClosed));
				isClosing = false;
			}
			darkBg.alpha = 0f;
			TweenAlpha.Begin(darkBg.gameObject, 0.2f, 1f);
			
			itemToMoveToOpenOrClose.transform.localPosition = new Vector3(-AdaptableUIElement.screenWidth, 0f, 0f);
			TweenPosition.Begin(itemToMoveToOpenOrClose, 0.2f, Vector3.zero);
			
			isOpen = true;
		}
	}
	
	
	public void Close()
	{
		if(isOpen)
		{
			TweenAlpha.Begin(darkBg.gameObject, 0.2f, 0f);
			
			UITweener tween = TweenPosition.Begin(itemToMoveToOpenOrClose, 0.2f, new Vector3(AdaptableUIElement.screenWidth, 0f, 0f));
			EventDelegate.Add(tween.onFinished, new EventDelegate.Callback(OnPopUpClosed), true);
			
			isClosing = true;
			isOpen = false;

			// Clearing the title here undoes the text set by the update methods.
			TurtlesLairManager.instance.topMenuItems.SetTopLabelText(string.Empty);
		}
	}
	
	private void OnPopUpClosed()
	{
		isClosing = false;
		NGUITools.SetActive(gameObject, false);
	}
}
