/*
 * Stand-in for Unity's UI Image, written from the app's callers: sprite / overrideSprite, type and
 * fill settings (fillAmount kept in 0..1), preserveAspect, mainTexture (the sprite's texture, whose
 * pixels the colouring code reads), SetNativeSize (sizes the rect to the sprite) and the layout sizes.
 */
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }

		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

		[SerializeField]
		private Sprite m_Sprite;
		[System.NonSerialized]
		private Sprite m_OverrideSprite;
		[SerializeField]
		private Type m_Type = Type.Simple;
		[SerializeField]
		private bool m_PreserveAspect;
		[SerializeField]
		private bool m_FillCenter = true;
		[SerializeField]
		private FillMethod m_FillMethod = FillMethod.Radial360;
		[SerializeField]
		private float m_FillAmount = 1.0f;
		[SerializeField]
		private bool m_FillClockwise = true;
		[SerializeField]
		private int m_FillOrigin;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set
			{
				if (m_Sprite == value)
				{
					return;
				}
				m_Sprite = value;
				SetAllDirty();
			}
		}

		public Sprite overrideSprite
		{
			get { return m_OverrideSprite == null ? sprite : m_OverrideSprite; }
			set
			{
				if (m_OverrideSprite == value)
				{
					return;
				}
				m_OverrideSprite = value;
				SetAllDirty();
			}
		}

		public Type type
		{
			get { return m_Type; }
			set { m_Type = value; }
		}

		public bool preserveAspect
		{
			get { return m_PreserveAspect; }
			set { m_PreserveAspect = value; }
		}

		public bool fillCenter
		{
			get { return m_FillCenter; }
			set { m_FillCenter = value; }
		}

		public FillMethod fillMethod
		{
			get { return m_FillMethod; }
			set { m_FillMethod = value; }
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}

		public bool fillClockwise
		{
			get { return m_FillClockwise; }
			set { m_FillClockwise = value; }
		}

		public int fillOrigin
		{
			get { return m_FillOrigin; }
			set { m_FillOrigin = value; }
		}

		public override Texture mainTexture
		{
			get
			{
				Sprite active = overrideSprite;
				if (active == null)
				{
					return base.mainTexture;
				}
				return active.texture;
			}
		}

		public float pixelsPerUnit
		{
			get
			{
				float spritePixelsPerUnit = 100;
				Sprite active = overrideSprite;
				if (active != null)
				{
					spritePixelsPerUnit = active.pixelsPerUnit;
				}
				float referencePixelsPerUnit = 100;
				Canvas c = canvas;
				if (c != null)
				{
					referencePixelsPerUnit = c.referencePixelsPerUnit;
				}
				return spritePixelsPerUnit / referencePixelsPerUnit;
			}
		}

		public override void SetNativeSize()
		{
			Sprite active = overrideSprite;
			if (active == null || rectTransform == null)
			{
				return;
			}
			float w = active.rect.width / pixelsPerUnit;
			float h = active.rect.height / pixelsPerUnit;
			rectTransform.anchorMax = rectTransform.anchorMin;
			rectTransform.sizeDelta = new Vector2(w, h);
			SetAllDirty();
		}

		public virtual float minWidth { get { return 0; } }

		public virtual float preferredWidth
		{
			get { return overrideSprite == null ? 0 : overrideSprite.rect.width / pixelsPerUnit; }
		}

		public virtual float flexibleWidth { get { return -1; } }

		public virtual float minHeight { get { return 0; } }

		public virtual float preferredHeight
		{
			get { return overrideSprite == null ? 0 : overrideSprite.rect.height / pixelsPerUnit; }
		}

		public virtual float flexibleHeight { get { return -1; } }

		public virtual int layoutPriority { get { return 0; } }
	}
}
