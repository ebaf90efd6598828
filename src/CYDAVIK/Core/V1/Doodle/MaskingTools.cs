using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Freehand tool that keeps to the masked region in the masked drawing modes; the hardness
	/// sets how soft the edge of each dab is (1 and above: hard).
	/// </summary>
	public class PencilWithMasking : Tool
	{
		public PencilWithMasking()
		{
		}

		public PencilWithMasking(int id, int size, float hardness, bool antiAlias) : base(id, size)
		{
			this.hardness = hardness;
			this.antiAlias = antiAlias;
		}

		public float hardness { get; set; }
		public bool antiAlias { get; set; }

		protected override float GetStampAlpha(float d, float radius)
		{
			if (hardness >= 1f) {
				return 1f;
			}
			float edge = radius * Mathf.Clamp01(hardness);
			if (d <= edge) {
				return 1f;
			}
			return Mathf.Clamp01(1f - (d - edge) / Mathf.Max(0.001f, radius - edge));
		}
	}

	/// <summary>Felt-tip marker: a pencil with a flat, slightly transparent color.</summary>
	public class FeltTipWithMasking : PencilWithMasking
	{
		public FeltTipWithMasking()
		{
		}

		public FeltTipWithMasking(int id, int size, float hardness, bool antiAlias) : base(id, size, hardness, antiAlias)
		{
		}

		protected override float GetStampAlpha(float d, float radius)
		{
			return 0.9f * base.GetStampAlpha(d, radius);
		}
	}

	/// <summary>Soft brush (low hardness) or thick marker (high hardness).</summary>
	public class BrushWithMasking : PencilWithMasking
	{
		public BrushWithMasking()
		{
		}

		public BrushWithMasking(int id, int size, float hardness, bool antiAlias) : base(id, size, hardness, antiAlias)
		{
		}
	}

	/// <summary>Crayon: a dab that leaves grainy gaps.</summary>
	public class CrayonWithMasking : PencilWithMasking
	{
		public CrayonWithMasking()
		{
		}

		public CrayonWithMasking(int id, int size, float hardness, bool antiAlias) : base(id, size, hardness, antiAlias)
		{
		}

		protected override void PutPixel(Texture2D tex, int x, int y, float alpha)
		{
			// fixed grain pattern so that repeated strokes fill the gaps the same way
			int grain = (x * 73856093) ^ (y * 19349663);
			if ((grain & 7) == 0) {
				return;
			}
			base.PutPixel(tex, x, y, alpha * 0.85f);
		}
	}

	/// <summary>Eraser: draws transparent pixels straight into a clone of the active layer.</summary>
	public class EraserWithMasking : PencilWithMasking
	{
		public EraserWithMasking()
		{
		}

		public EraserWithMasking(int id, int size, float hardness) : base(id, size, hardness, false)
		{
		}

		public override bool DoesNeedActiveLayerForDraw()
		{
			return true;
		}

		protected override void PutPixel(Texture2D tex, int x, int y, float alpha)
		{
			Color c = tex.GetPixel(x, y);
			c.a = Mathf.Min(c.a, 1f - alpha);
			tex.SetPixel(x, y, c);
		}
	}

	/// <summary>Brush whose dab takes its opacity from a mask texture.</summary>
	public class CircleBrushTexturedTool : PencilWithMasking
	{
		public CircleBrushTexturedTool()
		{
		}

		public CircleBrushTexturedTool(int id, int size, float hardness, Texture2D opacityMask) : base(id, size, hardness, false)
		{
			this.opacityMask = opacityMask;
		}

		public Texture2D opacityMask { get; set; }

		protected override void Stamp(Vector2 center, Texture2D tex)
		{
			if (opacityMask == null) {
				base.Stamp(center, tex);
				return;
			}
			float radius = Mathf.Max(0.5f, size * 0.5f);
			int r = Mathf.CeilToInt(radius);
			for (int x = (int)center.x - r; x <= (int)center.x + r; x++) {
				for (int y = (int)center.y - r; y <= (int)center.y + r; y++) {
					if (x < 0 || y < 0 || x >= tex.width || y >= tex.height) {
						continue;
					}
					if (isMasked && (m_maskLayer == null || !m_maskLayer.IsOpaqueAt(new Vector2(x, y)))) {
						continue;
					}
					float u = (x - center.x + radius) / (2f * radius);
					float v = (y - center.y + radius) / (2f * radius);
					float a = opacityMask.GetPixelBilinear(u, v).a * hardness;
					if (a > 0f) {
						PutPixel(tex, x, y, Mathf.Clamp01(a));
					}
				}
			}
		}
	}

	/// <summary>Straight line from the drag start to the current point.</summary>
	public class LineTool : PencilWithMasking
	{
		public LineTool()
		{
		}

		public LineTool(int id, int size, float hardness) : base(id, size, hardness, false)
		{
		}

		public override void OnDrawingBegin(Vector2 pixel)
		{
			startPixel = pixel;
			m_lastPixel = pixel;
			m_mouseIsPressed = true;
		}

		public override void OnDraw(Vector2 pixel)
		{
			if (!m_mouseIsPressed) {
				return;
			}
			Drawing.FillTextureOneColor(m_drawingTexture, new Color(0.5f, 0.5f, 0.5f, 0f));
			DrawSegment(startPixel, pixel);
			m_drawingTexture.Apply();
		}

		public override Texture2D OnDrawingEnd(Vector2 pixel)
		{
			if (!m_mouseIsPressed) {
				return null;
			}
			m_mouseIsPressed = false;
			Drawing.FillTextureOneColor(m_drawingTexture, new Color(0.5f, 0.5f, 0.5f, 0f));
			DrawSegment(startPixel, pixel);
			m_drawingTexture.Apply();
			return MergeDrawingIntoActiveLayer();
		}

		protected virtual void DrawSegment(Vector2 from, Vector2 to)
		{
			m_lastPixel = from;
			DrawLineTo(to, m_drawingTexture);
		}
	}

	/// <summary>Dashed line: dashes of dashLength separated by gaps of gapLength.</summary>
	public class DashLineTool : LineTool
	{
		public DashLineTool()
		{
		}

		public DashLineTool(int id, int size, float hardness, float dashLength, float gapLength) : base(id, size, hardness)
		{
			this.dashLength = dashLength;
			this.gapLength = gapLength;
		}

		public float dashLength { get; set; }
		public float gapLength { get; set; }

		protected override void DrawSegment(Vector2 from, Vector2 to)
		{
			float length = Vector2.Distance(from, to);
			if (length < 0.001f) {
				base.DrawSegment(from, to);
				return;
			}
			Vector2 dir = (to - from) / length;
			float period = Mathf.Max(1f, dashLength + gapLength);
			for (float s = 0; s < length; s += period) {
				Vector2 a = from + dir * s;
				Vector2 b = from + dir * Mathf.Min(length, s + Mathf.Max(1f, dashLength));
				base.DrawSegment(a, b);
			}
		}
	}

	/// <summary>Dotted line: dots spaced by the gap.</summary>
	public class DotLineTool : DashLineTool
	{
		public DotLineTool()
		{
		}

		public DotLineTool(int id, int size, float hardness, float dotLength, float gapLength) : base(id, size, hardness, dotLength, gapLength)
		{
		}

		protected override void DrawSegment(Vector2 from, Vector2 to)
		{
			float length = Vector2.Distance(from, to);
			Vector2 dir = length < 0.001f ? Vector2.zero : (to - from) / length;
			float period = Mathf.Max(1f, dashLength + gapLength);
			for (float s = 0; s <= length; s += period) {
				Stamp(from + dir * s, m_drawingTexture);
			}
			m_lastPixel = to;
		}
	}

	/// <summary>Regular polygon with n corners (square, triangle...).</summary>
	public class NgoneTool : FreePoligoneShapeTool
	{
		public NgoneTool()
		{
		}

		public NgoneTool(int id, int size, float initialRotation, bool keepAspectRatio, bool fromCenter, int numberOfCorners, float hardness = 1f)
			: base(id, size, initialRotation, keepAspectRatio, fromCenter, hardness)
		{
			this.numberOfCorners = numberOfCorners;
		}

		public int numberOfCorners { get; set; }

		public override List<Vector2> CreateRelativePoint()
		{
			relativePoints = GetPointForRegularPolygoneR1In00(numberOfCorners, initialRotation);
			return relativePoints;
		}
	}

	/// <summary>Circle, as a polygon of many corners.</summary>
	public class CircleTool : FreePoligoneShapeTool
	{
		public CircleTool()
		{
		}

		public CircleTool(int id, int size, bool keepAspectRatio, bool fromCenter, int iteration, float hardness = 1f)
			: base(id, size, 0, keepAspectRatio, fromCenter, hardness)
		{
			this.iteration = iteration;
		}

		public int iteration { get; set; }

		public override List<Vector2> CreateRelativePoint()
		{
			relativePoints = GetPointForRegularPolygoneR1In00(iteration, initialRotation);
			return relativePoints;
		}
	}

	/// <summary>Star with the given number of rays; inner corners at the relative inner radius.</summary>
	public class StarTool : FreePoligoneShapeTool
	{
		public StarTool()
		{
		}

		public StarTool(int id, int size, float initialRotation, bool keepAspectRatio, bool fromCenter, int numberOfRay, float relativeInnerRadius, float hardness = 1f)
			: base(id, size, initialRotation, keepAspectRatio, fromCenter, hardness)
		{
			this.numberOfRay = numberOfRay;
			this.relativeInnerRadius = relativeInnerRadius;
		}

		public int numberOfRay { get; set; }
		public float relativeInnerRadius { get; set; }

		public override List<Vector2> CreateRelativePoint()
		{
			relativePoints = GetPointForRegularPolygoneR1In00(2 * numberOfRay, initialRotation);
			for (int i = 0; i < relativePoints.Count; i++) {
				if (i % 2 == 0) {
					relativePoints[i] = relativePoints[i] * relativeInnerRadius;
				}
			}
			return relativePoints;
		}
	}

	/// <summary>
	/// Fill tool: fills the region under the tap (the mask region in the masked modes, else the
	/// area of like color) with the primary color, or with the model's fill texture.
	/// </summary>
	public class BucketTool : Tool
	{
		public BucketTool()
		{
		}

		public BucketTool(int id) : base(id, 1)
		{
		}

		public int fillTextureId { get; set; }

		public override bool DoesNeedActiveLayerForDraw()
		{
			return true;
		}

		public override void OnDrawingBegin(Vector2 pixel)
		{
			startPixel = pixel;
			m_mouseIsPressed = true;
		}

		public override void OnDraw(Vector2 pixel)
		{
		}

		public override Texture2D OnDrawingEnd(Vector2 pixel)
		{
			if (!m_mouseIsPressed) {
				return null;
			}
			m_mouseIsPressed = false;
			Texture2D tex = m_clonedActiveLayerTexture;
			if (tex == null || !IsValidPixelCoordinates(startPixel, tex)) {
				return null;
			}
			Texture2D fill = null;
			if (m_model != null && m_model.textureFillInfoContainer != null && m_activeLayer != null && m_activeLayer.drawingMode == DrawingMode.MASKED_FILLING) {
				TextureFillInfo info = m_model.textureFillInfoContainer.GetChildrenIds().Contains(fillTextureId) ? m_model.textureFillInfoContainer.GetById(fillTextureId) : null;
				if (info == null && m_model.textureFillInfoContainer.count > 0) {
					info = m_model.textureFillInfoContainer.GetById(m_model.textureFillInfoContainer.GetMinId());
				}
				fill = info != null ? info.texture : null;
			}
			if (m_maskLayer != null) {
				for (int x = 0; x < tex.width; x++) {
					for (int y = 0; y < tex.height; y++) {
						if (m_maskLayer.IsOpaqueAt(new Vector2(x, y))) {
							tex.SetPixel(x, y, FillColor(fill, x, y, tex));
						}
					}
				}
				tex.Apply();
			} else {
				Color32[] pixels = tex.GetPixels32();
				int sx = (int)startPixel.x;
				int sy = (int)startPixel.y;
				TextureUtilities.FloodFill(sx, sy, tex.width, tex.height, pixels[sy * tex.width + sx], m_primaryColor, ref pixels);
				tex.SetPixels32(pixels);
				tex.Apply();
			}
			return tex;
		}

		private Color FillColor(Texture2D fill, int x, int y, Texture2D target)
		{
			if (fill == null) {
				return m_primaryColor;
			}
			Color f = fill.GetPixel(x % fill.width, y % fill.height);
			Color c = m_primaryColor * f;
			c.a = f.a * m_primaryColor.a;
			return Layer.MixPixel(c, target.GetPixel(x, y));
		}
	}
}
