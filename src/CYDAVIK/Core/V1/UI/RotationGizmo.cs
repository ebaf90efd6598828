/*
 * The handle shown over a selected jigsaw piece. Dragging its rotation handle turns it (the piece
 * follows through RotationStart/Rotate/RotationEnd); dragging its body moves the piece
 * (BeginMove/Move/EndMove); a click turns the piece by a quarter. Deselect hides it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.Core.V1.UI
{
	public class RotationGizmo : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public RectTransform m_rotationHandle;

		public event Action<RotationGizmo, Transform> RotationStart;
		public event Action<RotationGizmo, Transform> Rotate;
		public event Action<RotationGizmo, Transform> RotationEnd;
		public event Action<RotationGizmo> Deselected;
		public event Action<RotationGizmo, PointerEventData> BeginMove;
		public event Action<RotationGizmo, PointerEventData> Move;
		public event Action<RotationGizmo, PointerEventData> EndMove;
		public event Action<RotationGizmo, BaseEventData> Click;

		private RectTransform m_target;
		private Transform m_board;
		private bool m_isRotating;
		private bool m_isMoving;
		private bool m_isEnding;
		private Vector2 m_lastPointer;

		/// <summary>Shows the gizmo over the target, turned as the piece was last turned.</summary>
		public void Set(RectTransform target, Transform board, Quaternion rotation)
		{
			m_target = target;
			m_board = board;
			gameObject.SetActive(true);
			transform.position = target.position;
			transform.rotation = rotation;
			transform.SetAsLastSibling();
		}

		public void AddRotation(float degrees)
		{
			transform.rotation = transform.rotation * Quaternion.Euler(0f, 0f, degrees);
		}

		public void Deselect()
		{
			m_isRotating = false;
			m_isMoving = false;
			m_target = null;
			m_board = null;
			gameObject.SetActive(false);

			if (Deselected != null)
			{
				Deselected(this);
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.dragging)
			{
				return;
			}

			if (Click != null)
			{
				Click(this, eventData);
			}
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			m_lastPointer = eventData.position;
			if (m_rotationHandle != null && RectTransformUtility.RectangleContainsScreenPoint(m_rotationHandle, eventData.pressPosition, eventData.pressEventCamera))
			{
				m_isRotating = true;
				if (RotationStart != null)
				{
					RotationStart(this, transform);
				}
			}
			else
			{
				m_isMoving = true;
				if (BeginMove != null)
				{
					BeginMove(this, eventData);
				}
			}
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (m_isRotating)
			{
				Vector2 centre = RectTransformUtility.WorldToScreenPoint(eventData.pressEventCamera, transform.position);
				Vector2 from = m_lastPointer - centre;
				Vector2 to = eventData.position - centre;
				float angle = (float)(System.Math.Atan2(to.y, to.x) - System.Math.Atan2(from.y, from.x)) * Mathf.Rad2Deg;
				AddRotation(angle);
				m_lastPointer = eventData.position;

				if (Rotate != null)
				{
					Rotate(this, transform);
				}
			}
			else if (m_isMoving)
			{
				if (Move != null)
				{
					Move(this, eventData);
				}
				if (m_target != null)
				{
					transform.position = m_target.position;
				}
			}
		}

		/// <summary>Ends the current turn or move; with nothing under way it ends a move, so the piece is dropped where it is.</summary>
		public void OnEndDrag(PointerEventData eventData)
		{
			if (m_isRotating)
			{
				m_isRotating = false;
				if (RotationEnd != null)
				{
					RotationEnd(this, transform);
				}
				return;
			}

			if (m_isEnding)
			{
				return;
			}

			m_isEnding = true;
			m_isMoving = false;
			if (EndMove != null)
			{
				EndMove(this, eventData);
			}
			m_isEnding = false;
		}
	}
}
