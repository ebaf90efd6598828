/*
 * Something the player drags: a piece's preview in the tray, or the piece itself on the board.
 * While dragged, its drag icon follows the pointer. On release it reports success or failure:
 * an item set to succeed inside its drop zone (a piece taken back to the tray) succeeds when
 * dropped there; otherwise (a preview taken out of the tray) it succeeds when dropped outside it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.Puzzles.V1
{
	public class DragItem : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public GameObject m_dragIcon;
		public RectTransform m_dropZone;
		public bool m_successInsideDropZone;

		public event Action<PointerEventData> BeginDrag;
		public event Action<PointerEventData> DropSuccess;
		public event Action<PointerEventData> DropFail;
		public event Action<PointerEventData> Click;

		private Image m_image;
		private Vector3 m_grabOffset;
		private bool m_isDragging;

		public Image image
		{
			get
			{
				if (m_image == null)
				{
					m_image = GetComponent<Image>();
				}
				return m_image;
			}
		}

		public bool isDragging
		{
			get { return m_isDragging; }
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			if (!enabled)
			{
				return;
			}

			m_isDragging = true;
			if (m_dragIcon != null)
			{
				m_dragIcon.SetActive(true);
				m_dragIcon.transform.SetAsLastSibling();
				m_grabOffset = m_dragIcon == gameObject ? transform.position - PointerToWorld(eventData) : Vector3.zero;
				m_dragIcon.transform.position = PointerToWorld(eventData) + m_grabOffset;
			}

			if (BeginDrag != null)
			{
				BeginDrag(eventData);
			}
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (!enabled || !m_isDragging)
			{
				return;
			}

			if (m_dragIcon != null)
			{
				m_dragIcon.transform.position = PointerToWorld(eventData) + m_grabOffset;
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			m_isDragging = false;
			if (m_dragIcon != null && m_dragIcon != gameObject)
			{
				m_dragIcon.SetActive(false);
			}

			bool insideZone = m_dropZone != null && eventData != null
				&& RectTransformUtility.RectangleContainsScreenPoint(m_dropZone, eventData.position, eventData.pressEventCamera);

			if (insideZone == m_successInsideDropZone)
			{
				if (DropSuccess != null)
				{
					DropSuccess(eventData);
				}
			}
			else if (DropFail != null)
			{
				DropFail(eventData);
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (!enabled || eventData.dragging)
			{
				return;
			}

			if (Click != null)
			{
				Click(eventData);
			}
		}

		private static Vector3 PointerToWorld(PointerEventData eventData)
		{
			Camera cam = eventData.pressEventCamera != null ? eventData.pressEventCamera : Camera.main;
			if (cam == null)
			{
				return eventData.position;
			}
			return cam.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 1f));
		}
	}
}
