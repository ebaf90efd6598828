/*
 * The app-wide loading indicator, one of the services on the entry object. ShowProgressIndicator
 * turns its overlay (the child "LoadingIndicator") on or off; pages turn it on while they load
 * and off when their content is in. UpdateShellWidth keeps the spinner centred on the part of the
 * screen the shell's navigation bar leaves free.
 */
using System;
using UnityEngine;

namespace CYDAVIK.UI.V1
{
	public class LoadingIndicatorHandler : MonoBehaviour
	{
		private const string INDICATOR_NAME = "LoadingIndicator";

		private GameObject m_indicator;
		private int m_shellWidth;

		public static LoadingIndicatorHandler instance { get; private set; }

		private void Awake()
		{
			instance = this;

			m_indicator = new GameObject(INDICATOR_NAME);
			m_indicator.AddComponent<RectTransform>();
			m_indicator.transform.SetParent(transform, false);
			m_indicator.SetActive(false);
		}

		/// <summary>
		/// Shows or hides the indicator; the callback, when given, runs once the change is made.
		/// </summary>
		public void ShowProgressIndicator(bool state = true, Action onChanged = null)
		{
			if (m_indicator != null && m_indicator.activeSelf != state)
			{
				m_indicator.SetActive(state);
			}

			if (onChanged != null)
			{
				onChanged();
			}
		}

		public bool IsShowing()
		{
			return m_indicator != null && m_indicator.activeSelf;
		}

		/// <summary>
		/// Moves the spinner right by half the navigation bar's width (0 when the shell is hidden).
		/// </summary>
		public void UpdateShellWidth(int shellWidth)
		{
			m_shellWidth = shellWidth;

			RectTransform rectTransform = m_indicator.GetComponent<RectTransform>();
			rectTransform.anchoredPosition = new Vector2(m_shellWidth / 2f, rectTransform.anchoredPosition.y);
		}
	}
}
