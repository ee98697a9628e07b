// Stand-in for the Unity engine's Random: seedable pseudo-random numbers (backed by System.Random; same seed, same sequence).
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static readonly object sync = new object();
		private static int currentSeed = Environment.TickCount;
		private static System.Random generator = new System.Random(currentSeed);

		// The seed last given (or the one chosen at start-up); setting it restarts the sequence.
		public static int seed
		{
			get { lock (sync) return currentSeed; }
			set { InitState(value); }
		}

		public static void InitState(int seed)
		{
			lock (sync)
			{
				currentSeed = seed;
				generator = new System.Random(seed);
			}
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

		// A point inside the sphere of radius 1, uniformly distributed.
		public static Vector3 insideUnitSphere
		{
			get
			{
				lock (sync)
				{
					while (true)
					{
						double x = generator.NextDouble() * 2.0 - 1.0;
						double y = generator.NextDouble() * 2.0 - 1.0;
						double z = generator.NextDouble() * 2.0 - 1.0;
						if (x * x + y * y + z * z <= 1.0)
							return new Vector3((float)x, (float)y, (float)z);
					}
				}
			}
		}

		// A point on the sphere of radius 1, uniformly distributed.
		public static Vector3 onUnitSphere
		{
			get
			{
				lock (sync)
				{
					while (true)
					{
						double x = generator.NextDouble() * 2.0 - 1.0;
						double y = generator.NextDouble() * 2.0 - 1.0;
						double z = generator.NextDouble() * 2.0 - 1.0;
						double sq = x * x + y * y + z * z;
						if (sq <= 1.0 && sq > 1e-8)
						{
							double len = Math.Sqrt(sq);
							return new Vector3((float)(x / len), (float)(y / len), (float)(z / len));
						}
					}
				}
			}
		}

		// A point inside the circle of radius 1, uniformly distributed.
		public static Vector2 insideUnitCircle
		{
			get
			{
				lock (sync)
				{
					while (true)
					{
						double x = generator.NextDouble() * 2.0 - 1.0;
						double y = generator.NextDouble() * 2.0 - 1.0;
						if (x * x + y * y <= 1.0)
							return new Vector2((float)x, (float)y);
					}
				}
			}
		}
	}
}
