/*
 * One piano key: its note name, an optional name label that can be shown or hidden, and pressed
 * and normal sprites swapped on an Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIKeyButton : MonoBehaviour 
{
	public string m_note;
	public Sprite m_pressedSprite;
	public Sprite m_normalSprite;	
	
	[SerializeField]
	private GameObject m_name;	

	/// <summary>
	/// Keys without a name label are skipped.
	/// </summary>
	public void ShowName()
	{
		if(m_name != null)
		{
			m_name.gameObject.SetActive(true);
		}
	}

	public void HideName()
	{	
		if(m_name != null)
		{
			m_name.gameObject.SetActive(false);
		}
	}

	public void HighlightKey()
	{
		// GetComponentInChildren checks this object first, so an Image on the key itself is used
		// before any child Image.
		Image image = GetComponentInChildren<Image>();
		image.sprite = m_pressedSprite;
	}

	public void ClearKeyHighlight()
	{
		Image image = GetComponentInChildren<Image>();
		image.sprite = m_normalSprite;
	}
}
