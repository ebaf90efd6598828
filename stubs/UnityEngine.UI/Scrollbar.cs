/*
 * Stand-in for Unity's UI Scrollbar, written from the app's callers: value (0..1, stepped when
 * numberOfSteps > 1, raising onValueChanged when it changes), size, handleRect; dragging moves the
 * value by the drag distance over the free track length. A ScrollRect keeps its scrollbars in step.
 */
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Scrollbar : Selectable, IBeginDragHandler, IDragHandler, IInitializePotentialDragHandler
	{
		public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }

		[Serializable]
		public class ScrollEvent : UnityEvent<float> { }

		[SerializeField]
		private RectTransform m_HandleRect;
		[SerializeField]
		private Direction m_Direction = Direction.LeftToRight;
		[SerializeField]
		private float m_Value;
		[SerializeField]
		private float m_Size = 0.2f;
		[SerializeField]
		private int m_NumberOfSteps;
		[SerializeField]
		private ScrollEvent m_OnValueChanged = new ScrollEvent();

		protected Scrollbar() { }

		public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
		public Direction direction { get { return m_Direction; } set { m_Direction = value; } }

		public float value
		{
			get
			{
				float val = m_Value;
				if (m_NumberOfSteps > 1)
				{
					val = Mathf.Round(val * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
				}
				return val;
			}
			set { Set(value, true); }
		}

		public virtual void SetValueWithoutNotify(float input)
		{
			Set(input, false);
		}

		public float size
		{
			get { return m_Size; }
			set { m_Size = Mathf.Clamp01(value); }
		}

		public int numberOfSteps
		{
			get { return m_NumberOfSteps; }
			set { m_NumberOfSteps = value; Set(m_Value, true); }
		}

		public ScrollEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		private void Set(float input, bool sendCallback)
		{
			float currentValue = value;
			m_Value = Mathf.Clamp01(input);
			if (currentValue == value)
			{
				return;
			}
			if (sendCallback)
			{
				m_OnValueChanged.Invoke(value);
			}
		}

		private int axis
		{
			get { return (m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft) ? 0 : 1; }
		}

		private bool reverseValue
		{
			get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; }
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData)
		{
			eventData.useDragThreshold = false;
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable() || eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			RectTransform track = m_HandleRect != null ? m_HandleRect.parent as RectTransform : transform as RectTransform;
			float length = track != null ? track.rect.size[axis] * (1 - m_Size) : 0f;
			if (length <= 0f)
			{
				return;
			}
			float change = eventData.delta[axis] / length;
			value = Mathf.Clamp01(m_Value + (reverseValue ? -change : change));
		}
	}
}
