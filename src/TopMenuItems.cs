/*
 * Positions the top-of-screen menu groups and slides them in or out as the lair changes screen.
 * Init runs once: it places the back buttons against the left screen edge in a layout 1536 units
 * tall and starts every group except the map items off-screen. ChangeScreen calls Init first, so
 * it works even if it is called before Start. For each group it picks a shown or hidden position
 * from the new state, tweens or snaps to it, and then updates the top label.
 */
using UnityEngine;

public class TopMenuItems : MonoBehaviour
{
	public GameObject mapItems;	
	public GameObject currencies;	
	public GameObject backToMapItems;
	public GameObject backToShopItems;
	/// <summary>
	/// Static so other code can read the back buttons' computed X; it is written in Init.
	/// </summary>
	public static float backButtonsXPosition;
	
	public GameObject mapBackButton;
	public GameObject backToMapButton;
	public GameObject backToShopButton;
	
	public UILabel topLabel;
	
	private float transitionDuration = 0.6f;
	
	private float backButtonLeftOffset = 135f;
	private float hiddenMapButtonsYOffset = 200f;
	private float topCurrenciesYPosition = 768f;
	private float hiddenBackButtonXOffset = -310f;
	private float topLabelBackXOffset = 145f;
	
	private bool initialized = false;
	

	private void Start()
	{
		Init();
	}
	
	private void Init()
	{
		if(initialized) return;
		
		int width = Screen.width;
		int height = Screen.height;
		int adjustedHeight = 1536;
		// Scales the width to the 1536-unit reference height while keeping the aspect ratio, using
		// integer math. A 1920×1080 screen gives 1536*1920/1080 = 2730.
		width = (adjustedHeight * width / height);

		// Half the scaled width left of center, plus backButtonLeftOffset. For a width of 2730
		// this is -1365 + 135 = -1230.
		Vector3 backButtonsPosition = new Vector3(-width/2+backButtonLeftOffset,mapBackButton.transform.localPosition.y,mapBackButton.transform.localPosition.z);

		backButtonsXPosition = backButtonsPosition.x;
		mapBackButton.transform.localPosition = backButtonsPosition;
		backToMapButton.transform.localPosition = backButtonsPosition;
		backToShopButton.transform.localPosition = new Vector3(backButtonsXPosition,backToShopButton.transform.localPosition.y,0f);
		// Back
		backToMapItems.transform.localPosition = new Vector3(hiddenBackButtonXOffset,0f,0f);
		backToShopItems.transform.localPosition = new Vector3(0f,hiddenMapButtonsYOffset,0f);
		// Currencies start hiddenMapButtonsYOffset above their shown Y of 768, at 968.
		currencies.transform.localPosition = new Vector3(currencies.transform.localPosition.x,topCurrenciesYPosition+hiddenMapButtonsYOffset,0f);
		// Top label
		topLabel.alpha = 0f;
		// The label sits topLabelBackXOffset right of the back buttons and stays invisible until
		// SetTopLabelText fades it in.
		topLabel.transform.localPosition = backButtonsPosition + new Vector3(topLabelBackXOffset,0f,0f);

		initialized = true;
	}

	private void Update()
	{
	}
	
	public void ChangeScreen(TurtlesLairManager.ETurtlesLairState formerState, TurtlesLairManager.ETurtlesLairState newState, bool immediate = false)
	{
		Init();
		// Map items
		float extraOffsetBecauseOfNotEnoughWayToGo = 0f;
		if(HasMapItems(newState))
		{
			TransitionObjectTo(mapItems,Vector3.zero,immediate);
		}
		else if(!HasMapItems(newState))
		{
			TransitionObjectTo(mapItems,new Vector3(0f,hiddenMapButtonsYOffset,0f),immediate);
		}
		
		// Back to map items
		if(HasBackToMapItems(newState))
		{
			TransitionObjectTo(backToMapItems,Vector3.zero,immediate);
		}
		else if(!HasBackToMapItems(newState))
		{
			TransitionObjectTo(backToMapItems,new Vector3(hiddenBackButtonXOffset,0f,0f),immediate);
		}

		// Back to shop items
		if(HasBackToShopItems(newState))
		{
			TransitionObjectTo(backToShopItems,Vector3.zero,immediate);

		}
		else if(!HasBackToShopItems(newState))
		{
			TransitionObjectTo(backToShopItems,new Vector3(0f,hiddenMapButtonsYOffset,0f),immediate);
		}
		
		// Currencies
		if(!HasCurrencies(newState))
		{
			// Without currencies the offset is -400, so the target Y becomes 768 + 400 = 1168,
			// above the 968 start position. Otherwise the target is 768.
			extraOffsetBecauseOfNotEnoughWayToGo = -2f*hiddenMapButtonsYOffset;
		}
		TransitionObjectTo(currencies,new Vector3(currencies.transform.localPosition.x,topCurrenciesYPosition-extraOffsetBecauseOfNotEnoughWayToGo,0f),immediate);
		
		// Top label
		SetTopLabelText(GetScreenName(newState));
	}
	
	public void HideTopObjectsForLevelInfo()
	{
		NGUITools.SetActive(mapItems,false);
	}	
	
	public void ShowTopObjectsForLevelInfoEnd()
	{
		NGUITools.SetActive(mapItems,true);
	}
	
	private void TransitionObjectTo(GameObject target, Vector3 finalPosition, bool immediate = false)
	{
		// An exactly equal position starts no tween, so a group already in place is left alone.
		if(target.transform.localPosition.Equals(finalPosition))
		{
			return;
		}
		
		if(!immediate)
		{
			UITweener tween = TweenPosition.Begin(target, transitionDuration, finalPosition);
			tween.method = UITweener.Method.EaseInOut;
		}
		else
		{
			target.transform.localPosition = finalPosition;
		}
	}
	
	/// <summary>
	/// NotInitialized returns true in all four Has checks, so every group is shown for it.
	/// </summary>
	private bool HasMapItems(TurtlesLairManager.ETurtlesLairState state)
	{
		if(state==TurtlesLairManager.ETurtlesLairState.NotInitialized) return true;
		if(state==TurtlesLairManager.ETurtlesLairState.Map) return true;
		return false;
	}
	
	private bool HasBackToMapItems(TurtlesLairManager.ETurtlesLairState state)
	{
		if(state==TurtlesLairManager.ETurtlesLairState.NotInitialized) return true;
		if(state==TurtlesLairManager.ETurtlesLairState.Shop) return true;
		if(state==TurtlesLairManager.ETurtlesLairState.Trophies) return true;
		if(state==TurtlesLairManager.ETurtlesLairState.Options) return true;
		return false;
	}
	
	private bool HasBackToShopItems(TurtlesLairManager.ETurtlesLairState state)
	{
		if(state==TurtlesLairManager.ETurtlesLairState.NotInitialized) return true;
		if(state==TurtlesLairManager.ETurtlesLairState.Ninjas) return true;
		if(state==TurtlesLairManager.ETurtlesLairState.Gear) return true;
		if(state==TurtlesLairManager.ETurtlesLairState.Food) return true;
		if(state==TurtlesLairManager.ETurtlesLairState.Training) return true;
		if(state==TurtlesLairManager.ETurtlesLairState.Bank) return true;
		return false;
	}
	
	/// <summary>
	/// Currencies are hidden only on the Main and Credits screens.
	/// </summary>
	private bool HasCurrencies(TurtlesLairManager.ETurtlesLairState state)
	{
		if(state==TurtlesLairManager.ETurtlesLairState.NotInitialized) return true;
		if(state==TurtlesLairManager.ETurtlesLairState.Main) return false;
		if(state==TurtlesLairManager.ETurtlesLairState.Credits) return false;
		return true;
	}
	
	/// <summary>
	/// For empty text, the label fades out over half of transitionDuration and keeps its old text
	/// during the fade. Otherwise the text is set and the label fades in. When the alpha already
	/// matches the target, any TweenAlpha left on the label is disabled instead.
	/// </summary>
	public void SetTopLabelText(string text="")
	{
		if(string.IsNullOrEmpty(text))
		{
			if(topLabel.alpha > 0f)
			{
				TweenAlpha.Begin(topLabel.gameObject, transitionDuration/2f, 0f);
			}
			else
			{
				TweenAlpha tweenAlpha = topLabel.gameObject.GetComponent<TweenAlpha>();
				if(tweenAlpha!=null){
					tweenAlpha.enabled = false;
				}
			}
		}
		else
		{
			topLabel.text = text;
			
			if(topLabel.alpha < 1f)
			{
				float from = topLabel.alpha;
				TweenAlpha tween = TweenAlpha.Begin(topLabel.gameObject, transitionDuration/2f, 1f);
				// Starting from the current alpha lets a fade that was cut off midway continue
				// without a jump.
				tween.from = from;
			}
			else
			{
				TweenAlpha tweenAlpha = topLabel.gameObject.GetComponent<TweenAlpha>();
				if(tweenAlpha!=null) tweenAlpha.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Screens not listed, such as Map, Main or Trophies, get an empty title, and the label fades
	/// out.
	/// </summary>
	private string GetScreenName(TurtlesLairManager.ETurtlesLairState state)
	{
		switch(state)
		{
		case TurtlesLairManager.ETurtlesLairState.Shop:
				return Localization.Get("scroll_view_category_shop");
		case TurtlesLairManager.ETurtlesLairState.Ninjas:
				return Localization.Get("scroll_view_category_ninjas");
		case TurtlesLairManager.ETurtlesLairState.Training:
				return Localization.Get("scroll_view_category_training");
		case TurtlesLairManager.ETurtlesLairState.Food:
				return Localization.Get("scroll_view_category_food");
		case TurtlesLairManager.ETurtlesLairState.Gear:
				return Localization.Get("scroll_view_category_gear");
		case TurtlesLairManager.ETurtlesLairState.Bank:
				return Localization.Get("scroll_view_category_bank");
		case TurtlesLairManager.ETurtlesLairState.Options:
				return Localization.Get("scroll_view_category_options");
		default:
				return string.Empty;
		}
	}
}
