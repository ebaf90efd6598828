/*
 * Stand-in for Unity's UI Slider, written from the app's callers: minValue, maxValue, wholeNumbers,
 * value (clamped to the range, rounded for whole numbers, raising onValueChanged when it changes),
 * normalizedValue, SetValueWithoutNotify, fillRect/handleRect (their anchors follow the value). A
 * pointer pressed or dragged on it sets the value from the pointer's place along the handle area.
 */
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
	{
		public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }

		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField]
		private RectTransform m_FillRect;
		[SerializeField]
		private RectTransform m_HandleRect;
		[SerializeField]
		private Direction m_Direction = Direction.LeftToRight;
		[SerializeField]
		private float m_MinValue;
		[SerializeField]
		private float m_MaxValue = 1;
		[SerializeField]
		private bool m_WholeNumbers;
		[SerializeField]
		protected float m_Value;
		[SerializeField]
		private SliderEvent m_OnValueChanged = new SliderEvent();

		protected Slider() { }

		public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; UpdateVisuals(); } }
		public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; UpdateVisuals(); } }
		public Direction direction { get { return m_Direction; } set { m_Direction = value; UpdateVisuals(); } }

		public float minValue
		{
			get { return m_MinValue; }
			set
			{
				m_MinValue = value;
				Set(m_Value);
				UpdateVisuals();
			}
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set
			{
				m_MaxValue = value;
				Set(m_Value);
				UpdateVisuals();
			}
		}

		public bool wholeNumbers
		{
			get { return m_WholeNumbers; }
			set
			{
				m_WholeNumbers = value;
				Set(m_Value);
				UpdateVisuals();
			}
		}

		public virtual float value
		{
			get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
			set { Set(value); }
		}

		public virtual void SetValueWithoutNotify(float input)
		{
			Set(input, false);
		}

		public float normalizedValue
		{
			get
			{
				if (Mathf.Approximately(minValue, maxValue))
				{
					return 0;
				}
				return Mathf.InverseLerp(minValue, maxValue, value);
			}
			set { this.value = Mathf.Lerp(minValue, maxValue, value); }
		}

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		private float ClampValue(float input)
		{
			float newValue = Mathf.Clamp(input, minValue, maxValue);
			if (m_WholeNumbers)
			{
				newValue = Mathf.Round(newValue);
			}
			return newValue;
		}

		protected virtual void Set(float input)
		{
			Set(input, true);
		}

		protected virtual void Set(float input, bool sendCallback)
		{
			float newValue = ClampValue(input);
			if (m_Value == newValue)
			{
				return;
			}
			m_Value = newValue;
			UpdateVisuals();
			if (sendCallback)
			{
				m_OnValueChanged.Invoke(newValue);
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

		private void UpdateVisuals()
		{
			if (m_FillRect != null)
			{
				Vector2 anchorMin = Vector2.zero;
				Vector2 anchorMax = Vector2.one;
				if (reverseValue)
				{
					anchorMin[axis] = 1 - normalizedValue;
				}
				else
				{
					anchorMax[axis] = normalizedValue;
				}
				m_FillRect.anchorMin = anchorMin;
				m_FillRect.anchorMax = anchorMax;
			}
			if (m_HandleRect != null)
			{
				Vector2 anchorMin = Vector2.zero;
				Vector2 anchorMax = Vector2.one;
				anchorMin[axis] = anchorMax[axis] = (reverseValue ? (1 - normalizedValue) : normalizedValue);
				m_HandleRect.anchorMin = anchorMin;
				m_HandleRect.anchorMax = anchorMax;
			}
		}

		private void UpdateDrag(PointerEventData eventData, Camera cam)
		{
			RectTransform clickRect = m_HandleRect != null ? m_HandleRect.parent as RectTransform : (m_FillRect != null ? m_FillRect.parent as RectTransform : null);
			if (clickRect == null || clickRect.rect.size[axis] <= 0)
			{
				return;
			}
			Vector2 localCursor;
			if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(clickRect, eventData.position, cam, out localCursor))
			{
				return;
			}
			localCursor -= clickRect.rect.position;
			float val = Mathf.Clamp01(localCursor[axis] / clickRect.rect.size[axis]);
			normalizedValue = reverseValue ? 1f - val : val;
		}

		private bool MayDrag(PointerEventData eventData)
		{
			return IsActive() && IsInteractable() && eventData.button == PointerEventData.InputButton.Left;
		}

		public override void OnPointerDown(PointerEventData eventData)
		{
			if (!MayDrag(eventData))
			{
				return;
			}
			base.OnPointerDown(eventData);
			UpdateDrag(eventData, eventData.pressEventCamera);
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!MayDrag(eventData))
			{
				return;
			}
			UpdateDrag(eventData, eventData.pressEventCamera);
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData)
		{
			eventData.useDragThreshold = false;
		}
	}
}
