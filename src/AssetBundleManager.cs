using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// List of info for current download
/// </summary>
public class DownloadProgressInfo
{
	/// <summary>
	/// true if there is a download on-going
	/// </summary>
	public bool isDownloading = false;
	
	/// <summary>
	/// Progress of the current file
	/// </summary>
	public float currentFileDownloadProgress = 0;
	
	/// <summary>
	/// Current file downloading
	/// </summary>
	public int currentDownloadFileIndex = 0;
	
	/// <summary>
	/// Number of file to download on this session
	/// </summary>
	public int totalFilesToDownload = 0;
}

/// <summary>
/// Downloads and caches the localized VO bundles, one bundle per AssetBundleName value, and tracks
/// download progress.
/// </summary>
public class AssetBundleManager : MonoBehaviour 
{
	/// <summary>
	/// All asset bundles defined here
	/// 
	/// Always English because it needs to be downloaded to avoid issues if the player switch to English
	/// </summary>
	public enum AssetBundleName
	{
		/// <summary>
		/// Enum order is the download order, and the names are the bundle base names used to build
		/// URLs.
		/// </summary>
		InGameAudio,
		bebop_dead,
		MissionDialogAudio02,
		
		// Sentinel
		Max
	}
	
	/// <summary>
	/// Asset that needs to be requested to an AssetBundle
	/// </summary>
	public enum RequestAssetBundleType
	{
		Cache,
		InGame,				// VO_LEVEL
		Cutscene,			// VO_DIALOG
		MissionDialog,
		TutoInGame,
		TutoMenu,
		
		None				// no asset bundle asset needed
	}
	
	private static AssetBundleManager mInst;
	public static AssetBundleManager instance
	{
		get
		{
			// Lazily finds or creates the instance, so it exists even if no scene contains one.
			if (mInst == null)
			{
				mInst = FindObjectOfType(typeof(AssetBundleManager)) as AssetBundleManager;
				
				if (mInst == null)
				{
					GameObject go = new GameObject("AssetBundleManager");
					DontDestroyOnLoad(go);
					mInst = go.AddComponent<AssetBundleManager>();
				}
			}
			return mInst;
		}
	}	
	
	#region Cache Management
	
	/// <summary>
	/// When calling StartDownloadAllAssetBundles, the download will be done file by file, in the given order.
	/// Useful to keep track of the current downloaded file. The current file download is always the next file to
	/// be downloaded, or the last file downloaded if all files are done.
	/// </summary>
	private int currentDownloadIndex { get; set; }
	
	/// <summary>
	/// Progress of download, readonly
	/// </summary>
	/// <value>The download progress info.</value>
	public DownloadProgressInfo downloadProgressInfo { get; set; }
	
	/// <summary>
	/// Used to track download progress (WWW.progress)
	/// </summary>
	/// <value>The current WW.</value>
	private WWW currentWWW { get; set; }
	
	/// <summary>
	/// Awake and create a singleton if it doesn't already exist.
	/// For now, there can only be 1 AssetBundleManager in the game, no 2.
	/// Also, never destroyed.
	/// </summary>
	void Awake()
	{
		// Also accepts mInst == this because the instance getter may have set mInst before Awake
		// ran.
		if (mInst == null || mInst == this)
		{
			mInst = this;
			DontDestroyOnLoad(gameObject);
		
			downloadProgressInfo = new DownloadProgressInfo();
		}
		else 
		{
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Returns true if given type must return an asset bundle asset
	/// </summary>
	private bool RequestNeedsAssetBundle(RequestAssetBundleType requestType)
	{
		bool needed = false;
		
		if (requestType != RequestAssetBundleType.Cache)
		{
			needed = true;
		}
		
		return needed;
	}
	
	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start()
	{
		GameEventManager.OnAssetBundleCacheOrDownloadDone += OnAssetBundleCacheOrDownloadDone;
		GameEventManager.OnDownloadAllAssetBundleDone += OnDownloadAllAssetBundleDone;
	}
	
	void OnDestroy ()
	{
		GameEventManager.OnAssetBundleCacheOrDownloadDone -= OnAssetBundleCacheOrDownloadDone;
		GameEventManager.OnDownloadAllAssetBundleDone -= OnDownloadAllAssetBundleDone;
	}
	
	/// <summary>
	/// Clean cache. Can be useful after testing or deleted "old" staf
	/// </summary>
	/// <returns><c>true</c>, if cache was cleaned, <c>false</c> otherwise.</returns>
	public bool CleanCache()
	{
		return Caching.CleanCache() ;
	}
	
	/// <summary>
	/// Determines if there are VO Asset Bundle to download.
	/// 
	/// True if VO dialog has not been dowloaded yet -> player has never run a game background
	/// </summary>
	/// <returns><c>true</c> if there are VO Asset Bundle to download, otherwise <c>false</c>.</returns>
	public bool HasAssetBundleToDownload()
	{
		// English never downloads, because bundles are only fetched for other VO languages.
		return Tweakables.allowDownloadOfVO && ! GetCurrentVOLanguage().Equals("English") && ! HasAllAssetBundleCached();
	}
	
	/// <summary>
	/// Determines whether this instance has all asset bundle cached. Don't call to often!
	/// </summary>
	/// <returns><c>true</c> if this instance has all asset bundle cached; otherwise, <c>false</c>.</returns>
	public bool HasAllAssetBundleCached()
	{
		int toDownload = GetAssetBundleToDownloadCount();
		return toDownload > 0 ? false : true;
	}
	
	/// <summary>
	/// Gets the count of Asset Bundle to download.
	/// </summary>
	/// <returns>The Asset Bundle to download count.</returns>
	public int GetAssetBundleToDownloadCount()
	{
		int toDownload = 0;
		
		for (int i = 0 ; i < (int)AssetBundleName.Max ; ++ i)
		{
			AssetBundleName asset = (AssetBundleName) i;
			// Version 1 is hard-coded here, in the download and in the other cache checks; they
			// must stay equal or bundles always look uncached.
			if (! Caching.IsVersionCached (GetBundleUrl(asset.ToString()), 1))
			{
				toDownload ++;
			}
		}
		
		return toDownload;
	}
	
	private int GetAssetBundleTotalCount()
	{
		return (int)AssetBundleName.Max;
	}

	
	/// <summary>
	/// Start to download all the asset bundles one after the other in the order of the AssetBundleName enum.
	/// You can use the downloadProgressInfo property to track progress
	/// </summary>
	public void DownloadAllAssetBundles()
	{
		int toDownload = GetAssetBundleToDownloadCount();
		downloadProgressInfo.isDownloading = true;
		downloadProgressInfo.currentFileDownloadProgress = 0;
		// Counting starts at 1, one-based for display, against the number of uncached bundles.
		downloadProgressInfo.currentDownloadFileIndex = 1;
		downloadProgressInfo.totalFilesToDownload = toDownload;
		
		currentDownloadIndex = 0;
		DownloadAssetBundles(0);
	}
	
	/// <summary>
	/// Called by DownloadAllAssetBundles to recursively download all needed asset bundle
	/// </summary>
	/// <param name="fromIndex">From index.</param>
	private void DownloadAssetBundles(int fromIndex)
	{
		bool downloadDone = true;
		// Skips bundles already cached and starts only the first missing one; the rest follow from
		// the done event.
		for (int i = fromIndex ; i < (int)AssetBundleName.Max ; ++ i)
		{
			currentDownloadIndex = i;
			
			AssetBundleName asset = (AssetBundleName) i;
			if (! IsAssetBundleCached(asset))
			{
				CacheOrDownloadAssetBundle(asset, RequestAssetBundleType.Cache);
				downloadDone = false;
				break;
			}
		}
		
		if (downloadDone)
		{
			// need to call this to trigger check for StartCoroutine (needed by GameAudioManager) during download
			OnAssetBundleCacheOrDownloadDone(RequestAssetBundleType.Cache, true, null);	
		}
	}
	#endregion
	
	public void CacheOrDownloadAssetBundle(AssetBundleName bundleName, RequestAssetBundleType requestType)
	{
		CacheOrDownloadAssetBundle(bundleName.ToString(), requestType);
	}

	/// <summary>
	/// Cache or Download an AssetBundle with the selected AssetBundle name (this should be called after CompleteOrCancelDownload)
	/// </summary>
	/// <param name="bundleName">Bundle name</param>
	public void CacheOrDownloadAssetBundle(string bundleName, RequestAssetBundleType requestType )
	{
		StartCoroutine( CacheOrDownloadAssetBundleCoroutine(bundleName, requestType) );
	}
	
	#region Event Management
	void Update()
	{
		// update download progress
		if (currentWWW != null)
		{
			downloadProgressInfo.currentFileDownloadProgress = currentWWW.progress;
		}
	}
	#endregion
	
	#region Internal functions
	
	/// <summary>
	/// This is the core function do download any bundle, caching or not.
	/// </summary>
	/// <returns>The or download asset bundle coroutine.</returns>
	/// <param name="bundleName">Bundle name.</param>
	/// <param name="requestType">Request type.</param>
	IEnumerator CacheOrDownloadAssetBundleCoroutine(string bundleName, RequestAssetBundleType requestType)
	{
		// Wait for the Caching system to be ready
		while (!Caching.ready)
		{
			yield return null;
		}
		
		bool success = false;
		AssetBundle assetBundle = null;
		
		string url = GetBundleUrl(bundleName);
		Logger.Log(Logger.Mask_Sound | Logger.Mask_AssetBundle, "CacheOrDownloadAssetBundleCoroutine: " + url);

		// Start a download of the given URL
		using (WWW www = WWW.LoadFromCacheOrDownload (url, 1))
		{
			// we remember this to track download progress
			currentWWW = www;
			
			// Wait until download is done
			yield return www;
			// Cleared so Update stops reading progress from a finished request.
			currentWWW = null;
			
			// Handle errors with the download.
			if (www.error != null)
			{
				Log("CacheOrDownloadAssetBundle WWW download had an error: " + www.error);
			}
			else if (! Caching.IsVersionCached (url, 1))
			{
				Log("CacheOrDownloadAssetBundle WWW download: No asset bundle was downloaded");
			}
			else
			{
				// Success
				success = true;
				Log("CacheOrDownloadAssetBundle successfull");
				if (RequestNeedsAssetBundle(requestType))
				{
					assetBundle = www.assetBundle;
				}
			}
		}
		
		// Event
		GameEventManager.AssetBundleCacheOrDownloadDone(requestType, success, assetBundle);

	}
	
	
	/// <summary>
	/// Raises the cache or download of the AssetBundle done event.
	/// </summary>
	/// <param name="requestType">Request type.</param>
	/// <param name="success">If set to <c>true</c> success.</param>
	/// <param name="assetBundle">Asset bundle.</param>
	private void OnAssetBundleCacheOrDownloadDone(RequestAssetBundleType requestType, bool success, AssetBundle assetBundle)
	{
		// Only Cache requests drive the download chain; other request types are handled by their
		// listeners.
		if (requestType == RequestAssetBundleType.Cache)
		{
			if (success)
			{
				// recurse to next file that needs caching only if there was a download currently in progress
				// the last download ended itself
				if (currentDownloadIndex == (int)AssetBundleName.Max -1)
				{
					// last file done
					GameEventManager.DownloadAllAssetBundleDone(true);
				}
				else
				{
					// we can get to the next file
					downloadProgressInfo.currentDownloadFileIndex ++;
					downloadProgressInfo.currentFileDownloadProgress = 0;
					DownloadAssetBundles(currentDownloadIndex + 1);
				}
			}
			else
			{
				// Any failure stops the whole chain; later bundles are not tried.
				GameEventManager.DownloadAllAssetBundleDone(false);
			}
		}
		
	}
	
	/// <summary>
	/// Raises the download all asset bundle done event.
	/// </summary>
	/// <param name="success">If set to <c>true</c> success.</param>
	private void OnDownloadAllAssetBundleDone(bool success)
	{
		Log ("OnDownloadAllAssetBundleDone: " + success);
		downloadProgressInfo.isDownloading = false;
	}
	#endregion
	
	#region Internal utilities
	
	/// <summary>
	/// Gets current VO language. This is trickier than PlayerParameters function as we need to know the language BEFORE flow manager and Localization are all configured
	/// in such a way that Localization.language is returned before current VO language is picked up.
	/// </summary>
	/// <returns>The current VO language.</returns>
	public string GetCurrentVOLanguage()
	{
		// Return the VO language regarding player's preferences
		string voLang = PlayerParameters.getInstance().GetVOLanguage();
		
		// Test settings override the player preference, so URLs and cache checks follow the test
		// language.
		if (Tweakables.testAssetBundles) 
		{
			voLang = Tweakables.testVOLanguage;
		}
		
		return voLang;
	}

	private string GetBundleNameLocalized(string baseName)
	{
		// Bundle names carry the language, e.g. "InGameAudio_" plus the VO language, so each
		// language caches separately.
		return baseName + "_" + GetCurrentVOLanguage();
	}

	private string GetBundleUrl(AssetBundleName bundleNameEnum)
	{
		return GetBundleUrl(bundleNameEnum.ToString());
	}
	
	private string GetBundleUrl(string baseName)
	{
		// First complete the base name with the language to return the complete name of the asset depending on language
		string bundleName = GetBundleNameLocalized(baseName);	
		
		// Then get the URL with the final name
		string url = Tweakables.GetBundleRemotePath(bundleName);
		return url;
	}
	
	/// <summary>
	/// Method verifiying whether an asset bundle will need to be downloaded or not
	/// </summary>
	/// <returns>The bundle cached.</returns>
	/// <param name="name">Name.</param>
	public bool IsAssetBundleCached(string name)
	{
		AssetBundleName verifiedName = GetEnumFromString(name);
		
		return IsAssetBundleCached(verifiedName);
	}
	
	/// <summary>
	/// Method verifying if an asset bundle will need to be downloaded or not.
	/// </summary>
	/// <returns>The bundle cached.</returns>
	/// <param name="name">Name.</param>
	public bool IsAssetBundleCached(AssetBundleName name)
	{
		// For now we are only cheking Asset Bundles existence. We are not checking for the latest version of the asset. 
		bool downloaded = false;

		string url = GetBundleUrl(name.ToString());
		
		if (Caching.IsVersionCached (url, 1)) 
		{
			downloaded = true;
		}
		
		return downloaded;
	}
		
	/// <summary>
	/// Gets the AssetBundle corresponding enum from the asset bundle name.
	/// Even if this is an AssetBudnle name, returns the base name
	/// </summary>
	/// <returns>The enum from string.</returns>
	/// <param name="name">Name.</param>
	public AssetBundleName GetEnumFromString(string name)
	{
		AssetBundleName returnedValue = AssetBundleName.Max;

		for ( int i = 0 ; i < (int)AssetBundleName.Max ; ++ i  )
		{
			AssetBundleName currentValue = (AssetBundleName) i;
			if (string.Equals(name, currentValue.ToString()))
			{
				returnedValue = currentValue;
				break;
			}
		}
		
		// Max is the not-found value; passing it on to IsAssetBundleCached still builds a URL from
		// "Max".
		if (returnedValue == AssetBundleName.Max)
		{
			Log ("No enum found for asset bundle " + name);
		}
		
		return returnedValue;
	}
		
	#endregion
	
	#region Log
	private void Log( object message, UnityEngine.Object context = null )
	{
		Logger.Log (Logger.Mask_AssetBundle, message, context);
	}
	#endregion
}
