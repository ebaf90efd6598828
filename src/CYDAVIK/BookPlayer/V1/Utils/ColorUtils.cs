using System.Globalization;
using UnityEngine;

namespace CYDAVIK.BookPlayer.V1.Utils
{
	public static class ColorUtils
	{
		/// <summary>
		/// Colour from "RRGGBB" or "RRGGBBAA" (a leading '#' is allowed). Anything else, such as the
		/// highlight setting "off", gives a clear colour.
		/// </summary>
		public static Color HexToColor(string p_hex)
		{
			if (string.IsNullOrEmpty(p_hex))
			{
				return Color.clear;
			}

			string l_hex = p_hex.Trim().TrimStart('#');
			if (l_hex.Length != 6 && l_hex.Length != 8)
			{
				return Color.clear;
			}

			uint l_value;
			if (!uint.TryParse(l_hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out l_value))
			{
				return Color.clear;
			}

			if (l_hex.Length == 6)
			{
				l_value = (l_value << 8) | 0xFF;
			}

			return new Color32((byte)(l_value >> 24), (byte)(l_value >> 16), (byte)(l_value >> 8), (byte)l_value);
		}
	}
}
