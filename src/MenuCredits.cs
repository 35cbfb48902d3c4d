using UnityEngine;

/// <summary>
/// Credits screen whose text rolls upward by itself once a short delay runs out, pausing while the
/// player drags.
/// </summary>
public class MenuCredits : MenuScene
{
	// The main scrollview
	public UIScrollView scrollView;
	
	// The upper part of the scroll view, containing the logo and all
	public GameObject highBlock;
	
	// The lower part of the scroll view, containing the text
	public GameObject lowBlock;
	
	// The label component of the lower part of the scroll view
	public UILabel creditsLabel;
	
// PRIVATE
	
	// After a manual scroll, and after a fixed timer, the credits will scroll automatically unless the player explicitely taps the back button.
	// Setting the timer to -1 cancels this.
	private float delayBeforeAutoScrollTimer = -1;

	// Distance between the top of the text and its bottom
	private float lowTextOffset = 30;
	
	// Speed at which the credits will scroll on auto scroll
	private float autoScrollingSpeed = 100;
	
	// Delay (in seconds) after it is turned on completely, before the text will scroll automatically
	private float delayBeforeAutoScrollDuration = 1;
	
	private bool 	shouldInitialize;
	
#region MONOBEHAVIOUR
	/// <summary>
	/// Time scale is forced to 1 because auto-scrolling is driven by Time.deltaTime; a paused scale
	/// would freeze the roll.
	/// </summary>
	protected override void OnEnable()
	{
		Time.timeScale = 1;
		initialized = false;
		shouldInitialize = true;
		this.scrollView.onDragFinished += this.OnDragFinished;
	
		base.OnEnable();
	}
	
	protected override void OnDisable()
	{
		initialized = false;
		
		this.scrollView.onDragFinished -= this.OnDragFinished;
	
		base.OnDisable();
	}
#endregion
	
#region OnClick
	public void OnBack()
	{
		TurtlesLairManager.instance.GoTo (TurtlesLairManager.ETurtlesLairState.Options);
	}
	
	private void OnDragFinished()
	{
		this.delayBeforeAutoScrollTimer = this.delayBeforeAutoScrollDuration;
	}
#endregion
	
	void Update()
	{
		// Setup runs on the first Update instead of in OnEnable, so it happens after the base
		// class has finished enabling the scene.
		if (shouldInitialize)
		{
			string creditString = Localization.Get("credits_content");
			this.creditsLabel.text = creditString.Replace("+","\n");
			
			// The lower block is placed under the label, for example label y 0, height 500, offset
			// 30 gives y -530; the scroll limit below depends on this.
			this.lowBlock.transform.localPosition = new Vector3(0, this.creditsLabel.transform.localPosition.y - this.creditsLabel.height - this.lowTextOffset, 0 );
			
			//Go !
			SpringPanel.Begin(this.scrollView.gameObject, Vector3.zero, 1000000);
			
			this.initialized = true;
			// The first wait is twice the delay after a drag, so 2 seconds with the default
			// duration of 1.
			delayBeforeAutoScrollTimer = this.delayBeforeAutoScrollDuration * 2;
			
			shouldInitialize = false;
		}

		// Nothing counts down or scrolls while the player is dragging; OnDragFinished restarts the
		// wait.
		if (this.initialized && !this.scrollView.isDragging)
		{
			// The little init
			if (this.delayBeforeAutoScrollTimer > 0)
			{
				this.delayBeforeAutoScrollTimer -= Time.deltaTime;
			}
			// Normal scrolling
			else
			{
				// The clip offset goes down by speed times deltaTime, for example 100 * 0.016 =
				// 1.6 units per frame.
				float clipYOffset = this.scrollView.panel.clipOffset.y;
				
				// Make the credits roll
				clipYOffset -= Time.deltaTime * autoScrollingSpeed;
				
				// Protect for excessive scrolling
				if (-clipYOffset <= this.highBlock.transform.localPosition.y - this.lowBlock.transform.localPosition.y - this.scrollView.panel.finalClipRegion.w)
				{
					// The clip offset and the view position move by opposite amounts so the
					// content stays fixed on screen while the clip window slides.
					this.scrollView.panel.clipOffset = new Vector2(0, clipYOffset);
					this.scrollView.transform.localPosition = new Vector3(0, - clipYOffset, 0);
				}
			}
		}
	}
}
