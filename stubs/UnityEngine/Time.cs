// Stand-in for the engine's Time: virtual, deterministic; advanced by Host.Frame().
namespace UnityEngine
{
	public static class Time
	{
		internal static double timeValue;
		static double unscaledValue;
		static double levelLoadTime;
		static int frames;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;

		public static float deltaTime
		{
			get { return Host.deltaTime * timeScale; }
		}

		public static float unscaledDeltaTime
		{
			get { return Host.deltaTime; }
		}

		public static float time
		{
			get { return (float)timeValue; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)unscaledValue; }
		}

		public static float timeSinceLevelLoad
		{
			get { return (float)(timeValue - levelLoadTime); }
		}

		public static int frameCount
		{
			get { return frames; }
		}

		public static int renderedFrameCount
		{
			get { return frames; }
		}

		internal static void Advance()
		{
			frames++;
			timeValue += Host.deltaTime * timeScale;
			unscaledValue += Host.deltaTime;
		}

		internal static void LevelLoaded()
		{
			levelLoadTime = timeValue;
		}

		internal static void Reset()
		{
			timeValue = 0;
			unscaledValue = 0;
			levelLoadTime = 0;
			frames = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
