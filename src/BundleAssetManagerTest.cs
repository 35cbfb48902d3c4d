/// <summary>
/// Provides an on-screen debug panel for testing audio asset bundles, drawn with Unity's
/// immediate-mode GUI. A button cycles the test type. In the Sound and VoiceOver modes, the panel
/// checks whether the selected bundle is cached, starts a coroutine that downloads it or loads it
/// from the cache, and then offers to unload it or to instantiate and play audio from it. The
/// coroutine publishes its in-flight request through currentWWW so that OnGUI can draw a progress
/// label. When the request finishes, the coroutine stores the result in assetBundle, and that
/// property controls which extra buttons OnGUI shows.
/// </summary>
public class BundleAssetManagerTest : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject voiceOverCutscene;
    private int buttonHeight = 50;
    private int width = 100;
    private int margin = 10;
    private int columnNb = 3;
    public enum TestType
    {
        Sound,
        VoiceOver,
        GameParameters,

        Count
    }
    TestType testType;
    UnityEngine.WWW currentWWW;

    public UnityEngine.AssetBundle assetBundle
    {
        get;
        set;
    }
    
    public UnityEngine.GameObject comboStreakBreakInstance
    {
        get;
        set;
    }
    
    public UnityEngine.GameObject voiceOverInstance
    {
        get;
        set;
    }
    
    
    private void Start()
    {
        // Sizes scale with the screen: on a 1920x1080 display, buttonHeight is 1080/15 = 72 and
        // width is 1920/3 - 3*10 = 610, so the button column takes roughly a third of the screen.
        buttonHeight = UnityEngine.Screen.height / 15;
        width = UnityEngine.Screen.width / columnNb - columnNb * margin;
    }

    private void OnGUI()
    {
        UnityEngine.GUI.skin.label.alignment = UnityEngine.TextAnchor.MiddleCenter;
        UnityEngine.GUI.skin.button.margin = new UnityEngine.RectOffset(0, 0, margin, 0);
        UnityEngine.GUI.skin.button.stretchWidth = true;
        UnityEngine.GUI.skin.button.fixedHeight = buttonHeight;
        UnityEngine.GUI.skin.button.wordWrap = false;
        UnityEngine.GUI.skin.toggle.fixedHeight = buttonHeight;
        UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(margin, margin, width, UnityEngine.Screen.height));
        UnityEngine.GUILayout.BeginVertical();

        // Clicking steps through the enum and wraps to Sound once the value reaches Count, which
        // is a sentinel for the number of real test types and never becomes a selectable mode.
        if (UnityEngine.GUILayout.Button(testType.ToString() + ", Change Test Type"))
        {
            int newTestType = (int)testType;
            newTestType++;

            if (newTestType == (int)TestType.Count)
                newTestType = 0;

            testType = (TestType)newTestType;
        }

        if (testType == TestType.Sound || testType == TestType.VoiceOver)
        {
            string bundleName = null;

            if (testType == TestType.Sound)
                bundleName = Tweakables.inGameAudioBundleName;
            else
                bundleName = Tweakables.voiceOverAudioBundleName;

            string bundleRemotePath = Tweakables.GetBundleRemotePath(bundleName);
            // Runs on every OnGUI event. The version number 1 matches the one passed to
            // LoadFromCacheOrDownload in the coroutine, so the check reports the same cache entry
            // that the download writes.
            bool isCached = UnityEngine.Caching.IsVersionCached(bundleRemotePath, 1);

            if (UnityEngine.GUILayout.Button("Is Audio Cached"))
            {
                UnityEngine.Debug.Log(bundleName + " is cached: " + isCached);
            }

            if (UnityEngine.GUILayout.Button("Clear cache"))
            {
                // CleanCache clears Unity's whole asset bundle cache, not just this bundle, so the
                // next download is fetched remotely.
                bool success = UnityEngine.Caching.CleanCache();
                UnityEngine.Debug.Log("CleanCache success: " + success);
            }

            // Both branches start the same coroutine, because LoadFromCacheOrDownload itself picks
            // cache or network. Only the button label depends on the cache state.
            if (isCached == true)
            {
                if (UnityEngine.GUILayout.Button("Load Audio Bundle"))
                {
                    DownloadAudioBundle(bundleName);
                }
            }
            else
            {
                if (UnityEngine.GUILayout.Button("Download Audio"))
                {
                    DownloadAudioBundle(bundleName);
                }
            }

            if (assetBundle != null)
            {
                if (UnityEngine.GUILayout.Button("unload Audio Bundle"))
                {
                    // Passing false releases the bundle data but keeps objects already loaded from
                    // it alive, so an instantiated combo streak object or an assigned clip keeps
                    // working after unloading.
                    assetBundle.Unload(false);
                    assetBundle = null;
                }

                if (testType == TestType.Sound)
                {
                    if (UnityEngine.GUILayout.Button("Load Combo Streak Audio"))
                    {
                        // Loads a prefab by name from the bundle, clones it and parents the clone
                        // under this object, so it lives and dies with the test panel.
                        UnityEngine.GameObject comboStreakBreakPrefab = (UnityEngine.GameObject)assetBundle.Load("AudioSourceComboStreakBreak");
                        comboStreakBreakInstance = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(comboStreakBreakPrefab);
                        comboStreakBreakInstance.transform.parent = gameObject.transform;
                    }
                }
                else 
                {
                    if (voiceOverCutscene != null)
                    {
                        if (UnityEngine.GUILayout.Button("Load Voice Over Audio"))
                        {
                            voiceOverCutscene.audio.clip = assetBundle.mainAsset as UnityEngine.AudioClip;
                            voiceOverCutscene.audio.Play();
                        }
                    }
                }
            }

            if (comboStreakBreakInstance != null)
            {
                if (UnityEngine.GUILayout.Button("Play Combo Streak Audio"))
                {
                    // Raising the streak to 10 and then setting it back to 0 fires two
                    // ComboStreakChanged events in a row, so any listener sees a streak drop from
                    // a nonzero value.
                    GameEventManager.ComboStreakChanged(10);
                    GameEventManager.ComboStreakChanged(0);
                }
            }

            if (voiceOverInstance != null)
            {
                if (UnityEngine.GUILayout.Button("Play Voice Over Audio"))
                {
                    voiceOverInstance.audio.Play();
                }
            }
        }
        else if (testType == TestType.GameParameters)
        {

        }
         
        if (UnityEngine.GUILayout.Button("Back to Menu"))
        {
            GoBackToGame();
        }

        // Drawn outside the layout area at a fixed spot near the bottom of the screen. The label
        // only appears while the coroutine holds a request, because currentWWW is cleared when the
        // request finishes.
        if (currentWWW != null)
            UnityEngine.GUI.Label(new UnityEngine.Rect(5, UnityEngine.Screen.height - 50, UnityEngine.Screen.width, 20), "DL progress: " + currentWWW.progress);

        UnityEngine.GUILayout.EndVertical();
        UnityEngine.GUILayout.EndArea();
    }

    private void GoBackToGame()
    {
        MenuManager.getInstance().GoToCutScene("intro2", MenuManager.EMenuState.TurtlesLair, TurtlesLairManager.ETurtlesLairState.Main);
    }
    
    public void DownloadAudioBundle(string bundleName)
    {
        StartCoroutine(DownloadAudioBundleCoroutine(bundleName));
    }
    
    public System.Collections.IEnumerator DownloadAudioBundleCoroutine(string bundleName)
    {
        // LoadFromCacheOrDownload needs the cache system to be initialised, so the coroutine waits
        // one frame at a time until Caching.ready is true.
        while (!UnityEngine.Caching.ready) 
        {
            yield return null;
        }
        
        string url = Tweakables.GetBundleRemotePath(bundleName);
        Logger.Log(Logger.Mask_AssetBundle, "DownloadStatsBundleCoroutine: " + url);
        // The using block disposes the request when the coroutine leaves it. The bundle reference
        // is copied into assetBundle and currentWWW is cleared before that happens.
        using (UnityEngine.WWW www = UnityEngine.WWW.LoadFromCacheOrDownload(url, 1))
        {
            currentWWW = www;
            
            // Yielding the request suspends the coroutine until the download or cache load
            // completes. Only then are error and assetBundle meaningful.
            yield return www;

            if (www.error != null)
            {
                Logger.Log(Logger.Mask_AssetBundle, "WWW download had an error:" + www.error);
            }
            else if (www.assetBundle == null)
            {
                Logger.Log(Logger.Mask_AssetBundle, "WWW download: No asset bundle was downloaded");
            }
            else
            {
                Logger.Log(Logger.Mask_AssetBundle, "Download successfull");                
            }

            // Runs after every outcome. When the request failed, the request's assetBundle value
            // is what gets stored, and that value decides whether the bundle buttons appear.
            assetBundle = currentWWW.assetBundle;
            currentWWW = null;
        }
    }
}
