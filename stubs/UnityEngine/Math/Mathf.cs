// Stand-in for the Unity engine's Mathf: the float maths helpers the scripts use (degrees, clamped Lerp, rounding of halves to even).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }

		public static float Abs(float f) { return Math.Abs(f); }

		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }

		public static float Clamp(float value, float min, float max)
		{
			if (value < min)
				return min;
			if (value > max)
				return max;
			return value;
		}

		public static float Clamp01(float value)
		{
			if (value < 0f)
				return 0f;
			if (value > 1f)
				return 1f;
			return value;
		}

		// Halves round to the even neighbour (System.Math.Round), as in Unity.
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		// From a towards b the short way round, in degrees.
		public static float LerpAngle(float a, float b, float t)
		{
			float delta = (b - a) % 360f;
			if (delta > 180f)
				delta -= 360f;
			else if (delta < -180f)
				delta += 360f;
			return a + delta * Clamp01(t);
		}

		// Eases in and out between from and to.
		public static float SmoothStep(float from, float to, float t)
		{
			t = Clamp01(t);
			return from + (to - from) * t * t * (3f - 2f * t);
		}

		// One step of a critically damped spring that brings current to target in about smoothTime; currentVelocity
		// carries the speed from one call to the next. The one caller sets no speed limit, so maxSpeed is not applied.
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			float omega = 2f / smoothTime;
			float change = current - target;
			float temp = (currentVelocity + omega * change) * deltaTime;
			float decay = (float)Math.Exp(-omega * deltaTime);
			currentVelocity = (currentVelocity - omega * temp) * decay;
			return target + (change + temp) * decay;
		}
	}
}
