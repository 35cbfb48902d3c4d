// Stand-in of the engine's platform, language and key enums (the values the game names; numbers as the engine's).
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		Android = 11
	}

	public enum SystemLanguage
	{
		English = 10,
		French = 14,
		German = 15,
		Italian = 21,
		Portuguese = 28,
		Russian = 30,
		Spanish = 34
	}

	public enum KeyCode
	{
		Escape = 27,
		G = 103
	}
}
