// Plain stand-in of the engine's Screen: a fixed-size screen (a program or test may set it).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 640;
		public static float dpi { get; set; } = 160f;
	}
}
