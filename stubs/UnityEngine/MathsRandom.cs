// Stand-in for the engine's Random: pseudo-random numbers.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random();

		// min inclusive, max exclusive (min when max <= min)
		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return generator.Next(min, max);
		}

		// min and max inclusive
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static float value
		{
			get { return (float)(generator.Next(0, 16777217) / 16777216.0); }
		}
	}
}
