// Stand-in for Unity's Screen: a fixed landscape screen of the game's reference size, 1136 x 640.
namespace UnityEngine
{
	public static class Screen
	{
		static int s_sleepTimeout = SleepTimeout.SystemSetting;

		public static int width
		{
			get { return 1136; }
		}

		public static int height
		{
			get { return 640; }
		}

		/// <summary>Kept as set; there is no display to keep awake.</summary>
		public static int sleepTimeout
		{
			get { return s_sleepTimeout; }
			set { s_sleepTimeout = value; }
		}
	}
}
