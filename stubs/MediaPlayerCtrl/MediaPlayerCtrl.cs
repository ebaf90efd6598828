// Stand-in for MediaPlayerCtrl (Easy Movie Texture, a Unity video plugin, global namespace), written from the app's
// calls (SplashPageController, VideoPlayer, ReadToMe, AnimalPage, ParentHowToVideoPlayerPage,
// UnityWebviewAppCallsMedia, ELAUnityWebviewController). State and timing only, no decoding: every video "lasts"
// StandInDurationMs (3 s of game time by default). Load(path) makes the player READY on its next Update, which calls
// OnReady and, with m_bAutoPlay (on by default), starts playing; the first playing frame calls OnVideoFirstFrameReady;
// the seek position advances with Time.deltaTime while PLAYING, and at the end the player is END (position = duration)
// and OnEnd is called, or with m_bLoop it starts over. The video texture is a blank placeholder.
using System.Collections;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE
	{
		NOT_READY,
		READY,
		END,
		PLAYING,
		PAUSED,
		STOPPED,
		ERROR
	}

	public enum UnloadTextureType
	{
		DoNotChange
	}

	public delegate void VideoReady();

	public delegate void VideoEnd();

	public delegate void VideoFirstFrameReady();

	/// <summary>How long every video lasts here, in milliseconds of game time.</summary>
	public static int StandInDurationMs = 3000;

	public bool m_bAutoPlay = true;
	public bool m_bLoop = false;
	public bool ApplyRectRatioFix = false;
	public UnloadTextureType m_UnloadTextureType = UnloadTextureType.DoNotChange;

	public VideoReady OnReady;
	public VideoEnd OnEnd;
	public VideoFirstFrameReady OnVideoFirstFrameReady;

	private MEDIAPLAYER_STATE m_state = MEDIAPLAYER_STATE.NOT_READY;
	private string m_fileName;
	private bool m_loadPending;
	private bool m_playWhenReady;
	private bool m_firstFrameShown;
	private bool m_firstFramePending;
	private float m_positionMs;
	private float m_volume = 1f;
	private Texture2D m_videoTexture;
	private Texture2D m_texture;

	public void Load(string strFileName)
	{
		m_fileName = strFileName;
		m_state = MEDIAPLAYER_STATE.NOT_READY;
		m_loadPending = !string.IsNullOrEmpty(strFileName);
		m_playWhenReady = false;
		m_firstFrameShown = false;
		m_firstFramePending = false;
		m_positionMs = 0f;
	}

	/// <summary>Headless there is nothing to download: the URL is loaded as it is, a frame later.</summary>
	public IEnumerator DownloadStreamingVideoAndLoad(string strURL)
	{
		yield return null;
		Load(strURL);
	}

	public void UnLoad()
	{
		m_fileName = null;
		m_loadPending = false;
		m_playWhenReady = false;
		m_state = MEDIAPLAYER_STATE.NOT_READY;
		m_positionMs = 0f;
	}

	public void Play()
	{
		switch (m_state)
		{
			case MEDIAPLAYER_STATE.NOT_READY:
				m_playWhenReady = m_loadPending;
				break;
			case MEDIAPLAYER_STATE.END:
				m_positionMs = 0f;
				StartPlaying();
				break;
			case MEDIAPLAYER_STATE.READY:
			case MEDIAPLAYER_STATE.PAUSED:
			case MEDIAPLAYER_STATE.STOPPED:
				StartPlaying();
				break;
		}
	}

	public void Pause()
	{
		if (m_state == MEDIAPLAYER_STATE.PLAYING)
		{
			m_state = MEDIAPLAYER_STATE.PAUSED;
		}
		m_playWhenReady = false;
	}

	public void Stop()
	{
		if (m_state != MEDIAPLAYER_STATE.NOT_READY)
		{
			m_state = MEDIAPLAYER_STATE.STOPPED;
		}
		m_playWhenReady = false;
		m_positionMs = 0f;
	}

	public MEDIAPLAYER_STATE GetCurrentState()
	{
		return m_state;
	}

	/// <summary>Milliseconds, or 0 while nothing is ready.</summary>
	public int GetDuration()
	{
		return m_state == MEDIAPLAYER_STATE.NOT_READY ? 0 : StandInDurationMs;
	}

	/// <summary>Milliseconds from the start.</summary>
	public int GetSeekPosition()
	{
		return (int)m_positionMs;
	}

	public void SeekTo(int iSeek)
	{
		m_positionMs = Mathf.Clamp(iSeek, 0, StandInDurationMs);
	}

	public void SetVolume(float fVolume)
	{
		m_volume = fVolume;
	}

	public void SetTexture(Texture2D texture)
	{
		m_texture = texture;
	}

	/// <summary>The video's texture once ready (a blank placeholder), else the one given to SetTexture.</summary>
	public Texture2D GetTexture()
	{
		return m_videoTexture != null && m_state != MEDIAPLAYER_STATE.NOT_READY ? m_videoTexture : m_texture;
	}

	private void StartPlaying()
	{
		m_state = MEDIAPLAYER_STATE.PLAYING;
		if (!m_firstFrameShown)
		{
			m_firstFrameShown = true;
			m_firstFramePending = true;
		}
	}

	void Update()
	{
		if (m_loadPending)
		{
			m_loadPending = false;
			m_state = MEDIAPLAYER_STATE.READY;
			if (m_videoTexture == null)
			{
				m_videoTexture = new Texture2D(2, 2);
			}
			m_videoTexture.name = m_fileName;
			bool play = m_bAutoPlay || m_playWhenReady;
			m_playWhenReady = false;
			if (OnReady != null)
			{
				OnReady();
			}
			if (play && m_state == MEDIAPLAYER_STATE.READY)
			{
				StartPlaying();
			}
			return;
		}

		if (m_state != MEDIAPLAYER_STATE.PLAYING)
		{
			return;
		}

		if (m_firstFramePending)
		{
			m_firstFramePending = false;
			if (OnVideoFirstFrameReady != null)
			{
				OnVideoFirstFrameReady();
			}
			if (m_state != MEDIAPLAYER_STATE.PLAYING)
			{
				return;
			}
		}

		m_positionMs += Time.deltaTime * 1000f;
		if (m_positionMs >= StandInDurationMs)
		{
			if (m_bLoop)
			{
				m_positionMs = 0f;
			}
			else
			{
				m_positionMs = StandInDurationMs;
				m_state = MEDIAPLAYER_STATE.END;
				if (OnEnd != null)
				{
					OnEnd();
				}
			}
		}
	}
}
