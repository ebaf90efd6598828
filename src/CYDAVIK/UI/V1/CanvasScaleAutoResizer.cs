/*
 * Picks a CanvasScaler reference resolution and match mode from the screen aspect category once at
 * Start; Resize can be called again after the aspect changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.UI.V1
{
	public class CanvasScaleAutoResizer : MonoBehaviour 
	{
		private CanvasScaler m_canvasScaler;

		private void Awake()
		{
			m_canvasScaler = GetComponent<CanvasScaler>();
			if(m_canvasScaler == null)
			{
				Debug.LogError("No canvas scaler found on this game object. It's either missing, or this component is not on the canvas root.");
			}
		}

		private void Start()
		{
			if(m_canvasScaler != null)
			{
				Resize();
			}
		}

		public void Resize()
		{
			// Example: aspect 1.5 falls in LT_16_9, giving 960x768 matched on width; LT_4_3 has no
			// case and keeps the current settings.
			CanvasScaleInfo.Ratio ratio = CanvasScaleInfo.GetAspectRatio();
			switch(ratio)
			{
				case CanvasScaleInfo.Ratio.APPROX_4_3:
					m_canvasScaler.referenceResolution = new Vector2(1024, 768);
					m_canvasScaler.matchWidthOrHeight = 0f;
					break;
				case CanvasScaleInfo.Ratio.LT_16_9:
					m_canvasScaler.referenceResolution = new Vector2(960, 768);
					m_canvasScaler.matchWidthOrHeight = 0f;
					break;
				case CanvasScaleInfo.Ratio.GT_16_9:
					m_canvasScaler.referenceResolution = new Vector2(1024, 540);
					m_canvasScaler.matchWidthOrHeight = 1f;
					break;
			}
			// The off-on toggle sends the scaler through its enable path again so the new values
			// take effect at once.
			m_canvasScaler.enabled = false;
			m_canvasScaler.enabled = true;
		}
	}
}
