/*
 * Stand-in for Unity's Canvas (namespace UnityEngine), written from the app's callers: render mode,
 * world camera, scale factor (set by a CanvasScaler), sorting, root canvas, and
 * Canvas.ForceUpdateCanvases, which runs the pending layout/graphic rebuilds at once. No rendering.
 */
using UnityEngine.UI;

namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2
	}

	public enum AdditionalCanvasShaderChannels
	{
		None = 0,
		TexCoord1 = 1,
		TexCoord2 = 2,
		TexCoord3 = 4,
		Normal = 8,
		Tangent = 16
	}

	[RequireComponent(typeof(RectTransform))]
	public sealed partial class Canvas : Behaviour
	{
		[SerializeField]
		private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
		[SerializeField]
		private Camera m_Camera;
		[SerializeField]
		private float m_PlaneDistance = 100f;
		[SerializeField]
		private bool m_PixelPerfect;
		[SerializeField]
		private bool m_OverrideSorting;
		[SerializeField]
		private int m_SortingOrder;
		[SerializeField]
		private string m_SortingLayerName = "Default";
		[SerializeField]
		private float m_ScaleFactor = 1f;
		[SerializeField]
		private float m_ReferencePixelsPerUnit = 100f;

		public RenderMode renderMode
		{
			get { return m_RenderMode; }
			set { m_RenderMode = value; }
		}

		public Camera worldCamera
		{
			get { return m_Camera; }
			set { m_Camera = value; }
		}

		public float planeDistance
		{
			get { return m_PlaneDistance; }
			set { m_PlaneDistance = value; }
		}

		public bool pixelPerfect
		{
			get { return m_PixelPerfect; }
			set { m_PixelPerfect = value; }
		}

		public bool overrideSorting
		{
			get { return m_OverrideSorting; }
			set { m_OverrideSorting = value; }
		}

		public int sortingOrder
		{
			get { return m_SortingOrder; }
			set { m_SortingOrder = value; }
		}

		public string sortingLayerName
		{
			get { return m_SortingLayerName; }
			set { m_SortingLayerName = value; }
		}

		public float scaleFactor
		{
			get { return m_ScaleFactor; }
			set { m_ScaleFactor = value > 0f ? value : 1f; }
		}

		public float referencePixelsPerUnit
		{
			get { return m_ReferencePixelsPerUnit; }
			set { m_ReferencePixelsPerUnit = value; }
		}

		public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }

		public bool isRootCanvas
		{
			get
			{
				Transform parent = transform.parent;
				return parent == null || parent.GetComponentInParent<Canvas>() == null;
			}
		}

		public Canvas rootCanvas
		{
			get
			{
				Canvas root = this;
				Transform t = transform.parent;
				while (t != null)
				{
					Canvas c = t.GetComponent<Canvas>();
					if (c != null)
					{
						root = c;
					}
					t = t.parent;
				}
				return root;
			}
		}

		public static void ForceUpdateCanvases()
		{
			CanvasUpdateRegistry.PerformUpdate();
		}
	}
}
