using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Base of the drawing tools. The DrawingController hands it the drawing surface texture, the
	/// active layer (and its clone when the tool draws straight into the layer), the mask layer
	/// under the start point and the colors; the tool paints strokes into the surface and at the
	/// end returns the new layer texture (the stroke merged into the layer), or null.
	/// </summary>
	public class Tool : SerializableObject
	{
		protected Texture2D m_drawingTexture;
		protected Texture2D m_clonedActiveLayerTexture;
		protected LayerView m_activeLayer;
		protected LayerView m_maskLayer;
		protected Color m_primaryColor;
		protected Color m_secondaryColor;
		protected Rect m_layerRect;
		protected Vector2 m_lastPixel;
		protected bool m_mouseIsPressed;
		protected DrawingModel m_model;

		public Tool()
		{
		}

		public Tool(int id, int size) : base(id)
		{
			this.size = size;
		}

		public int size { get; set; }

		public int origLayerId { get; set; }

		public Vector2 startPixel { get; set; }

		public virtual bool DoesNeedActiveLayerForDraw()
		{
			return false;
		}

		public virtual void InitWithModel(DrawingModel model)
		{
			m_model = model;
		}

		public virtual void Release()
		{
			m_drawingTexture = null;
			m_clonedActiveLayerTexture = null;
			m_activeLayer = null;
			m_maskLayer = null;
			m_model = null;
		}

		public void InitDrawingTool(Vector2 startPos, Texture2D drawingTexture, Texture2D clonedActiveLayerTexture, LayerView activeLayer, LayerView maskLayer, int activeLayerId, Color primaryColor, Color secondaryColor, Rect layerRect)
		{
			startPixel = startPos;
			m_lastPixel = startPos;
			m_drawingTexture = drawingTexture;
			m_clonedActiveLayerTexture = clonedActiveLayerTexture;
			m_activeLayer = activeLayer;
			m_maskLayer = maskLayer;
			origLayerId = activeLayerId;
			m_primaryColor = primaryColor;
			m_secondaryColor = secondaryColor;
			m_layerRect = layerRect;
		}

		/// <summary>The texture strokes go into: the clone of the layer, or the drawing surface.</summary>
		protected Texture2D targetTexture
		{
			get { return DoesNeedActiveLayerForDraw() && m_clonedActiveLayerTexture != null ? m_clonedActiveLayerTexture : m_drawingTexture; }
		}

		protected bool isMasked
		{
			get
			{
				return m_activeLayer != null && m_activeLayer.drawingMode != DrawingMode.NORMAL;
			}
		}

		/// <summary>Starts a stroke at the pixel (a dab there once the tool has its textures: the dot-to-dot controller
		/// begins the stroke before it hands them over).</summary>
		public virtual void OnDrawingBegin(Vector2 pixel)
		{
			m_lastPixel = pixel;
			m_mouseIsPressed = true;
			DrawLineTo(pixel, targetTexture);
		}

		public virtual void OnDraw(Vector2 pixel)
		{
			if (!m_mouseIsPressed) {
				return;
			}
			DrawLineTo(pixel, targetTexture);
		}

		public virtual Texture2D OnDrawingEnd(Vector2 pixel)
		{
			m_mouseIsPressed = false;
			return MergeDrawingIntoActiveLayer();
		}

		/// <summary>
		/// The active layer texture with the stroke of the drawing surface merged in (a new
		/// texture); the clone itself when the tool drew straight into it.
		/// </summary>
		protected Texture2D MergeDrawingIntoActiveLayer()
		{
			if (DoesNeedActiveLayerForDraw()) {
				return m_clonedActiveLayerTexture;
			}
			if (m_activeLayer == null || m_activeLayer.texture == null || m_drawingTexture == null) {
				return null;
			}
			Texture2D below = m_activeLayer.texture;
			if (below.width == m_drawingTexture.width && below.height == m_drawingTexture.height) {
				return Layer.MergeTwoTexture(m_drawingTexture, below);
			}
			Rect docRect = new Rect(0, 0, m_drawingTexture.width, m_drawingTexture.height);
			return Layer.MergeDrawingTextureToLayer(m_drawingTexture, docRect, docRect, below, m_layerRect, new Rect(0, 0, below.width, below.height));
		}

		/// <summary>Paints the stroke from the last pixel to this one and makes it the last pixel.</summary>
		protected void DrawLineTo(Vector2 pixel, Texture2D tex)
		{
			if (tex == null) {
				return;
			}
			Vector2 from = m_lastPixel;
			float dist = Vector2.Distance(from, pixel);
			float step = Mathf.Max(1f, size * 0.25f);
			int steps = Mathf.Max(1, Mathf.CeilToInt(dist / step));
			for (int i = 0; i <= steps; i++) {
				Stamp(Vector2.Lerp(from, pixel, (float)i / steps), tex);
			}
			tex.Apply();
			m_lastPixel = pixel;
		}

		/// <summary>Paints one round dab of the tool's size around the pixel.</summary>
		protected virtual void Stamp(Vector2 center, Texture2D tex)
		{
			float radius = Mathf.Max(0.5f, size * 0.5f);
			int r = Mathf.CeilToInt(radius);
			int cx = (int)center.x;
			int cy = (int)center.y;
			for (int x = cx - r; x <= cx + r; x++) {
				for (int y = cy - r; y <= cy + r; y++) {
					if (x < 0 || y < 0 || x >= tex.width || y >= tex.height) {
						continue;
					}
					float d = Mathf.Sqrt((x - center.x) * (x - center.x) + (y - center.y) * (y - center.y));
					if (d > radius) {
						continue;
					}
					if (isMasked && (m_maskLayer == null || !m_maskLayer.IsOpaqueAt(new Vector2(x, y)))) {
						continue;
					}
					PutPixel(tex, x, y, GetStampAlpha(d, radius));
				}
			}
		}

		/// <summary>Opacity of the dab at distance d from its center.</summary>
		protected virtual float GetStampAlpha(float d, float radius)
		{
			return 1f;
		}

		protected virtual void PutPixel(Texture2D tex, int x, int y, float alpha)
		{
			Color c = m_primaryColor;
			c.a *= alpha;
			tex.SetPixel(x, y, Layer.MixPixel(c, tex.GetPixel(x, y)));
		}

		protected bool IsValidPixelCoordinates(Vector2 pixel, Texture2D tex)
		{
			return tex != null && pixel.x >= 0 && pixel.y >= 0 && pixel.x < tex.width && pixel.y < tex.height;
		}
	}
}
