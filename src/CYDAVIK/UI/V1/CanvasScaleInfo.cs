using UnityEngine;

namespace CYDAVIK.UI.V1
{
	/// <summary>
	/// Canvas Scale Resolution Ratios
	/// </summary>
	public static class CanvasScaleInfo 
	{
		public const float RATIO_4_3 = 1.333f;
		public const float RATIO_16_9 = 1.7778f;
		public enum Ratio
		{
			// All device ratios are expected to be less than or equal to 4:3, unless otherwise defined below
			LT_4_3,

			// Ratio is close to 4:3
			APPROX_4_3,

			// Device ratios between 4:3 and 16:9 (excluding 16:9)
			LT_16_9,

			// Device ratios greater than 16:9
			GT_16_9
		}

		public static Ratio GetAspectRatio()
		{
			float aspect = (float)Core.V1.Settings.QualityManager.GetAspectRatio();

			if(RoughlyApproximate(aspect, RATIO_4_3))
			{
				return Ratio.APPROX_4_3;
			}
			else if(aspect < RATIO_4_3)
			{
				return Ratio.LT_4_3;
			}
			else if(aspect <= RATIO_16_9 || RoughlyApproximate(aspect, RATIO_16_9))
			{
				return Ratio.LT_16_9;
			}
			else if(aspect > RATIO_16_9)
			{
				// Any display resolution with a device ratio larger than 16:9 (above 1.7778)
				return Ratio.GT_16_9;
			}
			else
			{
				// Unknown resolution
				Debug.LogWarning("Unsupported device resolution");
				return Ratio.LT_4_3;
			}
		}

		private static bool RoughlyApproximate(float a, float b)
		{
			float approxRange = 0.02f;
			return Mathf.Abs(a - b) < approxRange;
		}
	}
}
