/*
 * Resizes a RectTransform frame from pointer drags. Each OnDrag converts pointer movement into
 * texture coordinates through the DrawingController chosen in Start. It splits that movement into
 * signed steps along the frame's right and down axes and accumulates them into a running width and
 * height. Their average, clamped to the minimum size, is applied to both sides, and the controller
 * raises OnScale during the drag and OnEndScale when it ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.ArtActivities.UI
{
	public class ScaleController : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

		[SerializeField]
		RectTransform m_frame;

		[SerializeField]
		Vector2 m_minSizeFrame;
		public  Vector2 minSizeFrame {
			get {
				return m_minSizeFrame;
			}
		}

		/// <summary>
		/// Must be set by Start before any drag, because both OnBeginDrag and OnDrag call it.
		/// </summary>
		DrawingController m_drawingController;

		Vector3 m_prevMousePosition = Vector3.zero;
		Vector3 m_currMousePosition = Vector3.zero;
		/// <summary>
		/// Running width and height, seeded from the frame size at drag start and kept separate
		/// even though the frame only shows their average.
		/// </summary>
		Vector2 m_scaledSize = Vector2.zero;

		public event ActionDelegate OnScale;
		public event ActionDelegate OnEndScale;

		public delegate void ActionDelegate();

		public void OnBeginDrag(PointerEventData eventData)
		{
			Vector2 pos = m_drawingController.ConvertScreenToTextureCoord (Input.mousePosition);
			// Both positions at zero marks the first drag, when there is no earlier position to
			// carry into m_prevMousePosition.
			if (m_prevMousePosition == Vector3.zero && m_currMousePosition == Vector3.zero)
				m_currMousePosition = new Vector3 (pos.x, pos.y, 0);
			else 
			{
				m_prevMousePosition = m_currMousePosition;
				m_currMousePosition = new Vector3 (pos.x, pos.y, 0);
			}

			m_scaledSize = m_frame.sizeDelta;
		}

		public void OnDrag(PointerEventData eventData)
		{
			Vector2 pos = m_drawingController.ConvertScreenToTextureCoord (Input.mousePosition);
			m_prevMousePosition = m_currMousePosition;
			m_currMousePosition = new Vector3 (pos.x, pos.y, 0);

			Vector3 relativePosition = m_currMousePosition - m_prevMousePosition;

			// X
			Vector3 deltaX = Vector3.Project (relativePosition, m_frame.transform.right);
			// Y
			Vector3 deltaY = Vector3.Project (relativePosition, -m_frame.transform.up);

			// Projection drops direction, so the dot-product sign restores it: moving along the
			// right axis grows the width, and moving against it shrinks the width.
			float scaledValueX = Vector3.Dot (deltaX, m_frame.transform.right) > 0 ? deltaX.magnitude : -deltaX.magnitude;
			float scaledValueY = Vector3.Dot (deltaY, -m_frame.transform.up) > 0 ? deltaY.magnitude : -deltaY.magnitude;

			m_scaledSize.x += scaledValueX;
			m_scaledSize.y += scaledValueY;

			// Merging width and height keeps the frame uniform. For example, a start of (100,100)
			// with a drag of +10 right and +4 down gives (110,104), so both sides become 107,
			// never below m_minSizeFrame.
			float averageScaledValue = (m_scaledSize.x + m_scaledSize.y) / 2;
			float finalX = Mathf.Clamp (averageScaledValue, m_minSizeFrame.x, float.MaxValue);
			float finalY = Mathf.Clamp (averageScaledValue, m_minSizeFrame.y, float.MaxValue);

			m_frame.sizeDelta = new Vector2 (finalX, finalY);

			if (OnScale != null)
				OnScale ();
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (OnEndScale != null)
				OnEndScale ();
		}

		void Start()
		{
			var drawingControllerArr = FindObjectsOfType<DrawingController> ();
			if (drawingControllerArr == null) 
			{
				Debug.LogError ("DrawingController is not founf in ScaleController");
				return;
			}

			// Among the DrawingController components found, the last enabled one is kept and every
			// disabled one is destroyed.
			foreach (var controller in drawingControllerArr) 
			{
				if (controller.enabled)
					m_drawingController = controller;
				else
					Destroy (controller);
			}
		}
	}
}
