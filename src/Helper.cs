/*
 * Static utilities for finding transforms and pawn bone positions, projectile launch velocity,
 * ground-plane distance, language-to-locale mapping, score formatting, coin sprite counts, gesture
 * icon names, local text files, and granting currency or unlocking content. The position helpers
 * share one pattern: find the bone with FindTransform, move it into the local space of the pawn's
 * animation object, adjust it there, and transform it back to world space. Score formatting keeps
 * a cached NumberFormatInfo that is rebuilt whenever the language changes.
 */
using UnityEngine;
using System.IO;
using System;
using System.Globalization;
using MiniJSON;
using System.Collections.Generic;

public static class Helper
{
	// set number format for correct spacing and decimal setup
	private static NumberFormatInfo nfi;
	
	/// <summary>
	/// Appended to every file name by GetLocalFileContent and WriteToFile, so callers pass names
	/// without an extension.
	/// </summary>
	public static readonly string txtSuffix = ".txt";

	/// <summary>
	/// Depth-first, pre-order search that compares names case-insensitively and stops at the first
	/// match. A node is checked before its children, and earlier children before later ones.
	/// Returns null when nothing in the subtree matches.
	/// </summary>
	public static Transform FindTransform(Transform parentTransform, string name)
	{
		Transform ret = null;
		if (String.Equals(parentTransform.name, name, StringComparison.OrdinalIgnoreCase))
		{
			ret = parentTransform;
		}
		else
		{
			for (int i = 0; i < parentTransform.childCount; i++)
			{
				Transform childTransform = parentTransform.GetChild(i);
				ret = Helper.FindTransform(childTransform, name);
				if (ret)
					break;
			}
		}

		return ret;
	}
	
	public static Vector3 FindPawnSfxPosition(Pawn pawn, string boneName)
	{
		return Helper.FindPawnSfxPosition(pawn, boneName, Vector3.zero);
	}

	public static Vector3 FindPawnSfxPosition(Pawn pawn, string boneName, Vector3 offset)
	{
		Vector3 position = Vector3.zero;

		if (pawn.shouldFlipFacingDirection)
		{
			offset = new Vector3(-offset.x, offset.y, offset.z);
		}

		// If the bone or the animation component is missing, the result stays Vector3.zero; only a
		// missing bone logs a warning.
		Transform t = FindTransform(pawn.transform, boneName);
		
		if (t)
		{
			PawnAnimControllerBase animController = pawn.GetComponent<PawnAnimControllerBase>();
			if (animController)
			{
				Component animComp = animController.animationComponent as Component;
				
				if (animComp)
				{
					Vector3 localSfxPosition = animComp.transform.InverseTransformPoint(t.position) + offset;

					// The local x is overwritten there by the camera offset, so only the y and z
					// of the bone position carry through.
					position = Helper.FindMeshOffsetToCameraPosition(pawn, localSfxPosition);
				}
			}
			
		}
		else
		{
			UnityEngine.Debug.LogWarning("Problem in FindPawnSfxPosition. Reason: Can't find bone " + boneName + " in " + pawn.pawnName);
		}

		return position;
	}

	/// <summary>
	/// Keeps the mesh-local height and depth but replaces x with Tweakables.pawnSfxOffsetToCamera,
	/// negated for flipped pawns. The point is then converted to world space through the animation
	/// component's transform. Returns Vector3.zero when the pawn has no PawnAnimControllerBase or
	/// its animation component is not a Component.
	/// </summary>
	public static Vector3 FindMeshOffsetToCameraPosition(Pawn pawn, Vector3 meshLocalPosition)
	{
		Vector3 position = Vector3.zero;

		float sign = 1f;

		if (pawn.shouldFlipFacingDirection)
		{
			sign = -1f;
		}

		float relPos = Tweakables.pawnSfxOffsetToCamera * sign;

		PawnAnimControllerBase animController = pawn.GetComponent<PawnAnimControllerBase>();
		if (animController)
		{
			Component animComp = animController.animationComponent as Component;
			
			if (animComp)
			{
				position = new Vector3(relPos, meshLocalPosition.y, meshLocalPosition.z);
				position = animComp.transform.TransformPoint(position);
			}
		}

		return position;
	}

	/// <summary>
	/// Returns a direction, not a point: the world position of (±pawnSfxOffsetToCamera, 0, 0) in
	/// the child Animation's space minus that space's origin. Rotation and scale apply but
	/// translation cancels out. The result is zero when no Animation component is found.
	/// </summary>
	public static Vector3 FindOffsetToCameraPosition(Pawn pawn)
	{
		Vector3 position = Vector3.zero;
		Vector3 logicPosition = Vector3.zero;

		float sign = 1f;
		
		if (pawn.shouldFlipFacingDirection)
		{
			sign = -1f;
		}

		float relPos = Tweakables.pawnSfxOffsetToCamera * sign;

		Component c = pawn.GetComponentInChildren(typeof(Animation)) as Component;
		if (c)
		{
			logicPosition = new Vector3(relPos, 0f, 0f);
			logicPosition = c.transform.TransformPoint(logicPosition);
			Vector3 meshPosition = c.transform.TransformPoint(Vector3.zero);
			position = logicPosition - meshPosition;
		}

		return position;
	}

	/*
	 * returns *logical* position for a given bone on the pawn.
	 * 
	 * "Logical" because we can never use altered mesh positions
	 * (aka rope physics etc) in our distance calculations because 
	 * that would make synchronization of the game state between multiple 
	 * peers impossible.)
	 */
	public static Vector3 FindWorldLogicalPosition(Pawn pawn, string boneName) 
	{
		Vector3 position = Vector3.zero;
		
		Transform t = FindTransform(pawn.transform, boneName);
		
		if (t)
		{
			Component animComp = pawn.GetComponentInChildren(typeof(Animation)) as Component;
			
			if (animComp)
			{
				Vector3 worldPosition = t.position;
				Vector3 localSfxPosition = animComp.transform.InverseTransformPoint(worldPosition);
				// Swaps x and z, so a mesh-local (1, 2, 3) becomes (3, 2, 1) before it is placed
				// relative to the pawn's root transform.
				Vector3 localLogicalSfxPosition = new Vector3(localSfxPosition.z, localSfxPosition.y, localSfxPosition.x);
				Vector3 worldLogicalPosition = pawn.transform.TransformPoint(localLogicalSfxPosition);
				position = worldLogicalPosition;
			}
			
		}
		else
		{
			UnityEngine.Debug.LogWarning("Problem in FindWorldLogicalPosition. Reason: Can't find bone " + boneName + " in " + pawn.pawnName);
		}
		
		return position;
	}

	/// <summary>
	/// Ignores the height difference between start and end: under Physics.gravity, the velocity
	/// covers the horizontal distance and returns to the start height after airTime seconds.
	/// </summary>
	public static Vector3 GetInitialVelocity(Vector3 start, Vector3 end, float airTime)
	{
		//  Projectile launch velocity; calculating start -> end -> gravity
	    Vector3 displacement = end - start;
	    displacement = new Vector3(displacement.x, 0, displacement.z);

	    // Identify displacement magnitude to track tangential velocity
	    float diffXZ = displacement.magnitude;

	    // Calculate gravity from Physics engine and use airtime to calculate velocity
	    float gravity = -Physics.gravity.y;
	    float timeByAirTime = airTime;

	    // Calculate the launch angle
	    float numerator = gravity * timeByAirTime * timeByAirTime;
	    float denominator = 2 * diffXZ;
	    // Setting tan(angle) = g·t² / (2d) makes the vertical component equal g·t/2. With d = 10,
	    // t = 1 and g = 9.81: angle ≈ 0.456 rad and speed = 10 / cos(angle) ≈ 11.14, giving a
	    // horizontal part of 10 and a vertical part of about 4.9.
	    float angle = Mathf.Atan(numerator / denominator);

	    // Calculate initial speed of the missile
	    float horizontalSpeed = diffXZ / (timeByAirTime * (Mathf.Cos(angle)));

	    // Take a unit vector in the direction traveled, and multiple your velocity on it.
	    Vector3 launchVelocity = displacement.normalized * horizontalSpeed;

	    // Add the angle to the velocity vector
	    Vector3 tangent = Vector3.up * horizontalSpeed;
	    // Tilts the horizontal vector up by angle radians. It already has the target's magnitude,
	    // so its length stays the speed computed above.
	    launchVelocity = Vector3.RotateTowards(launchVelocity, tangent, angle, 9999);

	    return launchVelocity;
	}

	/// <summary>
	/// Distance on the ground plane with y ignored, so (0, 5, 0) and (3, 0, 4) are 5 apart.
	/// </summary>
	public static float GetDistance2DFromPoints(Vector3 pointA, Vector3 pointB)
	{
		Vector2 posA = new Vector2(pointA.x, pointA.z);
		Vector2 posB = new Vector2(pointB.x, pointB.z);

		return (posA - posB).magnitude;
	}

	/// <summary>
	/// Two-letter code for the device language; any language not listed falls back to en.
	/// </summary>
	static public string GetISOLanguage ()
	{
		SystemLanguage tempSystemLanguage = Application.systemLanguage;
		switch (tempSystemLanguage) {
		case SystemLanguage.English:
			return "en";
		case SystemLanguage.French:
			return "fr";
		case SystemLanguage.Italian:
			return "it";
		case SystemLanguage.German:
			return "de";
		case SystemLanguage.Spanish:
			return "es";
		case SystemLanguage.Portuguese:
			return "pt";
		case SystemLanguage.Russian:
			return "ru";
		default:
			return "en";
		}	
	}

	/// <summary>
	/// Exact, case-sensitive match on language names. Spanish and SpanishEU share es-ES, and any
	/// other name gives en-US. A null language throws, since Equals is called on it.
	/// </summary>
	public static string GetSpecificISOLanguage (string language)
	{
		if (language.Equals ("English")) {
			return "en-US";
		} else if (language.Equals ("French")) {
			return "fr-FR";
		} else if (language.Equals ("Italian")) {
			return "it-IT";
		} else if (language.Equals ("German")) {
			return "de-DE";
		} else if (language.Equals ("Portuguese")) {
			return "pt-PT";
		} else if (language.Equals ("Spanish")) {
			return "es-ES";
		} else if (language.Equals ("SpanishEU")) {
			return "es-ES";
		} else if (language.Equals ("Russian")) {
			return "ru-RU";
		}
		return "en-US";
	}

	public static SystemLanguage GetSystemLanguage (string language)
	{
		if (language.Equals ("English")) {
			return SystemLanguage.English;
		} else if (language.Equals ("French")) {
			return SystemLanguage.French;
		} else if (language.Equals ("Italian")) {
			return SystemLanguage.Italian;
		} else if (language.Equals ("German")) {
			return SystemLanguage.German;
		} else if (language.Equals ("Portuguese")) {
			return SystemLanguage.Portuguese;
		} else if (language.Equals ("Spanish")) {
			return SystemLanguage.Spanish;
		} else if (language.Equals ("SpanishEU")) {
			return SystemLanguage.Spanish;
		} else if (language.Equals ("Russian")) {
			return SystemLanguage.Russian;
		}
		return SystemLanguage.English;
	}

	/// <summary>
	/// On first use, builds the format and subscribes SetupNFI to
	/// ForeignFontManager.LanguageChanged; this happens once, because nfi stays non-null
	/// afterwards. The n0 format adds group separators and no decimals, so 1234567 becomes
	/// 1,234,567 under en-US, while other cultures use their own separator.
	/// </summary>
	public static string GetSpacedScore (long intScore)
	{
		if (nfi == null) {
			SetupNFI ();

			ForeignFontManager.LanguageChanged += SetupNFI;
		}
		return intScore.ToString ("n0", nfi);
	}

	public static void SetupNFI ()
	{
		CultureInfo ci = CultureInfo.GetCultureInfo (GetSpecificISOLanguage (Localization.language));
		// GetCultureInfo returns a shared read-only culture, so its number format is cloned into a
		// writable copy owned here.
		nfi = (NumberFormatInfo)ci.NumberFormat.Clone ();
		return;
	}
	
	/// <summary>
	/// Upper bounds are exclusive: 4 coins gives 1 sprite, 45 gives 5, and 150 or more gives 8.
	/// Zero or negative amounts give 1.
	/// </summary>
	public static int GetCoinsSpritesAmountForCoinsAmount(int coinsAmount)
	{
		int coinsSprites = 8;

		if (coinsAmount < 5) {
			coinsSprites = 1;
		} else if (coinsAmount < 10) {
			coinsSprites = 2;
		} else if (coinsAmount < 20) {
			coinsSprites = 3;
		} else if (coinsAmount < 40) {
			coinsSprites = 4;
		} else if (coinsAmount < 70) {
			coinsSprites = 5;
		} else if (coinsAmount < 100) {
			coinsSprites = 6;
		} else if (coinsAmount < 150) {
			coinsSprites = 7;
		} else {
			coinsSprites = 8;
		}
		
		return coinsSprites;
	}

	public static void CoinsUp ()
	{
		PlayerParameters.getInstance ().addMoneyCoin (500000);
		PlayerParameters.getInstance ().Save ();
	}

	public static void FistosUp ()
	{
		PlayerParameters.getInstance ().addMoneyFist (500);
		PlayerParameters.getInstance ().Save ();
	}

	/// <summary>
	/// Floors are numbered from 1 in roundLists order. A best score below the round's bronze score
	/// is raised to it, and higher scores are kept.
	/// </summary>
	public static void UnlockAllRounds ()
	{
		int index = 1;
		foreach (RoundInfo ri in GameParameters.GetInstance().roundLists) 
		{
			Int64 score = PlayerParameters.getInstance ().getBestScoreStoryForFloor (index);
			if (score < ri.bronzeScore) {
				PlayerParameters.getInstance ().setBestScoreForFloor (ri.bronzeScore, index, string.Empty, false);
			}
			++index;
		}

		PlayerParameters.getInstance ().UnlockAllLevels();
		PlayerParameters.getInstance ().Save ();
	}

	public static void UnlockedAllPerks()
	{
		foreach (KeyValuePair<string, PlayerCharacter> kvp in PlayerParameters.getInstance().charactersDict)
		{
			Dictionary<string, object> perkDictionaryForNextCharacter = GameParameters.GetInstance().GetTrainingDictionary(kvp.Key);
			// Unlocks every perk key in this character's training dictionary; the dictionary
			// values are not read.
			foreach(KeyValuePair<string, object> pf in perkDictionaryForNextCharacter)
			{
				kvp.Value.UnlockPerk(pf.Key);
			}
		}
		
		PlayerParameters.getInstance().Save();
	}


	public static void UnlockAllCharsAndMoves ()
	{
		foreach (KeyValuePair<string, PlayerCharacter> kvp in PlayerParameters.getInstance().charactersDict)
		{
			PlayerCharacter pC = kvp.Value;
			// Characters marked Secret keep that status, and every other locked state becomes
			// Unlocked. All attacks are unlocked without exception.
			if (pC.statusLocked != PlayerParameters.EStatusLocked.Unlocked && 
			    pC.statusLocked != PlayerParameters.EStatusLocked.Secret)
			{
				pC.statusLocked = PlayerParameters.EStatusLocked.Unlocked;
			}
			
			foreach(PlayerAttack pAt in pC.attackList)
			{
				if (pAt.statusLocked != PlayerParameters.EStatusLocked.Unlocked)
				{
					pAt.statusLocked = PlayerParameters.EStatusLocked.Unlocked;
				}
			}
		}
		
		PlayerParameters.getInstance().Save();
	}

	/// <summary>
	/// Runs each grant in turn, and each one saves PlayerParameters itself.
	/// </summary>
	public static void UltimateCheat ()
	{
		CoinsUp();
		FistosUp();
		UnlockAllRounds();
		UnlockedAllPerks();
		UnlockAllCharsAndMoves();
	}

	/// <summary>
	/// Thumb mode uses Out and In for the horizontal swipes where finger mode uses Left and Right.
	/// Unlisted touch types return the finger up icon regardless of the control setting.
	/// </summary>
	public static string GetGestureSpriteName (PlayerAttack.EPowerMoveTouchType touchType)
	{
		switch (touchType) {
		case PlayerAttack.EPowerMoveTouchType.DownDown:
			if (Tweakables.useThumbControls) {
				return "iconHandsThumbs_Down";
			} else {
				return "iconHandsFingers_Down";
			}
		case PlayerAttack.EPowerMoveTouchType.LeftRight:
			if (Tweakables.useThumbControls) {
				return "iconHandsThumbs_Out";
			} else {
				return "iconHandsFingers_Left";
			}
		case PlayerAttack.EPowerMoveTouchType.RightLeft:
			if (Tweakables.useThumbControls) {
				return "iconHandsThumbs_In";
			} else {
				return "iconHandsFingers_Right";
			}
		case PlayerAttack.EPowerMoveTouchType.UpUp:
			if (Tweakables.useThumbControls) {
				return "iconHandsThumbs_Up";
			} else {
				return "iconHandsFingers_Up";
			}
		default:
			return "iconHandsFingers_Up";
		}
	}

	public static PlayerAttack.EPowerMoveTouchType GetTouchTypeFromPowerMoveType (Pawn.AttackInput ai)
	{
		switch (ai) {
		case Pawn.AttackInput.PowerMoveA1:
			return PlayerAttack.EPowerMoveTouchType.DownDown;
		case Pawn.AttackInput.PowerMoveA2:
			return PlayerAttack.EPowerMoveTouchType.UpUp;
		case Pawn.AttackInput.PowerMoveB1:
			return PlayerAttack.EPowerMoveTouchType.LeftRight;
		case Pawn.AttackInput.PowerMoveB2:
			return PlayerAttack.EPowerMoveTouchType.RightLeft;
		default:
			return PlayerAttack.EPowerMoveTouchType.Default;
		}
	}
	
	/// <summary>
	/// Form feeds become spaces and then every space is removed along with newlines, so spaces
	/// inside JSON string values vanish too. Carriage returns and tabs are left as they are.
	/// </summary>
	public static string CleanContentForJson(string s)
	{
		s = s.Replace("\n", string.Empty);
		s = s.Replace('\f', ' ');
		s = s.Replace(" ", string.Empty);
		return s;
	}

	/// <summary>
	/// reads the content of a file stored locally
	/// </summary>
	public static string GetLocalFileContent(string fileName)
	{
		// Stays null when the file is missing or empty, so callers get null rather than an empty
		// string.
		string content = default (string);
		
		string path = Application.persistentDataPath + "/" + fileName + Helper.txtSuffix;
		
		bool isFileExisting = System.IO.File.Exists(path);
		
		if (isFileExisting)
		{
			String c = System.IO.File.ReadAllText(path);
			if (!String.IsNullOrEmpty(c))
			{
				content = c;
			}
		}
		
		return content;
	}

	/// <summary>
	/// Overwrites the whole file at the same path GetLocalFileContent reads, creating it if needed.
	/// </summary>
	public static void WriteToFile(string fileName, string content)
	{
		string path = Application.persistentDataPath + "/" + fileName + Helper.txtSuffix;
		File.WriteAllText(path, content);
	}

	public static string RemoveSpecialChars(string input)
	{
		return input;
	}
}
