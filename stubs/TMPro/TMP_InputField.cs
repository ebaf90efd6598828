/*
 * Stand-in for TextMesh Pro's TMP_InputField, written from the app's callers: text (kept within
 * characterLimit, raising onValueChanged when it changes, mirrored into textComponent, masked for
 * passwords; the placeholder shows while empty), onEndEdit (raised when a focused field loses focus),
 * isFocused, ActivateInputField, DeactivateInputField. A click focuses it; the host's typing
 * (UnityEngine.StandIn.UIInput.Type) sets the text. Unset textComponent / placeholder are the children
 * "Text Area/Text" / "Text Area/Placeholder", as the editor makes them.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_InputField : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }

		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField]
		protected TMP_Text m_TextComponent;
		[SerializeField]
		protected Graphic m_Placeholder;
		[SerializeField]
		private ContentType m_ContentType = ContentType.Standard;
		[SerializeField]
		private char m_AsteriskChar = '*';
		[SerializeField]
		private int m_CharacterLimit;
		[SerializeField]
		private SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField]
		private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField]
		protected string m_Text = string.Empty;

		private bool m_AllowInput;

		protected TMP_InputField() { }

		public string text
		{
			get { return m_Text; }
			set { SetText(value, true); }
		}

		public void SetTextWithoutNotify(string input)
		{
			SetText(input, false);
		}

		public bool isFocused
		{
			get { return m_AllowInput; }
		}

		public TMP_Text textComponent
		{
			get { return m_TextComponent; }
			set { m_TextComponent = value; UpdateLabel(); }
		}

		public Graphic placeholder
		{
			get { return m_Placeholder; }
			set { m_Placeholder = value; UpdateLabel(); }
		}

		public ContentType contentType
		{
			get { return m_ContentType; }
			set { m_ContentType = value; UpdateLabel(); }
		}

		public int characterLimit
		{
			get { return m_CharacterLimit; }
			set { m_CharacterLimit = Math.Max(0, value); SetText(m_Text, true); }
		}

		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit; }
			set { m_OnEndEdit = value; }
		}

		public OnChangeEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		private void SetText(string value, bool sendCallback)
		{
			string newText = value ?? string.Empty;
			if (m_CharacterLimit > 0 && newText.Length > m_CharacterLimit)
			{
				newText = newText.Substring(0, m_CharacterLimit);
			}
			if (m_Text == newText)
			{
				return;
			}
			m_Text = newText;
			UpdateLabel();
			if (sendCallback)
			{
				m_OnValueChanged.Invoke(m_Text);
			}
		}

		private void UpdateLabel()
		{
			if (m_TextComponent != null)
			{
				bool masked = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin;
				m_TextComponent.text = masked ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
			}
			if (m_Placeholder != null)
			{
				m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
			}
		}

		protected override void Awake()
		{
			base.Awake();
			// Unset parts are taken from the children the editor makes for a new input field.
			if (m_TextComponent == null)
			{
				Transform child = transform.Find("Text Area/Text");
				m_TextComponent = child != null ? child.GetComponent<TMP_Text>() : null;
			}
			if (m_Placeholder == null)
			{
				Transform child = transform.Find("Text Area/Placeholder");
				m_Placeholder = child != null ? child.GetComponent<Graphic>() : null;
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			UpdateLabel();
		}

		protected override void OnDisable()
		{
			DeactivateInputField();
			base.OnDisable();
		}

		public void ActivateInputField()
		{
			if (!IsActive() || !IsInteractable())
			{
				return;
			}
			if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != gameObject)
			{
				EventSystem.current.SetSelectedGameObject(gameObject);
			}
			m_AllowInput = true;
		}

		public void DeactivateInputField()
		{
			if (!m_AllowInput)
			{
				return;
			}
			m_AllowInput = false;
			m_OnEndEdit.Invoke(m_Text);
		}

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			ActivateInputField();
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			DeactivateInputField();
			base.OnDeselect(eventData);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			ActivateInputField();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
			{
				return;
			}
			if (!isFocused)
			{
				ActivateInputField();
			}
			else
			{
				DeactivateInputField();
			}
		}
	}
}
