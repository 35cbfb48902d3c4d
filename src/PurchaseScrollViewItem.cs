/*
 * A shop list entry that expands to show its localized description and collapses again. Init
 * stores the item key and the manager, which receives OnItemClicked through SendMessage on every
 * click. Opening fills and measures the description, tweens the background height and the detail
 * container, and stretches the collider. Once stateChangeDuration has passed, Update re-parents
 * the detail container under this item. Close and Unselect move it back under detailPanel at once,
 * and GetHeight reports the collapsed or expanded height.
 */
using UnityEngine;

public class PurchaseScrollViewItem : MonoBehaviour {

	public		UISprite	backgroundSprite;
	public		UILabel		itemNameLabel;
	public		UILabel		detailLabel;
	public		GameObject	detailLabelContainer;
	public		GameObject	detailPanel;
	public		BoxCollider	bgCollider;

	public		string		itemName;

	protected	bool		isOpen = false;
	/// <summary>
	/// Realtime at which the running tween ends; 0 once the delayed re-parent after opening has
	/// been done.
	/// </summary>
	private		float		transitionTimer = 0.0F;
	protected	MonoBehaviour	manager = null;
	public static float stateChangeDuration = 0.2F;

	protected	float		baseDetaillabelContainerHeight = -145.0F;
	protected	float		baseBackgroundSpriteHeight = 170.0F;

	// Use this for initialization
	void Start ()
	{
	}

	public void Init(string purchase, MonoBehaviour _manager)
	{
		itemName = purchase;
		// Names come from the localization key "shop_<itemName>_name".
		itemNameLabel.text = Localization.Get("shop_" + itemName + "_name");
		manager = _manager;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The detail container moves under this item only after an open tween ends. Close also
		// sets the timer, but with isOpen false nothing happens.
		if (isOpen && transitionTimer > 0.0F && transitionTimer < Time.realtimeSinceStartup)
		{
			transitionTimer = 0.0F;
			detailLabelContainer.transform.parent = gameObject.transform;
			detailLabel.ParentHasChanged();
		}
	}

	protected virtual void OnClick()
	{
		// Both branches toggle the state first and then notify the manager.
		if (!isOpen)
		{
			Open();
			manager.SendMessage("OnItemClicked", this);
		}
		else
		{
			Close();
			manager.SendMessage("OnItemClicked", this);
		}
	}

	protected virtual void Open()
	{
		isOpen = true;
		detailLabel.text = Localization.Get("shop_" + itemName + "_description");
		// Example: a description 60 high gives a background height of 170+10+60 = 240 and moves
		// the container to -145-5-60 = -210.
		float bounds = NGUIMath.CalculateRelativeWidgetBounds(detailLabelContainer.transform).size.y;
		float targetHeight = baseBackgroundSpriteHeight + 10.0F + bounds;
		// The background's height is set through its y scale.
		TweenScale.Begin(backgroundSprite.gameObject, stateChangeDuration, new Vector3(backgroundSprite.transform.localScale.x, targetHeight, 1.0F));
		TweenPosition.Begin(detailLabelContainer, stateChangeDuration, new Vector3(detailLabelContainer.transform.localPosition.x,
		                                                                           baseDetaillabelContainerHeight - 5.0F - bounds, 0.0F));
		itemNameLabel.color = Tweakables.shopSelectedItemTextColor;
		float	currentHeight = bgCollider.size.y;
		// Scales the collider by target over its own size; a size of 170 and a target of 240 give
		// a y scale of about 1.41.
		bgCollider.gameObject.transform.localScale = new Vector3(1.0F, targetHeight / currentHeight, 1.0F);
		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ShopMenuItemUnfold);
		transitionTimer = Time.realtimeSinceStartup + stateChangeDuration;
	}
	
	protected virtual void Close()
	{
		isOpen = false;
		TweenScale.Begin(backgroundSprite.gameObject, stateChangeDuration, new Vector3(backgroundSprite.transform.localScale.x, baseBackgroundSpriteHeight, 1.0F));
		TweenPosition.Begin(detailLabelContainer, stateChangeDuration, 
		                    new Vector3(detailLabelContainer.transform.localPosition.x, baseDetaillabelContainerHeight, 0.0F));
		bgCollider.gameObject.transform.localScale = new Vector3(1.0F, 1.0F, 1.0F);
		// Unlike opening, the container goes back under detailPanel right away instead of after
		// the tween.
		detailLabelContainer.transform.parent = detailPanel.transform;
		detailLabel.ParentHasChanged();
		transitionTimer = Time.realtimeSinceStartup + stateChangeDuration;
	}

	/// <summary>
	/// Reaches the same end state as Open without tweens, sound, a delayed re-parent or a manager
	/// notification.
	/// </summary>
	public virtual void ActivateImmediatly()
	{
		detailLabel.text = Localization.Get("shop_" + itemName + "_description");
		float bounds = NGUIMath.CalculateRelativeWidgetBounds(detailLabelContainer.transform).size.y;
		float targetHeight = baseBackgroundSpriteHeight + 10.0F + bounds;
		backgroundSprite.transform.localScale = new Vector3(backgroundSprite.transform.localScale.x, targetHeight, 1.0F);
		detailLabelContainer.transform.localPosition = new Vector3(detailLabelContainer.transform.localPosition.x,
		                                                           baseDetaillabelContainerHeight - 5.0F - bounds, 0.0F);
		itemNameLabel.color = Tweakables.shopSelectedItemTextColor;
		float	currentHeight = bgCollider.size.y;
		bgCollider.gameObject.transform.localScale = new Vector3(1.0F, targetHeight / currentHeight, 1.0F);
		detailLabelContainer.transform.parent = gameObject.transform;
		detailLabel.ParentHasChanged();
		isOpen = true;
	}

	public virtual float GetHeight()
	{
		if (isOpen)
		{
			float bounds = NGUIMath.CalculateRelativeWidgetBounds(detailLabelContainer.transform).size.y;
			// Must match the height formula in Open and ActivateImmediatly, including the 10-unit
			// margin.
			return (baseBackgroundSpriteHeight + 10.0F + bounds);
		}
		else
			return (baseBackgroundSpriteHeight);

	}

	/// <summary>
	/// Collapses like Close, but also resets the name colour to opaque black and leaves
	/// transitionTimer alone.
	/// </summary>
	public virtual void Unselect()
	{
		isOpen = false;
		TweenScale.Begin(backgroundSprite.gameObject, stateChangeDuration, new Vector3(backgroundSprite.transform.localScale.x, baseBackgroundSpriteHeight, 1.0F));
		TweenPosition.Begin(detailLabelContainer, stateChangeDuration, 
		                    new Vector3(detailLabelContainer.transform.localPosition.x, baseDetaillabelContainerHeight, 0.0F));
		bgCollider.gameObject.transform.localScale = new Vector3(1.0F, 1.0F, 1.0F);
		detailLabelContainer.transform.parent = detailPanel.transform;
		detailLabel.ParentHasChanged();
		itemNameLabel.color = new Color(0.0F,0.0F,0.0F,1.0F);
	}

}
