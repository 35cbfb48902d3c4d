/*
 * Turns each broken breakable into a random reward, spawning physics pickups for coins, paddos and
 * boosters and tallying what was earned. The tallies are credited to PlayerParameters and saved
 * only when the game is won, and game start and restart reset them. Other reward types are
 * provided at once through RewardInfo.Provide.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameRewardFeedbackManager : MonoBehaviour
{
    public GameObject coinPrefab;
    public GameObject paddosPrefab;
    public GameObject boosterPrefab;

    /// <summary>
    /// Per-run totals, held until HandleOnGameWin credits them.
    /// </summary>
    int earnedCoins;
    int earnedPaddos;
    List<string> earnedBoosters;

    void Start()
    {
        ResetVariables();

        GameEventManager.OnGameRestart += OnGameRestart;
        GameEventManager.OnGameStart += OnGameRestart;
        GameEventManager.OnBreakableBreak += OnBreakableBreak;
        GameEventManager.OnGameWin += HandleOnGameWin;
    }

    void OnDestroy()
    {
        GameEventManager.OnGameRestart -= OnGameRestart;
        GameEventManager.OnGameStart -= OnGameRestart;
        GameEventManager.OnBreakableBreak -= OnBreakableBreak;
        GameEventManager.OnGameWin -= HandleOnGameWin;
    }

    public void OnGameRestart()
    {
        ResetVariables();
    }

    public void ResetVariables()
    {
        earnedCoins = 0;
        earnedPaddos = 0;
        earnedBoosters = new List<string>();
    }

    /// <summary>
    /// Each booster name adds one item; the tallies are not cleared here, only on start or restart.
    /// </summary>
    void HandleOnGameWin()
    {
        PlayerParameters.getInstance().addMoneyCoin(earnedCoins);
        PlayerParameters.getInstance().addMoneyFist(earnedPaddos);

        foreach (string earnedBooster in earnedBoosters)
        {
            PlayerParameters.getInstance().AddItemAmount(earnedBooster, 1);
        }

        PlayerParameters.getInstance().Save();
    }

    /// <summary>
    /// A reward other than Empty or Invalid plays the crate reward sound, while a null info, Empty
    /// or Invalid plays the plain explosion.
    /// </summary>
    void OnBreakableBreak(GameObject go)
    {
        RewardInfo info = GameParameters.GetInstance().GetRandomBreakableRewardInfo();

        if (info != null)
        {
            if (info.type == RewardInfo.Type.SoftCurrency)
            {
                // Totals are added even when the visuals are skipped for a missing prefab or
                // source.
                OnCoinsReward(go, info.intParam);
                earnedCoins += info.intParam;
            }
            else if (info.type == RewardInfo.Type.HardCurrency)
            {
                OnPaddosReward(go, info.intParam);
                earnedPaddos += info.intParam;
            }
            else if (info.type == RewardInfo.Type.Booster)
            {
                OnBoosterReward(go, info.boosterType, 1);
                // The pickup is typed by boosterType, while the saved item uses stringParam.
                earnedBoosters.Add(info.stringParam);
            }
            else
            {
                info.Provide();
            }

            // breakableExplosion sfx played here to avoid playing it for invalid explosions
            if (info.type != RewardInfo.Type.Empty && info.type != RewardInfo.Type.Invalid)
            {
                SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.CrateReward);
            }
            else
            {
                SoundManager.TriggerSound(SoundManager.SoundEvent.BreakableExplostion);
            }
        }
        else
        {
            SoundManager.TriggerSound(SoundManager.SoundEvent.BreakableExplostion);
        }
    }

    /// <summary>
    /// The coin amount only picks one of three pickup counts: below rewardCoinsThresholdMedium
    /// gives the small count, below rewardCoinsThresholdBig the medium count, and otherwise the big
    /// count.
    /// </summary>
    void OnCoinsReward(GameObject source, int coinAmount)
    {
        if (coinPrefab && source)
        {
            int coinThrown = 0;
            if (coinAmount < Tweakables.rewardCoinsThresholdMedium)
            {
                coinThrown = Tweakables.rewardCoinsAmountSmall;
            }
            else if (coinAmount < Tweakables.rewardCoinsThresholdBig)
            {
                coinThrown = Tweakables.rewardCoinsAmountMedium;
            }
            else
            {
                coinThrown = Tweakables.rewardCoinsAmountBig;
            }

            for (int i = 0; i < coinThrown; ++i)
            {
                GameObject coinGO = (GameObject)Instantiate(coinPrefab, source.transform.position, Quaternion.identity);
                // Each pickup gets a random impulse: x and z within plus or minus their ranges,
                // and y within rewardCoinsImpulseY plus or minus rewardCoinsRangeY. The prefab
                // needs a Rigidbody for AddForce.
                coinGO.rigidbody.AddForce(new Vector3(Random.Range(-Tweakables.rewardCoinsRangeX, Tweakables.rewardCoinsRangeX), Random.Range(Tweakables.rewardCoinsImpulseY - Tweakables.rewardCoinsRangeY, Tweakables.rewardCoinsImpulseY + Tweakables.rewardCoinsRangeY), Random.Range(-Tweakables.rewardCoinsRangeZ, Tweakables.rewardCoinsRangeZ)), ForceMode.Impulse);
            }

            SoundManager.TriggerSound(SoundManager.SoundEvent.CoinsAppear);            
        }
    }


    void OnPaddosReward(GameObject source, int paddosAmount)
    {
        if (paddosPrefab && source)
        {
            // Unlike coins, one pickup spawns per paddo, reusing the coin impulse ranges.
            for (int i = 0; i < paddosAmount; ++i)
            {
                GameObject paddosGO = (GameObject)Instantiate(paddosPrefab, source.transform.position, Quaternion.identity);
                paddosGO.rigidbody.AddForce(new Vector3(Random.Range(-Tweakables.rewardCoinsRangeX, Tweakables.rewardCoinsRangeX), Random.Range(Tweakables.rewardCoinsImpulseY - Tweakables.rewardCoinsRangeY, Tweakables.rewardCoinsImpulseY + Tweakables.rewardCoinsRangeY), Random.Range(-Tweakables.rewardCoinsRangeZ, Tweakables.rewardCoinsRangeZ)), ForceMode.Impulse);
            }

			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.WinPaddos);
        }
    }

    void OnBoosterReward(GameObject source, BoostersManager.BoosterType type, int boostersAmount)
    {
        if (boosterPrefab && source)
        {
            for (int i = 0; i < boostersAmount; ++i)
            {
                GameObject boosterGO = (GameObject)Instantiate(boosterPrefab, source.transform.position, Quaternion.identity);
                boosterGO.rigidbody.AddForce(new Vector3(Random.Range(-Tweakables.rewardCoinsRangeX, Tweakables.rewardCoinsRangeX), Random.Range(Tweakables.rewardCoinsImpulseY - Tweakables.rewardCoinsRangeY, Tweakables.rewardCoinsImpulseY + Tweakables.rewardCoinsRangeY), Random.Range(-Tweakables.rewardCoinsRangeZ, Tweakables.rewardCoinsRangeZ)), ForceMode.Impulse);

                // Each spawned booster's Currency component takes the booster type, so the prefab
                // must carry one.
                Currency curr = boosterGO.GetComponent<Currency>();
                curr.boosterType = type;
            }

            SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.BuyOk);
        }
    }
}
