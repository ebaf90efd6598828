using System.Collections;
using UnityEngine;

namespace CYDAVIK.UnityAudio.V1
{
	/// <summary>
	/// One loaded sound: a GameObject with an AudioSource, created by UnityAudioPlayerController from a
	/// SoundConfigParamObject. It keeps the play/pause state, reports start, finish, stop and pause
	/// through its callbacks (with its unique id) and tells the controller when it is destroyed.
	/// </summary>
	public class Sound2D : MonoBehaviour
	{
		#region DELEGATES

		public delegate void SoundStartedPlaying(string uniqueId);
		public delegate void SoundFinishedPlaying(string uniqueId);
		public delegate void SoundStoppedPlaying(string uniqueId);
		public delegate void SoundPausedPlaying(string uniqueId);
		public delegate void SoundDownloadProgress(float progress);
		public delegate void SoundDestroying(Sound2D sender);

		public static event SoundDestroying OnSoundDestroying;

		public SoundFinishedPlaying m_finishedPlayingCallback;
		public SoundStoppedPlaying m_stoppedPlayingCallback;
		public SoundPausedPlaying m_pausedPlayingCallback;

		#endregion

		#region FIELDS

		private AudioSource m_audioSource;
		private SoundConfigParamObject m_config;
		private float m_volume = 1f;
		private bool m_isPlaying;
		private bool m_isPaused;
		private bool m_pausedByScene;
		private Coroutine m_delayedPlay;

		#endregion

		#region PROPERTIES

		public string soundName { get { return m_config.m_uniqueId; } }

		public int clipKey { get { return m_config.m_pathToClip != null ? m_config.m_pathToClip.GetHashCode() : 0; } }

		public AudioClip audioClip { get { return m_audioSource.clip; } }

		public bool isPlaying { get { return m_isPlaying && !m_isPaused; } }

		public bool isPaused { get { return m_isPaused; } }

		public bool isKeptAlive { get { return m_config.m_isKeepAlive; } }

		public bool isPlayedOnAwake { get { return m_config.m_isPlayOnAwake; } }

		public bool isPlayedOnLoad { get { return m_config.m_isPlayOnLoad; } }

		public bool isMute { get { return m_audioSource.mute || m_volume <= 0f; } }

		public bool ignoreDuplication { get { return m_config.ignoreDuplication; } }

		public AudioGroupType audioGroupType { get { return m_config.m_groupType; } }

		public float duration { get { return m_audioSource.clip != null ? m_audioSource.clip.length : 0f; } }

		public float timeAsSample { get { return m_audioSource.timeSamples; } }

		public float samplingRate { get { return m_audioSource.clip != null ? m_audioSource.clip.frequency : 0f; } }

		public float timeAsSeconds { get { return m_audioSource.time; } }

		/// <summary>
		/// Volume factor applied on top of the configured volume (0 mutes the sound).
		/// </summary>
		public float volume
		{
			get { return m_volume; }
			set
			{
				m_volume = value;
				m_audioSource.volume = m_config.m_volume * m_volume;
			}
		}

		public float pitch
		{
			get { return m_audioSource.pitch; }
			set { m_audioSource.pitch = value; }
		}

		/// <summary>
		/// A sound configured as looped keeps looping; the audio rules may make other sounds loop.
		/// </summary>
		public bool isLooped
		{
			get { return m_audioSource.loop; }
			set { m_audioSource.loop = value || m_config.m_isLooped; }
		}

		#endregion

		#region CREATION

		public static Sound2D Create(SoundConfigParamObject config)
		{
			if (config == null || config.m_clip == null)
			{
				Debug.LogError("Sound2D: cannot create a sound without a config and a clip.");
				return null;
			}

			GameObject soundObject = new GameObject(config.m_uniqueId);
			AudioSource source = soundObject.AddComponent<AudioSource>();
			Sound2D sound = soundObject.AddComponent<Sound2D>();
			sound.Initialize(source, config);
			return sound;
		}

		private void Initialize(AudioSource source, SoundConfigParamObject config)
		{
			m_audioSource = source;
			m_config = config;

			m_audioSource.playOnAwake = false;
			m_audioSource.clip = config.m_clip;
			m_audioSource.loop = config.m_isLooped;
			m_audioSource.pitch = config.m_pitch;
			m_audioSource.volume = config.m_volume;

			if (Sound2dChannelController.instance != null)
			{
				m_audioSource.outputAudioMixerGroup = Sound2dChannelController.instance.GetAudioMixerGroup(config.m_groupType);
			}

			m_finishedPlayingCallback = config.m_finishedPlayingCallback;
			m_stoppedPlayingCallback = config.m_stoppedPlayingCallback;
		}

		#endregion

		#region UNITY_METHODS

		private void Update()
		{
			if (m_isPlaying && !m_isPaused && m_delayedPlay == null && !m_audioSource.isPlaying)
			{
				m_isPlaying = false;

				if (m_finishedPlayingCallback != null)
				{
					m_finishedPlayingCallback(soundName);
				}

				if (m_config.m_destroyAfterPlaying)
				{
					Destroy(gameObject);
				}
			}
		}

		private void OnDestroy()
		{
			if (OnSoundDestroying != null)
			{
				OnSoundDestroying(this);
			}
		}

		#endregion

		#region PLAYBACK

		public void Play(SoundStartedPlaying startedPlayingCallback)
		{
			if (m_delayedPlay != null)
			{
				StopCoroutine(m_delayedPlay);
				m_delayedPlay = null;
			}

			if (m_isPaused)
			{
				m_isPaused = false;
				m_pausedByScene = false;
				m_isPlaying = true;
				m_audioSource.UnPause();
				if (!m_audioSource.isPlaying)
				{
					m_audioSource.Play();
				}
			}
			else if (m_config.m_delay > 0f)
			{
				m_isPlaying = true;
				m_delayedPlay = StartCoroutine(PlayDelayed(m_config.m_delay));
			}
			else
			{
				m_isPlaying = true;
				m_audioSource.Play();
			}

			if (startedPlayingCallback != null)
			{
				startedPlayingCallback(soundName);
			}
		}

		private IEnumerator PlayDelayed(float delay)
		{
			yield return new WaitForSeconds(delay);
			m_delayedPlay = null;
			m_audioSource.Play();
		}

		public void PlayOneShot()
		{
			m_audioSource.PlayOneShot(m_audioSource.clip);
		}

		public void Stop()
		{
			bool wasActive = m_isPlaying || m_isPaused;

			if (m_delayedPlay != null)
			{
				StopCoroutine(m_delayedPlay);
				m_delayedPlay = null;
			}

			m_isPlaying = false;
			m_isPaused = false;
			m_pausedByScene = false;
			m_audioSource.Stop();

			if (wasActive && m_stoppedPlayingCallback != null)
			{
				m_stoppedPlayingCallback(soundName);
			}
		}

		/// <summary>
		/// Pauses a playing sound. A pause made for the whole scene (app paused) is undone by ResumeAfterScenePause.
		/// </summary>
		public void Pause(bool isScenePause)
		{
			if (!m_isPlaying || m_isPaused)
			{
				return;
			}

			m_isPaused = true;
			m_pausedByScene = isScenePause;
			m_audioSource.Pause();

			if (m_pausedPlayingCallback != null)
			{
				m_pausedPlayingCallback(soundName);
			}
		}

		public void ResumeAfterScenePause()
		{
			if (m_isPaused && m_pausedByScene)
			{
				m_isPaused = false;
				m_pausedByScene = false;
				m_audioSource.UnPause();
			}
		}

		public bool HasTag(string tag)
		{
			return m_config.m_tag == tag;
		}

		/// <summary>
		/// Moves the play head to the given time; forcePlay starts the sound if it is not playing.
		/// </summary>
		public void SetCurrentPosition(float seconds, bool forcePlay = false)
		{
			if (m_audioSource.clip != null)
			{
				seconds = Mathf.Clamp(seconds, 0f, m_audioSource.clip.length);
			}

			m_audioSource.time = seconds;

			if (forcePlay && !isPlaying)
			{
				Play(null);
			}
		}

		public void SetCurrentPositionAsSamples(int samples, bool forcePlay = false)
		{
			if (m_audioSource.clip != null)
			{
				samples = Mathf.Clamp(samples, 0, m_audioSource.clip.samples);
			}

			m_audioSource.timeSamples = samples;

			if (forcePlay && !isPlaying)
			{
				Play(null);
			}
		}

		#endregion
	}
}
