/*
 * Builds the trophy list: one object per achievement, stacked vertically in a scroll panel. Each
 * FrontendTrophieObject centres its text, pushes its decorative sprites apart when the text does
 * not fit, and returns half the added height. MenuTrophies uses that value to space the next
 * entry. Newly unlocked trophies with a reward wobble until tapped. A tap grants the reward, flies
 * its icon out on a separate panel and marks the trophy as seen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FrontendTrophieObject : MonoBehaviour
{
	public UISprite trophieSprite;

	public UILabel trophieNameLabel;

	public UILabel trophieLabel;

	public GameObject topFakeSprite;

	public GameObject bottomFakeSprite;

	public UISprite commonRewardSprite;

	private Achievement achievement;

	private RewardInfo reward;

	private Transform flyingRewardPanel;

	private bool shouldChangeParent;

	private int topFakeSpriteMinHeight;

	private int bottomFakeSpriteMaxHeight = -340;

	private int topAndBottomTextOffset = 50;

	/// <summary>
	/// Returns half of the extra height the entry needs beyond the default spacing, or 0 when the
	/// text fits.
	/// </summary>
	public int Init(Achievement a, string atlasName, string spriteName, string trophieTitle, string trophieDescription, bool unlocked, bool justUnlocked, Transform _flyingRewardPanel)
	{
		achievement = a;
		GameObject atlasObject = Resources.Load(atlasName, typeof(GameObject)) as GameObject;
		trophieSprite.atlas = atlasObject.GetComponent<UIAtlas>();
		trophieSprite.spriteName = spriteName;
		trophieNameLabel.text = trophieTitle;
		trophieLabel.text = trophieDescription;
		trophieSprite.MakePixelPerfect();
		int textHeight = trophieLabel.height + trophieNameLabel.height;
		// Centres the two labels as one block around the origin. With a name of 40 and a
		// description of 60, the block is 100: the name moves up 50 - 20 = 30 and the description
		// moves down 50 - 30 = 20.
		trophieNameLabel.transform.localPosition += new Vector3(0f, (float)(textHeight / 2 - trophieNameLabel.height / 2), 0f);
		trophieLabel.transform.localPosition += new Vector3(0f, (float)(-textHeight / 2 + trophieLabel.height / 2), 0f);
		// extraHeight is how much taller the text block, plus 50 of padding on each side, is than
		// the gap between the decorative sprites (0 to -340). For example 400 of text needs 500,
		// which is 160 more than the 340 available.
		int extraHeight = textHeight + 2 * topAndBottomTextOffset - (topFakeSpriteMinHeight - bottomFakeSpriteMaxHeight);
		if (extraHeight > 0)
		{
			// Each sprite moves out by half of the excess. With an excess of 160, the top goes to
			// 80, the bottom goes to -420, and Init returns 80.
			topFakeSprite.transform.localPosition = new Vector3(0f, (float)(topFakeSpriteMinHeight + extraHeight / 2), 0f);
			bottomFakeSprite.transform.localPosition = new Vector3(0f, (float)(bottomFakeSpriteMaxHeight - extraHeight / 2), 0f);
		}
		else
		{
			extraHeight = 0;
		}
		flyingRewardPanel = _flyingRewardPanel;
		if (justUnlocked)
		{
			reward = achievement.GetReward();
			if (reward != null)
			{
				switch (reward.type)
				{
				case RewardInfo.Type.SoftCurrency:
					commonRewardSprite.spriteName = "iconLightMoney";
					break;
				case RewardInfo.Type.HardCurrency:
					commonRewardSprite.spriteName = "iconHardMoney";
					break;
				case RewardInfo.Type.Attack:
					commonRewardSprite.spriteName = "reward_attack";
					break;
				case RewardInfo.Type.Skin:
					commonRewardSprite.spriteName = "reward_weapon";
					break;
				case RewardInfo.Type.Booster:
				{
					string stringParam = reward.stringParam;
					Dictionary<string, object> shopDictionary = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Boosters);
					Dictionary<string, object> dictionary = (Dictionary<string, object>)shopDictionary[stringParam];
					string boosterAtlasName = (string)dictionary["atlas"];
					GameObject boosterAtlasObject = Resources.Load(boosterAtlasName, typeof(GameObject)) as GameObject;
					commonRewardSprite.atlas = boosterAtlasObject.GetComponent<UIAtlas>();
					commonRewardSprite.spriteName = (string)dictionary["sprite_name"];
					break;
				}
				}
				commonRewardSprite.MakePixelPerfect();
				// Reward icons are shown at half their pixel-perfect size, and booster icons at
				// 0.4.
				commonRewardSprite.transform.localScale = Vector3.one * 0.5f;
				if (reward.type == RewardInfo.Type.Booster)
				{
					commonRewardSprite.transform.localScale = Vector3.one * 0.4f;
				}
				// The ping-pong bounce rotation marks a trophy whose reward can be collected.
				TweenRotation tweenRotation = UITweener.Begin<TweenRotation>(trophieSprite.gameObject, 0.7f);
				tweenRotation.from = new Vector3(0f, 0f, -35f);
				tweenRotation.to = new Vector3(0f, 0f, 0f);
				tweenRotation.method = UITweener.Method.BounceIn;
				tweenRotation.style = UITweener.Style.PingPong;
			}
			else
			{
				// Without a collider the sprite ignores taps, so only rewarded, newly unlocked
				// trophies respond to OnTap.
				trophieSprite.gameObject.GetComponent<BoxCollider>().enabled = false;
			}
		}
		else
		{
			trophieSprite.gameObject.GetComponent<BoxCollider>().enabled = false;
		}
		// The reward icon stays hidden until OnTap reveals it.
		NGUITools.SetActive(commonRewardSprite.gameObject, false);
		return extraHeight / 2;
	}

	private void Update()
	{
		if (shouldChangeParent)
		{
			commonRewardSprite.transform.parent = flyingRewardPanel;
			commonRewardSprite.ParentHasChanged();
			shouldChangeParent = false;
		}
	}

	/// <summary>
	/// The reward icon may have been moved under the flying panel, so it is destroyed explicitly
	/// and does not go away with the trophy object.
	/// </summary>
	public void Clean()
	{
		if (commonRewardSprite != null)
		{
			NGUITools.Destroy(commonRewardSprite.gameObject);
		}
	}

	public void OnTap()
	{
		if (reward != null)
		{
			// Reparenting to the flying panel is deferred to the next Update.
			shouldChangeParent = true;
			reward.Provide();
			GameEventManager.MoneyLabelReadyForUpdate();
			NGUITools.SetActive(commonRewardSprite.gameObject, true);
			commonRewardSprite.alpha = 0f;
			TweenAlpha.Begin(commonRewardSprite.gameObject, 0.2f, 1f);
			FlyingPaddos flyingPaddos = commonRewardSprite.gameObject.GetComponent<FlyingPaddos>();
			flyingPaddos.Launch(true);
			// Marking the trophy as seen and disabling its collider below means the reward can be
			// collected once, and the trophy is no longer newly unlocked on the next rebuild.
			PlayerParameters.getInstance().SawNewUnlockedTrophy(achievement.GetFrontendId());
			trophieSprite.gameObject.GetComponent<UITweener>().enabled = false;
			trophieSprite.transform.localRotation = Quaternion.Euler(Vector3.zero);
			trophieSprite.gameObject.GetComponent<BoxCollider>().enabled = false;
			PlayerParameters.getInstance().Save();
		}
	}
}

public class MenuTrophies : MenuScene
{
	public GameObject scrollPanel;

	public Transform flyingRewardsPanel;

	public GameObject trophiePrefab;

	private bool shouldInitialize;

	private int trophiesInterspace = 340;

	private string lockedAchievementSpriteName = "achievement_locked";

	private string lockedAchievementAtlasName = "AchievementsAtlas";

	protected override void OnEnable()
	{
		base.OnEnable();
		// The list is rebuilt on the first Update after each enable, so it reflects the current
		// achievement progress.
		shouldInitialize = true;
	}

	public override void ArriveOnScreen(TurtlesLairManager.ETurtlesLairState formerScreen)
	{
		TurtlesLairManager.instance.topMenuItems.SetTopLabelText(Localization.Get("trophies_title"));
		base.ArriveOnScreen(formerScreen);
	}

	public override void QuitScreen(TurtlesLairManager.ETurtlesLairState destScreen)
	{
		TurtlesLairManager.instance.topMenuItems.SetTopLabelText(string.Empty);
		base.QuitScreen(destScreen);
	}

	private void Update()
	{
		if (shouldInitialize)
		{
			// The very high strength snaps the scroll panel back to the top in effect at once.
			SpringPanel.Begin(scrollPanel, Vector3.zero, 10000000f);
			FrontendTrophieObject[] componentsInChildren = scrollPanel.GetComponentsInChildren<FrontendTrophieObject>();
			foreach (FrontendTrophieObject frontendTrophieObject in componentsInChildren)
			{
				// Clean runs before destroying each entry so that any reward icon sitting under
				// the flying panel is removed too.
				frontendTrophieObject.Clean();
				NGUITools.Destroy(frontendTrophieObject.gameObject);
			}
			int nextItemY = 0;
			List<object> newUnlockedTrophies = PlayerParameters.getInstance().GetNewUnlockedTrophies();
			foreach (Achievement achievement in GCManager.instance.achievementList)
			{
				GameObject trophyObject = NGUITools.AddChild(scrollPanel, trophiePrefab);
				FrontendTrophieObject trophy = trophyObject.GetComponent<FrontendTrophieObject>();
				// An achievement counts as unlocked only at 100 percent or more; locked ones use
				// the shared locked sprite and atlas.
				bool unlocked = achievement.percentComplete >= 100f;
				string frontendId = achievement.GetFrontendId();
				string spriteName = (!unlocked) ? lockedAchievementSpriteName : ("achievement_" + frontendId);
				string atlasName = (!unlocked) ? lockedAchievementAtlasName : achievement.GetSpriteAtlasName();
				string description = achievement.GetDescription();
				string title = Localization.Get("achievement_title_" + frontendId);
				int extraHalfHeight = trophy.Init(achievement, atlasName, spriteName, title, description, unlocked, newUnlockedTrophies.Contains(frontendId), flyingRewardsPanel);
				// Tall entries shift down by their extra half-height and push the next one further
				// down. For a first entry with 80 extra, it sits at -80 and the next starts at
				// -(340 + 160) = -500.
				trophyObject.transform.localPosition = new Vector3(0f, (float)(nextItemY - extraHalfHeight), 0f);
				nextItemY -= trophiesInterspace + 2 * extraHalfHeight;
			}
			shouldInitialize = false;
		}
	}
}
