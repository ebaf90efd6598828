/*
 * Tells what kind of device the app runs on from the screen: its aspect ratio (long side over
 * short side) and, where the screen reports its dpi, its diagonal size. A screen of six inches or
 * more is a tablet; without dpi a wide screen (16:9 or wider) counts as a phone.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.Settings
{
	public static class QualityManager
	{
		private const float TABLET_MIN_INCHES = 6f;
		private const float WIDE_SCREEN_MIN_RATIO = 1.7f;

		public static float GetAspectRatio()
		{
			float longSide = Mathf.Max(Screen.width, Screen.height);
			float shortSide = Mathf.Min(Screen.width, Screen.height);

			return shortSide > 0 ? longSide / shortSide : 0f;
		}

		/// <summary>
		/// The listed ratio nearest to the screen's.
		/// </summary>
		public static AspectRatio GetAspect()
		{
			float ratio = GetAspectRatio();

			if (ratio <= 0f)
			{
				return AspectRatio.UNKNOWN;
			}

			AspectRatio nearest = AspectRatio.STANDARD_4_3;
			float bestDistance = Mathf.Abs(ratio - 4f / 3f);

			CheckNearest(ratio, 3f / 2f, AspectRatio.STANDARD_3_2, ref nearest, ref bestDistance);
			CheckNearest(ratio, 16f / 10f, AspectRatio.WIDE_16_10, ref nearest, ref bestDistance);
			CheckNearest(ratio, 16f / 9f, AspectRatio.WIDE_16_9, ref nearest, ref bestDistance);

			return nearest;
		}

		public static bool IsWideScreen()
		{
			return GetAspectRatio() >= WIDE_SCREEN_MIN_RATIO;
		}

		public static HandheldType GetDeviceType()
		{
			if (Screen.dpi > 0f)
			{
				float widthInches = Screen.width / Screen.dpi;
				float heightInches = Screen.height / Screen.dpi;
				float diagonal = Mathf.Sqrt(widthInches * widthInches + heightInches * heightInches);

				return diagonal >= TABLET_MIN_INCHES ? HandheldType.TABLET : HandheldType.PHONE;
			}

			return IsWideScreen() ? HandheldType.PHONE : HandheldType.TABLET;
		}

		/// <summary>
		/// "Phone" or "Tablet", the suffix of the device-specific prefab names.
		/// </summary>
		public static string DeviceTypeString
		{
			get { return GetDeviceType() == HandheldType.PHONE ? "Phone" : "Tablet"; }
		}

		public static string GetRealDeviceName()
		{
			return SystemInfo.deviceModel;
		}

		private static void CheckNearest(float ratio, float candidate, AspectRatio aspect, ref AspectRatio nearest, ref float bestDistance)
		{
			float distance = Mathf.Abs(ratio - candidate);

			if (distance < bestDistance)
			{
				bestDistance = distance;
				nearest = aspect;
			}
		}
	}
}
