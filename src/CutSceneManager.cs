/*
 * Loads a configured cutscene scene additively, waits for it and any requested voice-over asset
 * bundle, then starts subtitles and the cinematic collider. The first Update calls LoadCutScene,
 * which reads the config for cutSceneRef, starts the additive load coroutine and may request a
 * bundle, counting it in thingsToWaitFor. When the coroutine finishes, Update waits one more frame
 * and then runs OnLoadAdditiveSceneEnd, which finds the CutSceneController, settles the duration
 * and sets hasLoadedCutScene. Once that flag is set and no bundle is pending, Update hides the
 * loading UI and starts the cutscene. The bundle callback assigns the voice-over clip and
 * decrements the counter; OnDone leaves for nextState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CutSceneManager : MonoBehaviour
{
    /// <summary>
    /// Static, so callers can set these before this component exists; LoadCutScene reads
    /// cutSceneRef and OnDone reads the two states.
    /// </summary>
    public static string cutSceneRef;
    public static MenuManager.EMenuState nextState;
    public static TurtlesLairManager.ETurtlesLairState turtleLairState;

    private const string CS_SUBTITLES_KEY = "subtitles_key";
    private const string CS_SUBTITLES_CATEGORY = "subtitles_category";
    private const string CS_PREFAB_NAME = "prefab_name";
    private const string CS_DURATION = "duration";

    private string subtitlesKey;
    private string subtitlesCategory;
    private string prefabName;
    private float duration;

    public CutSceneSubtitles subtitles;
    public CinematicCollider csCollider;
    public string defaultCutscene;
    public GameObject loadingUI;

    private CutSceneController cutsceneController { get; set; }

    private bool shouldLoadCutScene;
    private bool hasLoadedCutScene;

    /// <summary>
    /// Frame countdown: the coroutine sets it to 1, and the next Update decrements it to 0 and then
    /// calls OnLoadAdditiveSceneEnd.
    /// </summary>
    private int shouldCallLoadAdditiveSceneEndFrame = 0;

    /// <summary>
    /// Number of bundle requests still outstanding; the cutscene cannot start until it returns to
    /// 0.
    /// </summary>
    private int thingsToWaitFor { get; set; }

    private void Start()
    {
        shouldLoadCutScene = true;
    
        thingsToWaitFor = 0;
        GameEventManager.OnAssetBundleCacheOrDownloadDone += OnAssetBundleCacheOrDownloadDone;
    }

    private void OnDestroy()
    {
        GameEventManager.OnAssetBundleCacheOrDownloadDone -= OnAssetBundleCacheOrDownloadDone;
    }

    private void LoadCutScene()
    {
        if(string.IsNullOrEmpty(cutSceneRef))
        {
            cutSceneRef = defaultCutscene;
            Logger.LogWarning(Logger.Mask_Menus, "Warning: cutscene ref is null or empty. Loading " + cutSceneRef);
        }

        // Throws if cutSceneRef has no entry or a key is missing, since both lookups use the
        // indexer.
        Dictionary<string, object> cutSceneConfig = (Dictionary<string, object>) GameParameters.GetInstance().cutscenes[cutSceneRef];
        subtitlesKey = (string) cutSceneConfig[CS_SUBTITLES_KEY];
        subtitlesCategory = (string) cutSceneConfig[CS_SUBTITLES_CATEGORY];
        prefabName = (string) cutSceneConfig[CS_PREFAB_NAME];
        // The value is boxed as a double, so it must be unboxed as double before converting; a
        // direct cast to float would throw InvalidCastException.
        duration = (float)(double) cutSceneConfig[CS_DURATION];

        StartCoroutine(LoadLevelAdditive(prefabName));

        // Only a cached bundle is requested and counted; otherwise thingsToWaitFor stays 0 and the
        // start waits only for the scene load.
        if (AssetBundleManager.instance.IsAssetBundleCached(cutSceneRef) == true)
        {
            Logger.Log(Logger.Mask_Sound | Logger.Mask_AssetBundle, "LoadCutScene() " + cutSceneRef + " is cached");
            AssetBundleManager.instance.CacheOrDownloadAssetBundle(cutSceneRef,
                                                                    AssetBundleManager.RequestAssetBundleType.Cutscene);
            ++thingsToWaitFor;
        }
    }

    private IEnumerator LoadLevelAdditive(string sceneName)
    {
        AsyncOperation async = Application.LoadLevelAdditiveAsync(sceneName);
        yield return async;
        shouldCallLoadAdditiveSceneEndFrame = 1;
    }

    private void OnLoadAdditiveSceneEnd()
    {
		
        FindCutsceneComponents();

        float calculatedDuration = 0;

        if (cutsceneController && cutsceneController.gafMovieClip) 
        {
            calculatedDuration = cutsceneController.gafMovieClip.duration();          
        }

        // A positive clip duration overrides the config: a clip of 12.5 seconds gives duration
        // 12.5, while 0 or a missing controller keeps the configured value.
        if (calculatedDuration > 0)
        {
            duration = calculatedDuration;
            Logger.Log(Logger.Mask_Others, "Using duration from gaf animation " + duration);
        }
        else
        {
            Logger.Log(Logger.Mask_Others, "Using duration from Cutscenes settings " + duration);
        }
        
        hasLoadedCutScene = true;
    }

    private void StartCutscene()
    {
        subtitles.Init(subtitlesKey, subtitlesCategory);
        csCollider.Init(duration, this);
    }

    private void Update()
    {
        // Clearing the flag makes this block run once; it sits before the load check, so the start
        // always comes on a later frame than OnLoadAdditiveSceneEnd.
        if (hasLoadedCutScene == true && thingsToWaitFor == 0)
        {
            hasLoadedCutScene = false;
            if (loadingUI)
            {
                NGUITools.SetActive(loadingUI, false);
            }
            StartCutscene();
            GameEventManager.CutSceneStarted();
        }

        // The load is triggered from the first Update, not from Start.
        if (shouldLoadCutScene == true)
        {
            LoadCutScene();
            shouldLoadCutScene = false;
        }

        //hack to delay calling OnLoadAdditiveSceneEnd() to allow other MonsoBehavoiur components to init first
        if (shouldCallLoadAdditiveSceneEndFrame > 0)
        {
            shouldCallLoadAdditiveSceneEndFrame--;
            if (shouldCallLoadAdditiveSceneEndFrame == 0)
            {
                OnLoadAdditiveSceneEnd();
            }
        }
    }

    /// <summary>
    /// Called by the collider, which receives this manager in StartCutscene.
    /// </summary>
    public void OnDone()
    {
        MenuManager.getInstance().GoToScene(nextState, turtleLairState);
    }

    private void FindCutsceneComponents()
    {
        // Scans every GameObject and keeps the first one that carries a CutSceneController.
        GameObject[] objects = (GameObject[]) GameObject.FindObjectsOfType(typeof(GameObject));

        foreach (GameObject go in objects)
        {
            CutSceneController gp = go.GetComponent<CutSceneController>();
            if (gp)
            {
                cutsceneController = gp;
                break;
            }
        }

        if (cutsceneController == null)
        {
            Debug.LogError("Please verify that there's a CutSceneControllerin the cutscene " + cutSceneRef);
        }
    }

    private void
        OnAssetBundleCacheOrDownloadDone(AssetBundleManager.RequestAssetBundleType requestType,
                                         bool success,
                                         AssetBundle assetBundle)
    {
        if (requestType == AssetBundleManager.RequestAssetBundleType.Cutscene)
        {
            if (cutsceneController)
            {
                if (cutsceneController.audioSourceVoiceOverDefault && assetBundle != null)
                {
                    Logger.Log(Logger.Mask_Cutscene, "Using audio clip from asset bundle");
                    cutsceneController.audioSourceVoiceOverDefault.audio.clip = assetBundle.mainAsset as AudioClip;
                }
            }
            else
            {
                Debug.LogError ("Please verify that there's a CutSceneControllerin the scene. If there is on, this is a code bug.");
            }

            if (assetBundle != null)
            {
                // Unload(false) frees the bundle but keeps loaded assets such as the clip assigned
                // above.
                assetBundle.Unload(false);
            }
            // Decremented even when the request failed, so a failed download still lets the
            // cutscene start.
            --thingsToWaitFor;
        }
    }
}
