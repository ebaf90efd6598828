/*
 * Base of the in-activity dialogs (end dialog, save confirmation, favourites, first-time help). A
 * modal is a Window, so it is counted among the open windows and the back button reaches it. It
 * shows a title and a message; its accept button runs Accept and closes it, cancelling runs
 * Cancel and closes it (the back button cancels). Hide keeps it in place but invisible and
 * untouchable until Show; Close destroys it.
 */
using System;
using TMPro;
using UnityEngine;

namespace CYDAVIK.Core.V1.UI
{
	public class Modal : Window
	{
		public class Parameters
		{
			public string m_title;
			public string m_message;
			public Action m_acceptCallback;
			public Action m_cancelCallback;
		}

		[SerializeField] protected TextMeshProUGUI m_titlePro;
		[SerializeField] protected TextMeshProUGUI m_messagePro;
		[SerializeField] protected TextButton m_acceptButton;
		[SerializeField] protected CanvasGroup m_canvasGroup;

		public Action Accept;
		public Action Cancel;

		protected override void Awake()
		{
			base.Awake();

			if (m_acceptButton != null)
			{
				m_acceptButton.onClick.AddListener(OnAcceptButton);
			}
		}

		public virtual void Show()
		{
			gameObject.SetActive(true);

			if (m_canvasGroup != null)
			{
				m_canvasGroup.alpha = 1f;
				m_canvasGroup.interactable = true;
				m_canvasGroup.blocksRaycasts = true;
			}
		}

		public virtual void Hide()
		{
			if (m_canvasGroup != null)
			{
				m_canvasGroup.alpha = 0f;
				m_canvasGroup.interactable = false;
				m_canvasGroup.blocksRaycasts = false;
			}
			else
			{
				gameObject.SetActive(false);
			}
		}

		public virtual void Close()
		{
			CloseWindowImediately();
		}

		protected virtual void OnAcceptButton()
		{
			if (Accept != null)
			{
				Accept();
			}

			Close();
		}

		protected virtual void OnCancelButton()
		{
			if (Cancel != null)
			{
				Cancel();
			}

			Close();
		}

		public override void HandleNativeBackButtonPressed()
		{
			OnCancelButton();
		}
	}
}
