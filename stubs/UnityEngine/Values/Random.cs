// Stand-in for UnityEngine.Random (Unity engine random numbers), backed by System.Random.
using System;

namespace UnityEngine
{
	public static partial class Random
	{
		private static System.Random s_random = new System.Random();

		/// <summary>Float in [min, max] (both inclusive, as Unity's float Range).</summary>
		public static float Range(float min, float max)
		{
			return min + (float)s_random.NextDouble() * (max - min);
		}

		/// <summary>Int in [min, max) ; when max &lt; min the range runs (max, min] as in Unity.</summary>
		public static int Range(int min, int max)
		{
			if (min == max)
			{
				return min;
			}
			if (max > min)
			{
				return s_random.Next(min, max);
			}
			return max + 1 + s_random.Next(0, min - max);
		}

	}
}
