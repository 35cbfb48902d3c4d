using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Fetches the files the game reads from its servers: the news shown in the main menu, the
/// cross-promotion texts and the "see the movie" picture. A download that answers also tells
/// that the device is connected to the internet.
/// News file: {"version": n, "news": [text or {"en": text, ...}], "seeTheMovieLink": url}.
/// Cross-promotion file: {"version": n, "popUpTitle": text or {"en": text, ...}, "popUpContent": the same}.
/// The movie picture page answers the picture's address, or nothing where the picture is not shown.
/// </summary>
public class JsonDownloader : MonoBehaviour
{
	public delegate void ConnexionEvent();

	public event ConnexionEvent ConnexionOk;
	public event ConnexionEvent ConnexionKo;

	private static JsonDownloader _instance;

	public static JsonDownloader instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject container = new GameObject("JsonDownloader");
				DontDestroyOnLoad(container);
				_instance = container.AddComponent<JsonDownloader>();
			}
			return _instance;
		}
	}

	// Result of the last connection test.
	public bool isConnectedToInternet = false;
	public Dictionary<string, object> crossPromoDict;
	public Texture seeTheMoviePicture;
	// Turned off when the picture is not to be shown; the button waits for the picture until then.
	public bool showSeeTheMoviePicture = true;

	private void Start()
	{
		StartCoroutine(DownloadNews());
		StartCoroutine(DownloadCrossPromo());
		StartCoroutine(DownloadSeeTheMoviePicture());
	}

	public void TestConnexion()
	{
		StartCoroutine(TestConnexionCoroutine());
	}

	private IEnumerator TestConnexionCoroutine()
	{
		WWW www = new WWW(Tweakables.newsFileLink);
		yield return www;
		isConnectedToInternet = string.IsNullOrEmpty(www.error);
		Logger.Log(Logger.Mask_JsonDownloader, "Connexion test: " + (isConnectedToInternet ? "ok" : www.error));
		if (isConnectedToInternet)
		{
			if (ConnexionOk != null)
			{
				ConnexionOk();
			}
		}
		else if (ConnexionKo != null)
		{
			ConnexionKo();
		}
	}

	/// <summary>
	/// Newer news replace the stored ones; the movie link is stored whenever the file gives one.
	/// </summary>
	private IEnumerator DownloadNews()
	{
		WWW www = new WWW(Tweakables.newsFileLink);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Logger.Log(Logger.Mask_JsonDownloader, "News not downloaded: " + www.error);
			yield break;
		}
		isConnectedToInternet = true;
		Dictionary<string, object> newsDict = (Dictionary<string, object>)Json.Deserialize(www.text);
		PlayerParameters player = PlayerParameters.getInstance();
		int version = newsDict.ContainsKey("version") ? (int)(long)newsDict["version"] : 0;
		if (version > player.LastNewsVersion() && newsDict.ContainsKey("news"))
		{
			player.SetNews((List<object>)newsDict["news"]);
			player.SetLastNewsVersion(version);
		}
		if (newsDict.ContainsKey("seeTheMovieLink"))
		{
			player.SetSeeTheMovieLink((string)newsDict["seeTheMovieLink"]);
		}
	}

	private IEnumerator DownloadCrossPromo()
	{
		WWW www = new WWW(Tweakables.crossPromoFileLink);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Logger.Log(Logger.Mask_JsonDownloader, "Cross promotion not downloaded: " + www.error);
			yield break;
		}
		crossPromoDict = (Dictionary<string, object>)Json.Deserialize(www.text);
		// Each version of the cross promotion is shown once.
		int version = crossPromoDict.ContainsKey("version") ? (int)(long)crossPromoDict["version"] : 0;
		PlayerParameters player = PlayerParameters.getInstance();
		if (!player.HasAppShowCrossPromo(version))
		{
			player.UserWasShowCrossPromo(version);
			player.Save();
			MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.CrossPromo);
		}
	}

	private IEnumerator DownloadSeeTheMoviePicture()
	{
		WWW www = new WWW(Tweakables.seeTheMoviePictureLink);
		yield return www;
		string pictureLink = string.IsNullOrEmpty(www.error) ? www.text.Trim() : string.Empty;
		if (pictureLink.Length == 0)
		{
			Logger.Log(Logger.Mask_JsonDownloader, "No see the movie picture: " + www.error);
			showSeeTheMoviePicture = false;
			yield break;
		}
		WWW pictureWww = new WWW(pictureLink);
		yield return pictureWww;
		if (!string.IsNullOrEmpty(pictureWww.error))
		{
			Logger.Log(Logger.Mask_JsonDownloader, "See the movie picture not downloaded: " + pictureWww.error);
			showSeeTheMoviePicture = false;
			yield break;
		}
		seeTheMoviePicture = pictureWww.texture;
	}
}
