/*
 * Stand-in for Unity's UI RawImage, written from the app's callers: texture, uvRect, and the
 * material the book player swaps; mainTexture is the texture.
 */
namespace UnityEngine.UI
{
	public class RawImage : MaskableGraphic
	{
		[SerializeField]
		private Texture m_Texture;
		[SerializeField]
		private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		public Texture texture
		{
			get { return m_Texture; }
			set
			{
				if (m_Texture == value)
				{
					return;
				}
				m_Texture = value;
				SetVerticesDirty();
				SetMaterialDirty();
			}
		}

		public Rect uvRect
		{
			get { return m_UVRect; }
			set { m_UVRect = value; }
		}

		public override Texture mainTexture
		{
			get
			{
				if (m_Texture == null)
				{
					return base.mainTexture;
				}
				return m_Texture;
			}
		}

		public override void SetNativeSize()
		{
			Texture tex = mainTexture;
			if (tex == null || rectTransform == null)
			{
				return;
			}
			int w = Mathf.RoundToInt(tex.width * uvRect.width);
			int h = Mathf.RoundToInt(tex.height * uvRect.height);
			rectTransform.anchorMax = rectTransform.anchorMin;
			rectTransform.sizeDelta = new Vector2(w, h);
		}
	}
}
