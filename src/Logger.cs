/*
 * Filters log messages by category bit masks before passing them to Unity's console and to
 * CrittercismAndroid.LeaveBreadcrumb. Each category is one bit, a few masks combine two bits, and
 * currentMask selects which categories get through. All overloads funnel into the four-argument
 * Log.
 */
using System;
using UnityEngine;

public static class Logger {
	/// <summary>
	/// Each category is a single bit so categories can be OR-ed together. The fields are not
	/// readonly and can be reassigned at runtime.
	/// </summary>
	public static UInt64 Mask_PawnPlayer 									= 0x0000000000000001;
	public static UInt64 Mask_PawnEnemy 									= 0x0000000000000002;
	/// <summary>
	/// Combines both pawn bits, 0x1 | 0x2, so it matches player and enemy pawn messages; the
	/// controller and anim controller combined masks follow the same pattern.
	/// </summary>
	public static UInt64 Mask_Pawn 											= 0x0000000000000003;
	
	public static UInt64 Mask_PawnControllerPlayer							= 0x0000000000000004;
	public static UInt64 Mask_PawnControllerEnemy							= 0x0000000000000008;
	public static UInt64 Mask_PawnController								= 0x000000000000000C;
	
	public static UInt64 Mask_TeamCombo										= 0x0000000000000010;
	public static UInt64 Mask_Others										= 0x0000000000000020;
	public static UInt64 Mask_Startup										= 0x0000000000000040;
	public static UInt64 Mask_Sound											= 0x0000000000000080;
	public static UInt64 Mask_PlayerParameters								= 0x0000000000000100;
	public static UInt64 Mask_Menus											= 0x0000000000000200;
	public static UInt64 Mask_Background									= 0x0000000000000400;
	public static UInt64 Mask_GameCenter									= 0x0000000000000800;
	public static UInt64 Mask_Facebook										= 0x0000000000001000;
	public static UInt64 Mask_Kontagent										= 0x0000000000002000;
	public static UInt64 Mask_JsonDownloader								= 0x0000000000004000;
	public static UInt64 Mask_GameParameters								= 0x0000000000008000;
	public static UInt64 Mask_Playhaven										= 0x0000000000010000;
	public static UInt64 Mask_GameController								= 0x0000000000020000;
	public static UInt64 Mask_Build											= 0x0000000000040000;
	public static UInt64 Mask_Challenges									= 0x0000000000080000;
	public static UInt64 Mask_Cutscene										= 0x0000000000100000;
	public static UInt64 Mask_AssetBundle									= 0x0000000000200000;
	
	public static UInt64 Mask_PawnAnimControllerPlayer						= 0x0000000000400000;
	public static UInt64 Mask_PawnAnimControllerEnemy						= 0x0000000000800000;
	public static UInt64 Mask_PawnAnimController							= 0x0000000000C00000;
	
	/// <summary>
	/// As the default currentMask, this lets every category through.
	/// </summary>
	public static UInt64	Mask_All										= 0xFFFFFFFFFFFFFFFF;	// UInt64.MaxValue
	public static UInt64	currentMask = Mask_All;

	public enum Type {
		Normal,
		Warning,
		Error
	}

	public static void Log(UInt64 mask, object message, UnityEngine.Object context, Type type) {
		// A message passes when any bit overlaps. With currentMask set to Mask_Sound (0x80), a
		// Mask_Pawn call (0x3) gives 0 and is dropped, while Mask_All passes every nonzero mask. A
		// mask of 0 is never logged.
		if((currentMask & mask) != 0) {
			switch(type) {
				case Type.Normal:
					UnityEngine.Debug.Log(message, context);
					break;
				case Type.Warning:
					UnityEngine.Debug.LogWarning(message, context);
					break;
				case Type.Error:
					UnityEngine.Debug.LogError(message, context);
					break;
			}
			// Only messages that pass the filter reach the breadcrumb, whatever their type. The
			// message must not be null, since ToString is called on it.
			CrittercismAndroid.LeaveBreadcrumb (message.ToString ());
		}
	}

	/// <summary>
	/// Overloads without a context pass null, and those without a type log as Normal.
	/// </summary>
	public static void Log(UInt64 mask, object message) {
		Log(mask, message, null, Type.Normal);
	}

	public static void LogWarning(UInt64 mask, object message) {
		Log(mask, message, null, Type.Warning);
	}

	public static void LogError(UInt64 mask, object message) {
		Log(mask, message, null, Type.Error);
	}

	public static void Log(UInt64 mask, object message, UnityEngine.Object context) {
		Log(mask, message, context, Type.Normal);
	}

	public static void LogWarning(UInt64 mask, object message, UnityEngine.Object context) {
		Log(mask, message, context, Type.Warning);
	}

	public static void LogError(UInt64 mask, object message, UnityEngine.Object context) {
		Log(mask, message, context, Type.Error);
	}
}
