/*
 * Stand-in for Unity's UI ScrollRect, written from the app's callers: content, viewport, horizontal /
 * vertical, movementType, inertia, velocity, normalizedPosition / horizontalNormalizedPosition /
 * verticalNormalizedPosition (from where the content's rect lies against the viewport's rect),
 * onValueChanged(Vector2), StopMovement, scrollbars. A drag moves the content with the pointer
 * (clamped or rubber-banded at the ends); after the drag it coasts with inertia and springs back,
 * once a frame, raising onValueChanged whenever the position changed.
 */
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
	{
		public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }

		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField]
		private RectTransform m_Content;
		[SerializeField]
		private bool m_Horizontal = true;
		[SerializeField]
		private bool m_Vertical = true;
		[SerializeField]
		private MovementType m_MovementType = MovementType.Elastic;
		[SerializeField]
		private float m_Elasticity = 0.1f;
		[SerializeField]
		private bool m_Inertia = true;
		[SerializeField]
		private float m_DecelerationRate = 0.135f;
		[SerializeField]
		private float m_ScrollSensitivity = 1.0f;
		[SerializeField]
		private RectTransform m_Viewport;
		[SerializeField]
		private Scrollbar m_HorizontalScrollbar;
		[SerializeField]
		private Scrollbar m_VerticalScrollbar;
		[SerializeField]
		private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		private Vector2 m_PointerStartLocalCursor = Vector2.zero;
		private Vector2 m_ContentStartPosition = Vector2.zero;
		private Vector2 m_Velocity;
		private bool m_Dragging;
		private Vector2 m_PrevPosition = Vector2.zero;
		private Vector2 m_PrevNormalized = new Vector2(float.NaN, float.NaN);

		protected ScrollRect() { }

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
		public float elasticity { get { return m_Elasticity; } set { m_Elasticity = value; } }
		public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
		public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
		public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public Scrollbar horizontalScrollbar { get { return m_HorizontalScrollbar; } set { m_HorizontalScrollbar = value; } }
		public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }
		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public Vector2 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		protected RectTransform viewRect
		{
			get { return m_Viewport != null ? m_Viewport : transform as RectTransform; }
		}

		/// The content's rect in the viewport's local space (min and max corners).
		private void GetContentBounds(out Vector2 min, out Vector2 max)
		{
			min = max = Vector2.zero;
			RectTransform view = viewRect;
			if (m_Content == null || view == null)
			{
				return;
			}
			Rect r = m_Content.rect;
			Vector3 a = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(r.xMin, r.yMin, 0f)));
			Vector3 b = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(r.xMax, r.yMax, 0f)));
			min = new Vector2(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y));
			max = new Vector2(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
		}

		private Rect viewBounds
		{
			get { return viewRect != null ? viewRect.rect : new Rect(0, 0, 0, 0); }
		}

		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set
			{
				SetNormalizedPosition(value.x, 0);
				SetNormalizedPosition(value.y, 1);
			}
		}

		public float horizontalNormalizedPosition
		{
			get { return GetNormalizedPosition(0); }
			set { SetNormalizedPosition(value, 0); }
		}

		public float verticalNormalizedPosition
		{
			get { return GetNormalizedPosition(1); }
			set { SetNormalizedPosition(value, 1); }
		}

		private float GetNormalizedPosition(int axis)
		{
			Vector2 contentMin, contentMax;
			GetContentBounds(out contentMin, out contentMax);
			Rect view = viewBounds;
			float contentSize = contentMax[axis] - contentMin[axis];
			float viewSize = view.size[axis];
			if (contentSize <= viewSize)
			{
				return (view.min[axis] > contentMin[axis]) ? 1 : 0;
			}
			return (view.min[axis] - contentMin[axis]) / (contentSize - viewSize);
		}

		protected virtual void SetNormalizedPosition(float value, int axis)
		{
			if (m_Content == null)
			{
				return;
			}
			Vector2 contentMin, contentMax;
			GetContentBounds(out contentMin, out contentMax);
			Rect view = viewBounds;
			float hiddenLength = (contentMax[axis] - contentMin[axis]) - view.size[axis];
			float contentBoundsMinPosition = view.min[axis] - value * hiddenLength;
			Vector3 localPosition = m_Content.localPosition;
			float newLocalPosition = localPosition[axis] + contentBoundsMinPosition - contentMin[axis];
			if (Mathf.Abs(localPosition[axis] - newLocalPosition) > 0.01f)
			{
				localPosition[axis] = newLocalPosition;
				m_Content.localPosition = localPosition;
				m_Velocity[axis] = 0;
			}
		}

		public virtual void StopMovement()
		{
			m_Velocity = Vector2.zero;
		}

		/// How far the content must move on each axis to be back within the view (zero when unrestricted or in place).
		private Vector2 CalculateOffset(Vector2 delta)
		{
			Vector2 offset = Vector2.zero;
			if (m_MovementType == MovementType.Unrestricted)
			{
				return offset;
			}
			Vector2 min, max;
			GetContentBounds(out min, out max);
			min += delta;
			max += delta;
			Rect view = viewBounds;
			for (int axis = 0; axis < 2; axis++)
			{
				if (axis == 0 ? !m_Horizontal : !m_Vertical)
				{
					continue;
				}
				float contentSize = max[axis] - min[axis];
				float viewSize = view.size[axis];
				if (contentSize < viewSize)
				{
					// Content smaller than the view: keep it where its pivot puts it inside the view.
					float pivot = m_Content != null ? m_Content.pivot[axis] : 0.5f;
					float excess = viewSize - contentSize;
					min[axis] -= excess * pivot;
					max[axis] += excess * (1 - pivot);
				}
				if (min[axis] > view.min[axis])
				{
					offset[axis] = view.min[axis] - min[axis];
				}
				else if (max[axis] < view.max[axis])
				{
					offset[axis] = view.max[axis] - max[axis];
				}
			}
			return offset;
		}

		private static float RubberDelta(float overStretching, float viewSize)
		{
			if (viewSize <= 0f)
			{
				return overStretching;
			}
			return (1 - (1 / ((Mathf.Abs(overStretching) * 0.55f / viewSize) + 1))) * viewSize * Mathf.Sign(overStretching);
		}

		protected virtual void SetContentAnchoredPosition(Vector2 position)
		{
			if (!m_Horizontal)
			{
				position.x = m_Content.anchoredPosition.x;
			}
			if (!m_Vertical)
			{
				position.y = m_Content.anchoredPosition.y;
			}
			if (position != m_Content.anchoredPosition)
			{
				m_Content.anchoredPosition = position;
			}
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			m_Velocity = Vector2.zero;
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
			{
				return;
			}
			m_PointerStartLocalCursor = Vector2.zero;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
			m_ContentStartPosition = m_Content.anchoredPosition;
			m_PrevPosition = m_Content.anchoredPosition;
			m_Dragging = true;
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			m_Dragging = false;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
			{
				return;
			}
			Vector2 localCursor;
			if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out localCursor))
			{
				return;
			}
			Vector2 pointerDelta = localCursor - m_PointerStartLocalCursor;
			Vector2 position = m_ContentStartPosition + pointerDelta;
			Vector2 offset = CalculateOffset(position - m_Content.anchoredPosition);
			position += offset;
			if (m_MovementType == MovementType.Elastic)
			{
				Rect view = viewBounds;
				if (offset.x != 0)
				{
					position.x = position.x - RubberDelta(offset.x, view.size.x);
				}
				if (offset.y != 0)
				{
					position.y = position.y - RubberDelta(offset.y, view.size.y);
				}
			}
			SetContentAnchoredPosition(position);
		}

		public virtual void OnScroll(PointerEventData data)
		{
			if (!IsActive() || m_Content == null)
			{
				return;
			}
			Vector2 delta = data.scrollDelta;
			delta.y *= -1;
			if (m_Vertical && !m_Horizontal)
			{
				if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
				{
					delta.y = delta.x;
				}
				delta.x = 0;
			}
			if (m_Horizontal && !m_Vertical)
			{
				if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
				{
					delta.x = delta.y;
				}
				delta.y = 0;
			}
			Vector2 position = m_Content.anchoredPosition + delta * m_ScrollSensitivity;
			if (m_MovementType == MovementType.Clamped)
			{
				position += CalculateOffset(position - m_Content.anchoredPosition);
			}
			SetContentAnchoredPosition(position);
		}

		protected virtual void LateUpdate()
		{
			if (m_Content == null)
			{
				return;
			}
			float deltaTime = Time.unscaledDeltaTime;
			Vector2 offset = CalculateOffset(Vector2.zero);
			if (!m_Dragging && (offset != Vector2.zero || m_Velocity != Vector2.zero) && deltaTime > 0f)
			{
				Vector2 position = m_Content.anchoredPosition;
				for (int axis = 0; axis < 2; axis++)
				{
					if (m_MovementType == MovementType.Elastic && offset[axis] != 0)
					{
						float speed = m_Velocity[axis];
						position[axis] = Mathf.SmoothDamp(m_Content.anchoredPosition[axis], m_Content.anchoredPosition[axis] + offset[axis], ref speed, m_Elasticity, Mathf.Infinity, deltaTime);
						if (Mathf.Abs(speed) < 1)
						{
							speed = 0;
						}
						m_Velocity[axis] = speed;
					}
					else if (m_Inertia)
					{
						float speed = m_Velocity[axis] * Mathf.Pow(m_DecelerationRate, deltaTime);
						if (Mathf.Abs(speed) < 1)
						{
							speed = 0;
						}
						m_Velocity[axis] = speed;
						position[axis] += speed * deltaTime;
					}
					else
					{
						m_Velocity[axis] = 0;
					}
				}
				if (m_MovementType == MovementType.Clamped)
				{
					offset = CalculateOffset(position - m_Content.anchoredPosition);
					position += offset;
				}
				SetContentAnchoredPosition(position);
			}
			if (m_Dragging && m_Inertia && deltaTime > 0f)
			{
				Vector2 newVelocity = (m_Content.anchoredPosition - m_PrevPosition) / deltaTime;
				m_Velocity = Vector2.Lerp(m_Velocity, newVelocity, deltaTime * 10);
			}
			Vector2 normalized = normalizedPosition;
			if (normalized != m_PrevNormalized || m_Content.anchoredPosition != m_PrevPosition)
			{
				bool first = float.IsNaN(m_PrevNormalized.x);
				m_PrevNormalized = normalized;
				m_PrevPosition = m_Content.anchoredPosition;
				if (!first)
				{
					if (m_HorizontalScrollbar != null)
					{
						m_HorizontalScrollbar.SetValueWithoutNotify(normalized.x);
					}
					if (m_VerticalScrollbar != null)
					{
						m_VerticalScrollbar.SetValueWithoutNotify(normalized.y);
					}
					m_OnValueChanged.Invoke(normalized);
				}
			}
		}
	}
}
