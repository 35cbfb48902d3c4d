/*
 * Fills and animates one pop-up that shows a story level, the survival mode or a tutorial level,
 * and can switch to a rankings view. Each Launch method calls Open to slide the panel in, chooses
 * which item group to show, resets to the stats view through LaunchCommonElements, and refreshes
 * the character stats through UpdateCharacter. The static onRankings flag tracks the rankings
 * view. ToggleInfoRankings, OnInfo and OnRanking flip it and swap the active groups, passing the
 * stored level to rankings.Init. Close hides the panel animated or at once, isOpen and isClosing
 * stop double opens or closes, and SetManager must run before any Launch method.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LevelInfoPopUp : MonoBehaviour
{
	/// <summary>
	/// Holds the 1-based story floor or OnlineScoreManager.SURVIVAL_SCORE_TYPE, and OnRanking
	/// passes it to rankings.Init; LaunchTutoInfo uses a local of the same name, so it leaves this
	/// field unchanged.
	/// </summary>
	private int level = -10;
	
	public GameObject infoItems;
	public GameObject statsItems;
	public GameObject storyItems;
	public GameObject survivalItems;
	public GameObject rankingItems;
	public GameObject tutoItems;
	
	public MenuMapRankings rankings;
	
	public UISprite darkBg;
	public GameObject itemToMoveToOpenOrClose;
	/// <summary>
	/// isOpen is true from Open until Close; isClosing is true only while the animated close tween
	/// runs and its OnPopUpClosed callback is still pending.
	/// </summary>
	private	bool isOpen = false;
	private	bool isClosing = false;
	
	/// <summary>
	/// Static, so the value is shared by every instance and survives the object being deactivated.
	/// </summary>
	[HideInInspector]
	public static bool onRankings = false;
	
	// story
	public UISprite bronzeThumb;
	public UISprite silverThumb;
	public UISprite goldThumb;
	public UISprite perfectIcon;
	public SOLRALIOChallengeItem storyChallengeItem;
	public UIButton[] storyTurtlesPortrait;
	/// <summary>
	/// Alpha for a thumb or the perfect icon the player has not earned yet; earned ones use 1.
	/// </summary>
	private float missingIconAlpha = 0.3f;
		
	// survival
	public UILabel currentScoreLabel;
	public UILabel highScoreLabel;
	public UILabel currentRoundLabel;
	public UILabel highestRoundLabel;
	
	// tuto
	public UILabel tutoDescriptionLabel;
	
	// character selection
	public BoxCollider characterSelectionCollider;
	public UILabel characterNameLabel;
	public StatBarsManager statBars;
	
	private MenuMap manager;
	
	void OnEnable()
	{
	}

	void Start()
	{
	}
	
	public void SetManager(MenuMap _manager)
	{
		manager = _manager;
	}
	
	void OnDisable()
	{
		// Puts infoItems back to full alpha and calls rankings.Activate(true), so the next opening
		// starts from the undimmed state.
		ActivateInfosItems(true);
	}
	
	public void LaunchLevelInfo(int _level)
	{
		// Open clears onRankings only when the pop-up was closed, so the check at the end of this
		// method can only see true if a level is launched while the pop-up is already open.
		Open();
		
		level = _level;
		
		NGUITools.SetActive(storyItems, true);
		NGUITools.SetActive(survivalItems, false);
		NGUITools.SetActive(tutoItems, false);
		
		// retrieve level data
		RoundInfo roundInfo = GameParameters.GetInstance().roundLists[level - 1];
		
		// title
		string levelName = string.Format(Localization.Get("map_level_info_level_name"), level.ToString(), Localization.Get("map_level_info_environment_name_" + roundInfo.backgroundPrefabName));
		TurtlesLairManager.instance.topMenuItems.SetTopLabelText(levelName);
		
		// thumbs
		long bestScore = PlayerParameters.getInstance().getBestScoreStoryForFloor(level);
		// Thumbs are cumulative. For example, with bronze 1000, silver 2000, gold 3000 and a best
		// of 2500, bronze and silver show at alpha 1 and gold at 0.3.
		if(bestScore >= roundInfo.goldScore)
		{
			bronzeThumb.alpha = 1.0f;
			silverThumb.alpha = 1.0f;
			goldThumb.alpha = 1.0f;
		}
		else if(bestScore >= roundInfo.silverScore)
		{
			bronzeThumb.alpha = 1.0f;
			silverThumb.alpha = 1.0f;
			goldThumb.alpha = missingIconAlpha;
		}
		else if(bestScore >= roundInfo.bronzeScore)
		{
			bronzeThumb.alpha = 1.0f;
			silverThumb.alpha = missingIconAlpha;
			goldThumb.alpha = missingIconAlpha;
		}
		else
		{
			bronzeThumb.alpha = missingIconAlpha;
			silverThumb.alpha = missingIconAlpha;
			goldThumb.alpha = missingIconAlpha;
		}
		
		// characters thumbs
		int characterIndex = 0;
		List<object> chars = PlayerParameters.getInstance().GetWonCharactersForStoryLevel(level);
		// Portraits follow pawnsNames order, so storyTurtlesPortrait needs at least as many
		// entries as pawnsNames. A character not won here gets "icon_<name>_grey". Every button
		// state gets that name, except pressed, which adds "_down".
		foreach(string charName in TurtlesLairManager.instance.characterSelection.pawnsNames)
		{						
			string backgroundSpriteName = "icon_" + charName;
			
			if(!chars.Contains(charName))
			{
				backgroundSpriteName += "_grey";
			}			

			storyTurtlesPortrait[characterIndex].tweenTarget.GetComponent<UISprite>().spriteName = backgroundSpriteName;
			storyTurtlesPortrait[characterIndex].normalSprite = backgroundSpriteName;
			storyTurtlesPortrait[characterIndex].hoverSprite = backgroundSpriteName;
			storyTurtlesPortrait[characterIndex].pressedSprite = backgroundSpriteName + "_down";
			storyTurtlesPortrait[characterIndex].disabledSprite = backgroundSpriteName;
			
			characterIndex++;
		}
		
		// perfect icon
		if(PlayerParameters.getInstance().DidPlayerMakePerfectFlow(level))
		{
			perfectIcon.alpha = 1.0f;
		}
		else
		{
			perfectIcon.alpha = missingIconAlpha;
		}
		
		// challenge name
		Challenge chal = ChallengesManager.instance.GetStoryChallenge(level);
		storyChallengeItem.Init(chal, false);
		
		LaunchCommonElements();
		
		ActivateCharaterSelection(true);
		UpdateCharacter();
		manager.ShowPlayingCharacter();
		
		// The flag is cleared first because ToggleInfoRankings only calls OnRanking when
		// onRankings is false, so the rankings view is rebuilt for the new level.
		if(onRankings)
		{
			onRankings = false;
			ToggleInfoRankings();
		}
	}
	
	public void LaunchSurvivalInfo()
	{
		Open();
		onRankings = false;
		
		// Survival uses the survival score type as its level value, so the rankings view opened
		// from here shows survival scores.
		level = OnlineScoreManager.SURVIVAL_SCORE_TYPE;
		
		NGUITools.SetActive(storyItems, false);
		NGUITools.SetActive(survivalItems, true);
		NGUITools.SetActive(tutoItems, false);
		
		LaunchCommonElements();
		
		// title
		TurtlesLairManager.instance.topMenuItems.SetTopLabelText(Localization.Get("scroll_view_category_survival"));
		
		// Null or empty means no saved survival run; otherwise the JSON is parsed into a MenuGame.
		string currentGameJsonStr = PlayerParameters.getInstance().GetCurrentSurvivalGame();
		
		// characters selection
		TurtlesLairManager.instance.characterSelection.HideUltraBasicCharacter();
		
		if(!string.IsNullOrEmpty(currentGameJsonStr))
		{
			MenuGame game = MenuGame.menuGameFromJson(currentGameJsonStr);
			currentScoreLabel.text = Helper.GetSpacedScore(game.score);
			currentRoundLabel.text = string.Format(Localization.Get("map_level_info_survival_round"), game.round.ToString());
			UpdateCharacter(game.currentCharacter);
			
			if(game.currentCharacter == TurtlesLairManager.instance.currentCharacter) // currently selected character was the one in the last game
			{
				manager.ShowPlayingCharacter();
			}
			else
			{
				// The saved run used another character, so the lair's playing character is hidden
				// and only the run's character is shown. Character selection is turned off because
				// the run must continue with that character.
				manager.HidePlayingCharacter(true);
				manager.PlacePawnCamera();
				TurtlesLairManager.instance.characterSelection.ShowOneUltraBasicCharacter(game.currentCharacter);
			}
			
			ActivateCharaterSelection(false);
		}
		else
		{
			// With no run in progress, the labels show zero and the player may pick any character.
			currentScoreLabel.text = "0";
			currentRoundLabel.text = "0";
			UpdateCharacter();
			
			manager.ShowPlayingCharacter();
			ActivateCharaterSelection(true);
		}
		
		highScoreLabel.text = Helper.GetSpacedScore(PlayerParameters.getInstance().getBestScoreForSurvival());
		highestRoundLabel.text = string.Format(Localization.Get("map_level_info_survival_round"), PlayerParameters.getInstance().GetBestFloorSurvival().ToString());
	}
	
	public void LaunchTutoInfo()
	{
		Open();
		
		onRankings = false;
		
		NGUITools.SetActive(storyItems, false);
		NGUITools.SetActive(survivalItems, false);
		NGUITools.SetActive(tutoItems, true);
		
		// retrieve level
		int level = MenuMap.currentlyShownTutoLevel;
		string tutoName = string.Empty;
		// Values of 1 or less use the first-level keys. Otherwise the number is built into the
		// key, e.g. 3 gives "map_level_info_tuto_description_3".
		if(level <= 1)
		{
			// first level
			tutoName = Localization.Get("map_level_info_tuto_name_1");
			tutoDescriptionLabel.text = Localization.Get("map_level_info_tuto_description_1");
		}
		else
		{
			tutoName = string.Format(Localization.Get("map_level_info_tuto_name_x"), level.ToString());
			tutoDescriptionLabel.text = Localization.Get("map_level_info_tuto_description_" + level.ToString());
		}
		
		TurtlesLairManager.instance.topMenuItems.SetTopLabelText(tutoName);
		
		LaunchCommonElements();		
		
		ActivateCharaterSelection(true);
		UpdateCharacter();
		manager.ShowPlayingCharacter();
	}
	
	/// <summary>
	/// Shows the stats group and hides the rankings group, so every launch starts on the info view.
	/// </summary>
	public void LaunchCommonElements()
	{
		NGUITools.SetActive(statsItems, true);
		NGUITools.SetActive(rankingItems, false);
	}
	
	/// <summary>
	/// If a close animation is still running, its OnPopUpClosed callback is removed so the object
	/// is not deactivated right after reopening. The panel starts one screen width to the left and
	/// tweens to zero over 0.2 s while the dark background fades from 0 to 1.
	/// </summary>
	private void Open()
	{
		if(!isOpen)
		{
			// stop any running close process
			if(isClosing)
			{
				UITweener tween = itemToMoveToOpenOrClose.GetComponent<TweenPosition>();		
				EventDelegate.Remove(tween.onFinished, OnPopUpClosed);
				
				TurtlesLairManager.instance.characterSelection.HideUltraBasicCharacter();
		
				isClosing = false;
			}
			
			// set up alpha for dark bg
			darkBg.alpha = 0.0f;
			TweenAlpha.Begin(darkBg.gameObject, 0.2f, 1.0f);
			
			// set up position for item to move and move it
			itemToMoveToOpenOrClose.transform.localPosition = new Vector3(-AdaptableUIElement.screenWidth, 0.0f, 0.0f);
			TweenPosition.Begin(itemToMoveToOpenOrClose, 0.2f, Vector3.zero);
			
			isOpen = true;
			onRankings = false;
		}
	}
	
	/// <summary>
	/// The animated path slides the panel out to the right and leaves deactivation to
	/// OnPopUpClosed, added as a one-shot callback. The immediate path snaps the panel to the same
	/// place and deactivates at once. Both paths clear the top label and isOpen.
	/// </summary>
	public void Close(bool immediately = false)
	{
		if(isOpen)
		{	
			// set up alpha for dark bg
			if(!immediately)
			{
				TweenAlpha.Begin(darkBg.gameObject, 0.2f, 0.0f);
				
				// set up position for item to move and move it
				UITweener tween = TweenPosition.Begin(itemToMoveToOpenOrClose, 0.2f, new Vector3(AdaptableUIElement.screenWidth, 0.0f, 0.0f));
				EventDelegate.Add(tween.onFinished, OnPopUpClosed, true);
				
				isClosing = true;
			}
			else
			{
				// set up alpha for dark bg
				darkBg.alpha = 0.0f;
				
				// set up position for item to move and move it
				itemToMoveToOpenOrClose.transform.localPosition = new Vector3(AdaptableUIElement.screenWidth, 0.0f, 0.0f);
				isClosing = false;
				
				TurtlesLairManager.instance.characterSelection.HideUltraBasicCharacter();
				NGUITools.SetActive(gameObject, false);
			}
			
			// set back all elements
			TurtlesLairManager.instance.topMenuItems.SetTopLabelText(string.Empty);
			
			isOpen = false;
		}
	}
	
	/// <summary>
	/// Runs when the close tween ends, unless Open has removed it first.
	/// </summary>
	private void OnPopUpClosed()
	{
		isClosing = false;
		
		TurtlesLairManager.instance.characterSelection.HideUltraBasicCharacter();
		NGUITools.SetActive(gameObject, false);
	}
	
	private void ActivateCharaterSelection(bool activate)
	{
		characterSelectionCollider.enabled = activate;
	}
	
	/// <summary>
	/// An empty name means the lair's current character. Each bar gets the same value twice, e.g. a
	/// max health of 100 gives UpdateBar(Life, 100, 100).
	/// </summary>
	private void UpdateCharacter(string currentCharacterName = "")
	{
		if(string.IsNullOrEmpty(currentCharacterName))
			currentCharacterName = TurtlesLairManager.instance.currentCharacter;
		
		characterNameLabel.text = Localization.Get("character_name_" + currentCharacterName);
		
		PlayerCharacter charData = PlayerParameters.getInstance().getCharacter (currentCharacterName);
		int maxHealth = charData.getMaxHealth();
		int basicDamage = PlayerParameters.getInstance().GetDamagesMod(currentCharacterName);
		float maxTurtleMeter = charData.getTurtleMeterSpeed();
		statBars.UpdateBar(StatBar.EStatBarType.Life, maxHealth, maxHealth);
		statBars.UpdateBar(StatBar.EStatBarType.BasicDamages, basicDamage, basicDamage);
		statBars.UpdateBar(StatBar.EStatBarType.TurtleMeterSpeed, maxTurtleMeter, maxTurtleMeter);
	}
	
	public void OnCharacterChanged()
	{
		UpdateCharacter();
	}
	
	// infos rankings
	private void ActivateInfosItems(bool activate)
	{
		// Dims infoItems to 0.3 alpha when deactivated, over 0.2 s.
		float alpha = activate ? 1.0f : 0.3f;
		TweenAlpha.Begin(infoItems, 0.2f, alpha);
		rankings.Activate(activate);
	}
	
	public void ToggleInfoRankings()
	{
		if(onRankings)
		{
			OnInfo();
		}
		else
		{
			OnRanking();
		}
	}
	
	public void OnInfo()
	{		
		// Which group comes back depends on MenuMap.shouldOpenSurvival; tutoItems is not touched
		// here.
		if(onRankings)
		{
			NGUITools.SetActive(rankingItems, false);
			if(MenuMap.shouldOpenSurvival)
			{
				NGUITools.SetActive(survivalItems, true);
			}
			else
			{
				NGUITools.SetActive(storyItems, true);
			}
		
			onRankings = false;
		}
	}
	
	/// <summary>
	/// Hides both info groups and builds the rankings for the stored level; the guard stops a
	/// second Init while rankings are already shown.
	/// </summary>
	public void OnRanking()
	{		
		if(!onRankings)
		{
			// switch visibility of items
			NGUITools.SetActive(rankingItems, true);
			NGUITools.SetActive(survivalItems, false);
			NGUITools.SetActive(storyItems, false);
			
			// launch rankings
			rankings.Init(level);
			
			onRankings = true;						
		}
	}
	
	/// <summary>
	/// Buttons 1 to 4 map to pawnsNames[0] to [3].
	/// </summary>
	public void OnCharacter1Tapped()
	{
		TurtlesLairManager.instance.ChangeCurrentCharacter(TurtlesLairManager.instance.characterSelection.pawnsNames[0]);
	}
	
	public void OnCharacter2Tapped()
	{
		TurtlesLairManager.instance.ChangeCurrentCharacter(TurtlesLairManager.instance.characterSelection.pawnsNames[1]);
	}
	
	public void OnCharacter3Tapped()
	{
		TurtlesLairManager.instance.ChangeCurrentCharacter(TurtlesLairManager.instance.characterSelection.pawnsNames[2]);
	}
	
	public void OnCharacter4Tapped()
	{
		TurtlesLairManager.instance.ChangeCurrentCharacter(TurtlesLairManager.instance.characterSelection.pawnsNames[3]);
	}
}
