/*
 * Drives one story level's plaque on the map. Init chooses the plaque sprite, its offset and the
 * perfect sprites from saved score, perfect flow and challenge status, and can be overridden by a
 * special state. PlayAnim plays an unlock or win drop on a second, fake sprite, or fades in the
 * perfect sprites. Tween callbacks chain OnFallEnd, OnMiddleBounce, OnBounceEnd and OnWaitEnd,
 * which finally calls manager.OnLevelAnimEnded. A tap forwards itemNumber to the manager.
 */
using UnityEngine;

public class MapLevelItem : MonoBehaviour
{	
	/// <summary>
	/// Applied after MakePixelPerfect, so plaques show at 75% of native size.
	/// </summary>
	private	 const float	spritesScale = 0.75f;
	private	 const float	fallAnimDuration = 0.2f;
	private	 const float	bounceAnimDuration = 0.15f;
	/// <summary>
	/// The drop starts 200 units above the destination, and the bounce rises 30 above it.
	/// </summary>
	private	 const float	fallYOffset = 200.0f;
	private	 const float	bounceYOffset = 30.0f;	
	private	 const float	waitDuration = 0.3f;
	private	 const float	perfectLightningDuration = 0.5f;
	
	public UISprite	levelSprite;
	/// <summary>
	/// Stays at alpha 0 except during the drop, when it carries the new plaque while levelSprite
	/// fades out.
	/// </summary>
	public UISprite	fakeLevelSprite;
	public GameObject perfectConstantSprite;
	public GameObject perfectGlowingSprite;
	public int level;
	[HideInInspector]
	public int itemNumber;
	[HideInInspector]
	public bool isUnlocked;
	
	/// <summary>
	/// Init takes this as an override of saved progress, and PlayAnim takes it as the state to
	/// animate to; None lets the saved data decide.
	/// </summary>
	public enum ESpecialLevelItemState
	{
		None,
		Locked,
		Unlocked,
		Won,
		Perfect
	}
	
	[SerializeField] MenuMap	manager;
	[SerializeField] BoxCollider col;
		
	private static	string	levelSpritePrefix = "Plaque_";
	private static	string	levelSpriteUpSuffix = "_up";
	
	private Vector3	currentDestinationOffset;
	private	Vector3	normalSpriteOffset = Vector3.zero;
	/// <summary>
	/// Played levels (bronze plaque) sit at this offset; neutral and undiscovered plaques use the
	/// zero offset.
	/// </summary>
	private	Vector3	openSpriteOffset = new Vector3(31.0f,13.0f,0.0f);
	
	
	
	/// <summary>
	/// Returns false when the item is locked or the best score is below bronzeScore, and true
	/// otherwise, whatever specialState is.
	/// </summary>
	public bool Init(bool unlocked, bool firstLocked, ESpecialLevelItemState specialState = ESpecialLevelItemState.None)
	{	
		isUnlocked = unlocked;
		
		fakeLevelSprite.alpha = 0.0f;
		NGUITools.SetActive(perfectConstantSprite, false);
		NGUITools.SetActive(perfectGlowingSprite, false);		
		
		if(col == null)
		{
			col = GetComponent<BoxCollider>();
		}

		// Locked items get the undiscovered plaque and no collider, so they can't be tapped. They
		// return before roundLists is read.
		if(!unlocked)
		{
			levelSprite.spriteName = "Plaque_undiscover";
			col.enabled = false;
			
			levelSprite.MakePixelPerfect();
			levelSprite.transform.localScale = Vector3.one * spritesScale;
			levelSprite.transform.localPosition = normalSpriteOffset;
			return false;
		}
		
		col.enabled = true;
		
		RoundInfo roundInfo = GameParameters.GetInstance().roundLists[level - 1];		
		
		// retrieve thumb stars
		long bestScore = PlayerParameters.getInstance().getBestScoreStoryForFloor(level);
		string thumbLevel = string.Empty;
		
		bool showCompleteThumb = true;
		bool updateSprite = true;
		
		// retrieve level challenge
		Challenge chal = ChallengesManager.instance.GetStoryChallenge(level);
		
		// Branches are checked in order. Example with bronze 1000 and gold 3000: a best of 500
		// gives neutral. A best of 2000 gives bronze. A best of 3500 with perfect flow, an
		// unlocked or absent challenge and state None gives the perfect sprites. The Locked
		// override keeps the undiscovered sprite even though the collider stays enabled.
		if(specialState == ESpecialLevelItemState.Locked)
		{
			levelSprite.spriteName = "Plaque_undiscover";
			updateSprite = false;
			levelSprite.transform.localPosition = normalSpriteOffset;
		}
		else if(bestScore < roundInfo.bronzeScore || specialState == ESpecialLevelItemState.Unlocked) // just unlocked
		{
			thumbLevel = "neutral";
			levelSprite.transform.localPosition = normalSpriteOffset;
		}
		else if(!PlayerParameters.getInstance().DidPlayerMakePerfectFlow(level) || bestScore < roundInfo.goldScore || (chal != null && chal.statusLocked != PlayerParameters.EStatusLocked.Unlocked) || specialState == ESpecialLevelItemState.Won) // unlocked but not perfect
		{
			thumbLevel = "bronze";
			levelSprite.transform.localPosition = openSpriteOffset;
		}
		else
		{
			// all clear, the level is perfect
			NGUITools.SetActive(perfectConstantSprite, true);
			NGUITools.SetActive(perfectGlowingSprite, true);
			
			thumbLevel = "bronze";
			levelSprite.transform.localPosition = openSpriteOffset;
		}
		
		if(bestScore < roundInfo.bronzeScore)
		{
			showCompleteThumb = false;			
		}
		
		// update sprite
		if(updateSprite)
		{
			// Builds names like "Plaque_bronze_up", the same names PlayFallingAnim gives the fake
			// sprite.
			levelSprite.spriteName = levelSpritePrefix + thumbLevel + levelSpriteUpSuffix;
		}
		
		levelSprite.MakePixelPerfect();
		
		levelSprite.transform.localScale = Vector3.one * spritesScale;
		
		return showCompleteThumb;
	}
	
	public void SetManager(MenuMap _manager)
	{
		manager = _manager;
	}
	
	public void OnItemTapped()
	{
		// Tapping level 1 also reports an FTUE step before the tap is forwarded.
		if(level == 1)
		{
			GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Level1Tap);
		}
		
		manager.OnLevelTapped(itemNumber);
	}
	
	public void PlayAnim(ESpecialLevelItemState destState)
	{
		// Only Unlocked, Won and Perfect start an animation; other states do nothing, so the
		// manager gets no OnLevelAnimEnded call.
		if(destState == ESpecialLevelItemState.Unlocked || destState == ESpecialLevelItemState.Won)
		{
			PlayFallingAnim(destState);
		}
		else if(destState == ESpecialLevelItemState.Perfect)
		{
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.LevelPerfect);
			
			NGUITools.SetActive(perfectConstantSprite, true);
			perfectConstantSprite.GetComponent<UISprite>().alpha = 0.0f;
			
			UITweener tween = TweenAlpha.Begin(perfectConstantSprite, 0.1f, 1.0f);
			NGUITools.SetActive(perfectGlowingSprite, true);
			
			EventDelegate.Add(tween.onFinished, OnWaitEnd, true);
		}
	}
	
	public void PlayFallingAnim(ESpecialLevelItemState destState)
	{		
		switch(destState)
		{
			case ESpecialLevelItemState.Unlocked:
				SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.LevelUnlock);
				fakeLevelSprite.spriteName = "Plaque_neutral_up";
				currentDestinationOffset = normalSpriteOffset;
				break;
		
			case ESpecialLevelItemState.Won:
				SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.LevelPlayed);
				fakeLevelSprite.spriteName = "Plaque_bronze_up";
				currentDestinationOffset = openSpriteOffset;
				break;
		}
		
		// The fake plaque starts 200 units above its destination at scale 2. It eases in over 0.2
		// s to the destination while shrinking to 0.75, fading in, and levelSprite fades out.
		fakeLevelSprite.transform.localPosition = currentDestinationOffset + new Vector3(0.0f, fallYOffset, 0.0f);
		
		// adjust scale
		fakeLevelSprite.MakePixelPerfect();
		fakeLevelSprite.transform.localScale = Vector3.one * 2.0f;
		
		// motion tween
		UITweener tween = TweenPosition.Begin(fakeLevelSprite.gameObject, fallAnimDuration, currentDestinationOffset);
		tween.method = UITweener.Method.EaseIn;
		EventDelegate.Add(tween.onFinished, OnFallEnd, true);
		
		TweenScale.Begin(fakeLevelSprite.gameObject, fallAnimDuration, Vector3.one * spritesScale);
		TweenAlpha.Begin(fakeLevelSprite.gameObject, 0.1f, 1.0f);
		TweenAlpha.Begin(levelSprite.gameObject, 0.1f, 0.0f);
	}
	
	private void OnFallEnd()
	{
		// Each step disables the finished TweenPosition before starting the next one on the same
		// object.
		UITweener tween = fakeLevelSprite.GetComponent<TweenPosition>();
		tween.enabled = false;
		
		// Bounce up 30 units in half of 0.15 s (0.075 s, ease out), then back down in another
		// 0.075 s (ease in).
		tween = TweenPosition.Begin(fakeLevelSprite.gameObject, bounceAnimDuration / 2.0f, currentDestinationOffset + new Vector3(0.0f, bounceYOffset, 0.0f));
		tween.method = UITweener.Method.EaseOut;
		EventDelegate.Add(tween.onFinished, OnMiddleBounce, true);
	}
	
	private void OnMiddleBounce()
	{
		UITweener tween = fakeLevelSprite.GetComponent<TweenPosition>();
		tween.enabled = false;
	
		tween = TweenPosition.Begin(fakeLevelSprite.gameObject, bounceAnimDuration / 2.0f, currentDestinationOffset);		
		tween.method = UITweener.Method.EaseIn;
		EventDelegate.Add(tween.onFinished, OnBounceEnd, true);
	}
	
	private void OnBounceEnd()
	{
		UITweener tween = fakeLevelSprite.GetComponent<TweenPosition>();
		tween.enabled = false;
		
		// The real plaque takes the fake's sprite and final position, and the fake is hidden, so
		// the swap looks seamless.
		levelSprite.spriteName = fakeLevelSprite.spriteName;
		levelSprite.alpha = 1.0f;
		fakeLevelSprite.alpha = 0.0f;
		
		// adjust scale
		levelSprite.MakePixelPerfect();
		levelSprite.transform.localScale = Vector3.one * spritesScale;
		levelSprite.transform.localPosition = currentDestinationOffset;
		
		// Tweens to the position it already holds, which gives a 0.3 s pause before OnWaitEnd.
		tween = TweenPosition.Begin(fakeLevelSprite.gameObject, waitDuration, currentDestinationOffset);
		tween.method = UITweener.Method.EaseIn;
		EventDelegate.Add(tween.onFinished, OnWaitEnd, true);
	}
	
	private void OnWaitEnd()
	{
		UITweener tween = fakeLevelSprite.GetComponent<TweenPosition>();
		// In the Perfect path the fake sprite may never have received a TweenPosition, hence the
		// null check.
		if(tween != null)
		{
			tween.enabled = false;
		}
		
		manager.OnLevelAnimEnded();
	}
}
