/*
 * Lets the player pick an age on a slider mapped to 0–50 and stores it before leaving the menu.
 * Start seeds the slider at 12. Each slider change refreshes the label and plays a tick sound.
 * Update counts ten frames from the first frame and then opens an information popup. OnValidate
 * acts only after that countdown has reached zero, then goes to the download scene when asset
 * bundles are pending or to the main scene otherwise.
 */
using UnityEngine;

public class AgeGateManager : MonoBehaviour 
{
	public UISlider ageSlider;
	public UILabel ageLabel;

	/// <summary>
	/// -1 means the countdown has not started; the first Update sets it to 10 and later frames
	/// count it down to 0.
	/// </summary>
	int beginningTimer = -1;

	int currentAge = 12;
	int maxAge = 50;

	// Use this for initialization
	void Start () 
	{
		// For example, 12.1 / 50 = 0.242, and 0.242 × 50 = 12.1, which truncates back to 12.
		ageSlider.value = ((float)currentAge+0.1f) / maxAge; //avoids the "50" bug
		OnSliderValueUpdated(true);
	}

	public void OnSliderUpdated()
	{
		OnSliderValueUpdated(false);
	}

	public void OnSliderValueUpdated(bool init)
	{
		// The cast truncates toward zero, so a full slider (1.0) gives 50, which the label shows
		// as "+50".
		int value = (int)(ageSlider.value * maxAge);
		if(currentAge != value || init)
		{
			currentAge = value;
			if(currentAge < maxAge)
				ageLabel.text = currentAge.ToString();
			else
				ageLabel.text = "+50";

			if(!init)
				SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.CoinsIncrement);
		}
	}

	public void OnValidate()
	{
		// Presses made before the countdown finishes are ignored.
		if(beginningTimer == 0)
		{
			currentAge = (int)(ageSlider.value * maxAge);
			PlayerParameters.getInstance().SetUserAge(currentAge);

            if (AssetBundleManager.instance.HasAssetBundleToDownload())
                MenuManager.getInstance().GoToScene(MenuManager.EMenuState.DownloadVo, TurtlesLairManager.ETurtlesLairState.Main);
            else
			    MenuManager.getInstance().GoToScene(MenuManager.EMenuState.TurtlesLair, TurtlesLairManager.ETurtlesLairState.Main);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(beginningTimer > 0)
		{
			beginningTimer --;
			if(beginningTimer == 0)
			{
				PopUpMainPanel.informationKey = "iap";
				MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Information);
			}
		}
		else if (beginningTimer < 0)
		{
			beginningTimer = 10;
		}
	}
}
