/*
 * Stand-in for Unity's CanvasRenderer (namespace UnityEngine): holds the colour/alpha a Graphic's
 * cross-fades set. No drawing.
 */
namespace UnityEngine
{
	public sealed partial class CanvasRenderer : Component
	{
		private Color m_Color = Color.white;

		public bool cull { get; set; }

		public Color GetColor()
		{
			return m_Color;
		}

		public void SetColor(Color color)
		{
			m_Color = color;
		}

		public float GetAlpha()
		{
			return m_Color.a;
		}

		public void SetAlpha(float alpha)
		{
			m_Color.a = alpha;
		}

		public void Clear()
		{
		}
	}
}
