/*
 * Slides a panel in from the right listing up to three current challenges, with round, money and
 * score. It waits for a tap, then slides the panel out to the left and removes itself. Taps are
 * ignored while tapCollider is disabled, which holds during both slides, so a second tap cannot
 * start another exit. When the exit slide finishes, the screen destroys itself and tells
 * GUIManager it has ended.
 */
using UnityEngine;

public class SOLRALIOChallengesReminderScreen : MonoBehaviour 
{
	public BoxCollider tapCollider;
	public UISprite darkSprite;
	public GameObject challengesPanel;
	public TapHandSprite tapHandSprite;

	public UILabel roundLabel;
	public UILabel moneyLabel;
	public UILabel scoreLabel;

	public SOLRALIOChallengeItem survivalChallengeItem1;
	public SOLRALIOChallengeItem survivalChallengeItem2;
	public SOLRALIOChallengeItem survivalChallengeItem3;

	private float travelTime = 0.5f;
	private float awayTime = 0.5f;

	//--------------------------------------------------------------------------------------------------------------
	void Start () 
	{
		MenuGame menuGame = MenuManager.getInstance().currentMenuGame;
		
		if (menuGame != null)
		{
			Challenge[] challenges = ChallengesManager.instance.currentChallenges;

			// Slots beyond the number of challenges get null, which hides them; challenges past
			// the third are not shown.
			int dataCount = challenges.Length;

			if (dataCount > 0)
			{
				survivalChallengeItem1.Init(challenges[0]);
			}
			else
			{
				survivalChallengeItem1.Init(null);
			}

			if (dataCount > 1)
			{
				survivalChallengeItem2.Init(challenges[1]);
			}
			else
			{
				survivalChallengeItem2.Init(null);
			}

			if (dataCount > 2)
			{
				survivalChallengeItem3.Init(challenges[2]);
			}
			else
			{
				survivalChallengeItem3.Init(null);
			}


			string roundString = menuGame.round.ToString();
			roundLabel.text = string.Format(Localization.Get("pause_round"), roundString);
			moneyLabel.text = Helper.GetSpacedScore( PlayerParameters.getInstance().getMoneyCoin());
			scoreLabel.text = Helper.GetSpacedScore(menuGame.score);
		}

		tapCollider.enabled = false;
		// Starts one screen width to the right and tweens to the centre in travelTime seconds; the
		// final true makes OnChallengesArrived run only once.
		challengesPanel.transform.localPosition = new Vector3(AdaptableUIElement.screenWidth, 0, 0);
		UITweener tweener = TweenPosition.Begin(challengesPanel, travelTime, Vector3.zero);
		EventDelegate.Add (tweener.onFinished, OnChallengesArrived, true);

		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ChallengePanelAppear);
		tapHandSprite.Begin();
	}
	//--------------------------------------------------------------------------------------------------------------
	void OnChallengesArrived()
	{
		tapCollider.enabled = true;
	}
	//--------------------------------------------------------------------------------------------------------------
	public void OnTap()
	{
		if (tapCollider.enabled)
		{
			tapHandSprite.Stop();
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ButtonReleasedSmall);
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ButtonReleasedVerySmall);
			// Fades the dark backdrop to transparent while the panel leaves over the same
			// awayTime.
			TweenColor.Begin(darkSprite.gameObject, awayTime, new Color (1, 1, 1, 0));
			
			UITweener tweener = TweenPosition.Begin(challengesPanel, awayTime, new Vector3(-AdaptableUIElement.screenWidth, 0, 0));
			EventDelegate.Add (tweener.onFinished, OnEndTravel, true);
			
			tapCollider.enabled = false;
		}
	}
	//--------------------------------------------------------------------------------------------------------------
	void OnEndTravel()
	{
		NGUITools.Destroy(gameObject);
		GUIManager.GetInstance().OnChallengesReminderScreenEnd();
	}
}
