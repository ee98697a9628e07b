// Stand-in for the Unity engine's Random: seedable pseudo-random numbers (backed by System.Random; same seed, same sequence).
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static readonly object sync = new object();
		private static System.Random generator = new System.Random();

		public static void InitState(int seed)
		{
			lock (sync)
				generator = new System.Random(seed);
		}

		// A number in [0, 1], both ends included (2^24 + 1 evenly spaced values).
		public static float value
		{
			get
			{
				lock (sync)
					return generator.Next(0, 16777217) / 16777216f;
			}
		}

		// A float in [min, max], both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// An int from min (included) to max (excluded); min when they are equal. If min > max, from min down to max + 1.
		public static int Range(int min, int max)
		{
			lock (sync)
			{
				if (min < max)
					return (int)generator.NextInt64(min, max);
				if (min > max)
					return (int)(min - generator.NextInt64(0, (long)min - max));
				return min;
			}
		}
	}
}
