/*
 * Tracks one achievement's progress as a whole-number percentage and reports it to a game service.
 * The constructor sets the threshold through a subclass hook, computes the starting percentage
 * from player data, looks up the service identifier by runtime type name, then calls Enable so
 * subclasses can subscribe to game events. Each event ends in OnEvent, which recomputes progress,
 * unlocks at exactly 100 and calls Report. Report sends either the absolute percentage or the gain
 * since lastReported, depending on Tweakables. Names, sprites, rewards and descriptions are all
 * looked up by the concrete class name.
 */
using UnityEngine;

public class Achievement
{
	private float percentComplete_;

	/// <summary>
	/// Percentage last sent by Report; the incremental path subtracts it from percentComplete to
	/// find the amount to add. The constructor sets it to 0.
	/// </summary>
	public float lastReported;
	
	public float percentComplete
	{
		get { return percentComplete_; }
		set
		{
			// Flooring keeps progress whole, e.g. 42.9 becomes 42, so increments and the equality
			// test against 100 in OnEvent work on whole numbers.
			percentComplete_ = Mathf.Floor(value);
		}
	}
	public bool canReport { get; set; }

	public string identifier { get; set; }

	public int thresholdValue { get; set; }
    
	public Achievement ()
	{
		// Runs before the percentage is computed because subclass CalculatePercentComplete
		// implementations divide by thresholdValue.
		InitializeThresholdValue();
		
        // retrieve percentComplete from player save
        percentComplete = PlayerParameters.getInstance ().HasUnlockedAllAchievements() ? 100 : CalculatePercentComplete ();
        lastReported = 0;

		// we cannot report it until we get feedback from gamecenter!!!
		canReport = false;

		// set id
		identifier	= GameParameters.GetInstance().GetAchievementId( GetType().Name);

		// add
		Enable();
	}

    public virtual void Enable()
    {
		
    }

    public virtual void Disable()
    {
		
    }
	
	protected virtual void InitializeThresholdValue() {}
	
	public void Reset()
	{		
		percentComplete = 0;
	}

    /// <summary>
    /// Caps at 100 and floors, e.g. 137.2 gives 100 and 73.5 gives 73, so subclasses can pass raw
    /// ratios and still reach the exact 100 that OnEvent treats as unlocked.
    /// </summary>
    public float ValidatePercentComplete(float value)
    {
        // maximum is 100%
        value = Mathf.Min(value, 100);

        // you can't complete something partially, for achievement
        return Mathf.Floor(value);
    }

    /// <summary>
    /// Default for subclasses that do not override it: logs and reports no progress.
    /// </summary>
    public virtual float CalculatePercentComplete()
    {
    	GCManager.GCLog( this.ToString() + " missing CalculatePercentComplete implementation");
    	return 0;
    }

	public void Report()
	{
        bool gameCenterIsAvailable = false;
        gameCenterIsAvailable = GCManager.IsSignedIn();
		GCManager.GCLog ("Calling Report() achievement " + GetType().Name + " " + identifier + " percentComplete: " + percentComplete);
        GCManager.GCLog("canReport " +canReport + " serviceAvailable " + gameCenterIsAvailable);
		// Nothing is sent before canReport is set from outside, while signed out, or at 0 percent.
		if (canReport && gameCenterIsAvailable && ( percentComplete > 0))
		{
			GCManager.GCLog ("Reporting Achievement " + GetType().Name + " percentComplete: " + percentComplete);
			
			if (Tweakables.useAmazonIAPInsteadOfGooglePlay)
			{
				AGSAchievementsClient.UpdateAchievementProgress(identifier, percentComplete, 0);
			}
			else
			{
				// incremental: get value to increment and apply it
				float thisMuch			= (percentComplete - lastReported);
				int thisMuchInt			= (int)thisMuch;

				// hack: sometimes an achievement gets incremented by 0.X value, we don't want to increment in this case
				if( thisMuchInt > 0)
				{
					GCManager.GCLog ("Reporting Achievement GPGS" + GetType().Name + " increment: " + thisMuchInt);
					
					PlayGameServices.incrementAchievement(identifier, thisMuchInt);
				}
			}
			// save this value

			lastReported = percentComplete;
		}
	}

	public void OnEvent()
	{
		// Completed achievements ignore further events, so OnUnlock and Report are not repeated
		// once 100 is reached.
		if (percentComplete < 100f)
		{
            float newPercentComplete = PlayerParameters.getInstance().HasUnlockedAllAchievements() ? 100f : CalculatePercentComplete();

            // Progress only moves up; a lower recomputed value is ignored and nothing is reported.
            if (newPercentComplete > percentComplete)
            {
                percentComplete = newPercentComplete;
				if (percentComplete == 100)
				{
					OnUnlock();
				}
				Report ();
			}
		}
	}

    public void AutoWin()
    {
        // Guarded like OnEvent so an already completed achievement is not unlocked or reported
        // twice.
        if (percentComplete < 100f)
        {
            percentComplete = 100;
            OnUnlock();
            Report();
        }
    }

    public void OnUnlock()
    {
        GCManager.GCLog("Achievement " + GetType().Name + " Unlocked!");
        // set the message to the player
        PlayerParameters.getInstance().DidUnlockNewTrophie(GetFrontendId());
    }

    public string GetFrontendId()
    {
        return GameParameters.GetInstance().GetAchievementFrontendId(GetType().Name);
    }

    public string GetSpriteAtlasName()
    {
        return GameParameters.GetInstance().GetAchievementAtlasName(GetType().Name);
    }

    public RewardInfo GetReward()
    {
        return GameParameters.GetInstance().GetAchievementReward(GetType().Name);
    }

    public string GetBaseDescription()
    {
        return Localization.Get("achievement_description_" + GetFrontendId());
    }

    public string GetDescriptionWithThreshold()
    {
        // The localized text is formatted with thresholdValue as {0}; if formatting throws, a
        // warning is logged and the empty string is returned.
        string description = string.Empty;
        try
        {
            description = string.Format(GetBaseDescription(), thresholdValue);
        }
        catch
        {
            Logger.LogWarning(Logger.Mask_GameCenter, "Warning: Localized description with threshold of achievement " + GetFrontendId() + " has an error.");
        }
               
        return description;
    }

    public virtual string GetDescription()
    {
        return GetBaseDescription();
    }
}
