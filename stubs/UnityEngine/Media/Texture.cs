// Stand-in for UnityEngine.Texture, Texture2D and their enums (Unity engine textures). A Texture2D keeps real pixels
// (Color32, row 0 at the bottom as in Unity) so the drawing and puzzle code can compute with them; PNG/JPG are decoded
// with StbImageSharp and encoded with StbImageWriteSharp. A blank placeholder (art that is not in the tree) is a 2x2
// transparent texture: `new Texture2D()`.
using System;
using System.IO;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		R16 = 9,
		DXT1 = 10,
		DXT5 = 12,
		RGBA4444 = 13,
		BGRA32 = 14,
		RHalf = 15,
		RGHalf = 16,
		RGBAHalf = 17,
		RFloat = 18,
		RGFloat = 19,
		RGBAFloat = 20,
		ETC_RGB4 = 34,
		ETC2_RGBA8 = 47,
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2,
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1,
		Mirror = 2,
		MirrorOnce = 3,
	}

	public partial class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
		public int anisoLevel { get; set; } = 1;

		/// <summary>Pixels as the stand-in's blits read them (row 0 at the bottom); null for textures without pixels.</summary>
		internal virtual Color32[] PixelData
		{
			get { return null; }
		}

		internal Color32 ReadTexel(int x, int y)
		{
			Color32[] data = PixelData;
			int w = width, h = height;
			if (data == null || w <= 0 || h <= 0)
			{
				return new Color32(0, 0, 0, 0);
			}
			if (wrapMode == TextureWrapMode.Repeat)
			{
				x = ((x % w) + w) % w;
				y = ((y % h) + h) % h;
			}
			else
			{
				x = x < 0 ? 0 : x >= w ? w - 1 : x;
				y = y < 0 ? 0 : y >= h ? h - 1 : y;
			}
			return data[y * w + x];
		}

		/// <summary>Samples at normalized coordinates with this texture's filter and wrap modes.</summary>
		internal Color Sample(float u, float v)
		{
			int w = width, h = height;
			if (filterMode == FilterMode.Point)
			{
				return ReadTexel((int)Math.Floor(u * w), (int)Math.Floor(v * h));
			}
			float fx = u * w - 0.5f, fy = v * h - 0.5f;
			int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
			float tx = fx - x0, ty = fy - y0;
			Color c00 = ReadTexel(x0, y0), c10 = ReadTexel(x0 + 1, y0);
			Color c01 = ReadTexel(x0, y0 + 1), c11 = ReadTexel(x0 + 1, y0 + 1);
			return Color.LerpUnclamped(Color.LerpUnclamped(c00, c10, tx), Color.LerpUnclamped(c01, c11, tx), ty);
		}
	}

	public partial class Texture2D : Texture
	{
		private int m_width;
		private int m_height;
		private Color32[] m_pixels;

		/// <summary>A blank placeholder: 2x2, transparent.</summary>
		public Texture2D()
			: this(2, 2)
		{
		}

		public Texture2D(int width, int height)
			: this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
			: this(width, height, textureFormat, mipChain, false)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			format = textureFormat;
			Allocate(width, height);
		}

		private void Allocate(int width, int height)
		{
			if (width < 0 || height < 0)
			{
				throw new ArgumentException("Texture dimensions must not be negative");
			}
			m_width = width;
			m_height = height;
			m_pixels = new Color32[width * height];
		}

		public override int width
		{
			get { return m_width; }
			set { throw new Exception("not implemented: a Texture2D's width is set by Resize"); }
		}

		public override int height
		{
			get { return m_height; }
			set { throw new Exception("not implemented: a Texture2D's height is set by Resize"); }
		}

		public TextureFormat format { get; private set; }

		internal override Color32[] PixelData
		{
			get { return m_pixels; }
		}

		public static Texture2D whiteTexture
		{
			get { return Filled(new Color32(255, 255, 255, 255)); }
		}

		private static Texture2D Filled(Color32 c)
		{
			Texture2D t = new Texture2D(4, 4, TextureFormat.RGBA32, false);
			for (int i = 0; i < t.m_pixels.Length; i++)
			{
				t.m_pixels[i] = c;
			}
			return t;
		}

		private void CheckBlock(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > m_width || y + blockHeight > m_height)
			{
				throw new ArgumentException("Texture rectangle is out of bounds (" + x + " + " + blockWidth + " > " + m_width + " or " + y + " + " + blockHeight + " > " + m_height + ")");
			}
		}

		public Color GetPixel(int x, int y)
		{
			return ReadTexel(x, y);
		}

		public Color GetPixelBilinear(float u, float v)
		{
			FilterMode mode = filterMode;
			filterMode = FilterMode.Bilinear;
			Color c = Sample(u, v);
			filterMode = mode;
			return c;
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_width || y >= m_height)
			{
				return;
			}
			m_pixels[y * m_width + x] = color;
		}

		public Color[] GetPixels()
		{
			return GetPixels(0, 0, m_width, m_height);
		}

		public Color[] GetPixels(int miplevel)
		{
			return GetPixels();
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			Color[] result = new Color[blockWidth * blockHeight];
			for (int row = 0; row < blockHeight; row++)
			{
				int src = (y + row) * m_width + x;
				int dst = row * blockWidth;
				for (int col = 0; col < blockWidth; col++)
				{
					result[dst + col] = m_pixels[src + col];
				}
			}
			return result;
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel)
		{
			return GetPixels(x, y, blockWidth, blockHeight);
		}

		public Color32[] GetPixels32()
		{
			return (Color32[])m_pixels.Clone();
		}

		public Color32[] GetPixels32(int miplevel)
		{
			return GetPixels32();
		}

		public void SetPixels(Color[] colors)
		{
			SetPixels(0, 0, m_width, m_height, colors);
		}

		public void SetPixels(Color[] colors, int miplevel)
		{
			if (miplevel == 0)
			{
				SetPixels(colors);
			}
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			if (colors == null || colors.Length < blockWidth * blockHeight)
			{
				throw new ArgumentException("Array size must be at least width*height");
			}
			for (int row = 0; row < blockHeight; row++)
			{
				int dst = (y + row) * m_width + x;
				int src = row * blockWidth;
				for (int col = 0; col < blockWidth; col++)
				{
					m_pixels[dst + col] = colors[src + col];
				}
			}
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel)
		{
			if (miplevel == 0)
			{
				SetPixels(x, y, blockWidth, blockHeight, colors);
			}
		}

		public void SetPixels32(Color32[] colors)
		{
			SetPixels32(0, 0, m_width, m_height, colors);
		}

		public void SetPixels32(Color32[] colors, int miplevel)
		{
			if (miplevel == 0)
			{
				SetPixels32(colors);
			}
		}

		public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			if (colors == null || colors.Length < blockWidth * blockHeight)
			{
				throw new ArgumentException("Array size must be at least width*height");
			}
			for (int row = 0; row < blockHeight; row++)
			{
				Array.Copy(colors, row * blockWidth, m_pixels, (y + row) * m_width + x, blockWidth);
			}
		}

		public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors, int miplevel)
		{
			if (miplevel == 0)
			{
				SetPixels32(x, y, blockWidth, blockHeight, colors);
			}
		}

		/// <summary>No GPU here: the pixels are already where every reader looks.</summary>
		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps)
		{
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
		}

		public void Compress(bool highQuality)
		{
		}

		/// <summary>Changes the size; as in Unity the pixel contents are undefined afterwards (here: transparent).</summary>
		public bool Resize(int width, int height)
		{
			Allocate(width, height);
			return true;
		}

		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			this.format = format;
			Allocate(width, height);
			return true;
		}

		/// <summary>Copies a rectangle of the active RenderTexture (bottom-left origin) into this texture at (destX, destY).</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture rt = RenderTexture.active;
			if (rt == null)
			{
				return;
			}
			int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
			Color32[] src = rt.PixelData;
			for (int row = 0; row < h; row++)
			{
				int ry = sy + row, dy = destY + row;
				if (ry < 0 || ry >= rt.height || dy < 0 || dy >= m_height)
				{
					continue;
				}
				for (int col = 0; col < w; col++)
				{
					int rx = sx + col, dx = destX + col;
					if (rx < 0 || rx >= rt.width || dx < 0 || dx >= m_width)
					{
						continue;
					}
					m_pixels[dy * m_width + dx] = src[ry * rt.width + rx];
				}
			}
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			ReadPixels(source, destX, destY);
		}

		/// <summary>Decodes PNG or JPG data into this texture, which takes the image's size. False if the data is no image.</summary>
		public bool LoadImage(byte[] data)
		{
			return LoadImage(data, false);
		}

		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			if (data == null || data.Length == 0)
			{
				return false;
			}
			StbImageSharp.ImageResult image;
			try
			{
				image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			}
			catch (Exception)
			{
				// Unity shows a red-question-mark 8x8 texture for bad data; here it stays as it was.
				return false;
			}
			if (image == null || image.Data == null)
			{
				return false;
			}
			Allocate(image.Width, image.Height);
			format = TextureFormat.RGBA32;
			byte[] bytes = image.Data;
			for (int row = 0; row < m_height; row++)
			{
				int srcRow = (m_height - 1 - row) * m_width * 4;
				int dst = row * m_width;
				for (int col = 0; col < m_width; col++)
				{
					int s = srcRow + col * 4;
					m_pixels[dst + col] = new Color32(bytes[s], bytes[s + 1], bytes[s + 2], bytes[s + 3]);
				}
			}
			return true;
		}

		private byte[] TopDownRgba()
		{
			byte[] bytes = new byte[m_width * m_height * 4];
			for (int row = 0; row < m_height; row++)
			{
				int src = (m_height - 1 - row) * m_width;
				int dst = row * m_width * 4;
				for (int col = 0; col < m_width; col++)
				{
					Color32 c = m_pixels[src + col];
					int d = dst + col * 4;
					bytes[d] = c.r;
					bytes[d + 1] = c.g;
					bytes[d + 2] = c.b;
					bytes[d + 3] = c.a;
				}
			}
			return bytes;
		}

		public byte[] EncodeToPNG()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WritePng(TopDownRgba(), m_width, m_height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
				return stream.ToArray();
			}
		}

		public byte[] EncodeToJPG()
		{
			return EncodeToJPG(75);
		}

		public byte[] EncodeToJPG(int quality)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WriteJpg(TopDownRgba(), m_width, m_height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
				return stream.ToArray();
			}
		}
	}
}
