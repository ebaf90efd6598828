using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.DataParsers
{
	/// <summary>A color as hue (degrees, 0-360), saturation and value (0-1).</summary>
	public struct HsvColor
	{
		public double H;
		public double S;
		public double V;

		public HsvColor(double h, double s, double v)
		{
			H = h;
			S = s;
			V = v;
		}
	}

	/// <summary>Color conversions and the spectrum texture of the color picker.</summary>
	public static class ColorUtil
	{
		/// <summary>The power of two at or above the value.</summary>
		public static int ConvertNPOTtoPOT(int value)
		{
			int pot = 1;
			while (pot < value) {
				pot <<= 1;
			}
			return pot;
		}

		public static HsvColor ConvertRgbToHsv(Color color)
		{
			double r = color.r, g = color.g, b = color.b;
			double max = System.Math.Max(r, System.Math.Max(g, b));
			double min = System.Math.Min(r, System.Math.Min(g, b));
			double delta = max - min;
			double h = 0;
			if (delta > 0) {
				if (max == r) {
					h = 60 * (((g - b) / delta) % 6);
				} else if (max == g) {
					h = 60 * (((b - r) / delta) + 2);
				} else {
					h = 60 * (((r - g) / delta) + 4);
				}
			}
			if (h < 0) {
				h += 360;
			}
			double s = max == 0 ? 0 : delta / max;
			return new HsvColor(h, s, max);
		}

		public static Color ConvertHsvToRgb(double h, double s, double v)
		{
			h = ((h % 360) + 360) % 360;
			double c = v * s;
			double x = c * (1 - System.Math.Abs((h / 60) % 2 - 1));
			double m = v - c;
			double r = 0, g = 0, b = 0;
			if (h < 60) { r = c; g = x; }
			else if (h < 120) { r = x; g = c; }
			else if (h < 180) { g = c; b = x; }
			else if (h < 240) { g = x; b = c; }
			else if (h < 300) { r = x; b = c; }
			else { r = c; b = x; }
			return new Color((float)(r + m), (float)(g + m), (float)(b + m), 1f);
		}

		/// <summary>
		/// Hue along x; the top half runs from white to the full color, the bottom half from the
		/// full color to black. In black and white mode only the grey scale along x.
		/// </summary>
		public static Texture2D GenerateHSVTexture(int width, int height, bool blackWhite)
		{
			Texture2D tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
			Color[] pixels = new Color[width * height];
			for (int y = 0; y < height; y++) {
				float fy = height > 1 ? (float)y / (height - 1) : 0f;
				for (int x = 0; x < width; x++) {
					float fx = width > 1 ? (float)x / (width - 1) : 0f;
					Color c;
					if (blackWhite) {
						c = new Color(fx, fx, fx, 1f);
					} else if (fy >= 0.5f) {
						c = ConvertHsvToRgb(fx * 360.0, (1f - fy) * 2f, 1.0);
					} else {
						c = ConvertHsvToRgb(fx * 360.0, 1.0, fy * 2f);
					}
					pixels[y * width + x] = c;
				}
			}
			tex.SetPixels(pixels);
			tex.Apply();
			return tex;
		}
	}
}
