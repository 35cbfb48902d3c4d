/*
 * Asks whether to download all asset bundles and shows the download's progress. Start begins at
 * once if the static downloadImmediately flag is set, and otherwise shows the question panel.
 * Update sizes a bar each frame from AssetBundleManager's progress info. The done event goes to
 * the Turtles Lair main screen on success, or opens an error pop-up whose second button retries
 * and whose other buttons cancel.
 */
using UnityEngine;

public class DownloadVOScene : MonoBehaviour {

	/// <summary>
	/// Static, so it can be set before this scene loads and is read once by Start.
	/// </summary>
	public static bool downloadImmediately = false; 
	
	public GameObject questionPanel;
	public GameObject downloadingPanel;

	public UISprite downloadingSprite;
	public UISprite downloadingSpriteBg;
	
	void Start() {
		// Paired with the removal in OnDestroy so a destroyed scene object stops receiving the
		// event.
		GameEventManager.OnDownloadAllAssetBundleDone += HandleOnDownloadAllAssetBundleDone;
		
		if( downloadImmediately == true )
		{
			OnDownloadSoundTrack();
		}
		else
		{
			NGUITools.SetActive(downloadingPanel, false);
			NGUITools.SetActive(questionPanel, true);
		}
	}

	void OnDestroy() {
		GameEventManager.OnDownloadAllAssetBundleDone -= HandleOnDownloadAllAssetBundleDone;
	}
	
	private void HandleOnDownloadAllAssetBundleDone(bool success) {
		if( success ) {
			MenuManager.getInstance().GoToScene(MenuManager.EMenuState.TurtlesLair, TurtlesLairManager.ETurtlesLairState.Main);
		}
		else {
			// The pop-up handler removes itself on its first call, so each failure adds exactly
			// one subscription.
			PopUpMainPanel.OnPopUpClosed += HandleOnPopUpClosed;
			MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.DownloadVoError);
		}
	}

	private void HandleOnPopUpClosed(PopUpMainPanel.EPopUpButtonType button) {
		PopUpMainPanel.OnPopUpClosed -= HandleOnPopUpClosed;
		
		if( button ==  PopUpMainPanel.EPopUpButtonType.Button_2) {
			OnDownloadSoundTrack();
		}
		else {
			OnCancel();
		}
	}
	
	public void OnDownloadSoundTrack(){
		NGUITools.SetActive(downloadingPanel, true);
		NGUITools.SetActive(questionPanel, false);
		// Kept invisible until Update first sees a download in progress and sets alpha to 1.
		downloadingSprite.alpha = 0f;
		
		AssetBundleManager.instance.DownloadAllAssetBundles();
	}
	
	public void OnCancel() {
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.TurtlesLair, TurtlesLairManager.ETurtlesLairState.Main);
	}
	
	void Update () {
		if(AssetBundleManager.instance.downloadProgressInfo.isDownloading) {
			DownloadProgressInfo dpi = AssetBundleManager.instance.downloadProgressInfo;
			
			// The current index is treated as 1-based. Example: 4 files, index 2 at 50% gives (2 -
			// 1) * 0.25 + 0.5 * 0.25 = 0.375 of the background width.
			float eachDownloadWeight = 1.0f / dpi.totalFilesToDownload;
			float accumulatedProgress = (dpi.currentDownloadFileIndex - 1) * eachDownloadWeight +
				dpi.currentFileDownloadProgress * eachDownloadWeight;
			
			if(downloadingSprite.alpha < 1.0f) {
				downloadingSprite.alpha = 1.0f;
			}
			downloadingSprite.width = (int)(accumulatedProgress * downloadingSpriteBg.width);
		}
	}
}
