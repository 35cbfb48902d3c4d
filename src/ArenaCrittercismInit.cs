using UnityEngine;

public class ArenaCrittercismInit : MonoBehaviour {
	const bool bDelaySendingAppLoad = false;
	const bool bShouldCollectLogcat = false;
	
	string CustomVersionName;
	
	private void Awake() 
	{
		// Awake runs before Start, so Crittercism is initialised before the opt-out handlers below
		// can call SetOptOut.
		CustomVersionName = Tweakables.GetBundleVersionToDisplay();
		CrittercismAndroid.Init(Tweakables.CrittercismAppID, bShouldCollectLogcat, bDelaySendingAppLoad, CustomVersionName);
	}
	
	// Use this for initialization
	void Start () 
	{
		// Kept across scene loads so age and parameter events still reach the opt-out logic after
		// a level change.
		DontDestroyOnLoad(this.gameObject);
		
		GameEventManager.OnSetUserAge += OnSetUserAge;
		GameEventManager.OnGameParametersReady += OnGameParametersReady;
    }
	
	private void OnDestroy()
	{
		GameEventManager.OnSetUserAge -= OnSetUserAge;
        GameEventManager.OnGameParametersReady -= OnGameParametersReady;
    }

    // sent out whenever a new age is set
    private void OnSetUserAge( int age )
    {
        ProcessDataCollectOptOut();
    }

    private void OnGameParametersReady()
    {
        ProcessDataCollectOptOut();
    }

    /// <summary>
    /// Re-evaluated on every age change and parameter refresh, so the opt-out always follows the
    /// latest COPPA status.
    /// </summary>
    private void ProcessDataCollectOptOut()
    {
        // we need to notify Crittercism if we should opt out of data collection
        // data collection must be disabled for users regulated by COPPA
        bool optOutValue = PlayerParameters.getInstance().IsUserRegulatedByCoppa();
        CrittercismAndroid.SetOptOut( optOutValue );
    }
}
