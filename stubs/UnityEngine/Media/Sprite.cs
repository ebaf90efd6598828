// Stand-in for UnityEngine.Sprite (Unity engine 2D sprite): a rectangle of a Texture2D with a pivot.
// Blank placeholder: `new Sprite()` (over a 2x2 transparent texture; name settable).
using System;

namespace UnityEngine
{
	public enum SpriteMeshType
	{
		FullRect = 0,
		Tight = 1,
	}

	public partial class Sprite : Object
	{
		private Texture2D m_texture;
		private Rect m_rect;
		private Vector2 m_pivot;
		private float m_pixelsPerUnit;
		private Vector4 m_border;

		public Sprite()
			: this(new Texture2D(), new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f), 100f, new Vector4())
		{
		}

		private Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, Vector4 border)
		{
			m_texture = texture;
			m_rect = rect;
			m_pivot = pivot;
			m_pixelsPerUnit = pixelsPerUnit;
			m_border = border;
			name = texture != null ? texture.name : "";
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f, 0u, SpriteMeshType.Tight, new Vector4());
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return Create(texture, rect, pivot, pixelsPerUnit, 0u, SpriteMeshType.Tight, new Vector4());
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude)
		{
			return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, new Vector4());
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
		{
			return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, new Vector4());
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{
			if (texture == null)
			{
				Debug.LogError("Sprite.Create: texture is null");
				return null;
			}
			if (rect.x < 0f || rect.y < 0f || rect.xMax > texture.width || rect.yMax > texture.height)
			{
				Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
				return null;
			}
			return new Sprite(texture, rect, pivot, pixelsPerUnit, border);
		}

		public Texture2D texture { get { return m_texture; } }
		public Rect rect { get { return m_rect; } }
		public Rect textureRect { get { return m_rect; } }
		public float pixelsPerUnit { get { return m_pixelsPerUnit; } }

		/// <summary>The pivot in pixels from the rect's bottom-left corner (Unity's convention).</summary>
		public Vector2 pivot { get { return new Vector2(m_pivot.x * m_rect.width, m_pivot.y * m_rect.height); } }

	}
}
