/*
 * Queues reward banners so that only one plays at a time, and keeps a single instance alive across
 * scene loads. PlayReward either starts a banner at once or appends its text and type to two
 * parallel waiting lists. When a banner finishes, it calls OnRewardFeedbackEnded, which launches
 * the oldest waiting entry or clears the playing flag when none are left.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardFeedbackManager : MonoBehaviour 
{
	public enum ERewardType{
		None,
		Challenge,
		HiddenReward,
		UnlockedAttack,
        LostCrown
	}

	public GameObject rewardRootPrefab;

	/// <summary>
	/// Parallel lists that share indices; entries are always added and removed in pairs.
	/// </summary>
	List<string> waitingRewards = new List<string>();
	List<ERewardType> waitingRewardsTypes = new List<ERewardType>();

	bool isPlayingReward;
	string currentReward;

	static RewardFeedbackManager mInst = null;
    
	//access static method
	public static RewardFeedbackManager instance{
		
		get{
			if (mInst == null){
				
				// Reuses an instance already in the scene if there is one; otherwise it creates a
				// persistent object holding one.
				mInst = FindObjectOfType(typeof(RewardFeedbackManager)) as RewardFeedbackManager;
				
				if (mInst == null){
					GameObject go = new GameObject("RewardFeedbackManager");
					DontDestroyOnLoad(go);
					
					mInst = go.AddComponent<RewardFeedbackManager>();
				}
			}
			
			return mInst;
		}
	}

	// Use this for initialization
	void Awake () 
	{
		// Any later duplicate destroys itself, so only the first instance survives scene changes.
		if (mInst == null || mInst == this)
		{
			mInst = this;
			DontDestroyOnLoad(this.gameObject);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	//called from the outside
	public void PlayReward(string text, ERewardType type)
	{
		if(isPlayingReward)
		{
			waitingRewards.Add(text);
			waitingRewardsTypes.Add(type);
		}
		else
		{
			LaunchReward(text, type);
			isPlayingReward = true;
		}
	}

	public void OnRewardFeedbackEnded()
	{
		currentReward = null;
		if(waitingRewards.Count > 0)
		{
			// First in, first out: index 0 is launched, then both lists drop it.
			LaunchReward(waitingRewards[0], waitingRewardsTypes[0]);
			waitingRewards.RemoveAt(0);
			waitingRewardsTypes.RemoveAt(0);
		}
		else
			isPlayingReward = false;
	}

	void LaunchReward(string text, ERewardType type)
	{
		currentReward = text;
		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.PopupAlert);
		GameObject newObject = (GameObject)Instantiate(rewardRootPrefab);
		HiddenRewardPanel script = newObject.GetComponent<HiddenRewardPanel>();
		script.Init(text, type);
	}

	/// <summary>
	/// If a banner was showing when a level loads, it is treated as finished so the queue keeps
	/// advancing.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		if(currentReward != null)
			OnRewardFeedbackEnded();
	}
}
