// Stand-in for UnityEngine.Graphics and UnityEngine.GL (Unity engine immediate drawing). There is no GPU: a blit
// samples the source into the RenderTexture's pixels, and the few shaders the app blits with are done in software
// by their names (additive "Blend_One_One", alpha "SrcAlpha_OneMinusSrcAlpha", the UV-matrix "TextureBlit/Standard",
// "MergeLayers" (_AboveTex over the source), "FastBlur" (box blur of _Parameter.x texels)); any other material copies.
// Meshes are not drawn.
using System;

namespace UnityEngine
{
	public static partial class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest)
		{
			Blit(source, dest, null, -1);
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
			Blit(source, dest, mat, -1);
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
		{
			RenderTexture.active = dest;
			if (dest == null || source == null || source.PixelData == null)
			{
				return;
			}
			string shader = mat != null && mat.shader != null ? mat.shader.name ?? "" : "";
			Color32[] target = dest.PixelData;
			int w = dest.width, h = dest.height;
			if (shader.Contains("FastBlur") && pass > 0)
			{
				Vector4 p = mat.GetVector("_Parameter");
				BoxBlur(source, dest, Math.Max(1, (int)Math.Round(Math.Abs(p.x))), pass % 2 == 1);
				return;
			}
			bool uvMatrix = shader.Contains("TextureBlit/Standard") && mat.HasProperty("_MainTexMatrix");
			Matrix4x4 m = uvMatrix ? mat.GetMatrix("_MainTexMatrix") : Matrix4x4.identity;
			Texture above = shader.Contains("MergeLayers") ? mat.GetTexture("_AboveTex") : null;
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					float u = (x + 0.5f) / w, v = (y + 0.5f) / h;
					Color src;
					if (uvMatrix)
					{
						Vector3 uv = m.MultiplyPoint3x4(new Vector3(u, v, 0f));
						src = uv.x < 0f || uv.x > 1f || uv.y < 0f || uv.y > 1f ? Color.clear : source.Sample(uv.x, uv.y);
					}
					else
					{
						src = source.Sample(u, v);
					}
					if (above != null && above.PixelData != null)
					{
						src = Over(above.Sample(u, v), src);
					}
					int i = y * w + x;
					if (shader.Contains("Blend_One_One"))
					{
						target[i] = (Color)target[i] + src;
					}
					else if (shader.Contains("SrcAlpha_OneMinusSrcAlpha"))
					{
						Color d = target[i];
						target[i] = new Color(src.r * src.a + d.r * (1f - src.a), src.g * src.a + d.g * (1f - src.a), src.b * src.a + d.b * (1f - src.a), src.a * src.a + d.a * (1f - src.a));
					}
					else
					{
						target[i] = src;
					}
				}
			}
		}

		/// <summary>"a over b" with straight alpha.</summary>
		internal static Color Over(Color a, Color b)
		{
			float outA = a.a + b.a * (1f - a.a);
			if (outA <= 0f)
			{
				return Color.clear;
			}
			return new Color(
				(a.r * a.a + b.r * b.a * (1f - a.a)) / outA,
				(a.g * a.a + b.g * b.a * (1f - a.a)) / outA,
				(a.b * a.a + b.b * b.a * (1f - a.a)) / outA,
				outA);
		}

		private static void BoxBlur(Texture source, RenderTexture dest, int radius, bool vertical)
		{
			Color32[] target = dest.PixelData;
			int w = dest.width, h = dest.height;
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					Color sum = Color.clear;
					int n = 0;
					for (int k = -radius; k <= radius; k++)
					{
						float u = (x + 0.5f + (vertical ? 0 : k)) / w, v = (y + 0.5f + (vertical ? k : 0)) / h;
						sum += source.Sample(u, v);
						n++;
					}
					target[y * w + x] = sum / n;
				}
			}
		}

		/// <summary>Draws a texture into the active RenderTexture (screen rect in GL.LoadPixelMatrix space, y down),
		/// alpha-blended and tinted as Unity does (colour 0.5 grey = unchanged).</summary>
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color)
		{
			RenderTexture rt = RenderTexture.active;
			if (rt == null || texture == null || texture.PixelData == null)
			{
				return;
			}
			Color32[] target = rt.PixelData;
			int w = rt.width, h = rt.height;
			bool yDown = GL.PixelMatrixYDown;
			int x0 = (int)Math.Floor(screenRect.xMin), x1 = (int)Math.Ceiling(screenRect.xMax);
			int y0 = (int)Math.Floor(screenRect.yMin), y1 = (int)Math.Ceiling(screenRect.yMax);
			Color tint = color * 2f;
			for (int sy = y0; sy < y1; sy++)
			{
				int py = yDown ? h - 1 - sy : sy;
				if (py < 0 || py >= h)
				{
					continue;
				}
				float fv = (sy + 0.5f - screenRect.y) / screenRect.height;
				if (yDown)
				{
					fv = 1f - fv;
				}
				float v = sourceRect.y + fv * sourceRect.height;
				for (int sx = x0; sx < x1; sx++)
				{
					if (sx < 0 || sx >= w)
					{
						continue;
					}
					float u = sourceRect.x + (sx + 0.5f - screenRect.x) / screenRect.width * sourceRect.width;
					Color c = texture.Sample(u, v) * tint;
					target[py * w + sx] = Over(c, target[py * w + sx]);
				}
			}
		}

		public static void DrawTexture(Rect screenRect, Texture texture)
		{
			DrawTexture(screenRect, texture, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, new Color(0.5f, 0.5f, 0.5f, 0.5f));
		}

		/// <summary>Meshes are not rendered headless.</summary>
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer)
		{
		}
	}

	public static partial class GL
	{
		/// <summary>True after LoadPixelMatrix(left, right, bottom, top) with bottom &gt; top (y runs downward).</summary>
		internal static bool PixelMatrixYDown { get; private set; }
		private static int s_depth;

		public static void PushMatrix()
		{
			s_depth++;
		}

		public static void PopMatrix()
		{
			if (s_depth > 0)
			{
				s_depth--;
			}
			if (s_depth == 0)
			{
				PixelMatrixYDown = false;
			}
		}

		public static void LoadPixelMatrix(float left, float right, float bottom, float top)
		{
			PixelMatrixYDown = bottom > top;
		}

		public static void LoadPixelMatrix()
		{
			PixelMatrixYDown = false;
		}

		/// <summary>Fills the active RenderTexture with the background colour.</summary>
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth)
		{
			RenderTexture rt = RenderTexture.active;
			if (rt == null || !clearColor)
			{
				return;
			}
			Color32 c = backgroundColor;
			Color32[] target = rt.PixelData;
			for (int i = 0; i < target.Length; i++)
			{
				target[i] = c;
			}
		}

		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
		{
			Clear(clearDepth, clearColor, backgroundColor, 1f);
		}
	}
}
