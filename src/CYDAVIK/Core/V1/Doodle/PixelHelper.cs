using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>Operations on raw pixel arrays (row by row, w wide, h high).</summary>
	public static class PixelHelper
	{
		/// <summary>Turns a w x h block a quarter turn; the result is h wide and w high.</summary>
		public static Color[] FlipRight(Color[] pixels, int w, int h)
		{
			Color[] result = new Color[pixels.Length];
			for (int y = 0; y < h; y++) {
				for (int x = 0; x < w; x++) {
					result[x * h + (h - 1 - y)] = pixels[y * w + x];
				}
			}
			return result;
		}

		public static Color[] FlipVertically(Color[] pixels, int w, int h)
		{
			Color[] result = new Color[pixels.Length];
			for (int y = 0; y < h; y++) {
				System.Array.Copy(pixels, y * w, result, (h - 1 - y) * w, w);
			}
			return result;
		}

		/// <summary>Blends src over dst, pixel by pixel.</summary>
		public static void MergePixel(ref Color[] dst, Color[] src, int w, int h)
		{
			int n = Mathf.Min(w * h, Mathf.Min(dst.Length, src.Length));
			for (int i = 0; i < n; i++) {
				dst[i] = Layer.MixPixel(src[i], dst[i]);
			}
		}
	}
}
