/*
 * Holds one song entry for a button and shows the song's name on its TextMeshPro label.
 */
using CYDAVIK.SubjectPagesKeyboard.V1.JSON;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

public class MusicPlayButton : MonoBehaviour 
{	
	[SerializeField]
	private TextMeshProUGUI m_text;

	[SerializeField]
	private Button m_button;

	private JsonSongInfo m_musicEntry;

	public JsonSongInfo MusicEntry { get { return m_musicEntry; } }

	/// <summary>
	/// The entry is stored even when the label cannot be set, including a null entry, and the
	/// failure is logged.
	/// </summary>
	public void LoadMusicEntry(JsonSongInfo musicEntry)
	{	
		if(m_text != null && musicEntry != null) 
		{
			m_text.text = musicEntry.name;
		} 
		else 
		{
			Debug.LogErrorFormat("m_text is {0}, musicEntry is {1}", m_text, musicEntry);
		}

		m_musicEntry = musicEntry;
	}
}
