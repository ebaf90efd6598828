/*
 * Switches between the on and off indicator objects and tells KeyboardManager to show or hide all
 * key names.
 */
using UnityEngine;

public class UIToogleNotes : MonoBehaviour {

	public GameObject m_notesOnObject;
	public GameObject m_notesOffObject;

	public KeyboardManager m_keyboardManager;

	public void ToogleNotes(bool state)
	{
		// Nothing changes when the target object is already active. For example, ToogleNotes(true)
		// with the on object active does not reapply the names.
		if(state && !m_notesOnObject.activeSelf)
		{
			m_notesOnObject.SetActive(true);
			m_notesOffObject.SetActive(false);
			m_keyboardManager.ShowHideAllNames(true);
		}
		else if(!state && !m_notesOffObject.activeSelf)
		{
			m_notesOffObject.SetActive(true);
			m_notesOnObject.SetActive(false);
			m_keyboardManager.ShowHideAllNames(false);
		}
	}

}
