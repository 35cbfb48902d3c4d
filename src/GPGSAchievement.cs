/*
 * Converts achievement data into GPGSAchievement objects that hold an id, state, type, step
 * counts, description and name. The data comes either as MiniJSON dictionaries or as
 * GPGAchievementMetadata objects. A dictionary can be parsed from a JSON string or taken from an
 * already parsed list. Each factory builds a fresh list, adds only the entries it can convert, and
 * logs every achievement it creates through ToString.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class GPGSAchievement
{
	public int state;
	public string identifier;
	public int type;
	public int totalSteps;
	public int currentSteps;
	
	public string description;
	public string name;
	
	/// <summary>
	/// Fills only the fields whose keys are present, so a missing key leaves 0 or null. Numbers go
	/// through ToString and int.Parse, which accepts both boxed numbers and numeric strings: 5L and
	/// "5" both give 5, while a non-numeric value throws FormatException. A non-string id,
	/// description or name becomes null.
	/// </summary>
	public GPGSAchievement(Dictionary<string, object> dict)
	{
		if(dict.ContainsKey("id"))
		{
			identifier = dict["id"] as string;
		}
		if(dict.ContainsKey("state"))
		{
			state = int.Parse(dict["state"].ToString());
		}
		if(dict.ContainsKey("type"))
		{
			type = int.Parse(dict["type"].ToString());
		}

		if (dict.ContainsKey ("totalSteps"))
		{
			totalSteps = int.Parse(dict["totalSteps"].ToString());
		}

		if (dict.ContainsKey ("currentSteps"))
		{
			currentSteps = int.Parse(dict["currentSteps"].ToString());
		}
		if(dict.ContainsKey("description"))
		{
			description = dict["description"] as string;
		}

		if(dict.ContainsKey("name"))
		{
			name = dict["name"] as string;
		}
	}
	
	/// <summary>
	/// Copies each metadata member, casting state, type and the step counts to int.
	/// </summary>
	public GPGSAchievement (GPGAchievementMetadata metaData)
	{
		identifier = metaData.achievementId;
		state = (int)metaData.state;
		type = (int)metaData.type;
		totalSteps = (int)metaData.numberOfSteps;
		currentSteps = (int)metaData.completedSteps;
		description = metaData.achievementDescription;
		name = metaData.name;
	}

	public static List<GPGSAchievement> fromJSON(String dataString)
	{
		List<GPGSAchievement> achievementList = new List<GPGSAchievement> ();
		
		// The string must deserialize to a JSON object, or this cast throws; a missing
		// achievements key yields an empty list.
		Dictionary<string, object> root = (Dictionary<string, object>) Json.Deserialize (dataString);
		
		if (root.ContainsKey ("achievements")) {
			List<object> objectList = (List<object>)root [ "achievements" ];
			foreach (object oobj in objectList) {
				Dictionary<string, object> dict = (Dictionary<string, object>)oobj;
				// Entries without an id are skipped rather than added with a null identifier.
				if (dict.ContainsKey ("id")) {
					GPGSAchievement achievement = new GPGSAchievement (dict);
					achievementList.Add (achievement);
					Debug.Log (achievement.ToString ());
				}
			}
		}
		
		return achievementList;
	}
	
	public static List<GPGSAchievement> fromList (List<object> objectList)
	{
		List<GPGSAchievement> achievementList = new List<GPGSAchievement> ();
		foreach (object oobj in objectList) {
			Dictionary<string, object> dict = (Dictionary<string, object>)oobj;
			if (dict.ContainsKey ("id")) {
				GPGSAchievement achievement = new GPGSAchievement (dict);
				achievementList.Add (achievement);
				Debug.Log (achievement.ToString ());
			}
		}
		
		return achievementList;
	}
	
	
	public static List<GPGSAchievement> fromAchievementMetaDataList (List<GPGAchievementMetadata> achievementMetaDataList)
	{
		List<GPGSAchievement> achievementList = new List<GPGSAchievement> ();
		
		// A null list gives an empty result instead of throwing.
		if (achievementMetaDataList != null) {
			for (int i = 0; i < achievementMetaDataList.Count; ++i) {
				GPGAchievementMetadata metaData = achievementMetaDataList [i];
				GPGSAchievement achievement = new GPGSAchievement (metaData);
				achievementList.Add (achievement);
				Debug.Log (achievement.ToString ());
			}
		}
		
		return achievementList;
	}
	
	public override string ToString ()
	{
		return string.Format ("<Achievement> state: {0}, identifer: {1}, type: {2}, totalSteps: {3}, currentSteps: {4}, description: {5}, name: {6}", 
										state, identifier, type, totalSteps, currentSteps, description, name );
	}
}
