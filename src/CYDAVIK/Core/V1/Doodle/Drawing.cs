using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Low level pixel operations shared by the tools, the layers and the fill commands.
	/// </summary>
	public static class Drawing
	{
		public enum Samples
		{
			None,
			Samples2,
			Samples4,
			Samples8
		}

		public enum DrawingMode
		{
			GL,
			CPU
		}

		public static DrawingMode Mode = DrawingMode.CPU;

		public static void FillTextureOneColor(Texture2D tex, Color color)
		{
			Color32[] pixels = new Color32[tex.width * tex.height];
			Color32 c = color;
			for (int i = 0; i < pixels.Length; i++) {
				pixels[i] = c;
			}
			tex.SetPixels32(pixels);
			tex.Apply();
		}

		public static Color GetAvgColor(Vector2 pixel, int size, Texture2D tex)
		{
			if (tex == null) {
				return new Color(0, 0, 0, 0);
			}
			int half = Mathf.Max(0, size / 2);
			int x0 = Mathf.Clamp((int)pixel.x - half, 0, tex.width - 1);
			int y0 = Mathf.Clamp((int)pixel.y - half, 0, tex.height - 1);
			int x1 = Mathf.Clamp((int)pixel.x + half, 0, tex.width - 1);
			int y1 = Mathf.Clamp((int)pixel.y + half, 0, tex.height - 1);
			float r = 0, g = 0, b = 0, a = 0;
			int n = 0;
			for (int x = x0; x <= x1; x++) {
				for (int y = y0; y <= y1; y++) {
					Color c = tex.GetPixel(x, y);
					r += c.r * c.a; g += c.g * c.a; b += c.b * c.a; a += c.a;
					n++;
				}
			}
			if (n == 0 || a == 0) {
				return new Color(0, 0, 0, 0);
			}
			return new Color(r / a, g / a, b / a, a / n);
		}

		/// <summary>
		/// Fills the quads given by the vertices (groups of four, y counted from the top of the
		/// target) with the color into the target texture, inside the clip rect.
		/// </summary>
		public static Texture2D DrawGLQuads(List<Vector2> verts, Material material, Color color, Texture2D target, Rect clipRect, bool clear)
		{
			if (clear) {
				FillTextureOneColor(target, new Color(0.5f, 0.5f, 0.5f, 0f));
			}
			int h = target.height;
			for (int q = 0; q + 3 < verts.Count; q += 4) {
				float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
				for (int i = q; i < q + 4; i++) {
					minX = Mathf.Min(minX, verts[i].x); maxX = Mathf.Max(maxX, verts[i].x);
					minY = Mathf.Min(minY, h - verts[i].y); maxY = Mathf.Max(maxY, h - verts[i].y);
				}
				int x0 = Mathf.Max(0, (int)Mathf.Max(minX, clipRect.xMin));
				int x1 = Mathf.Min(target.width, (int)Mathf.Min(maxX, clipRect.xMax));
				int y0 = Mathf.Max(0, (int)Mathf.Max(minY, clipRect.yMin));
				int y1 = Mathf.Min(h, (int)Mathf.Min(maxY, clipRect.yMax));
				for (int x = x0; x < x1; x++) {
					for (int y = y0; y < y1; y++) {
						target.SetPixel(x, y, color);
					}
				}
			}
			target.Apply();
			return target;
		}
	}
}
