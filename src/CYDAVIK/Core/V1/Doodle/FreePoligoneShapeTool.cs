using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Base of the shape tools: the shape is a closed polygon of relative points (unit size around
	/// 0,0), stretched over the drag rectangle (start to current point, or around the start point
	/// when drawn from the center), turned by the rotation, and outlined into the drawing surface.
	/// </summary>
	public class FreePoligoneShapeTool : Tool
	{
		public FreePoligoneShapeTool()
		{
		}

		public FreePoligoneShapeTool(int id, int size, float initialRotation, bool keepAspectRatio, bool fromCenter, float hardness) : base(id, size)
		{
			this.initialRotation = initialRotation;
			this.keepAspectRatio = keepAspectRatio;
			this.fromCenter = fromCenter;
			this.hardness = hardness;
		}

		public float initialRotation { get; set; }
		public float currentRotation { get; set; }
		public bool keepAspectRatio { get; set; }
		public bool fromCenter { get; set; }
		public float hardness { get; set; }
		public List<Vector2> relativePoints { get; set; }

		public virtual List<Vector2> CreateRelativePoint()
		{
			relativePoints = GetPointForRegularPolygoneR1In00(4, initialRotation);
			return relativePoints;
		}

		/// <summary>n points on the unit circle around 0,0, starting at the rotation angle.</summary>
		public List<Vector2> GetPointForRegularPolygoneR1In00(int n, float rotation)
		{
			List<Vector2> points = new List<Vector2>();
			for (int i = 0; i < n; i++) {
				float angle = rotation + 2f * Mathf.PI * i / n;
				points.Add(new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)));
			}
			return points;
		}

		public override void OnDrawingBegin(Vector2 pixel)
		{
			startPixel = pixel;
			m_lastPixel = pixel;
			m_mouseIsPressed = true;
			relativePoints = CreateRelativePoint();
		}

		public override void OnDraw(Vector2 pixel)
		{
			if (!m_mouseIsPressed) {
				return;
			}
			Drawing.FillTextureOneColor(m_drawingTexture, new Color(0.5f, 0.5f, 0.5f, 0f));
			DrawShape(pixel);
		}

		public override Texture2D OnDrawingEnd(Vector2 pixel)
		{
			if (!m_mouseIsPressed) {
				return null;
			}
			m_mouseIsPressed = false;
			Drawing.FillTextureOneColor(m_drawingTexture, new Color(0.5f, 0.5f, 0.5f, 0f));
			if (Vector2.Distance(startPixel, pixel) < 1f) {
				return null;
			}
			DrawShape(pixel);
			return MergeDrawingIntoActiveLayer();
		}

		protected void DrawShape(Vector2 current)
		{
			if (relativePoints == null || relativePoints.Count < 2) {
				return;
			}
			Vector2 halfSize;
			Vector2 center;
			if (fromCenter) {
				center = startPixel;
				halfSize = new Vector2(Mathf.Abs(current.x - startPixel.x), Mathf.Abs(current.y - startPixel.y));
			} else {
				center = (startPixel + current) * 0.5f;
				halfSize = new Vector2(Mathf.Abs(current.x - startPixel.x), Mathf.Abs(current.y - startPixel.y)) * 0.5f;
			}
			if (keepAspectRatio) {
				float m = Mathf.Max(halfSize.x, halfSize.y);
				halfSize = new Vector2(m, m);
			}
			float cos = Mathf.Cos(currentRotation);
			float sin = Mathf.Sin(currentRotation);
			List<Vector2> pts = new List<Vector2>();
			foreach (Vector2 p in relativePoints) {
				Vector2 s = new Vector2(p.x * halfSize.x, p.y * halfSize.y);
				pts.Add(center + new Vector2(s.x * cos - s.y * sin, s.x * sin + s.y * cos));
			}
			m_lastPixel = pts[pts.Count - 1];
			foreach (Vector2 p in pts) {
				DrawLineTo(p, m_drawingTexture);
			}
			m_drawingTexture.Apply();
		}
	}
}
