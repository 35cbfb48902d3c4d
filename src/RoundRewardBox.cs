/*
 * Runs a reward box that breaks open after three taps to reveal one reward. Init shows the sprite
 * matching the reward type, hides the others, and shrinks the reward and its background to near
 * zero; Begin starts the tap hint. Each tap shakes the box and its parts, the second tap damages
 * the parts, and the third calls Open. Open explodes the parts and starts a chain of tween
 * callbacks: the reward scales up, then down while the background grows, then the background
 * shrinks, and a short timer later Update tells the owner the reward was shown. Update also
 * rotates the background and pulses its glow every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoundRewardBox : MonoBehaviour
{
	public UISprite moneyRewardSprite;
	public UISprite gearRewardSprite;
	public UISprite attackRewardSprite;
	public UISprite boosterRewardSprite;
	public GameObject itemBg;
	public UISprite itemGlowingBg;
	public UISprite flashSprite;
	public HUDParticlesSystem particles;
	public TapHandSprite tapHandSprite;

	/// <summary>
	/// Receives OnRewardShown once the reveal sequence has finished.
	/// </summary>
	private SOLRALIOVictoryScreenRoundRewardPanel owner;
	private GameObject rewardObject;
	/// <summary>
	/// Counts taps; reaching totalNeededTap opens the box, and Open also sets it to that value so
	/// the back button cannot open the box a second time.
	/// </summary>
	private int tapAmount = 0;
	private int totalNeededTap = 3;
	private bool isGlowing = false;
	private float scaleUpDuration = 0.5f;
	private float scaleDownDuration = 0.4f;
	private float rotationDuration = 3.0f;
	private float demiglowDuration = 0.5f;
	/// <summary>
	/// Both timers are negative while idle, and Update only counts them down while they are active.
	/// </summary>
	private float endTimer = -1.0f;
	private float itemShowingDuration = 0.5f;
	private RewardInfo reward;
	private float shakeTimer = -1.0f;
	private float shakeDuration = 0.3f;

	/// <summary>
	/// Must run before Begin or any tap, because Open and the tween callbacks scale rewardObject.
	/// </summary>
	public void Init(SOLRALIOVictoryScreenRoundRewardPanel _owner, RewardInfo _reward)
	{
		owner = _owner;
		reward = _reward;

		if(reward.type == RewardInfo.Type.HardCurrency)
		{
			NGUITools.SetActive(attackRewardSprite.gameObject, false);
			NGUITools.SetActive(gearRewardSprite.gameObject, false);
			NGUITools.SetActive(boosterRewardSprite.gameObject, false);
			moneyRewardSprite.spriteName = "iconHardMoney";
			moneyRewardSprite.MakePixelPerfect();
			// The parent of the chosen sprite is the object that the reveal tweens scale.
			rewardObject = moneyRewardSprite.transform.parent.gameObject;
		}
		else if(reward.type == RewardInfo.Type.SoftCurrency)
		{
			NGUITools.SetActive(attackRewardSprite.gameObject, false);
			NGUITools.SetActive(gearRewardSprite.gameObject, false);
			NGUITools.SetActive(boosterRewardSprite.gameObject, false);
			moneyRewardSprite.spriteName = "iconLightMoney";
			moneyRewardSprite.MakePixelPerfect();
			rewardObject = moneyRewardSprite.transform.parent.gameObject;
		}
		else if(reward.type == RewardInfo.Type.Attack)
		{
			NGUITools.SetActive(moneyRewardSprite.gameObject, false);
			NGUITools.SetActive(gearRewardSprite.gameObject, false);
			NGUITools.SetActive(boosterRewardSprite.gameObject, false);
			PlayerAttack playerAttack = PlayerParameters.getInstance().GetAttack(reward.stringParam);
			string attackPictureName = playerAttack.GetAttackPictureName();
			string attacksAtlasName = PlayerParameters.getInstance().getCharacter(playerAttack.characterName).attacksAtlas;
			// The atlas prefab is loaded from Resources under the character's atlas name; if it
			// has no sprite for the attack picture, the sprite keeps its current atlas and name.
			UIAtlas attacksAtlas = ((GameObject)Resources.Load(attacksAtlasName, typeof(GameObject))).GetComponent<UIAtlas>();
			
			if(attacksAtlas.GetSprite(attackPictureName) != null)
			{
				attackRewardSprite.atlas = attacksAtlas;
				attackRewardSprite.spriteName = attackPictureName;
			}
			
			attackRewardSprite.MakePixelPerfect();
			rewardObject = attackRewardSprite.transform.parent.gameObject;
		}
		else if(reward.type == RewardInfo.Type.Skin)
		{
			NGUITools.SetActive(moneyRewardSprite.gameObject, false);
			NGUITools.SetActive(attackRewardSprite.gameObject, false);
			NGUITools.SetActive(boosterRewardSprite.gameObject, false);
			// The gear sprite is left showing whatever it already displays.
			rewardObject = gearRewardSprite.transform.parent.gameObject;
		}
		else if(reward.type == RewardInfo.Type.Booster)
		{
			NGUITools.SetActive(moneyRewardSprite.gameObject, false);
			NGUITools.SetActive(attackRewardSprite.gameObject, false);
			NGUITools.SetActive(gearRewardSprite.gameObject, false);

			Dictionary<string, object> itemInfo = (Dictionary<string, object>)GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Boosters)[reward.stringParam];
			boosterRewardSprite.spriteName = (string)itemInfo["sprite_name"];
			boosterRewardSprite.MakePixelPerfect();
			rewardObject = boosterRewardSprite.transform.parent.gameObject;
		}
		else
		{
			Logger.LogWarning(Logger.Mask_Menus, "Warning: Rewards of type " + reward.type + " are not meant to be given on box reward screen!");
		}

		// Near-zero scale hides the reward and its background until the reveal tweens grow them.
		rewardObject.transform.localScale = Vector3.one * 0.0001f;
		itemBg.transform.localScale = Vector3.one * 0.0001f;
		itemGlowingBg.alpha = 0.0f;
		flashSprite.alpha = 0.0f;
	}

	public void Begin()
	{
		tapHandSprite.Begin();
	}

	public void OnBoxTap()
	{
		// In Story mode, the first tap and the tap that will open the box each report a
		// first-time-user step; with 3 needed taps, those are the taps counted 0 and 2 before
		// incrementing.
		if(MenuManager.getInstance().currentMenuGame != null
		   && MenuManager.getInstance().currentMenuGame.mode == MenuGame.EMenuGameMode.Story)
		{
			if (tapAmount == 0) {
				GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Level1RewardFirstTap);
			} else if (tapAmount == totalNeededTap - 1) {
				GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Level1RewardOpen);
			}
		}

		tapAmount++;
		tapHandSprite.Stop();
		// Update jitters the whole box for shakeDuration seconds, while each part gets its own
		// rotation and position tween with int offsets from -5 to 4.
		shakeTimer = shakeDuration;

		RoundRewardBoxPart[] parts = GetComponentsInChildren<RoundRewardBoxPart>();
		foreach(RoundRewardBoxPart part in parts)
		{
			TweenRotation tweenRotation = UITweener.Begin<TweenRotation>(part.gameObject, shakeDuration);
			tweenRotation.to = new Vector3(0.0f, 0.0f, Random.Range(-5, 5));
			TweenPosition.Begin(part.gameObject, shakeDuration, new Vector3(Random.Range(-5, 5), Random.Range(-5, 5), 0.0f));

			// Only the second tap asks the parts to switch to their damaged look.
			if(tapAmount == 2)
			{
				part.Damage();
			}
		}

		if(tapAmount == totalNeededTap)
		{
			Open();
		}
		else
		{
			SoundManager.TriggerSound(SoundManager.SoundEvent.ImpactStrong);
			tapHandSprite.Begin();
		}
	}

	private void Open()
	{
		tapAmount = totalNeededTap;
		// Disabling the collider stops any further taps once the box is open.
		GetComponent<BoxCollider>().enabled = false;
		foreach(RoundRewardBoxPart part in gameObject.GetComponentsInChildren<RoundRewardBoxPart>())
		{
			part.Explode();
		}
		// The reward jumps to 1.2 and tweens to 1.5 in 0.5 seconds, while the flash fades from
		// full to zero in 0.1 seconds.
		rewardObject.transform.localScale = Vector3.one * 1.2f;
		UITweener tweener = TweenScale.Begin(rewardObject, scaleUpDuration, Vector3.one * 1.5f);
		tweener.method = UITweener.Method.EaseOut;
		// The true argument makes the callback one-shot, so it is removed after it fires once.
		EventDelegate.Add(tweener.onFinished, OnScaleUpEnded, true);
		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.TrophyUnlock);

		flashSprite.alpha = 1.0f;
		tweener = TweenAlpha.Begin(flashSprite.gameObject, 0.1f, 0.0f);
		tweener.method = UITweener.Method.EaseIn;

		particles.Launch();

	}

	/// <summary>
	/// Returns true when the back press was used to open an unopened box, and false once the box is
	/// already open.
	/// </summary>
	public bool OnAndroidBackButton()
	{
		if(tapAmount < totalNeededTap)
		{
			tapHandSprite.Stop();
			Open();
			return true;
		}
		return false;
	}

	private void OnScaleUpEnded()
	{
		UITweener tweener = rewardObject.GetComponent<UITweener>();
		tweener.enabled = false;
		tweener = TweenScale.Begin(rewardObject, scaleDownDuration, Vector3.one);
		EventDelegate.Add(tweener.onFinished, OnScaleDownEnded, true);
		tweener.method = UITweener.Method.EaseIn;

		// The background grows toward 1.3 over 0.5 seconds, but the reward's 0.4 second shrink
		// ends first, so OnScaleDownEnded stops this tween 0.1 seconds early and shrinks the
		// background from there.
		tweener = TweenScale.Begin(itemBg, scaleUpDuration, Vector3.one * 1.3f);
		tweener.method = UITweener.Method.EaseOut;

		if(reward.type == RewardInfo.Type.HardCurrency)
		{
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.WinPaddos);
		}
	}

	private void OnScaleDownEnded()
	{
		UITweener tweener = itemBg.GetComponent<UITweener>();
		tweener.enabled = false;
		tweener = TweenScale.Begin(itemBg, scaleDownDuration, Vector3.one);
		tweener.method = UITweener.Method.EaseIn;
		EventDelegate.Add(tweener.onFinished, OnItemBgScaleDownEnded, true);
	}

	private void OnItemBgScaleDownEnded()
	{
		// The reward stays on show for itemShowingDuration, 0.5 seconds, before Update tells the
		// owner.
		endTimer = itemShowingDuration;
	}

	void Update()
	{
		// rotating background item
		float zRot = itemBg.transform.localRotation.eulerAngles.z;

		// The background makes one full clockwise turn every 3 seconds.
		float degreeAmount = 360.0f * Time.deltaTime / rotationDuration;
		zRot -= degreeAmount;

		itemBg.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, zRot));

		// fading glowing bg
		float alpha = itemGlowingBg.alpha;
		
		// Alpha moves by deltaTime / 0.5, so each fade takes half a second; clamping at 0 or 1
		// reverses the direction, giving a one-second glow cycle.
		float alphaStep = Time.deltaTime / demiglowDuration;
		alpha = isGlowing ? alpha + alphaStep : alpha - alphaStep;

		if(alpha > 1.0f)
		{
			alpha = 1.0f;
			isGlowing = false;
		}
		else if(alpha < 0.0f)
		{
			alpha = 0.0f;
			isGlowing = true;
		}

		itemGlowingBg.alpha = alpha;

		// ended?
		if(endTimer > 0.0f)
		{
			endTimer -= Time.deltaTime;
			if(endTimer <= 0.0f)
			{
				endTimer = -1.0f;
				owner.OnRewardShown();
			}
		}

		// After each tap the box jitters within ±20 units for 0.3 seconds, then snaps back to its
		// origin.
		if(shakeTimer >= 0.0f)
		{
			shakeTimer -= Time.deltaTime;
			if(shakeTimer < 0.0f)
			{
				transform.localPosition = Vector3.zero;
			}
			else
			{
				float amplitude = 20.0f;
				transform.localPosition = new Vector3(Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude), 0.0f);
			}
		}
	}
}
