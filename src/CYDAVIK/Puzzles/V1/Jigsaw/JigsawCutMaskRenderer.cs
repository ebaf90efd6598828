/*
 * Draws, for one side of a jigsaw piece of a given size, the shape of the tab on that side: a
 * filled knob (the cut mask, "JigsawCutMask") or only its rim (the outline, "JigsawCurves").
 * White where drawn, clear elsewhere, so masks of several sides can be added together.
 */
using UnityEngine;
using Vector2Int = CYDAVIK.Puzzles.V1.DataTypes.Vector2Int;

namespace CYDAVIK.Puzzles.V1.Jigsaw
{
	public class JigsawCutMaskRenderer : MonoBehaviour
	{
		public struct TextureDefinition
		{
			public RenderTexture texture;
			/// <summary>How far the tab reaches from the edge, in pixels.</summary>
			public float drawnSize;
		}

		/// <summary>Knob radius as a part of the piece's shorter side.</summary>
		public float m_knobRadius = 0.18f;
		/// <summary>Draw only the rim of the knob (outline) instead of filling it.</summary>
		public bool m_outlineOnly;
		public float m_lineWidth = 2f;

		public TextureDefinition RenderToTexture(Vector2Int pieceSize, EdgeEnum edge)
		{
			int width = Mathf.Max(1, pieceSize.x);
			int height = Mathf.Max(1, pieceSize.y);
			float radius = Mathf.Min(width, height) * m_knobRadius;
			// the knob's centre lies inside the edge, so that the tab is joined to the piece by a neck
			float inset = radius * 0.8f;

			Vector2 centre;
			switch (edge)
			{
				case EdgeEnum.Top:
					centre = new Vector2(width * 0.5f, height - inset);
					break;
				case EdgeEnum.Bottom:
					centre = new Vector2(width * 0.5f, inset);
					break;
				case EdgeEnum.Left:
					centre = new Vector2(inset, height * 0.5f);
					break;
				default:
					centre = new Vector2(width - inset, height * 0.5f);
					break;
			}

			Color[] pixels = new Color[width * height];
			Color clear = new Color(0f, 0f, 0f, 0f);
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					float distance = Vector2.Distance(new Vector2(x + 0.5f, y + 0.5f), centre);
					bool drawn = m_outlineOnly ? Mathf.Abs(distance - radius) <= m_lineWidth * 0.5f : distance <= radius;
					pixels[y * width + x] = drawn ? Color.white : clear;
				}
			}

			Texture2D shape = new Texture2D(width, height, TextureFormat.ARGB32, false);
			shape.SetPixels(pixels);
			shape.Apply();

			RenderTexture texture = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32);
			Graphics.Blit(shape, texture);
			Destroy(shape);

			TextureDefinition result = new TextureDefinition();
			result.texture = texture;
			result.drawnSize = inset + radius;
			return result;
		}
	}
}
