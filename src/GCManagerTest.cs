/*
 * Draws a single-column debug menu with Unity's immediate-mode GUI for exercising sign-in,
 * achievements and leaderboards. A "Change Test Type" button cycles the page shown. Each page's
 * buttons forward to GameEventManager, GCManager, PlayGameServices or PlayerParameters and log
 * what they return. Start must size the layout from the screen before OnGUI uses those sizes.
 * "Back to Menu" is drawn on every page.
 */
using UnityEngine;

public class GCManagerTest : MonoBehaviour
{

#region members
	/// <summary>
	/// Starts as Login, the first enum value, because an unassigned enum field is zero.
	/// </summary>
	private TestType testType; 
	private int buttonHeight = 50;
	private int width = 100;		// equals Screen.With / numColumns - (margin * numColumns)
	private int margin = 10;
	private int columnNb = 3;
	

#endregion


	private void Start()
	{
		// For example, a 1920-pixel-tall screen gives buttons 128 pixels high.
		buttonHeight = Screen.height / 15;
		// For example, 1080 / 3 - (3 * 10) gives a column 330 pixels wide.
		width = Screen.width / columnNb - (columnNb * margin);
		// on android, enable debug output by default for testing purposes.
		if (!Tweakables.useAmazonIAPInsteadOfGooglePlay)
			PlayGameServices.enableDebugLog( true );
	}
	

	private void OnGUI()
	{
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;

		// set some ui defaults
		GUI.skin.button.margin = new RectOffset( 0, 0, margin, 0 );
		GUI.skin.button.stretchWidth = true;
		GUI.skin.button.fixedHeight = buttonHeight;
		GUI.skin.button.wordWrap = false;
		GUI.skin.toggle.fixedHeight = buttonHeight;
		
		// setup the begin and end calls for the UI
		GUILayout.BeginArea( new Rect( margin, margin, width, Screen.height ) );
		// Each Begin call here is matched by an End call at the bottom of OnGUI, so no branch
		// between them may return early.
		GUILayout.BeginVertical();
		
		if (GUILayout.Button ("Change Test Type")) {
			// switch to next state.
			int newTestType = (int)testType;
			newTestType++;
			// Count is not a page but the wrap point, so the pages go Login, Achievements,
			// Leaderboards, then back to Login.
			if (newTestType == (int)TestType.Count)
				newTestType = 0;
			testType = (TestType)newTestType;
			
		}

		if (testType == TestType.Login) {
			if (GUILayout.Button("Authenticate")) {
				GameEventManager.AuthenticateAndroidGameService();
			}

			// The flag is tested before GUILayout.Button, so when it fails the button is not drawn
			// at all.
			if (!Tweakables.useAmazonIAPInsteadOfGooglePlay && GUILayout.Button("Sign Out")) {
				GameEventManager.SignOutGPGS();
			}

			// This button only appears in the opposite flag state to Sign Out, so a page shows at
			// most one of the two.
			if (Tweakables.useAmazonIAPInsteadOfGooglePlay && GUILayout.Button("AGSClient.IsServiceReady()")) {
				Debug.Log ("AGSClient.IsServiceReady(): " + AGSClient.IsServiceReady());
			}
			
			
			if (GUILayout.Button("Is Signed In")) {
				Debug.Log ("is signed in? " + GCManager.IsSignedIn());
			}

			if (GUILayout.Button ("Get Player Info"))
			{
				if (!Tweakables.useAmazonIAPInsteadOfGooglePlay) {
					var info = PlayGameServices.getLocalPlayerInfo ();
					Debug.Log (info);
					// The avatar is only requested on Android and only when the player info
					// carries a URL.
					if (Application.platform == RuntimePlatform.Android && info.avatarUrl != null)
						PlayGameServices.loadProfileImageForUri (info.avatarUrl);
				}
				else {
					// In this mode nothing is fetched, and only the profile already cached on
					// GCManager.instance is logged.
					if (GCManager.instance.agsPlayerProfile != null) {
						Debug.Log("Player id: " + GCManager.instance.agsPlayerProfile.playerId + " alias: " + GCManager.instance.agsPlayerProfile.alias); 
					}
					else{
						Debug.Log("AGS Player Profile is NULL");
					}
				}
			}
		}
		
		else if (testType == TestType.Achievements) {
				if(GUILayout.Button ("Show GC Achievements")){
					ShowAchievements();
				}
				
				// Both achievement buttons call the same method.
				if(GUILayout.Button ("Show Achievements")){
					ShowAchievements();
				}
				// Each of these buttons adds the amount named in its label to a PlayerParameters
				// counter.
				if(GUILayout.Button ("Genin Ninja +2 Money Fist")){
					TestGeninNinja();
				}
				if(GUILayout.Button ("Enough for Pizza +2000 Money Coins")){
					TestEnoughForPizza();
				}
				if(GUILayout.Button ("Box Breaker +20 breakables drestruct")){
					TestBoxBreaker();
				}
				if(GUILayout.Button ("Mighty Brothers +3 Turtle Power activated")){
					TestMightyBrothers();
				}
				if(GUILayout.Button ("Pizza Lover +2 Booster Used")){
					TestPizzaLover();
				}
			
		} else if (testType == TestType.Leaderboards) {
			if(GUILayout.Button ("Show GC Leaderboards")){
				ShowLeaderboards();
			}
			if (GUILayout.Button ("Post Score"))
			{
				GameEventManager.LeaderboardTest();
			}


			if (GUILayout.Button ("Get Raw Score Data"))
			{
				GCManager.instance.RetrieveScoresForLeaderboard(LeaderboardTest.GetId(), false);
			}

			if (GUILayout.Button ("Get Rank for Me"))
			{
				GCManager.instance.GetRankForLeaderboard(LeaderboardTest.GetId());
			}
		}
		
		// Finish and Going back
		if (GUILayout.Button ("Back to Menu")){
			GoBackToGame();
		}
		
		// setup the begin and end calls for the UI
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	
	private void GoBackToGame()
	{
		// Leaves through the "intro2" cutscene, which is given the TurtlesLair menu state and the
		// Main lair state.
		MenuManager.getInstance().GoToCutScene("intro2", MenuManager.EMenuState.TurtlesLair, TurtlesLairManager.ETurtlesLairState.Main);
	}

	// GPGS methods
	private void ShowAchievements()
	{
		GameEventManager.ShowAchievements();
	}

	private void ShowLeaderboards()
	{
		GameEventManager.ShowLeaderboards();
	}

	// Test methods
	// reporting achievements test methods

	private void TestGeninNinja()
	{
		PlayerParameters.getInstance().addMoneyFist(2);
	}

	private void TestEnoughForPizza()
	{
		PlayerParameters.getInstance().addMoneyCoin(2000);
	}

	private void TestBoxBreaker()
	{
		PlayerParameters.getInstance().addBreakablesDestructTotal(20);
	}

	private void TestMightyBrothers()
	{
		PlayerParameters.getInstance().addTurtlePowerActivatedTotal(3);
	}

	private void TestPizzaLover()
	{
		PlayerParameters.getInstance().addBoosterUsedTotal(2);
	}
#region classes
	
	public enum TestType
	{
		Login,
		Achievements,
		Leaderboards,
		/// <summary>
		/// Must stay last, since OnGUI uses it as the wrap bound when cycling pages.
		/// </summary>
		Count
	}
#endregion


}
