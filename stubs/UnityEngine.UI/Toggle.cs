/*
 * Stand-in for Unity's UI Toggle and ToggleGroup, written from the app's callers: isOn (raising
 * onValueChanged when it changes), SetIsOnWithoutNotify, group, graphic; a click flips it. In a group
 * turning one on turns the others off, and one stays on unless allowSwitchOff; ActiveToggles,
 * AnyTogglesOn, SetAllTogglesOff.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public enum ToggleTransition { None = 0, Fade = 1 }

		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleTransition toggleTransition = ToggleTransition.Fade;

		public Graphic graphic;

		[SerializeField]
		private ToggleGroup m_Group;

		public ToggleEvent onValueChanged = new ToggleEvent();

		[SerializeField]
		private bool m_IsOn;

		protected Toggle() { }

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				m_Group = value;
				SetToggleGroup(m_Group, true);
				PlayEffect();
			}
		}

		public bool isOn
		{
			get { return m_IsOn; }
			set { Set(value, true); }
		}

		public void SetIsOnWithoutNotify(bool value)
		{
			Set(value, false);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			SetToggleGroup(m_Group, false);
			PlayEffect();
		}

		protected override void OnDisable()
		{
			SetToggleGroup(null, false);
			base.OnDisable();
		}

		private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
		{
			ToggleGroup oldGroup = m_Group;
			if (m_Group != null)
			{
				m_Group.UnregisterToggle(this);
			}
			if (setMemberValue)
			{
				m_Group = newGroup;
			}
			if (newGroup != null && IsActive())
			{
				newGroup.RegisterToggle(this);
			}
			if (newGroup != null && newGroup != oldGroup && isOn && IsActive())
			{
				newGroup.NotifyToggleOn(this);
			}
		}

		private void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value)
			{
				return;
			}
			m_IsOn = value;
			if (m_Group != null && IsActive())
			{
				if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
				{
					m_IsOn = true;
					m_Group.NotifyToggleOn(this, sendCallback);
				}
			}
			PlayEffect();
			if (sendCallback)
			{
				onValueChanged.Invoke(m_IsOn);
			}
		}

		private void PlayEffect()
		{
			if (graphic == null)
			{
				return;
			}
			graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true);
		}

		private void InternalToggle()
		{
			if (!IsActive() || !IsInteractable())
			{
				return;
			}
			isOn = !isOn;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			InternalToggle();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			InternalToggle();
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField]
		private bool m_AllowSwitchOff;

		private readonly List<Toggle> m_Toggles = new List<Toggle>();

		protected ToggleGroup() { }

		public bool allowSwitchOff
		{
			get { return m_AllowSwitchOff; }
			set { m_AllowSwitchOff = value; }
		}

		private void ValidateToggleIsInGroup(Toggle toggle)
		{
			if (toggle == null || !m_Toggles.Contains(toggle))
			{
				throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", toggle, this));
			}
		}

		public void NotifyToggleOn(Toggle toggle)
		{
			NotifyToggleOn(toggle, true);
		}

		public void NotifyToggleOn(Toggle toggle, bool sendCallback)
		{
			ValidateToggleIsInGroup(toggle);
			foreach (Toggle other in m_Toggles.ToArray())
			{
				if (other == toggle)
				{
					continue;
				}
				if (sendCallback)
				{
					other.isOn = false;
				}
				else
				{
					other.SetIsOnWithoutNotify(false);
				}
			}
		}

		public void UnregisterToggle(Toggle toggle)
		{
			m_Toggles.Remove(toggle);
		}

		public void RegisterToggle(Toggle toggle)
		{
			if (!m_Toggles.Contains(toggle))
			{
				m_Toggles.Add(toggle);
			}
		}

		public bool AnyTogglesOn()
		{
			return m_Toggles.Find(x => x.isOn) != null;
		}

		public IEnumerable<Toggle> ActiveToggles()
		{
			return m_Toggles.Where(x => x.isOn);
		}

		public void SetAllTogglesOff()
		{
			SetAllTogglesOff(true);
		}

		public void SetAllTogglesOff(bool sendCallback)
		{
			bool oldAllowSwitchOff = m_AllowSwitchOff;
			m_AllowSwitchOff = true;
			foreach (Toggle toggle in m_Toggles.ToArray())
			{
				if (sendCallback)
				{
					toggle.isOn = false;
				}
				else
				{
					toggle.SetIsOnWithoutNotify(false);
				}
			}
			m_AllowSwitchOff = oldAllowSwitchOff;
		}
	}
}
