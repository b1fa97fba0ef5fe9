// Stand-in for Unity's Time: game time advanced by a fixed step each frame of the stand-in's player, so no real waiting happens.
namespace UnityEngine
{
	public static class Time
	{
		/// <summary>The fixed length of one frame in seconds before timeScale (30 frames a second).</summary>
		public const float FrameStep = 1f / 30f;

		static float s_timeScale = 1f;

		/// <summary>Game seconds this frame took: the fixed step times timeScale.</summary>
		public static float deltaTime
		{
			get { return FrameStep * s_timeScale; }
		}

		/// <summary>Game seconds since the start (scaled by timeScale).</summary>
		public static float time
		{
			get { return (float)s_time; }
		}

		public static float unscaledTime
		{
			get { return (float)s_unscaledTime; }
		}

		// kept in double so that thousands of frames add up without drift
		static double s_time;
		static double s_unscaledTime;
		const double StepSeconds = 1.0 / 30.0;

		/// <summary>Seconds since the start, counted in frames of game time (not scaled), as the stand-in has no real clock.</summary>
		public static float realtimeSinceStartup
		{
			get { return unscaledTime; }
		}

		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			s_time = 0.0;
			s_unscaledTime = 0.0;
			frameCount = 0;
			s_timeScale = 1f;
		}

		internal static void Advance()
		{
			frameCount++;
			s_time += StepSeconds * s_timeScale;
			s_unscaledTime += StepSeconds;
		}
	}
}
