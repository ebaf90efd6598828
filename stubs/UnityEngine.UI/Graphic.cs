/*
 * Stand-in for Unity's UI Graphic and MaskableGraphic, written from the app's callers: colour,
 * material (a shared default UI material when none is set), materialForRendering, mainTexture,
 * raycastTarget, rectTransform, canvas, canvasRenderer, cross-fades (applied at once: no drawing)
 * and the hit test the GraphicRaycaster uses.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(CanvasRenderer))]
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour, ICanvasElement
	{
		private static Material s_DefaultUI;

		[SerializeField]
		protected Material m_Material;
		[SerializeField]
		private Color m_Color = Color.white;
		[SerializeField]
		private bool m_RaycastTarget = true;

		private RectTransform m_RectTransform;
		private CanvasRenderer m_CanvasRenderer;

		public static Material defaultGraphicMaterial
		{
			get
			{
				if (s_DefaultUI == null)
				{
					s_DefaultUI = new Material(Shader.Find("UI/Default"));
					s_DefaultUI.name = "Default UI Material";
				}
				return s_DefaultUI;
			}
		}

		public virtual Material defaultMaterial
		{
			get { return defaultGraphicMaterial; }
		}

		public virtual Color color
		{
			get { return m_Color; }
			set
			{
				if (m_Color == value)
				{
					return;
				}
				m_Color = value;
				SetVerticesDirty();
			}
		}

		public virtual bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultMaterial; }
			set
			{
				if (m_Material == value)
				{
					return;
				}
				m_Material = value;
				SetMaterialDirty();
			}
		}

		public virtual Material materialForRendering
		{
			get { return material; }
		}

		public virtual Texture mainTexture
		{
			get { return material != null && material.mainTexture != null ? material.mainTexture : Texture2D.whiteTexture; }
		}

		public RectTransform rectTransform
		{
			get
			{
				if (m_RectTransform == null)
				{
					m_RectTransform = transform as RectTransform;
					if (m_RectTransform == null)
					{
						m_RectTransform = GetComponent<RectTransform>();
					}
				}
				return m_RectTransform;
			}
		}

		public Canvas canvas
		{
			get { return GetComponentInParent<Canvas>(); }
		}

		public CanvasRenderer canvasRenderer
		{
			get
			{
				if (m_CanvasRenderer == null)
				{
					m_CanvasRenderer = GetComponent<CanvasRenderer>();
					if (m_CanvasRenderer == null)
					{
						m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
					}
				}
				return m_CanvasRenderer;
			}
		}

		/// Order of this graphic among the graphics of its canvas (later is drawn on top); -1 when not under a canvas.
		public int depth
		{
			get
			{
				Canvas c = canvas;
				if (c == null)
				{
					return -1;
				}
				Graphic[] all = c.GetComponentsInChildren<Graphic>();
				return System.Array.IndexOf(all, this);
			}
		}

		public virtual void SetAllDirty()
		{
			SetLayoutDirty();
			SetVerticesDirty();
			SetMaterialDirty();
		}

		public virtual void SetLayoutDirty()
		{
		}

		public virtual void SetVerticesDirty()
		{
		}

		public virtual void SetMaterialDirty()
		{
		}

		public virtual void SetNativeSize()
		{
		}

		public virtual void Rebuild(CanvasUpdate update)
		{
		}

		public virtual void LayoutComplete()
		{
		}

		public virtual void GraphicUpdateComplete()
		{
		}

		public virtual bool Raycast(Vector2 sp, Camera eventCamera)
		{
			if (!isActiveAndEnabled)
			{
				return false;
			}
			return CanvasGroup.Allows(transform, false);
		}

		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
		}

		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
		{
			if (!useRGB && !useAlpha)
			{
				return;
			}
			Color current = canvasRenderer.GetColor();
			Color target = targetColor;
			if (!useRGB)
			{
				target = new Color(current.r, current.g, current.b, targetColor.a);
			}
			else if (!useAlpha)
			{
				target = new Color(targetColor.r, targetColor.g, targetColor.b, current.a);
			}
			canvasRenderer.SetColor(target);
		}

		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			canvasRenderer.SetAlpha(alpha);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			SetAllDirty();
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
		[SerializeField]
		private bool m_Maskable = true;

		public bool maskable
		{
			get { return m_Maskable; }
			set { m_Maskable = value; }
		}
	}
}
