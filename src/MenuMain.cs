/*
 * Main menu screen: it shows or hides optional buttons from Tweakables, plays mirrored
 * turn-and-squash transitions when leaving and arriving, and routes taps to other screens,
 * external links or test scenes. Movie and more-games taps test the connection first and show a
 * "not_connected" popup when offline.
 */
using UnityEngine;

public class MenuMain : MenuScene 
{	
	public UIButton 	gameCenterButton;
	
	public GameObject 	particlesCamera;
	public GameObject 	particles;
	
	public GameObject 	moreNickButton;
	public GameObject	watchMovieButton;
	
	/// <summary>
	/// Seconds for each transition tween; the particle camera slide takes half of it.
	/// </summary>
	private float		transitionDuration = 0.4f;
	
	// Use this for initialization
	void Start()
	{
		this.gameCenterButton.isEnabled = Tweakables.enableGameCenter;
		
		NGUITools.SetActive(this.moreNickButton, Tweakables.enableMoreNickMainScreenButton);
		NGUITools.SetActive(this.watchMovieButton, Tweakables.enableWatchMovieMainScreenButton);
	}
	
	public override void QuitScreen(TurtlesLairManager.ETurtlesLairState destScreen)
	{
		
		// Leaving turns the menu 90 degrees about Y with ease-in so it ends edge-on; the parent
		// group holding moreNickButton turns the same way.
		UITweener tweenToUse = TweenRotation.Begin(this.gameObject, this.transitionDuration, Quaternion.Euler(new Vector3(0,90,0)));
		tweenToUse.method = UITweener.Method.EaseIn;
	
		TweenScale.Begin(this.particles, this.transitionDuration, new Vector3(0.001f,1,1));
		// The slide scales with screen width: with screenWidth 1520 the camera moves 2 units left
		// in 0.2 seconds.
		TweenPosition.Begin (this.particlesCamera, this.transitionDuration / 2, new Vector3(-AdaptableUIElement.screenWidth / 760f, 0, 0) );
		
		GameObject sceneParent = this.moreNickButton.transform.parent.gameObject;
		tweenToUse = TweenRotation.Begin(sceneParent, this.transitionDuration, Quaternion.Euler(new Vector3(0,90,0)));
		tweenToUse.method = UITweener.Method.EaseIn;
	}
	
	public override void ArriveOnScreen(TurtlesLairManager.ETurtlesLairState formerScreen)
	{
		// Arrival mirrors QuitScreen: everything starts from its end state (turned 90 degrees,
		// particles squashed to 0.001 on x, camera on the right) and tweens back to rest with
		// ease-out.
		this.transform.localRotation = Quaternion.Euler(new Vector3(0,90,0));
		UITweener tweenToUse = TweenRotation.Begin(this.gameObject, this.transitionDuration, Quaternion.Euler(Vector3.zero));
		tweenToUse.method = UITweener.Method.EaseOut;
		
		this.particles.transform.localScale = new Vector3(0.001f,1,1);
		TweenScale.Begin(this.particles, this.transitionDuration, new Vector3(1,1,1));
		
		this.particlesCamera.transform.localPosition = new Vector3(AdaptableUIElement.screenWidth / 760f, 0, 0);
		TweenPosition.Begin (this.particlesCamera, this.transitionDuration / 2, Vector3.zero );
		
		// Button visibility is applied again on each arrival, not only in Start.
		NGUITools.SetActive(this.moreNickButton, Tweakables.enableMoreNickMainScreenButton);
		NGUITools.SetActive(this.watchMovieButton, Tweakables.enableWatchMovieMainScreenButton);
		
		GameObject sceneParent = this.moreNickButton.transform.parent.gameObject;
		sceneParent.transform.localRotation = Quaternion.Euler(new Vector3(0, 90 ,0));
		
		tweenToUse = TweenRotation.Begin(sceneParent, this.transitionDuration, Quaternion.Euler(Vector3.zero));
		tweenToUse.method = UITweener.Method.EaseOut;

		JsonDownloader.instance.TestConnexion();
	}
	
	public override void ActivatingScreen(bool active)
	{
		NGUITools.SetActive(this.particles, active);
		NGUITools.SetActive(this.particlesCamera, active);
	}
	
	public void OnMap()
	{
		// Re-enable the ability to back to the map scene after Options || CharacterSelection has been displayed
		GameEventManager.MenuStart();
		
		TurtlesLairManager.instance.GoTo (TurtlesLairManager.ETurtlesLairState.Map);
		
	}
	
	public void OnOptions()
	{
		TurtlesLairManager.instance.GoTo (TurtlesLairManager.ETurtlesLairState.Options);
	}
	
	public void OnGameCenter()
	{
		GameEventManager.ShowAchievements();
	}
	
	public void OnMovie()
	{
		JsonDownloader.instance.TestConnexion();
		if(JsonDownloader.instance.isConnectedToInternet)
		{
			GameEventManager.Movie();

			Application.OpenURL( PlayerParameters.getInstance().GetSeeTheMovieLink() );
		}
		else
		{
			PopUpMainPanel.informationKey = "not_connected";
			MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Information);
		}
	}
	
	public void OnMoreNick()
	{
		JsonDownloader.instance.TestConnexion();
		if(JsonDownloader.instance.isConnectedToInternet)
		{
			GameEventManager.MoreNickClick();
		}
		else
		{
			PopUpMainPanel.informationKey = "not_connected";
			MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Information);
		}
	}

	public void OnPrivacy()
	{
		// The privacy link opens only when no test flag sent the player to a test scene.
		if(!this.CheckLoadTestScene())
		{
			Application.OpenURL(Tweakables.mainMenuPrivacyPolicyLink);
		}
	}

	/// <summary>
	/// Checks the test flags in a fixed order and acts on the first that is set, returning true
	/// when one was; with every flag off it does nothing and returns false.
	/// </summary>
	private bool CheckLoadTestScene()
	{
		bool returnValue = false;
		#region CRASH TESTS
		if(Tweakables.testGameCenter)
		{
			returnValue = true;
			Application.LoadLevel("GCManagerTest");
		}
		else if(Tweakables.testFacebook)
		{
			returnValue = true;
			Application.LoadLevel("FacebookManagerTest");
		}
		else if(Tweakables.testAssetBundles)
		{
			returnValue = true;
			Application.LoadLevel("AssetBundleDownloadScene");
		}
		else if(Tweakables.testCrashOnPurpose)
		{
			returnValue = true;
			gameCenterButton = null;
			gameCenterButton.isEnabled = true;
		}
		#endregion
		#region END OF TESTS
		return returnValue;
		#endregion
	}
}
