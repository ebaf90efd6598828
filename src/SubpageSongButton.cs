/*
 * Preloads one song when the object starts, then toggles it on each Song button click. The first
 * click plays it and the next stops it. The flag follows clicks only. A click does nothing while
 * the song name is empty.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Forms;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.BasicsLandingPage.MonoMVC.V1;

public class SubpageSongButton : BindedObject, IListener, IMonoListener<SubpageSongOC> {

	public string m_subpageSong;
	private bool m_isPlaying;

	// Use this for initialization
	void Start ()
	{
		SubcribeButons (transform);

		// The clip path is the CDN content root URL followed by the audio asset path
		// MainController gives for the song name. The song name also serves as the sound's unique
		// id.
		string l_songPath = string.Empty;
		l_songPath = WebServicesWrapper.instance.GetDomainWithKey ("cdn_content_root_url");
		l_songPath += MainController.instance.GetAudioAsset(m_subpageSong);
		SoundConfigParamObject l_songConf = new SoundConfigParamObject();
		l_songConf.m_uniqueId = m_subpageSong;
		l_songConf.m_pathToClip = l_songPath;
		l_songConf.m_isPlayOnAwake = false;

		UnityAudioPlayerController.instance.PreloadSound(l_songConf);
	}

	public float HandleOC (SubpageSongOC command)
	{
		return 0f;
	}

	[BindedHandlerForButton("Song")]
	public void OnButtonClicked ()
	{
		if (!string.IsNullOrEmpty (m_subpageSong))
		{
			// Flipped only on clicks, so whether the next click plays or stops depends on how many
			// clicks came before.
			m_isPlaying = !m_isPlaying;
			if (m_isPlaying)
			{
				UnityAudioPlayerController.instance.PlaySoundById (m_subpageSong);
			}
			else
			{
				UnityAudioPlayerController.instance.StopSound (m_subpageSong);
			}
		}
	}
}
