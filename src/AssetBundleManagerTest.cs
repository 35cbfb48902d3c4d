/*
 * Shows an on-screen debug panel for the asset bundle manager, with buttons to check cache state,
 * clear the cache, count bundles still to fetch and start downloading all of them. Start sizes the
 * layout from the screen and keeps the manager's shared progress object, so OnGUI shows live
 * progress while a download runs. A last button hands control back to MenuManager through a
 * cutscene into the lair's main state.
 */
using UnityEngine;

public class AssetBundleManagerTest : MonoBehaviour 
{
	/// <summary>
	/// Define test presets
	/// </summary>
	public enum TestType
	{
		General,
		
		// For last
		Count
	}
	private TestType testType = TestType.General;
	
	int buttonHeight = 50;
	int width = 100;
	int margin = 10;
	int columnNb = 3;
	
	#region Properties
	private DownloadProgressInfo downloadProgressInfo { get; set; }
	#endregion
	
	// Use this for initialization
	void Start () 
	{
		
		buttonHeight = Screen.height / 15;
		// Splits the screen into three columns minus margins, e.g. a 1080-pixel-wide screen gives
		// 1080 / 3 - 3 * 10 = 330.
		width = Screen.width / columnNb - columnNb * margin;
		
		// The instance getter finds or creates the manager, so this is the same object that
		// DownloadAllAssetBundles resets and the manager's Update writes progress into.
		downloadProgressInfo = AssetBundleManager.instance.downloadProgressInfo;
	}
	
	
	void OnGUI()
    {	
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		
		GUI.skin.button.margin = new RectOffset(0, 0, margin, 0);
		GUI.skin.button.stretchWidth = true;
		GUI.skin.button.fixedHeight = buttonHeight;
		GUI.skin.button.wordWrap = false;
		
		GUI.skin.toggle.fixedHeight = buttonHeight;
		
		#region Build interface
		GUILayout.BeginArea(new Rect(margin, margin, width, Screen.height));
		GUILayout.BeginVertical();
		
		if (GUILayout.Button(testType.ToString() + ", Change Test Type"))
		{
			// Steps to the next preset and wraps at Count; with General as the only preset, it
			// always wraps back to General.
			int newTest = (int)testType;
			newTest++;
			if (newTest == (int)TestType.Count)
			{
				newTest = 0;
			}
			testType = (TestType) newTest;
		}
		
		if (testType == TestType.General)
		{
			if (GUILayout.Button ("HasAllAssetBundleCached"))
			{
			    Debug.Log("HasAllAssetBundleCached: " + AssetBundleManager.instance.HasAllAssetBundleCached());
			}

        	if (GUILayout.Button ("Clear cache"))
			{
				bool success = AssetBundleManager.instance.CleanCache();
			    Debug.Log("CleanCache success: " + success);
			}
			
			if (GUILayout.Button ("GetAssetBundleToDownloadCount"))
			{
			    Debug.Log("GetAssetBundleToDownloadCount: " + AssetBundleManager.instance.GetAssetBundleToDownloadCount());
			}
			
			if (GUILayout.Button ("DownloadAllAssetBundles"))
			{
				// Download all asset bundle and display progress in the GUI
				AssetBundleManager.instance.DownloadAllAssetBundles();
			}
		}		
		
		if (GUILayout.Button ("GoBackToGame"))
		{
			GoBackToGame();
		}
		
		GUI.Label(new Rect(5, Screen.height - 70, Screen.width, 20), "Current VO Language: " + AssetBundleManager.instance.GetCurrentVOLanguage());
		
		// Shown only while isDownloading is set; the manager clears it when the all-bundles
		// download finishes or fails.
		if (downloadProgressInfo != null && downloadProgressInfo.isDownloading)
		{
			// Download info
			GUI.Label(new Rect(5, Screen.height - 50, Screen.width, 20), "DL progress: " + 
				downloadProgressInfo.currentFileDownloadProgress + " file " +
				downloadProgressInfo.currentDownloadFileIndex + " of " + 
				downloadProgressInfo.totalFilesToDownload);
		}
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
		#endregion
    }

	void GoBackToGame ()
	{
		MenuManager.getInstance().GoToCutScene("intro2", MenuManager.EMenuState.TurtlesLair, TurtlesLairManager.ETurtlesLairState.Main);
	}
}
