/*
 * Asks the player to rate the app until they either accept or decline. Ask subscribes to the
 * connection-test events and starts a test. On success it marks the prompt as shown and opens the
 * rating popup. Both outcomes unsubscribe both handlers, so repeated Ask calls do not stack
 * callbacks. RateApp and DontAskAgain both save the "done" flag; RateApp also opens the store
 * link.
 */
using UnityEngine;

public class Appirater : MonoBehaviour 
{
	public static void Ask()
	{
		
		if(!PlayerParameters.getInstance().IsUserDoneWithAppirater() && Tweakables.useExternalLinks)
		{
			JsonDownloader.instance.ConnexionOk += ConnexionOk;
			JsonDownloader.instance.ConnexionKo += ConnexionKo;
			JsonDownloader.instance.TestConnexion();
		}
	}

	public static void ConnexionOk()
	{
		Debug.Log("ConnexionOk in Ask");
		PlayerParameters.getInstance().AppiraterWasShown();
		
		JsonDownloader.instance.ConnexionOk -= ConnexionOk;
		JsonDownloader.instance.ConnexionKo -= ConnexionKo;
		MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Appirater);
	}

	public static void ConnexionKo()
	{
		Debug.Log("ConnexionKo in Ask");
		JsonDownloader.instance.ConnexionOk -= ConnexionOk;
		JsonDownloader.instance.ConnexionKo -= ConnexionKo;
	}

	public static void RateApp()
	{
		PlayerParameters.getInstance().UserDeclinedOrAcceptedAppirater();
		PlayerParameters.getInstance().Save();
		Application.OpenURL(Tweakables.appRateLink);
	}

	public static void DontAskAgain()
	{
		PlayerParameters.getInstance().UserDeclinedOrAcceptedAppirater();
		PlayerParameters.getInstance().Save();
	}
}
