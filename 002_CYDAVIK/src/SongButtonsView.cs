/*
 * The keyboard scene's list of song buttons. Once MusicButtonManager has filled the buttons,
 * Initialize wires each song button under this object, so a click runs PlayTuneIC with that
 * button's song. A button is wired once, however often Initialize runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

public class SongButtonsView : MonoBehaviour
{
	private HashSet<MusicPlayButton> m_wiredButtons = new HashSet<MusicPlayButton>();

	public void Initialize()
	{
		foreach (MusicPlayButton songButton in GetComponentsInChildren<MusicPlayButton>(true))
		{
			if (m_wiredButtons.Contains(songButton))
			{
				continue;
			}

			Button button = songButton.GetComponent<Button>();
			if (button == null)
			{
				continue;
			}

			MusicPlayButton pressed = songButton;
			button.onClick.AddListener(() => OnSongPressed(pressed));
			m_wiredButtons.Add(songButton);
		}
	}

	private void OnSongPressed(MusicPlayButton songButton)
	{
		if (songButton.MusicEntry != null)
		{
			Facade.instance.Run(new PlayTuneIC(songButton.MusicEntry));
		}
	}
}
