/*
 * Drives a button that opens achievements or leaderboards when the player is signed in to the
 * platform game service, and starts sign-in when not. Init runs from Start and again from
 * GetWidth. Its one-time part swaps in Amazon sprites when that store is configured, subscribes to
 * two GameEventManager events and records the icon's starting alpha. Every call then refreshes the
 * look through Activate, which picks logged-in or logged-out sprites and, for COPPA-regulated
 * players, hides the button or dims it with its collider off. OnDestroy removes both event
 * handlers.
 */
using UnityEngine;

public class GameCenterButton : MonoBehaviour
{
	public		UISprite	icon;
	public		BoxCollider	col;

	/// <summary>
	/// Guards the one-time setup so repeated Init calls do not subscribe to the events twice.
	/// </summary>
	private		bool		initialized = false;

	public		bool		opensAchievements = true;
	public		bool		hideIfNotConnected = true;
	private		float		notConnectedIconAlpha = 0.3F;
	private		float		connectedIconAlpha = 1F;

	void Start()
	{
		Init();
	}

	void Init()
	{
		if (!initialized)
		{
			if (Tweakables.useAmazonIAPInsteadOfGooglePlay)
			{
				UIButton	button = gameObject.GetComponent<UIButton>();

				icon.spriteName = "iconAGC";
				button.normalSprite = "iconAGC";
				button.hoverSprite = "iconAGC";
				button.pressedSprite = "iconAGC";
				button.disabledSprite = "iconAGC";
				icon.MakePixelPerfect();
			}

			GameEventManager.OnStuffEnabledStatusChanged += OnStuffEnabledStatusChanged;
			GameEventManager.OnSetUserAge += HandleOnSetUserAge;

			// Keeps the alpha set in the scene, so the unregulated branches can restore it after a
			// dimmed state.
			connectedIconAlpha = icon.alpha;
			initialized = true;
		}

		// Outside the guard, so every Init call, including those from GetWidth, refreshes the
		// state from GCManager.
		Activate(GCManager.IsSignedIn());
	}

	void OnDestroy()
	{
		GameEventManager.OnStuffEnabledStatusChanged -= OnStuffEnabledStatusChanged;
		GameEventManager.OnSetUserAge -= HandleOnSetUserAge;
	}

	public float GetWidth()
	{
		Init();
		// Reports zero width while the button is hidden.
		return (gameObject.activeSelf ? icon.width : 0);
	}

	void OnStuffEnabledStatusChanged(bool enabled)
    {
		// The event's flag is passed through as the signed-in state.
		Activate(enabled);
	}

	void HandleOnSetUserAge (int intValue)
	{
		Activate(GCManager.IsSignedIn());
	}



	void Activate(bool activate)
	{
		// With useAmazonIAPInsteadOfGooglePlay set, neither branch changes anything, and the
		// sprites set in Init stay.
		if (activate)
		{
			// connecté
			if (!Tweakables.useAmazonIAPInsteadOfGooglePlay)
			{
				// A COPPA-regulated player gets a hidden button or a dimmed one at
				// notConnectedIconAlpha (0.3) with its collider off, even when signed in.
				if (PlayerParameters.getInstance().IsUserRegulatedByCoppa())
				{
					if (hideIfNotConnected) {
						NGUITools.SetActive(gameObject, false);
					}
					else {
						UIButton	button = gameObject.GetComponent<UIButton>();

						icon.spriteName = "iconGpgs_loggedin";
						button.normalSprite = "iconGpgs_loggedin";
						button.hoverSprite = "iconGpgs_loggedin";
						button.pressedSprite = "iconGpgs_loggedin";
						button.disabledSprite = "iconGpgs_loggedin";
						icon.MakePixelPerfect();
						icon.alpha = notConnectedIconAlpha;

						if(col != null)
						   col.enabled = false;
					}
				}
				else
					{
					// An unregulated player gets a visible, clickable button at the recorded
					// alpha.
					NGUITools.SetActive(gameObject, true);
					icon.alpha = connectedIconAlpha;
					if(col != null)
					   col.enabled = true;
					UIButton	button = gameObject.GetComponent<UIButton>();

					icon.spriteName = "iconGpgs_loggedin";
					button.normalSprite = "iconGpgs_loggedin";
					button.hoverSprite = "iconGpgs_loggedin";
					button.pressedSprite = "iconGpgs_loggedin";
					button.disabledSprite = "iconGpgs_loggedin";
					icon.MakePixelPerfect();
				}
			}
		}
		else
		{
			// non connecté
			if (!Tweakables.useAmazonIAPInsteadOfGooglePlay)
			{
				// Follows the same rules as the signed-in branch, differing only in the logged-out
				// sprite.
				if (PlayerParameters.getInstance().IsUserRegulatedByCoppa())
				{
					if (hideIfNotConnected) {
						NGUITools.SetActive(gameObject, false);
					}
					else {
						UIButton	button = gameObject.GetComponent<UIButton>();

						icon.spriteName = "iconGpgs_loggedout";
						button.normalSprite = "iconGpgs_loggedout";
						button.hoverSprite = "iconGpgs_loggedout";
						button.pressedSprite = "iconGpgs_loggedout";
						button.disabledSprite = "iconGpgs_loggedout";
						icon.MakePixelPerfect();
						icon.alpha = notConnectedIconAlpha;

						if(col != null)
						   col.enabled = false;
					}
				}
				else
					{
					NGUITools.SetActive(gameObject, true);
					icon.alpha = connectedIconAlpha;
					if(col != null)
					   col.enabled = true;
					UIButton	button = gameObject.GetComponent<UIButton>();

					icon.spriteName = "iconGpgs_loggedout";
					button.normalSprite = "iconGpgs_loggedout";
					button.hoverSprite = "iconGpgs_loggedout";
					button.pressedSprite = "iconGpgs_loggedout";
					button.disabledSprite = "iconGpgs_loggedout";
					icon.MakePixelPerfect();
				}
			}
		}
	}

	public void OnTap()
	{
		// Signed in shows the chosen list; otherwise sign-in starts with the store's own service.
		if (GCManager.IsSignedIn())
		{
			if (opensAchievements)
			{
				GameEventManager.ShowAchievements();
			}
			else
			{
				GameEventManager.ShowLeaderboards();
			}
		}
		else
		{
			if (Tweakables.useAmazonIAPInsteadOfGooglePlay)
			{
				GCManager.instance.AuthenticateAGS();
			}
			else
			{
				GCManager.instance.AuthenticateGPGS();
			}
		}
	}

}
