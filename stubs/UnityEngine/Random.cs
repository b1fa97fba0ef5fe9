// Stand-in for Unity's Random: engine-wide random numbers from one System.Random.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_random = new System.Random();
		static readonly object s_lock = new object();

		/// <summary>A float in 0..1, both ends included.</summary>
		public static float value
		{
			get
			{
				lock (s_lock)
				{
					return (float)(s_random.Next(0, 0x1000001) / (double)0x1000000);
				}
			}
		}

		/// <summary>A float between min and max, both included (the ends may be given in either order).</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>An int from min (included) to max (excluded); min when they are equal; when max is below min, one in (max, min], as Unity gives.</summary>
		public static int Range(int min, int max)
		{
			lock (s_lock)
			{
				if (min < max)
				{
					return s_random.Next(min, max);
				}
				if (min > max)
				{
					return min - s_random.Next(0, min - max);
				}
				return min;
			}
		}
	}
}
