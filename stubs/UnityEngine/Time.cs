// Stand-in for the Unity engine's Time: simulated clocks advanced by Player.Frame (a fixed real step per frame).
using System;

namespace UnityEngine
{
	public static class Time
	{
		static float s_TimeScale = 1f;

		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set
			{
				if (value < 0f || float.IsNaN(value))
				{
					Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
					return;
				}
				s_TimeScale = value;
			}
		}

		// One frame of `realStep` seconds: the clocks Unity exposes to scripts during that frame.
		internal static void Advance(float realStep)
		{
			frameCount++;
			realtimeSinceStartup += realStep;
			deltaTime = realStep * s_TimeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
		}

		internal static void Reset()
		{
			s_TimeScale = 1f;
			time = deltaTime = timeSinceLevelLoad = realtimeSinceStartup = 0f;
			frameCount = 0;
		}
	}
}
