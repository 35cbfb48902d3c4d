/*
 * Builds a game scene's support objects in Awake. It ensures a SoundManager and a TeamComboManager
 * exist, pushes the inspector's team combo settings into the latter, instantiates the managers
 * prefab, and loads in-game audio for the chosen character and round. It then adds the HUD, the
 * team combo screens, optional structures and a background, timing each load with
 * realtimeSinceStartup and logging it under the startup mask. The background comes from the
 * current RoundInfo when a menu game exists, and from the inspector prefab otherwise.
 */
using System;
using UnityEngine;

public class SceneLoaderManager : MonoBehaviour
{
    public GameObject HUD;
    public GameObject managers;
    public bool loadBasicStructures;
    public GameObject backgroundPrefab;
    public bool triggerTeamComboOnStart;
    public int teamComboTurtleCount = 4;

    public GameObject HUDInstance { get; set; }

    public GameObject managersInstance { get; set; }

    public GameObject backgroundInstance { get; set; }

    private void Awake()
    {
        Logger.Log(Logger.Mask_Startup, "SceneLoaderManager AWAKE", base.gameObject);
        float loadTime;
        MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
        // Everything in this block, audio loading included, runs only when a managers prefab is
        // assigned.
        if (managers)
        {
            if (SoundManager.Instance == null)
            {
                UnityEngine.Object.Instantiate(Resources.Load("Sounds/Manager/SoundManager"));
            }
            TeamComboManager teamComboManager = TeamComboManager.GetInstance();
            GameObject teamComboManagerObject = null;
            // With no existing TeamComboManager, one is created from the Managers/TeamComboManager
            // resource.
            if (teamComboManager == null)
            {
                teamComboManagerObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Managers/TeamComboManager"));
                if (teamComboManagerObject != null)
                {
                    teamComboManager = teamComboManagerObject.GetComponent<TeamComboManager>();
                }
            }
            // Written before the managers prefab is instantiated, so PawnManager's Awake already
            // sees triggerTeamComboOnStart.
            if (teamComboManager)
            {
                teamComboManager.triggerTeamComboOnStart = this.triggerTeamComboOnStart;
                teamComboManager.teamComboTurtleCount = this.teamComboTurtleCount;
            }
            loadTime = Time.realtimeSinceStartup;
            this.managersInstance = (GameObject)UnityEngine.Object.Instantiate(managers);
            loadTime = Time.realtimeSinceStartup - loadTime;
            Logger.Log(Logger.Mask_Startup, "LOADING " + managers.ToString() + " time in seconds: " + loadTime, base.gameObject);
            // Same fallback as PawnManager.InstanciatePlayer: a null or empty menu character
            // becomes the default pawn's lowercase enum name.
            string currentCharacter = string.Empty;
            if (currentMenuGame != null)
            {
                currentCharacter = currentMenuGame.currentCharacter;
            }
            if (currentCharacter == null || currentCharacter.CompareTo(string.Empty) == 0)
            {
                currentCharacter = PawnManager.GetInstance().defaultPawn.ToString();
            }
            // Relies on a PawnManager instance having run Awake by now, since that is where
            // currentRoundInfo is chosen.
            SoundManager.Instance.InGameAudioLoad(currentCharacter, PawnManager.GetInstance().currentRoundInfo);
            SoundManager.Instance.InGameTutoAudioLoad(PawnManager.GetInstance().currentRoundInfo);
        }
        if (HUD)
        {
            loadTime = Time.realtimeSinceStartup;
            this.HUDInstance = (GameObject)UnityEngine.Object.Instantiate(HUD);
            loadTime = Time.realtimeSinceStartup - loadTime;
            Logger.Log(Logger.Mask_Startup, "LOADING " + HUD.ToString() + " time in seconds: " + loadTime, base.gameObject);
            // The team combo HUD is created only with the HUD, while TeamComboUI below is created
            // in every case.
            UnityEngine.Object.Instantiate(Resources.Load("HUD/HUDTeamCombo"));
        }
        UnityEngine.Object.Instantiate(Resources.Load("Screens/TeamComboUI"));
        if (this.loadBasicStructures)
        {
            loadTime = Time.realtimeSinceStartup;
            // Instantiates every GameObject prefab under the Resources Structures folder, in the
            // order LoadAll returns them.
            UnityEngine.Object[] structurePrefabs = Resources.LoadAll("Structures", typeof(GameObject));
            for (int i = 0; i < structurePrefabs.Length; i++)
            {
                GameObject structurePrefab = (GameObject)structurePrefabs[i];
                Logger.Log(Logger.Mask_Startup, "GO loaded: " + structurePrefab.ToString(), base.gameObject);
                UnityEngine.Object.Instantiate(structurePrefab);
            }
            loadTime = Time.realtimeSinceStartup - loadTime;
            Logger.Log(Logger.Mask_Startup, "LOADING arena basic gameobjects time in seconds: " + loadTime, base.gameObject);
        }
        // With a menu game, the inspector's backgroundPrefab is ignored; an empty prefab name in
        // the round info leaves the scene without a background and logs a warning.
        if (currentMenuGame != null)
        {
            RoundInfo currentRoundInfo = PawnManager.GetInstance().currentRoundInfo;
            if (!string.IsNullOrEmpty(currentRoundInfo.backgroundPrefabName))
            {
                loadTime = Time.realtimeSinceStartup;
                this.backgroundInstance = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(currentRoundInfo.backgroundPrefabName));
                loadTime = Time.realtimeSinceStartup - loadTime;
                Logger.Log(Logger.Mask_Startup, "LOADING " + currentRoundInfo.backgroundPrefabName + " time in seconds: " + loadTime, base.gameObject);
            }
            else
            {
                Logger.LogWarning(Logger.Mask_Startup, "No background prefab file set for round " + currentMenuGame.round, base.gameObject);
            }
        }
        else if (backgroundPrefab)
        {
            loadTime = Time.realtimeSinceStartup;
            this.backgroundInstance = (GameObject)UnityEngine.Object.Instantiate(backgroundPrefab);
            loadTime = Time.realtimeSinceStartup - loadTime;
            Logger.Log(Logger.Mask_Startup, "LOADING " + backgroundPrefab.ToString() + " time in seconds: " + loadTime, base.gameObject);
        }
        // OnDestroy removes this subscription with an equal delegate.
        GameEventManager.OnChangeScene += new GameEventManager.GameEvent(this.OnChangeScene);
    }

    private void OnDestroy()
    {
        GameEventManager.OnChangeScene -= new GameEventManager.GameEvent(this.OnChangeScene);
    }

    public void OnChangeScene()
    {
    }
}
