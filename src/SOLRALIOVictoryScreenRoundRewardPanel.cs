/*
 * Shows a round reward: a RoundRewardBox plays the reveal, and a description and the buttons
 * appear afterwards. Init writes the description for currency, attack, skin or booster rewards.
 * For attacks and skins it also remembers the character, the item name and the shop screen for the
 * optional check-in-shop button. OnRewardShown slides the box, grows the description from its
 * collapsed scale and pops the buttons.
 */
using UnityEngine;



public class SOLRALIOVictoryScreenRoundRewardPanel : SOLRALIOVictoryScreenPanel
{
	public GameObject rewardDescription;
	public UILabel rewardDescriptionLabel;
	public GameObject checkInShopButton;
	public RoundRewardBox box;
	
	/// <summary>
	/// Next-screen choice for the shop button: ninjutsu for attacks, gears for skins.
	/// </summary>
	SOLRALIOVictoryScreen.EVictoryScreenNext shopState;
	
	string rewardName;
	
	string characterName;
	
	bool hasCheckInShopButton;
	
	public void Init(SOLRALIOVictoryScreen _manager, bool _lastScreen, RewardInfo reward, bool hideCheckInShopButtonAnyway = false)
	{
		buttonsHeight = -474f;

		box.Init(this, reward);
		
		if (reward.type == RewardInfo.Type.HardCurrency)
		{
			// Amounts of 1 or less, including 0, use the singular text.
			if (reward.intParam > 1)
			{
				rewardDescriptionLabel.text = string.Format(Localization.Get("victory_reward_hard"), reward.intParam.ToString());
			}
			else
			{
				rewardDescriptionLabel.text = string.Format(Localization.Get("victory_reward_hard_singular"), reward.intParam.ToString());
			}
		}
		else if (reward.type == RewardInfo.Type.SoftCurrency)
		{
			if (reward.intParam > 1)
			{
				rewardDescriptionLabel.text = string.Format(Localization.Get("victory_reward_soft"), reward.intParam.ToString());
			}
			else
			{
				rewardDescriptionLabel.text = string.Format(Localization.Get("victory_reward_soft_singular"), reward.intParam.ToString());
			}
		}
		else if (reward.type == RewardInfo.Type.Attack)
		{
			hasCheckInShopButton = true;
			PlayerAttack tAttack = PlayerParameters.getInstance().GetAttack(reward.stringParam);
			rewardName = tAttack.attackName;
			characterName = tAttack.characterName;
			
			shopState = SOLRALIOVictoryScreen.EVictoryScreenNext.ninjutsu;
			rewardDescriptionLabel.text = string.Format(Localization.Get("victory_reward_attack"), Localization.Get("attack_name_" + reward.stringParam), Localization.Get("character_name_" + tAttack.characterName));
		}
		else if (reward.type == RewardInfo.Type.Skin)
		{
			hasCheckInShopButton = true;
			rewardName = reward.stringParam;
			characterName = PlayerParameters.getInstance().GetSkinCharacter(reward.stringParam);
			
			shopState = SOLRALIOVictoryScreen.EVictoryScreenNext.gears;
			rewardDescriptionLabel.text = string.Format(Localization.Get("victory_reward_skin"), Localization.Get("skins_" + characterName + "_" + reward.stringParam + "_name"), Localization.Get("character_name_" + characterName));
		}
		else if (reward.type == RewardInfo.Type.Booster)
		{
			rewardDescriptionLabel.text = string.Format(Localization.Get("victory_reward_booster"), Localization.Get("shop_" + reward.stringParam + "_name"), Localization.Get("shop_" + reward.stringParam + "_description"));
		}
		else
		{
			Logger.LogWarning(Logger.Mask_Menus, "Warning: Rewards of type " + reward.type.ToString() + " are not meant to be given on box reward screen!");
		}
		
		// The shop button stays only for attack or skin rewards, unless the caller hides it or a
		// cutscene comes next.
		hasCheckInShopButton = hasCheckInShopButton && !hideCheckInShopButtonAnyway && _manager.nextChoice != SOLRALIOVictoryScreen.EVictoryScreenNext.cutscene;

		if (!hasCheckInShopButton)
		{
			NGUITools.SetActive(checkInShopButton, false);
		}		

		// Collapsed vertically so OnRewardShown can tween it to full scale.
		rewardDescription.transform.localScale = new Vector3(1f, 0.000001f, 1f);
		
		base.Init(_manager, _lastScreen);
	}
	
	public override void Begin()
	{
		base.Begin();
		box.Begin();
	}
	
	public void OnRewardShown()
	{
		// Without the shop button the box also shifts 200 units right; both moves take 0.4 s with
		// ease-in-out.
		Vector3 offset = hasCheckInShopButton ? new Vector3(0f, 200f, 0f) : new Vector3(200f, 200f, 0f);
		UITweener tween = TweenPosition.Begin(box.transform.parent.gameObject, 0.4f, offset);
		tween.method = UITweener.Method.EaseInOut;
		
		tween = TweenScale.Begin(rewardDescription, 0.4f, Vector3.one);
		tween.method = UITweener.Method.EaseInOut;
		
		PopButtons(false);
	}
	
	public override void OnTap ()
	{
	}
	
	public override void OnAndroidBackButton ()
	{
		// The box handles the back press first; if it does not, the panel acts only once its
		// buttons section is active.
		if (box.OnAndroidBackButton())
		{
			return;
		}
		if (buttons.gameObject.activeSelf)
		{
			base.OnAndroidBackButton();
		}
	}
	
	public void OnCheckInShop()
	{
		// The character and item are stored for the shop menu before the panel ends with the shop
		// screen chosen in Init.
		PlayerParameters.getInstance().SetLastCharacterChosen(characterName);
		TurtlesLairScrollMenu.specialSelectedItemName = rewardName;
		OnEnd(shopState);
	}
}
