/*
 * Shows the localized credits in a scroll view that scrolls upward by itself after a pause.
 * OnEnable only flags the setup, and the next Update fills the label, places the cheats and low
 * blocks under the text and resets the scroll. While the view is not dragged, a timer counts down
 * and then the clip offset falls by autoScrollingSpeed per second until it reaches a limit set by
 * the blocks. A finished drag restarts the one-second pause.
 */
using UnityEngine;
using System;

public class MenuOptionsCredits : MonoBehaviour {
	public UIScrollView scrollView;
	public GameObject highBlock;
	public GameObject lowBlock;
	public UILabel creditsLabel;
    public GameObject cheatsBlock;
    public UIButton cheatButtons;
    public CheatCodesManager cheats;

	bool initialized = false;
	bool shouldInitialize = false;
	float delayBeforeAutoScrollTimer = -1;
	/// <summary>
	/// 99999 marks "not read yet". The first OnEnable stores the panel's real clip offset y, and
	/// later enables keep it because it is under 10000.
	/// </summary>
	float basePanelYOffset = 99999f;

	float lowTextOffset = 480f;
	float autoScrollingSpeed = 100f;
	float delayBeforeAutoScrollDuration = 1f;

	void OnEnable()
	{
		// Forces normal time so the deltaTime-based countdown and scrolling advance even if the
		// game was paused.
		Time.timeScale = 1;
		initialized = false;
		shouldInitialize = true;

		scrollView.onDragFinished += OnDragFinished;
		if (basePanelYOffset > 10000f)
			basePanelYOffset = scrollView.GetComponent<UIPanel>().clipOffset.y;
	}

	void OnDisable()
	{
		initialized = false;
		scrollView.onDragFinished -= OnDragFinished;
	}

	void OnDragFinished()
	{
		delayBeforeAutoScrollTimer = delayBeforeAutoScrollDuration;
	}
	

	
	// Update is called once per frame
    void Update()
    {
		if (shouldInitialize)
		{
			string stringCredits = Localization.Get("credits_content");
			// Each '+' in the localized text becomes a line break.
			creditsLabel.text = stringCredits.Replace("+", "\n");

            if (cheatsBlock != null && Tweakables.activeCheatCodes)
            {
                NGUITools.SetActive(cheatsBlock, true);
                // The cheats block sits half of lowTextOffset below the text. With the label at y
                // 0 and height 2000, it lands at -2240 and the low block at -2480.
                cheatsBlock.transform.localPosition = new Vector3(0, creditsLabel.transform.localPosition.y - creditsLabel.height - (lowTextOffset/2f), 0);
                NGUITools.SetActive(cheatButtons.gameObject, true);
            }

            lowBlock.transform.localPosition = new Vector3(0, creditsLabel.transform.localPosition.y - creditsLabel.height - lowTextOffset, 0);


			scrollView.transform.localPosition = Vector3.zero;
			scrollView.panel.clipOffset = new Vector2(0f, basePanelYOffset);

			initialized = true;
            // The first pause is twice the usual, 2 seconds, against 1 second after a drag.
            delayBeforeAutoScrollTimer = delayBeforeAutoScrollDuration * 2f;
			shouldInitialize = false;
		}

        if(initialized && !scrollView.isDragging)
        {
            if (delayBeforeAutoScrollTimer > 0f)
            {
                delayBeforeAutoScrollTimer -= Time.deltaTime;
            }
            else
            {
                float newOffset = scrollView.panel.clipOffset.y;
                newOffset -= Time.deltaTime * autoScrollingSpeed;

                float dist = -newOffset;
                // Scrolling stops once the distance would pass the block span minus the visible
                // height and the base offset. With high y 0, low y -2480, clip height 800 and base
                // 0, it stops at 1680, about 16.8 seconds at 100 per second.
                if (dist <= highBlock.transform.localPosition.y - lowBlock.transform.localPosition.y - scrollView.panel.finalClipRegion.w - basePanelYOffset)
                {
                    scrollView.panel.clipOffset = new Vector2(0, newOffset);
                    // Moves the transform opposite to the clip offset, as NGUI scrolling does, so
                    // the clip window stays fixed on screen while the content moves.
                    scrollView.transform.localPosition = new Vector3(0, -newOffset + basePanelYOffset, 0);
                }
            }
        }


    }

    public void OnCheatsCode()
    {
        // Hides the cheat button and opens the cheat code manager.
        NGUITools.SetActive(cheatButtons.gameObject, false);
        cheats.Show();
    }
}
