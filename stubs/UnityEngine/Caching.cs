// Stand-in for Unity's Caching (the engine's download cache): nothing is cached here, so it is always empty.
namespace UnityEngine
{
	public static class Caching
	{
		static long s_maximumAvailableDiskSpace = 4L * 1024L * 1024L * 1024L;

		public static long maximumAvailableDiskSpace
		{
			get { return s_maximumAvailableDiskSpace; }
			set { s_maximumAvailableDiskSpace = value; }
		}

		public static long spaceOccupied
		{
			get { return 0L; }
		}

		public static long spaceFree
		{
			get { return s_maximumAvailableDiskSpace - spaceOccupied; }
		}

		/// <summary>Empties the cache (already empty); true as Unity returns when nothing is in use.</summary>
		public static bool CleanCache()
		{
			return true;
		}
	}
}
