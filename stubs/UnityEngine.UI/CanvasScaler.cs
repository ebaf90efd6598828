/*
 * Stand-in for Unity's CanvasScaler, written from the app's callers (referenceResolution,
 * matchWidthOrHeight, enabled): each frame it sets its Canvas's scaleFactor from the screen size.
 * With ScaleWithScreenSize/MatchWidthOrHeight the factor blends the width and height ratios
 * logarithmically by matchWidthOrHeight; an overlay canvas's rect is sized to the screen in canvas
 * units. Disabling it puts the factor back to 1.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }

		public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

		[SerializeField]
		private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
		[SerializeField]
		protected float m_ReferencePixelsPerUnit = 100;
		[SerializeField]
		protected float m_ScaleFactor = 1;
		[SerializeField]
		protected Vector2 m_ReferenceResolution = new Vector2(800, 600);
		[SerializeField]
		protected ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
		[SerializeField]
		protected float m_MatchWidthOrHeight;

		public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
		public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }
		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); } }
		public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
		public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; } }
		public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }

		protected override void OnEnable()
		{
			base.OnEnable();
			Handle();
		}

		protected override void OnDisable()
		{
			Canvas canvas = GetComponent<Canvas>();
			if (canvas != null)
			{
				canvas.scaleFactor = 1;
				canvas.referencePixelsPerUnit = 100;
			}
			base.OnDisable();
		}

		protected virtual void Update()
		{
			Handle();
		}

		protected virtual void Handle()
		{
			Canvas canvas = GetComponent<Canvas>();
			if (canvas == null || !canvas.isRootCanvas || canvas.renderMode == RenderMode.WorldSpace)
			{
				return;
			}
			float factor = m_ScaleFactor;
			if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize && m_ReferenceResolution.x > 0 && m_ReferenceResolution.y > 0 && Screen.width > 0 && Screen.height > 0)
			{
				float widthRatio = Screen.width / m_ReferenceResolution.x;
				float heightRatio = Screen.height / m_ReferenceResolution.y;
				switch (m_ScreenMatchMode)
				{
					case ScreenMatchMode.Expand:
						factor = Mathf.Min(widthRatio, heightRatio);
						break;
					case ScreenMatchMode.Shrink:
						factor = Mathf.Max(widthRatio, heightRatio);
						break;
					default:
						float logWidth = Mathf.Log(widthRatio, 2);
						float logHeight = Mathf.Log(heightRatio, 2);
						factor = Mathf.Pow(2, Mathf.Lerp(logWidth, logHeight, m_MatchWidthOrHeight));
						break;
				}
			}
			canvas.scaleFactor = factor;
			canvas.referencePixelsPerUnit = m_ReferencePixelsPerUnit;
			RectTransform rect = canvas.transform as RectTransform;
			if (canvas.renderMode == RenderMode.ScreenSpaceOverlay && rect != null && Screen.width > 0 && Screen.height > 0)
			{
				// An overlay canvas covers the screen: its rect is the screen size in canvas units, scaled up by the factor.
				rect.sizeDelta = new Vector2(Screen.width / factor, Screen.height / factor);
				rect.localScale = new Vector3(factor, factor, factor);
				rect.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
			}
		}
	}
}
