/*
 * Shows and hides one instance of the book player's loading spinner prefab
 * (UIMainManager.m_uiLoadingSpinner, loaded by BookContentManager.LoadSpinner) on top of the canvas.
 */
using UnityEngine;

namespace CYDAVIK.BookPlayerUI.V1.UI
{
	public static class LoadingSpinner
	{
		public const string PREFAB_NAME = "loadingspinner_prefab_bookplayerUI";
		public const string INSTANCE_NAME = "LoadingSpinner";
		private const string CANVAS_NAME = "Canvas";

		private static GameObject m_instance;

		public static void Show()
		{
			if (m_instance == null)
			{
				if (UIMainManager.m_uiLoadingSpinner == null)
				{
					return;
				}

				m_instance = Object.Instantiate(UIMainManager.m_uiLoadingSpinner) as GameObject;
				if (m_instance == null)
				{
					return;
				}

				m_instance.name = INSTANCE_NAME;
				GameObject l_canvas = GameObject.Find(CANVAS_NAME);
				if (l_canvas != null)
				{
					m_instance.transform.SetParent(l_canvas.transform, false);
				}
			}

			m_instance.transform.SetAsLastSibling();
			m_instance.SetActive(true);
		}

		public static void Hide()
		{
			if (m_instance != null)
			{
				m_instance.SetActive(false);
			}
		}
	}
}
