// Stand-in for UnityEngine.RenderTexture (Unity engine render target). It keeps a pixel buffer like Texture2D, so that
// Graphics.Blit / GL.Clear / Graphics.DrawTexture followed by Texture2D.ReadPixels give real pixels without a GPU.
using System;

namespace UnityEngine
{
	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		ARGBHalf = 2,
		Default = 7,
		ARGBFloat = 11,
	}

	public enum RenderTextureReadWrite
	{
		Default = 0,
		Linear = 1,
		sRGB = 2,
	}

	public partial class RenderTexture : Texture
	{
		private int m_width;
		private int m_height;
		private Color32[] m_pixels;

		public RenderTexture(int width, int height, int depth)
			: this(width, height, depth, RenderTextureFormat.Default)
		{
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_width = width;
			m_height = height;
			this.depth = depth;
			this.format = format;
			m_pixels = new Color32[width * height];
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
			: this(width, height, depth, format)
		{
		}

		/// <summary>The target of Graphics.Blit / GL.Clear / Graphics.DrawTexture and the source of Texture2D.ReadPixels.</summary>
		public static RenderTexture active { get; set; }

		public override int width
		{
			get { return m_width; }
			set { m_width = value; m_pixels = new Color32[m_width * m_height]; }
		}

		public override int height
		{
			get { return m_height; }
			set { m_height = value; m_pixels = new Color32[m_width * m_height]; }
		}

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public int antiAliasing { get; set; } = 1;
		public bool generateMips { get; set; }

		internal override Color32[] PixelData
		{
			get { return m_pixels; }
		}

		public static RenderTexture GetTemporary(int width, int height)
		{
			return new RenderTexture(width, height, 0, RenderTextureFormat.Default);
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
		{
			return new RenderTexture(width, height, depthBuffer, RenderTextureFormat.Default);
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return new RenderTexture(width, height, depthBuffer, format);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null && active == temp)
			{
				active = null;
			}
		}

		public bool Create()
		{
			return true;
		}

		public void Release()
		{
		}

		public void MarkRestoreExpected()
		{
		}

	}
}
