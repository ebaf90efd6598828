/*
 * Creates the read-again button from the shared prefab under a given parent and passes its click
 * on to a single registered callback.
 */
using UnityEngine;

namespace CYDAVIK.BookPlayerUI.V1.UI
{
	public class UIReadAgainButtonManager : MonoBehaviour
	{
		public const string PREFAB_NAME = "repeatbutton_prefab_bookplayerUI";
		public const string INSTANCE_NAME = "UIRepeatButton";
		public delegate void OnReadAgainClicked();
			
		public OnReadAgainClicked m_callback;

		public static UIReadAgainButtonManager Create(Transform p_parent)
		{
			GameObject l_newInstance = (Instantiate(UIMainManager.m_uiPrefabs.m_uiRepeatButtonManager) as GameObject);
			l_newInstance.transform.SetParent(p_parent,false);
			l_newInstance.name = INSTANCE_NAME;

			return l_newInstance.GetComponent<UIReadAgainButtonManager>();
		}

		public void SetReadAgainClickCallback(OnReadAgainClicked callback)
		{
			m_callback = callback;
		}

		public void ReadAgain()
		{
			// With no callback set, a click does nothing; calling SetReadAgainClickCallback again
			// replaces the previous callback.
			if (m_callback != null)
			{
				m_callback();
			}
		}
	}
}
