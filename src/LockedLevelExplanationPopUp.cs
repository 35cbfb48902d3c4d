using UnityEngine;

/// <summary>
/// Notice shown for a locked level: names it and slides in and out like LevelInfoPopUp.
/// </summary>
public class LockedLevelExplanationPopUp : MonoBehaviour
{
	public UILabel levelNameLabel;
	
	public UISprite darkBg;
	public GameObject itemToMoveToOpenOrClose;
	private	bool isOpen = false;
	private	bool isClosing = false;
	
	/// <summary>
	/// level is 1-based, indexing roundLists at level - 1.
	/// </summary>
	public void UpdateLevel(int level)
	{
		// retrieve level data
		RoundInfo roundInfo = GameParameters.GetInstance().roundLists[level - 1];
		
		// title
		levelNameLabel.text = string.Format(Localization.Get("map_level_info_level_name"), level.ToString(), Localization.Get("map_level_info_environment_name_" + roundInfo.backgroundPrefabName));
		
		Open();
	}
	
	private void Open()
	{
		if(!isOpen)
		{
			// stop any running close process
			if(isClosing)
			{
				UITweener tween = itemToMoveToOpenOrClose.GetComponent<TweenPosition>();
				EventDelegate.Remove(tween.onFinished, OnPopUpClosed);
				
				isClosing = false;
			}
			
			// set up alpha for dark bg
			darkBg.alpha = 0.0f;
			TweenAlpha.Begin(darkBg.gameObject, 0.2f, 1.0f);
			
			// set up position for item to move and move it
			itemToMoveToOpenOrClose.transform.localPosition = new Vector3(-AdaptableUIElement.screenWidth, 0.0f, 0.0f);
			TweenPosition.Begin(itemToMoveToOpenOrClose, 0.2f, Vector3.zero);
			
			isOpen = true;
		}
	}
	
	/// <summary>
	/// Always animated; the object is deactivated only when the slide-out tween finishes.
	/// </summary>
	public void Close()
	{
		if(isOpen)
		{	
			// set up alpha for dark bg
			TweenAlpha.Begin(darkBg.gameObject, 0.2f, 0.0f);
			
			// set up position for item to move and move it
			UITweener tween = TweenPosition.Begin(itemToMoveToOpenOrClose, 0.2f, new Vector3(AdaptableUIElement.screenWidth, 0.0f, 0.0f));
			EventDelegate.Add(tween.onFinished, OnPopUpClosed, true);
			
			isClosing = true;
			
			isOpen = false;
		}
	}
	
	private void OnPopUpClosed()
	{
		isClosing = false;
		NGUITools.SetActive(gameObject, false);
	}
}
