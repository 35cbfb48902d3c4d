/// <summary>
/// Gathers slash data for one animation clip from its events, which are fed one at a time to
/// OnAnimationEventInfo. It records whether the clip already has a slash start or stop. Otherwise
/// it records whether a slash is needed, up to two hit locators, and the latest hit time. ToString
/// prints this state but leaves out the stop locator names.
/// </summary>
public class SlashHelper
{
	public string clipName
	{
		get;
		set;
	}

	public bool hasSlashStart
	{
		get;
		set;
	}

	public bool hasSlashStop
	{
		get;
		set;
	}

	public bool needsSlashStart
	{
		get;
		set;
	}

	public string locatorName
	{
		get;
		set;
	}

	public string locatorNameBack
	{
		get;
		set;
	}

	public bool needsSlashStop
	{
		get;
		set;
	}

	public float time
	{
		get;
		set;
	}

	public string stopLocatorName
	{
		get;
		set;
	}

	public string stopLocatorNameBack
	{
		get;
		set;
	}

	public override string ToString()
	{
		return string.Format("SlashHelper clipName: {0}, hasSlashStart: {1}, hasSlashStop: {2}, needsSlashStart: {3} locatorName: {4}, locatorNameBack: {5}, needsSlashStop {6}, time {7}", clipName, hasSlashStart, hasSlashStop, needsSlashStart, locatorName, locatorNameBack, needsSlashStop, time);
	}

	public void OnAnimationEventInfo(AnimationEventInfo aei)
	{
		// Once either has-flag is set, later events change nothing, so the needs, locator and time
		// data reflect only the events before it.
		if (hasSlashStart || hasSlashStop)
		{
			return;
		}
		if (string.Equals(aei.eventName, "SFX"))
		{
			if (string.Equals(aei.triggerName, "SlashStart"))
			{
				hasSlashStart = true;
			}
			else if (string.Equals(aei.triggerName, "SlashStop"))
			{
				hasSlashStop = true;
			}
			return;
		}
		// A "Charging" event, or a trigger of "air" or "hit_counter", also counts as the clip
		// already having a slash start.
		if (string.Equals(aei.eventName, "Charging"))
		{
			hasSlashStart = true;
			return;
		}
		if (string.Equals(aei.triggerName, "air"))
		{
			hasSlashStart = true;
			return;
		}
		if (string.Equals(aei.triggerName, "hit_counter"))
		{
			hasSlashStart = true;
			return;
		}
		if (string.Equals(aei.eventName, "Hit"))
		{
			needsSlashStart = true;
			bool locatorStored = false;
			// Locators fill two slots: the first distinct name goes in locatorName and the second
			// in locatorNameBack; any others are dropped. For example, hits at "A", "B", "A", "C"
			// leave "A" and "B". The event's back locator is tried only if its main locator was
			// not stored.
			if (!string.IsNullOrEmpty(aei.locatorName))
			{
				if (string.IsNullOrEmpty(locatorName) || string.Equals(locatorName, aei.locatorName))
				{
					locatorName = aei.locatorName;
					locatorStored = true;
				}
				else if (string.IsNullOrEmpty(locatorNameBack) || string.Equals(locatorNameBack, aei.locatorName))
				{
					locatorNameBack = aei.locatorName;
					locatorStored = true;
				}
			}
			if (!locatorStored && !string.IsNullOrEmpty(aei.locatorNameBack))
			{
				if (string.IsNullOrEmpty(locatorName) || string.Equals(locatorName, aei.locatorNameBack))
				{
					locatorName = aei.locatorNameBack;
					locatorStored = true;
				}
				else if (string.IsNullOrEmpty(locatorNameBack) || string.Equals(locatorNameBack, aei.locatorNameBack))
				{
					locatorNameBack = aei.locatorNameBack;
					locatorStored = true;
				}
			}
			// Keeps the latest hit time, so hits at 0.2, 0.5 and 0.3 leave time at 0.5.
			if (!needsSlashStop || (needsSlashStop && aei.time > time))
			{
				needsSlashStop = true;
				time = aei.time;
			}
		}
	}
}
