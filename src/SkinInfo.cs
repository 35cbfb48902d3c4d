/*
 * Holds the data for one character skin: its textures, weapon, price, stat bonuses and store ids.
 * It also builds the text shown for how the skin is unlocked.
 */
using System.Collections.Generic;

public class SkinInfo
{
	public SkinInfo( string name_, List<string> textureNameList_ )
	{
		this.name = name_;
		this.textureNameList = textureNameList_;
	}
	
	public string name { get; set; }
	
	public string weaponName { get; set; }
	public bool isBladeWeapon { get; set; }
	
	public string spriteName;
	public string atlasName;
	public List<string> textureNameList { get; set; }

	public PlayerParameters.EStatusLocked initialStatusLocked { get; set; }
	
	public int cost { get; set; }
	public bool costsFists { get; set; }
	public bool costsRealMoney { get; set; }

	public int hpBonus;
	public int basicDamagesBonus;
	public int turtleMeterSpeedBonus;
	
	public string appleId;
	public string androidId;
	public string amazonId;
	
	/// <summary>
	/// Returns amazonId when the Tweakables flag is set and androidId otherwise; appleId is not
	/// read here.
	/// </summary>
	public string GetId()
	{
		if( Tweakables.useAmazonIAPInsteadOfGooglePlay )
			return this.amazonId;
		else
			return this.androidId;
	}
	
	/// <summary>
	/// Story rounds are checked first, numbered from 1, so a skin rewarded by the third round is
	/// shown as round 3. Only then are survival rewards checked. An empty string means neither
	/// reward list gives this skin.
	/// </summary>
	public string GetSkinUnlockCondition()
	{
		int iRound = 1;
		foreach( RoundInfo roundInfo in GameParameters.GetInstance().roundLists )
		{
			if( roundInfo.rewardInfo != null && roundInfo.rewardInfo.type == RewardInfo.Type.Skin && roundInfo.rewardInfo.stringParam.Equals( this.name ) )
			{
				return string.Format( Localization.Get( "unlock_on_story_round" ), iRound.ToString() );
			}
			++iRound;
		}
		
		foreach( KeyValuePair<string, RewardInfo> item in GameParameters.GetInstance().survivalRewards )
		{
			if( item.Value != null && item.Value.type == RewardInfo.Type.Skin && item.Value.stringParam.Equals( this.name ) )
			{
				return Localization.Get( "unlock_on_survival" );
			}
		}
		
		return string.Empty;
	}
}
