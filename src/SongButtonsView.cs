/*
 * The keyboard scene's list of song buttons. Once MusicButtonManager has filled the buttons,
 * Initialize wires each song button under this object, so a click runs PlayTuneIC with that
 * button's song. A button is wired once, however often Initialize runs. Sitting under the View, it
 * plays the PlayTuneOC that follows: the song's clip is loaded once under the song's name, then the
 * keyboard's AudioPlayer plays it with its key highlights.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.SubjectPagesKeyboard.V1.Audio;
using CYDAVIK.UnityAudio.V1;

public class SongButtonsView : MonoBehaviour, IListener, IMonoListener<PlayTuneOC>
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

			button.onClick.AddListener(() => OnSongPressed(songButton));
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

	public float HandleOC(PlayTuneOC command)
	{
		CYDAVIK.SubjectPagesKeyboard.V1.JSON.JsonSongInfo song = command.MusicEntry;
		UnityAudioPlayerController.instance.PreloadSound(song.musicPath, song.name, (bool loaded, string soundId) =>
		{
			if (!loaded)
			{
				Debug.LogError("Could not load the song " + song.musicPath);
				return;
			}
			AudioPlayer.Instance.Stop();
			AudioPlayer.Instance.m_highlightPlayer.Initialize(song.notes);
			AudioPlayer.Instance.PlayWithCore(soundId);
		});
		return 0f;
	}
}
