/*
 * Gates startup on the Google Play expansion (OBB) file. For builds set up for Google Play, Start
 * asks GooglePlayDownloader for the main OBB path. If that path is absent, it starts a fetch and a
 * coroutine that polls until the path appears, then opens the file through the WWW cache before
 * loading SplashScene. Other builds go straight to SplashScene.
 */
using UnityEngine;
using System.Collections;

public class DownloadObbScene : MonoBehaviour {
	
	void Start () {
		Debug.Log("Start DownloadObbScene v10.");
		if(BuildVersion.IsSetupForGooglePlay(BuildVersion.GetInstance().setupType)) {
			CheckObb();
		} else {
			LoadSplashScene();				
		}
	}
	
	private void CheckObb() {
		string expPath = GooglePlayDownloader.GetExpansionFilePath();
		// A null expansion path leaves the scene where it is, with no download and no splash load.
		if (expPath == null) {
			Debug.Log("External storage is not available!");
		} else {
			string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			if (mainPath == null) {
				Debug.Log("Main path is null; fetching obb.");
				GooglePlayDownloader.FetchOBB();
			
				Debug.Log("Start WaitForDownloadCompleted coroutine.");
				StartCoroutine(WaitForDownloadCompleted());
			} else {
				Debug.Log("Main path is not null; loading splash scene.");
				LoadSplashScene();				
			}
		}
	}
	
	/// <summary>
	/// Polls every half second with no time limit until the main OBB path exists, so it waits for
	/// as long as the fetch takes.
	/// </summary>
	IEnumerator WaitForDownloadCompleted() {
		
		string expPath = GooglePlayDownloader.GetExpansionFilePath();
		string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
		
		do {
			yield return new WaitForSeconds(0.5f);
			mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			Debug.Log("Trying to get mainPath: " + mainPath);
		} while(mainPath == null);
		
		string obbPath = "file://" + mainPath;

		Debug.Log("Currently downloading file to " + obbPath);
		
		WWW obbContent = WWW.LoadFromCacheOrDownload(obbPath, 0);
		
		Debug.Log("Waiting for download to complete.");
		yield return obbContent;
		
		// On error it waits briefly and tests whether a resource named ObbLoadTest loads. Only if
		// it does does the scene move on; otherwise it stays here.
		if(obbContent.error != null) {
			
			Debug.Log("Error while download: " + obbContent.error + "; Trying to load an object.");
			
			yield return new WaitForSeconds(0.5f);
			
			UnityEngine.Object obbLoadTest = Resources.Load("ObbLoadTest");
			if(obbLoadTest == null) {
				Debug.Log("Loaded object is null; case not handled yet.");
			} else {
				Debug.Log("ObbLoadTest loaded! Going to splash scene.");
				LoadSplashScene();
			}
		} else {
			Debug.Log("No error during download! Loading splash scene.");
			LoadSplashScene();
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		// Unity reports the Android back key as KeyCode.Escape, so back quits from this screen.
		if(Input.GetKeyUp(KeyCode.Escape)) {
			Application.Quit();
		}
	}
	
	private void LoadSplashScene() {
		Debug.Log("Loading splash scene.");
		Application.LoadLevel("SplashScene");
	}
}
