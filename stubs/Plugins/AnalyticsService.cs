// Stand-in for the analytics service the game reports to (AnalyticsService). Not rebuilt: nothing
// is sent; each session and event is recorded in the engine stand-in's log, e.g.
// "Analytics event: BoosterBought (ItemName=pizza)".
using System.Collections.Generic;
using UnityEngine;

public static class AnalyticsService
{
	public static void StartSession()
	{
		Debug.Log("Analytics session started");
	}

	public static void LogEvent(string eventName, Dictionary<string, string> parameters)
	{
		List<string> pairs = new List<string>();
		if (parameters != null)
		{
			foreach (KeyValuePair<string, string> pair in parameters)
			{
				pairs.Add(pair.Key + "=" + pair.Value);
			}
		}
		Debug.Log("Analytics event: " + eventName + " (" + string.Join(", ", pairs) + ")");
	}
}
