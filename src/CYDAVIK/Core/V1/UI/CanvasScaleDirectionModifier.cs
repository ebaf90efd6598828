/*
 * Applies the stored CanvasScaleDirection to the CanvasScaler on the same GameObject:
 * matchWidthOrHeight 0 (match width) for HORIZONTAL, 1 (match height) for VERTICAL, and the
 * inspector value kept for DEFAULT.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.UI
{
	public class CanvasScaleDirectionModifier : MonoBehaviour
	{
		private CanvasScaleDirection m_scaleDirection;
		private CanvasScaler m_canvasScaler;

		void Awake()
		{
			m_canvasScaler = GetComponent<CanvasScaler>();
			if(m_canvasScaler == null)
			{
				Debug.LogError("No canvas scaler found on this game object. It's either missing, or this component is not on the canvas root.");
			}
		}

		void Start()
		{
			Refresh();
		}

		void OnEnable()
		{
			Refresh();
		}

		/// <summary>
		/// Runs from both OnEnable and Start, so it runs twice on first activation; OnEnable also
		/// re-applies it on each later reactivation, picking up any direction changed since.
		/// </summary>
		public void Refresh()
		{
			m_scaleDirection = CanvasScaleDirection.Find();
			if(m_scaleDirection != null)
			{
				if(m_canvasScaler == null)
				{
					Debug.LogError("No canvas scaler found on this game object. It's either missing, or this component is not on the canvas root.");
					return;
				}
				switch(m_scaleDirection.direction)
				{
					case CanvasScaleDirection.CanvasScaleDirectionEnum.HORIZONTAL:
						m_canvasScaler.matchWidthOrHeight = 0;
						break;
					case CanvasScaleDirection.CanvasScaleDirectionEnum.VERTICAL:
						m_canvasScaler.matchWidthOrHeight = 1;
						break;
					case CanvasScaleDirection.CanvasScaleDirectionEnum.DEFAULT:
						// do nothing, will be set in the inspector
						break;
				}
			}
			else
			{
				Debug.LogError("CanvasScaleDirection.Find() returned null. Check that it exists during AppInit!");
			}
		}
	}
}
