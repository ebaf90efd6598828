/*
 * Creates the back button from the shared prefab under a given parent and passes its click on to
 * a single registered callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.BookPlayerUI.V1.UI
{
	public class UIBackButtonManager : MonoBehaviour
	{
		public const string PREFAB_NAME = "backbutton_prefab_bookplayerUI";
		public const string INSTANCE_NAME = "UIBackButton";
		public delegate void OnBackClicked();

		public OnBackClicked m_callback;

		public static UIBackButtonManager Create(Transform p_parent)
		{
			GameObject l_newInstance = (Instantiate(UIMainManager.m_uiPrefabs.m_uiBackButtonManager) as GameObject);
			l_newInstance.transform.SetParent(p_parent, false);
			l_newInstance.name = INSTANCE_NAME;

			return l_newInstance.GetComponent<UIBackButtonManager>();
		}

		private void Awake()
		{
			Button l_button = GetComponentInChildren<Button>(true);
			if (l_button != null)
			{
				l_button.onClick.AddListener(Back);
			}
		}

		public void SetBackClickedCallback(OnBackClicked callback)
		{
			m_callback = callback;
		}

		public void Back()
		{
			if (m_callback != null)
			{
				m_callback();
			}
		}
	}
}
