using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// The view of one layer of the drawing document: shows the layer texture on the Image (or
	/// RawImage) of its GameObject, placed at the layer rect inside the document.
	/// </summary>
	public class LayerView : MonoBehaviour
	{
		private Texture2D m_texture;
		private Color m_color = Color.white;

		public int id { get; set; }
		public int docWidth { get; set; }
		public int docHeight { get; set; }
		public Rect rect { get; set; }
		public bool isMask { get; set; }
		public DrawingMode drawingMode { get; set; }
		public string tagMarker { get; set; }
		public Rect textureRect { get; set; }

		public Texture2D texture
		{
			get { return m_texture; }
			set { SetTexture(value); }
		}

		public void SetTexture(Texture2D tex)
		{
			m_texture = tex;
			Image image = GetComponent<Image>();
			if (image != null) {
				if (tex == null) {
					image.sprite = null;
				} else {
					Rect spriteRect = textureRect == default(Rect) ? new Rect(0, 0, tex.width, tex.height) : textureRect;
					image.sprite = Sprite.Create(tex, spriteRect, new Vector2(0.5f, 0.5f));
					image.sprite.name = "layer_" + id;
				}
				return;
			}
			RawImage raw = GetComponent<RawImage>();
			if (raw != null) {
				raw.texture = tex;
			}
		}

		public void SetTextureRect(Rect rect)
		{
			textureRect = rect;
			if (m_texture != null) {
				SetTexture(m_texture);
			}
		}

		public void SetRect(Rect newRect)
		{
			rect = newRect;
			RectTransform rt = transform as RectTransform;
			if (rt != null) {
				rt.sizeDelta = newRect.size;
			}
			Vector3 pos = newRect.center - new Vector2(0.5f * docWidth, 0.5f * docHeight);
			transform.localPosition = new Vector3(pos.x, pos.y, transform.localPosition.z);
		}

		public void SetColor(Color color)
		{
			m_color = color;
			Graphic graphic = GetComponent<Graphic>();
			if (graphic != null) {
				graphic.color = color;
			}
		}

		public Color GetColor()
		{
			return m_color;
		}

		/// <summary>True when the layer has a visible pixel at this document position.</summary>
		public bool IsOpaqueAt(Vector2 posInDocument)
		{
			if (m_texture == null || !rect.Contains(posInDocument) || rect.width <= 0 || rect.height <= 0) {
				return false;
			}
			int x = (int)((posInDocument.x - rect.x) * m_texture.width / rect.width);
			int y = (int)((posInDocument.y - rect.y) * m_texture.height / rect.height);
			if (x < 0 || y < 0 || x >= m_texture.width || y >= m_texture.height) {
				return false;
			}
			return m_texture.GetPixel(x, y).a > 0.1f;
		}

		/// <summary>
		/// The topmost mask layer that has a visible pixel under the point (null if none); the
		/// masked drawing modes keep strokes inside it.
		/// </summary>
		public LayerView GetMaskingLayer(Vector2 posInTexture)
		{
			if (LayerViewSet.instance == null) {
				return null;
			}
			var layers = LayerViewSet.instance.GetAllLayers();
			for (int i = layers.Count - 1; i >= 0; i--) {
				LayerView l = layers[i];
				if (l != null && l.isMask && l.IsOpaqueAt(posInTexture)) {
					return l;
				}
			}
			return null;
		}
	}
}
