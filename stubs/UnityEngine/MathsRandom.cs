// Stand-in for the engine's Random: seeded pseudo-random numbers.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random();
		static int seed_;

		public static int seed
		{
			get { return seed_; }
			set
			{
				seed_ = value;
				generator = new System.Random(value);
			}
		}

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

		public static Vector2 insideUnitCircle
		{
			get
			{
				Vector2 p;
				do
				{
					p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
				}
				while (p.sqrMagnitude > 1f);
				return p;
			}
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 p;
				do
				{
					p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				}
				while (p.sqrMagnitude > 1f);
				return p;
			}
		}
	}
}
