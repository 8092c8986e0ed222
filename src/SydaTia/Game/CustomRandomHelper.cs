using System;
using Ixberex;

namespace SydaTia.Game
{
	public class CustomRandomHelper
	{
		public static int seed;

		/// <summary>
		/// The span is cut to whole steps. For (0, 10, 3) stepCount is 3, so 10 cannot come out. A zero
		/// step is not allowed.
		/// </summary>
		public static float Range(float min, float max, float step)
		{
			seed = 214013 * seed + 2531011;
			int stepCount = (int)((max - min) / step);
			int stepIndex = RandomHelper.Range(0, stepCount + 1);
			return min + step * stepIndex;
		}

		public static int Range(int min, int max, int step = 1)
		{
			seed = 214013 * seed + 2531011;
			int stepCount = (max - min) / step;
			int stepIndex = RandomHelper.Range(0, stepCount + 1);
			return min + step * stepIndex;
		}

		static CustomRandomHelper()
		{
			seed = 31;
			seed = (int)DateTime.Now.Ticks;
		}
	}
}
