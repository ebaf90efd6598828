using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.UserData;

namespace CYDAVIK.UnityAudio.V1 
{
	/// <summary>
	/// This component has been designed to manage the loading, playing and releasing of audio files. Simple to use it avoid the need to look for
	/// audio clips, preload them and save them in simple or complex audio managers.
	/// To work properly this component needs a Listener component in the scene(just one in the scene).
	/// <para>The idea behind this controller is that your application logic asks to play a song by writting a file path that is recognized as
	/// a Unity resource path, an internet url or scene resource. This controller will then look if the file was already downloaded, otherwise it will create
	/// a sound and download it, play it once ready. To avoid issues due to multiple request at the same time for the same audio this controller has
	/// the concept of unique identifiers. Think of it like a file path, so it needs to be unique for all audios.</para>
	/// </summary>
	public class UnityAudioPlayerController : MonoBehaviour, ISynapseListener<LoadSceneSC>, ISynapseListener<ReleaseMemorySC>, ISynapseListener<ChangeAudioRulesSC>{

		#region CONSTANTS

		private const int MAX_NUMBER_OF_CONCURRENT_DOWNLOADS = 5;

		#endregion

		#region FIELDS
		private static UnityAudioPlayerController m_instance;

		private int m_currentSoundNameId = 0;
		private int m_currentPlaylistNameId = 0;

		/// <summary>
		/// Use this variable to turn on or off the use of audio rules. Otherwise they cannot be turned off.
		/// </summary>
		[SerializeField] private bool m_useAudioRules = true;

		private BaseAudioRules m_soundRules;

		// Map of sounds currently alive, these can be playing or can be just ready to play.
		private Dictionary<string, Sound2D> m_sounds;

		// Contains all the configuration of sounds currently alive. This is a sign that a config has at least one instance alive.
		private Dictionary<string, SoundConfigParamObject> m_soundConfigs;

		// Contains all the config files that are curerntly being downloaded. This won't really count for resource files since this happens synchronously.
		private Dictionary<string, SoundConfigParamObject> m_soundsBeingDownloaded;

		// This is the list of current active coroutines that are processing configurations. Not all of the are actively downloading since we have a
		// limits to how many downloads we can have in parallel.
		private List<DownloadRequest> m_activeCoroutines;

		// This is the list of clips that are currently alive or ready to play. Again, it doesn't have to mean it's currently playing.
		private Dictionary<int, AudioClip> m_clips;

		// This is a list of clips currently being downloaded. This is needed in case we are loading the same file on different GameObjects. We want
		// to avoid downloading the same thing twice
		private List<int> m_clipsBeingDownloaded;

		// This is the queue of active requests that are waiting for a free space in the download list.
		private List<DownloadRequest> m_downloadRequestsQueue;

		// This is the list of sounds that are currently being played.
		private List<Sound2D> m_soundsCurrentlyPlaying;

		// This shows if a channel is active or not. We keep track of this so when a new sound is played we can know if we can play it.
		internal Dictionary<AudioGroupType, bool> m_soundOn;

		#endregion

		#region PROPERTIES

		/// <summary>
		/// Gets the instance of this singleton.
		/// </summary>
		/// <value>The instance.</value>
		public static UnityAudioPlayerController instance
		{
			get {
				return m_instance;
			}
		}

		public bool useAudioRules
		{
			get { return m_useAudioRules; }
			set { m_useAudioRules = value; }
		}
		#endregion

		#region UNITY_METHODS

		void Awake()
		{
			if (instance != null)
			{
				Destroy(this.gameObject);
				return;
			}

			m_soundRules = new DefaultAudioRules();

			DontDestroyOnLoad(this.gameObject);
			m_instance = this;

			// We use a dictionary for faster queries on the map both to query and sync different components.
			m_sounds = new Dictionary<string, Sound2D>();
			m_clips = new Dictionary<int, AudioClip>();
			m_soundConfigs = new Dictionary<string, SoundConfigParamObject>();

			m_soundsBeingDownloaded = new Dictionary<string, SoundConfigParamObject>();
			m_activeCoroutines = new List<DownloadRequest>();
			m_clipsBeingDownloaded = new List<int>();
			m_downloadRequestsQueue = new List<DownloadRequest>();
			m_soundsCurrentlyPlaying = new List<Sound2D>();

			m_soundOn = new Dictionary<AudioGroupType, bool>();
			foreach (AudioGroupType group in System.Enum.GetValues(typeof(AudioGroupType)))
			{
				m_soundOn[group] = true;
			}

			Sound2D.OnSoundDestroying += OnSoundDestroying;
		}

		void Start()
		{
			// Always check that there is an audio listener in our scene so we can hear the awesome noise
			CheckAudioListener();
			StartCoroutine(ProcessDownloadQueue());
		}

		void OnApplicationPause(bool pauseStatus)
		{
			if (pauseStatus == true)
			{
				PauseAllSounds(pauseStatus);
			} else
			{
				ResumeAllSounds();
			}
		}

		void OnDestroy()
		{
			Sound2D.OnSoundDestroying -= OnSoundDestroying;
		}

		#endregion

		#region CLASSES

		private class DownloadRequest : System.IComparable<DownloadRequest>
		{
			public int m_priority;
			public Coroutine m_coroutine;
			public SoundConfigParamObject m_config;
			public System.Action<bool, string> m_resultCallback;

			#region IComparable implementation

			public int CompareTo(DownloadRequest other)
			{
				return other.m_priority.CompareTo(m_priority);
			}

			#endregion
		}
		#endregion

		#region INTERFACE_IMPLEMENTATION

		public void HandleSC(LoadSceneSC parameters)
		{
			m_soundRules = new DefaultAudioRules();
			StopDownloads();
			StopAllSounds(false);
			ReleaseExceptTag(parameters.m_scene);
			ReleaseAllMemory();
		}

		public void HandleSC(ChangeAudioRulesSC command)
		{
			if (command.m_rules != null && !m_soundRules.RulesNames.Equals(command.m_rules.RulesNames))
			{
				m_soundRules = command.m_rules;
				foreach (Sound2D sound in m_soundsCurrentlyPlaying.ToArray())
				{
					if (MayPlaySound(sound))
					{
						ApplyAudioRulesBeforePlay(sound);
					} else
					{
						StopSound(sound.soundName);
					}
				}
			}
		}

		public void HandleSC(ReleaseMemorySC command)
		{
			ReleaseAllMemory();
		}
		#endregion

		#region PRIVATE_METHODS

		internal Sound2D GetSound2D(string uniqueId) {
			if (ValidateUniqueId(uniqueId))
			{ 
				if (m_sounds.ContainsKey(uniqueId))
				{
					return m_sounds[uniqueId];
				} else
				{
					Debug.LogWarning("Sound " + uniqueId + " was not found.");
					return null;
				}
			} else
			{
				return null;
			}
		}

		internal bool ValidateUniqueId(string uniqueId)
		{
			if (string.IsNullOrEmpty(uniqueId))
			{
				Debug.LogError("Unique identifier cannot be null or empty when querying for a Sound2D.");
				return false;
			}
			return true;
		}

		// Creates a holder with an audio listener when the scene has none
		private void CheckAudioListener()
		{
			AudioListener[] listeners = FindObjectsOfType<AudioListener>();
			if (listeners.Length == 0)
			{
				GameObject listenerHolder = new GameObject("AudioListenerHolder");
				listenerHolder.AddComponent<AudioListener>();
				listenerHolder.transform.parent = gameObject.transform;
			}
		}

		// Start testing file names to see when we find one available
		private void CreateSoundName(SoundConfigParamObject config)
		{
			string soundName = null;
			do
			{
				int intToUse = m_currentSoundNameId;
				soundName = intToUse.ToString();
				m_currentSoundNameId++;
			} while (m_sounds.ContainsKey(soundName));

			config.m_uniqueId = soundName;
		}

		// Start a download request and save it
		private void StartDownloadRequest(DownloadRequest request)
		{
			m_activeCoroutines.Add(request);
			System.Action<bool, string> downloadStarted = delegate (bool success, string uniqueId) {
				if (m_activeCoroutines.Contains(request))
				{
					m_activeCoroutines.Remove(request);
				}
				if (request.m_resultCallback != null)
				{
					request.m_resultCallback(success, uniqueId);
				}
			};
			request.m_coroutine = StartCoroutine(Preload(request.m_config, downloadStarted));
		}

		// The download queue process is in charge of sorting all pending download request and start them if there is space in the queue
		// to configure the maximum number of parallel downloads see MAX_NUMBER_OF_CONCURRENT_DOWNLOADS
		private IEnumerator ProcessDownloadQueue()
		{
			while (true)
			{
				// This is how many new downloads we can start.
				int numberOfDownloads = MAX_NUMBER_OF_CONCURRENT_DOWNLOADS - m_clipsBeingDownloaded.Count;
				// We need to order by their priority and extract the first X items that are waiting in the queue
				m_downloadRequestsQueue.Sort();
				int currentIndex = 0;
				while (currentIndex < numberOfDownloads && m_downloadRequestsQueue.Count > 0)
				{
					DownloadRequest request = m_downloadRequestsQueue[0];
					m_downloadRequestsQueue.RemoveAt(0);
					StartDownloadRequest(request);
					numberOfDownloads--;
					if (numberOfDownloads == 0)
					{
						break;
					}
					currentIndex++;
				}

				yield return null;
			}
		}

		/// <summary>
		/// The config must have an existing unique id since is used by many members to keep track of the configurations.
		/// </summary>
		/// <param name="newConfig">Config.</param>
		public void AddConfig(SoundConfigParamObject newConfig)
		{
			if (!string.IsNullOrEmpty(newConfig.m_uniqueId))
			{
				m_soundConfigs.Add(newConfig.m_uniqueId, newConfig);
			} else
			{
				Debug.LogError("No UniqueID assigned.");
			}
		}
		
		/// <summary>
		/// Gets the config with the specified uniqueId, is null if no config exists by that name.
		/// </summary>
		/// <returns>The config.</returns>
		/// <param name="uniqueId">Unique identifier.</param>
		public SoundConfigParamObject GetConfig(string uniqueId)
		{
			if (m_soundConfigs.ContainsKey(uniqueId))
			{
				return m_soundConfigs[uniqueId];
			}

			return null;
		}

		// This is in charge of notifying the progress when the config has this feature enabled
		private IEnumerator TrackRequestProgress(SoundConfigParamObject config, WWW request)
		{
			while (!request.isDone)
			{
				config.m_downloadProgressCallback(request.progress);
				yield return null;
			}
			config.m_downloadProgressCallback(1);
		}

		// This is responsible for loading all clips based on the config file passed to it as parameter.
		// This validates that no clip is being downloaded, that there is no cached copy of that audio and more.
		// Once loaded it's ready to be played
		private IEnumerator Preload(SoundConfigParamObject config, System.Action<bool, string> resultCallback = null)
		{
			AudioClip clip = null;
			bool addClipToDict = true;
			int clipKey = config.m_pathToClip.GetHashCode();
			config.m_isPlayOnAwake = false;
			// We query whether a sound with this unique ID was already loaded. If it was loading we start waiting
			if (!string.IsNullOrEmpty(config.m_uniqueId))
			{
				if (m_soundsBeingDownloaded.ContainsKey(config.m_uniqueId))
				{
					yield return new WaitUntil(()=> {
						return !m_soundsBeingDownloaded.ContainsKey(config.m_uniqueId);
					});
					Sound2D sound;
					if (m_sounds.TryGetValue(config.m_uniqueId, out sound))
					{
						if (resultCallback != null)
						{
							resultCallback(true, config.m_uniqueId);
						}
						yield break;
					} else
					{
						m_soundsBeingDownloaded.Add(config.m_uniqueId, config);
					}
				} else
				{
					m_soundsBeingDownloaded.Add(config.m_uniqueId, config);
				}
			}

			while (m_clipsBeingDownloaded.Contains(clipKey))
			{
				yield return null;
			}

			m_clipsBeingDownloaded.Add(clipKey);

			if (!string.IsNullOrEmpty(config.m_uniqueId) && m_soundConfigs.ContainsKey(config.m_uniqueId))
			{
				SoundConfigParamObject currentConfig = m_soundConfigs[config.m_uniqueId];
				// We must check if this name (UNIQUE ID) already has a different path.
				if (!string.IsNullOrEmpty(config.m_pathToClip) && config.m_pathToClip != currentConfig.m_pathToClip)
				{
					// This sound has a different path, we need to remove it currently and reconstruct with the new information
					m_sounds.Remove(config.m_uniqueId);
					m_clips.Remove(config.m_pathToClip.GetHashCode());
					m_soundConfigs.Remove(config.m_uniqueId);
				}
			}

			if (m_clips.ContainsKey(clipKey))
			{
				clip = m_clips[clipKey];
				addClipToDict = false;
			}
			// If the path is an URL this is an internet download, if it was a path we would just go with resources folder.
			else if (config.m_pathToClip.Contains("https://") || config.m_pathToClip.Contains("http://") || config.m_pathToClip.Contains("file://"))
			{
				WWW request = new WWW(config.m_pathToClip);
				if (config.m_isStreamed)
				{
					if (config.m_downloadProgressCallback != null)
					{
						StartCoroutine(TrackRequestProgress(config, request));
					}
					addClipToDict = false;
					System.Func<bool> isReadyToPlay = () =>
					{
						return (request.progress > 0.1f && clip.loadState == AudioDataLoadState.Loaded) || !string.IsNullOrEmpty(request.error) || clip.loadState == AudioDataLoadState.Failed;
					};
					// The local file:// URI scheme refers to a file on the local machine, and is intended only for use during development and local testing.
					// Otherwise should use the web server when the platform is a server or webplayer
					if (config.m_pathToClip.ToLower().EndsWith(".wav"))
					{
						clip = request.GetAudioClip(false, false);
					} else
					{
						clip = request.GetAudioClip(false, true, AudioType.MPEG);
					}
					yield return new WaitUntil(isReadyToPlay);
					if (string.IsNullOrEmpty(request.error))
					{
						if (clip.loadState == AudioDataLoadState.Failed)
						{
							Debug.LogError("Failed loading clip " + config.m_pathToClip);
							clip = null;
						}
					} else
					{
						Debug.LogError(request.error);
						clip = null;
					}
				} else
				{
					yield return request;

					if (string.IsNullOrEmpty(request.error))
					{
						if (config.m_pathToClip.ToLower().EndsWith(".wav"))
						{
							clip = request.GetAudioClip(false, false);
						} else
						{
							clip = request.GetAudioClipCompressed(false);
						}
					} else
					{
						Debug.LogError("Error loading sound from " + config.m_pathToClip);
						clip = null;
					}
					request.Dispose();
				}
			} else
			{
				clip = Resources.Load<AudioClip>(config.m_pathToClip);
			}
            m_clipsBeingDownloaded.Remove(clipKey);

			if (!string.IsNullOrEmpty(config.m_uniqueId))
			{
				m_soundsBeingDownloaded.Remove(config.m_uniqueId);
			}

			if (clip == null)
			{
				Debug.LogError("Could not load audio clip from: " + config.m_pathToClip);
				if (resultCallback != null)
				{
					resultCallback(false, null);
				}
				yield break;
			}

			if (string.IsNullOrEmpty(config.m_uniqueId))
			{
				CreateSoundName(config);
			}
            SetCustomeDebugLog(string.Format("Preload{0}", string.Empty));
            if (m_sounds.ContainsKey(config.m_uniqueId))
			{
                SetCustomeDebugLog(string.Format("Preload {0}", "ContainsKey"));
                if (resultCallback != null)
				{
					resultCallback(true, config.m_uniqueId);
				}
			} else
			{
                SetCustomeDebugLog(string.Format("Preload {0}", "ContainsKey false"));
                config.m_clip = clip;
				config.m_clip.name = config.m_uniqueId;
				Sound2D sound2d = Sound2D.Create(config);
				if (sound2d == null)
				{
					Debug.LogError("Error creating Sound2D.");
					if (resultCallback != null)
					{
						resultCallback(false, null);
					}
					yield break;
				}

				sound2d.gameObject.transform.parent = gameObject.transform;
                SetCustomeDebugLog(string.Format("Preload {0}", "m_sounds.add"));
                m_sounds.Add(sound2d.soundName, sound2d);
				if (addClipToDict)
				{
					m_clips.Add(config.m_pathToClip.GetHashCode(), config.m_clip);
				}
				// We only keep track of this config if it's effectively being downloaded, this will be considered keepalive
				if (!m_soundConfigs.ContainsKey(config.m_uniqueId))
				{
					m_soundConfigs.Add(config.m_uniqueId, config);
				}
				if (resultCallback != null)
				{
					resultCallback(true, config.m_uniqueId);
				}
			}
		}

		// Play the configs in order, this is just a sequential process that keeps fetching them until the list is empty.
		// At the very end we then call the returning callback so we know the playlist ended and can continue our logic
		private void PlaylistPlayer(List<SoundConfigParamObject> configs, System.Action<bool> finishedPlayingPlaylistCallback = null)
		{
			if (configs.Count == 0)
			{
				if (finishedPlayingPlaylistCallback != null)
				{
					finishedPlayingPlaylistCallback(true);
				}
				return;
			}

			SoundConfigParamObject config = configs[0];
			configs.RemoveAt(0);
			System.Action<bool, string> requestSoundCallback = (bool success, string uniqueId) => {
				if (!success)
				{
					Debug.LogError("Error when playing sound config " + config.m_pathToClip);
					if (finishedPlayingPlaylistCallback != null)
					{
						finishedPlayingPlaylistCallback(false);
					}
					return;
				}
			};
			PlaySound(config, null, requestSoundCallback);

			// PreloadingNextSound
			if (configs.Count > 0)
			{
				SoundConfigParamObject nextSoundConfig = configs[0];
				PreloadSound(nextSoundConfig);
			}
		}

		private void StopDownload(string uniqueId)
		{
			for (int i = 0; i < m_activeCoroutines.Count; i++)
			{
				if (m_activeCoroutines [i].m_config.m_uniqueId.Equals (uniqueId))
				{
					StopCoroutine(m_activeCoroutines[i].m_coroutine);
					m_activeCoroutines.RemoveAt (i);
					return;
				}
			}
		}

		// We must only stop downloads that should not be kept on, otherwise by going to other scenes we would kill processes that are actually needed.
		private void StopDownloads()
		{
			List<DownloadRequest> currentCoroutines = m_activeCoroutines;
			m_activeCoroutines = new List<DownloadRequest>();
			m_soundsBeingDownloaded = new Dictionary<string, SoundConfigParamObject>();
			m_clipsBeingDownloaded = new List<int>();
			m_downloadRequestsQueue = new List<DownloadRequest>();
			foreach (DownloadRequest request in currentCoroutines)
			{
				if (request.m_config.m_isKeepAlive)
				{
					m_activeCoroutines.Add(request);
					if (!string.IsNullOrEmpty(request.m_config.m_uniqueId))
					{
						m_soundsBeingDownloaded.Add(request.m_config.m_uniqueId, request.m_config);
					}
					m_clipsBeingDownloaded.Add(request.m_config.m_pathToClip.GetHashCode());
				} else
				{
					StopCoroutine(request.m_coroutine);
				}
			}
		}

		// The following methods are in charge of freeing memory
		#region MEMORY_RELEASE

		public void ReleaseByTag(string tag)
		{
			List<SoundConfigParamObject> cachedSoundList = new List<SoundConfigParamObject>();
			foreach (KeyValuePair<string, SoundConfigParamObject> entry in m_soundConfigs)
			{
				SoundConfigParamObject config = entry.Value;
				if (config.m_tag == tag)
				{
					cachedSoundList.Add(config);
				}
			}
			foreach (SoundConfigParamObject config in cachedSoundList)
			{
				ReleaseSound(config);
			}
		}

		public void ReleaseExceptTag(string tag)
		{
			List<SoundConfigParamObject> cachedSoundList = new List<SoundConfigParamObject>();
			foreach (KeyValuePair<string, SoundConfigParamObject> entry in m_soundConfigs)
			{
				SoundConfigParamObject config = entry.Value;
				if (config.m_tag != tag)
				{
					cachedSoundList.Add(config);
				}
			}
			foreach (SoundConfigParamObject config in cachedSoundList)
			{
				ReleaseSound(config);
			}
		}

		public void ReleaseById(string id)
		{
            if (m_sounds.ContainsKey(id))
			{
                Sound2D sound = m_sounds[id];
				if (sound != null && ShouldReleaseSound(sound))
				{
					Destroy(sound.gameObject);
					m_sounds.Remove(id);
					if (m_soundConfigs.ContainsKey(id))
					{
						m_clips.Remove(m_soundConfigs[id].m_pathToClip.GetHashCode());
					}
					m_soundConfigs.Remove(id);
				}
			}
		}

		private void ReleaseSound(SoundConfigParamObject config)
		{
			if (m_sounds.ContainsKey(config.m_uniqueId))
			{
				Sound2D sound = m_sounds[config.m_uniqueId];
				if (sound != null && ShouldReleaseSound(sound))
				{
					Destroy(sound.gameObject);
					m_sounds.Remove(config.m_uniqueId);
					m_clips.Remove(config.m_pathToClip.GetHashCode());
					m_soundConfigs.Remove(config.m_uniqueId);
				}
			}
		}

		private bool ShouldReleaseSound(Sound2D sound2D)
		{
			return !sound2D.isPlaying && !sound2D.isKeptAlive;
		}

		// This method avoids releasing sounds that are currently being played or keep alive
		// If the sound has finished playing that means the elements are "spare" and can be released.
		// The keep alive method is recommended only for sites that we need to navigate a lot (like a webview) since then by going away the config is not lost it will still stay
		// even if no more scenes are loaded.
		// The tag is used to uniformly release groups of sounds, just perfect for scene navigation.
		private void ReleaseAllMemory()
		{
			Dictionary<string, Sound2D> m_cachedSounds = m_sounds;
			Dictionary<int, AudioClip> m_cachedClips = m_clips;
			Dictionary<string, SoundConfigParamObject> m_cachedConfigs = m_soundConfigs;

			m_sounds = new Dictionary<string, Sound2D>();
			m_clips = new Dictionary<int, AudioClip>();
			m_soundConfigs = new Dictionary<string, SoundConfigParamObject>();

			foreach (KeyValuePair<string, Sound2D> entry in m_cachedSounds)
			{
				AudioClip clip = null;
				Sound2D sound = entry.Value;
				if (!m_cachedClips.TryGetValue(sound.clipKey, out clip))
				{
					Debug.LogWarning("Sound was created without an audio clip. This is inconsistent and should be fixed.");
				}
				if (sound != null && ShouldReleaseSound(sound))
				{
					Destroy(sound.gameObject);
				} else
				{
					m_sounds.Add(entry.Key, entry.Value);
					if (m_cachedConfigs.ContainsKey(entry.Key))
					{
						m_soundConfigs.Add(entry.Key, m_cachedConfigs[entry.Key]);
					}
					if (clip != null && !m_clips.ContainsKey(sound.clipKey))
					{
						m_clips.Add(sound.clipKey, clip);
					}
				}
			}

			Resources.UnloadUnusedAssets();
		}

		#endregion

		private bool TryGetRequest(out DownloadRequest elem, string uniqueId)
		{
			bool requestFound = false;
			elem = null;
			for (int i = 0; i < m_downloadRequestsQueue.Count; i++)
			{
				if (uniqueId.Equals(m_downloadRequestsQueue[i].m_config.m_uniqueId))
				{
					requestFound = true;
					elem = m_downloadRequestsQueue[i];
					break;
				}
			}
			return requestFound;
		}

		private SoundConfigParamObject GetDownloadingSoundConfig(string uniqueId)
		{
			SoundConfigParamObject config = null;
			DownloadRequest elem;
			if (!m_soundsBeingDownloaded.TryGetValue(uniqueId, out config))
			{
				if (TryGetRequest(out elem, uniqueId))
				{
					config = elem.m_config;
				}
			}
			return config;
		}
		
		// This callback is a CRUCIAL observer that must call if the sound is destroyed so we can properly track what are the sounds still at play.
		private void OnSoundDestroying(Sound2D sender)
		{
			m_sounds.Remove(sender.soundName);
			m_soundsCurrentlyPlaying.Remove(sender);
		}

		// Callback that releases a sound from the list of currently alive sounds. Observer pattern
		private void SoundNoLongerPlaying(string uniqueId)
		{
			Sound2D sound = null;
			if (m_sounds.TryGetValue(uniqueId, out sound))
			{
				sound.m_pausedPlayingCallback -= SoundNoLongerPlaying;
				sound.m_stoppedPlayingCallback -= SoundNoLongerPlaying;
				sound.m_finishedPlayingCallback -= SoundNoLongerPlaying;
				m_soundsCurrentlyPlaying.Remove(sound);
			}
		}
		
		// Queries sounds to see if the sound can be played at this time. This applies Audio Channels and Audio Rules
		// configurations. (MASTER and BACKGROUND for example)
		private bool MayPlaySound(Sound2D sound)
		{
			if (!m_soundOn[AudioGroupType.MASTER])
			{
				return false;
			}
			if (sound.audioGroupType == AudioGroupType.BACKGROUND_AUDIO && UserDataManager.instance.CurrentMasterUserSettings != null && UserDataManager.instance.CurrentMasterUserSettings.audioNoBackgroundMusic)
			{
				return false;
			}
			bool mayPlaySound = true;
			List<AudioGroupType> preventedBy;
			if (m_soundRules.GetPreventedBy(sound.audioGroupType, out preventedBy))
			{
				for (int i = 0; i < m_soundsCurrentlyPlaying.Count; i++)
				{
					// We must check if this name is already playing and is ignore duplication. This means it can play multiple instances concurrently.
					if (preventedBy.Contains(m_soundsCurrentlyPlaying[i].audioGroupType) || m_soundsCurrentlyPlaying[i].name == sound.name)
					{
						if (!sound.ignoreDuplication)
						{
							mayPlaySound = false;
							break;
						}
					}
				}
			}
			return mayPlaySound && m_soundOn[sound.audioGroupType];
		}

		// Applies the audio rules, if any.
		private void ApplyAudioRulesBeforePlay(Sound2D sound)
		{
			if (m_useAudioRules)
			{
				List<AudioGroupType> stoppedGroups = m_soundRules.GetStoppedGroups(sound.audioGroupType);
				List<AudioGroupType> currentlyPlayingGroups = new List<AudioGroupType>();
				for (int i = 0; i < m_soundsCurrentlyPlaying.Count; i++)
				{
					Sound2D soundPlaying = m_soundsCurrentlyPlaying[i];
					currentlyPlayingGroups.Add(soundPlaying.audioGroupType);
					// If this sound prevented the other from playing the we throw a stop on it.
					if (stoppedGroups != null)
					{
						for (int j = 0; j < stoppedGroups.Count; j++)
						{
							if (soundPlaying.audioGroupType == stoppedGroups[j])
							{
								soundPlaying.Stop();
							}
						}
					}
				}
				sound.volume = m_soundRules.GetVolumeReduction(currentlyPlayingGroups, sound.audioGroupType);
				sound.isLooped = m_soundRules.GetIsLooped(sound.audioGroupType);
				sound.pitch *= Time.timeScale;
			}
		}
		#endregion

		#region PUBLIC_METHODS
		
		/// <summary>
		/// Preloads the sound. This call creates and loads the sound into memory, does not play. If it was already loaded the callback is fired immediately. 
		/// </summary>
		/// <param name="config">Config.</param>
		/// <param name="wasItLoadedCallback">Request callback.</param>
		/// <param name="priority">Priority.</param>
		public void PreloadSound(SoundConfigParamObject config, System.Action<bool, string> wasItLoadedCallback = null, int priority = 0)
		{
			if (config == null || string.IsNullOrEmpty(config.m_pathToClip))
			{
				Debug.LogError("Cannot preload a sound with an empty path.");
				if (wasItLoadedCallback != null)
				{
					wasItLoadedCallback(false, null);
				}
				return;
			}
			if (config.m_uniqueId == null || !m_sounds.ContainsKey(config.m_uniqueId))
			{
				DownloadRequest request = new DownloadRequest();
				request.m_config = config;
				request.m_priority = priority;
				System.Action<bool, string> resultCallback = (bool success, string uniqueId) =>
				{
					if (success)
					{
						Sound2D existingSound;
						if (m_sounds.TryGetValue(uniqueId, out existingSound))
						{
							if (existingSound.isPlayedOnAwake || existingSound.isPlayedOnLoad)
							{
								PlaySoundById(uniqueId, null, null, false);
							}
						} else
						{
							Debug.LogError("Sound was loaded but could not be found in sound map.");
						}
					}
					if (m_activeCoroutines.Contains(request))
					{
						m_activeCoroutines.Remove(request);
					}
					if (wasItLoadedCallback != null)
					{
						wasItLoadedCallback(success, uniqueId);
					}
				};
				request.m_resultCallback = resultCallback;
				m_downloadRequestsQueue.Add(request);
			} else
			{
				if (wasItLoadedCallback != null)
				{
					wasItLoadedCallback(true, config.m_uniqueId);
				}
			}
		}

		/// <summary>
		/// Preloads the sound. This call creates and loads the sound into memory, does not play. If it was already loaded the callback is fired immediately. 
		/// </summary>
		/// <param name="clipPath">Clip path.</param>
		/// <param name="uniqueId">Unique identifier.</param>
		/// <param name="wasItLoadedCallback">Request callback.</param>
		public void PreloadSound(string clipPath, string uniqueId = null, System.Action<bool, string> wasItLoadedCallback = null)
		{
			if (string.IsNullOrEmpty(clipPath))
			{
				Debug.LogError("Clip path must not be emtpy");
				return;
			}
			SoundConfigParamObject config = new SoundConfigParamObject()
			{
				m_pathToClip = clipPath,
				m_uniqueId = uniqueId
			};
			PreloadSound(config, wasItLoadedCallback);
		}
		
		/// <summary>
		/// Allows the developer to ask the Audio controller to play by config object. Passing the unique identifier is the ideal way.
		/// If the uniqueid is empty the service tries to preload the sound by using the config object, then ask again to play.
		/// </summary>
		/// <param name="config">Config.</param>
		public void PlaySound(SoundConfigParamObject config, Sound2D.SoundStartedPlaying startedPlayingCallback = null, System.Action<bool, string> requestCallback = null)
		{
			if (config == null)
			{
				Debug.LogError("Cannot play sound with an empty config object.");
				return;
			}
			bool loaded = false;
			if (!string.IsNullOrEmpty(config.m_uniqueId))
			{
				if (m_sounds.ContainsKey(config.m_uniqueId))
				{
					Sound2D sound = m_sounds[config.m_uniqueId];
					if (MayPlaySound(sound))
					{
						// The following simplified method applies to play a one shot sound on top of a background channel. if the original background channel
						// causes a shutdown of the channel (by using oneshot false) then the sound won't be stopped.
						// The other fundamental reason is that Play() method overrides the clip of the sound. This means that if we are calling two sounds on the same GameObject.
						// we would override the other sound clip and the previous sound would be lost, so we would loose control of it.
						if (config.m_playOneShot)
						{
							sound.PlayOneShot();
						} else
						{
							ApplyAudioRulesBeforePlay(sound);
							sound.m_stoppedPlayingCallback += SoundNoLongerPlaying;
							sound.m_pausedPlayingCallback += SoundNoLongerPlaying;
							sound.m_finishedPlayingCallback += SoundNoLongerPlaying;
							sound.Play((soundUniqueID) => {
								m_soundsCurrentlyPlaying.Add(sound);
								if (startedPlayingCallback != null)
								{
									startedPlayingCallback(soundUniqueID);
								}
							});
						}
					} else
					{
						sound.Stop();
					}
					loaded = true;
				} else
				{
					SoundConfigParamObject downloadingConfig = GetDownloadingSoundConfig(config.m_uniqueId);
					if (downloadingConfig != null)
					{
						config = downloadingConfig;
					} else if (m_soundConfigs.TryGetValue(config.m_uniqueId, out downloadingConfig))
					{
						config = downloadingConfig;
					}
				}
			}
			if (!loaded)
			{
				System.Action<bool, string> resultCallback = (bool success, string uniqueId) => {
					if (success)
					{
						config.m_uniqueId = uniqueId;
						// Check if it should play soon. Might have been a stop during download
						if (!config.m_stoppedDuringDownload)
						{
							PlaySound(config, startedPlayingCallback);
						}
						config.m_stoppedDuringDownload = false;
						if (requestCallback != null)
						{
							requestCallback(true, config.m_uniqueId);
						}
					} else
					{
						if (requestCallback != null)
						{
							requestCallback(false, null);
						}
					}
				};
				PreloadSound(config, resultCallback, 1);
			}
		}

		/// <summary>
		/// Allows the developer to ask the Audio controller to play by path to clip. If a unique id is passed the logic tries to preload,
		/// otherwise the call gets ignore is no such unique is cached on the controller
		/// </summary>
		/// <param name="pathToClip">Path to clip.</param>
		/// <param name="uniqueId">Unique identifier.</param>
		/// <param name="startedPlayingCallback">Started playing callback.</param>
		/// <param name="requestCallback">Request callback.</param>
		public void PlaySound (string pathToClip, string uniqueId = null, Sound2D.SoundStartedPlaying startedPlayingCallback = null, System.Action<bool, string> requestCallback = null)
		{
			if (string.IsNullOrEmpty(pathToClip))
			{
				Debug.LogError("Cannot play sound with an empty path to clip.");
				return;
			}
			SoundConfigParamObject config = null;
			if (!string.IsNullOrEmpty(uniqueId) && m_soundConfigs.ContainsKey(uniqueId))
			{
				config = m_soundConfigs[uniqueId];
			} else
			{
				config = new SoundConfigParamObject() {
					m_uniqueId = uniqueId,
					m_pathToClip = pathToClip,
				};
			}
			PlaySound(config, startedPlayingCallback, requestCallback);
		}

		/// <summary>
		/// Play using only the unique id. This method is a bit limited and is the ideal method to call when the sound has long loading times and is not kept alive
		/// The only scenario in which we need to do this is when the sound is not KEEPALIVE, the sound was not found and a new request was made while downloading is
		/// taking place.
		/// </summary>
		/// <param name="uniqueId">Unique identifier.</param>
		/// <param name="startedPlayingCallback">Started playing callback.</param>
		/// <param name="requestCallback">Request callback.</param>
		public void PlaySoundById(string uniqueId, Sound2D.SoundStartedPlaying startedPlayingCallback = null, System.Action<bool, string> requestCallback = null, bool playOneShot = false)
		{
			if (string.IsNullOrEmpty(uniqueId))
			{
				Debug.LogError("Cannot play sound with an empty unique id.");
				return;
			}
			SoundConfigParamObject config = new SoundConfigParamObject
			{
				m_playOneShot = playOneShot,
				m_uniqueId = uniqueId
			};
			PlaySound(config, startedPlayingCallback, requestCallback);
		}

		/// <summary>
		/// Plays the the configs in the configs list passed in order.
		/// </summary>
		/// <param name="configs">Configs.</param>
		/// <param name="finishedPlayingPlaylistCallback">Finished playing playlist callback.</param>
		/// <param name="forcePreloadAll">If set to <c>true</c> force preload all.</param>
		/// <returns>The configs in a new list</returns>
		public List<SoundConfigParamObject> PlayPlaylist(List<SoundConfigParamObject> configs, System.Action<bool> finishedPlayingPlaylistCallback = null, bool forcePreloadAll = true)
		{
			if (configs == null)
			{
				Debug.LogError("Playlist is a valid list of configurations.");
				return null;
			}
			List<SoundConfigParamObject> clonedConfigs = new List<SoundConfigParamObject>(configs);
			Sound2D.SoundFinishedPlaying soundFinishedCallback = (string soundUniqueID) => {
				Sound2D sound;
				if (m_sounds.TryGetValue(soundUniqueID, out sound))
				{
					PlaylistPlayer(clonedConfigs, finishedPlayingPlaylistCallback);
				}
			};
			for (int i = 0; i < clonedConfigs.Count; i++)
			{
				if (clonedConfigs[i] == null)
				{
					Debug.LogError("Invalid sound config in playlist");
					return null;
				}
				clonedConfigs[i].m_destroyAfterPlaying = true;
				clonedConfigs[i].m_uniqueId = "UAPC-Playlist" + m_currentPlaylistNameId + "Sound" + i;
				clonedConfigs[i].m_finishedPlayingCallback = soundFinishedCallback;
			}
			m_currentPlaylistNameId ++;
			// This is not mandatory. If there's no need to load everything before playing we can play each one.
			// The big problem arises from the fact that downloads error out and cause the entire playlist to break if forceLoad is off.
			if (forcePreloadAll && clonedConfigs.Count > 0)
			{
				int currentPreload = 0;
				int currentPreloadSuccess = 0;
				System.Action<bool, string> requestSoundPlay = (bool success, string uniqueId) => {
					currentPreload++;
					if (success)
					{
						currentPreloadSuccess++;
					}
					if (currentPreload == clonedConfigs.Count)
					{
						if (currentPreloadSuccess == currentPreload)
						{
							PlaylistPlayer(clonedConfigs, finishedPlayingPlaylistCallback);
						} else
						{
							Debug.LogError("Could not load all sounds, check paths on the playlist.");
							if (finishedPlayingPlaylistCallback != null)
							{
								finishedPlayingPlaylistCallback(false);
							}
						}
					}
				};
				for (int i = 0; i < clonedConfigs.Count; i++)
				{
					PreloadSound(clonedConfigs[i], requestSoundPlay);
				}
			} else
			{
				PlaylistPlayer(clonedConfigs, finishedPlayingPlaylistCallback);
			}
			return clonedConfigs;
		}

		/// <summary>
		/// Stops the sound passed as config. This can be called even if the config is not downloaded yet or has not even being
		/// instantiated. In any case it updates the state so if it tries to play it won't play
		/// </summary>
		/// <param name="config">Config.</param>
		public void StopSound(SoundConfigParamObject config, bool isFromSceneLoad = false)
		{
			if (config == null)
			{
				Debug.LogError("Cannot stop sound with an empty config object.");
				return;
			}
			if (!string.IsNullOrEmpty(config.m_uniqueId) && m_sounds.ContainsKey(config.m_uniqueId))
			{
				m_sounds[config.m_uniqueId].Stop();
			} else if (!isFromSceneLoad)
			{
				SoundConfigParamObject downloadingConfig = GetDownloadingSoundConfig(config.m_uniqueId);
				if (downloadingConfig != null)
				{
					downloadingConfig.m_isPlayOnAwake = downloadingConfig.m_isPlayOnLoad = false;
					// Mark it so we don't play when it's downloaded
					downloadingConfig.m_stoppedDuringDownload = true;
				}
			}
		}

		/// <summary>
		/// Stops the sound. This factory method interrupts the audio immediately. It accepts any pause state.
		/// IMPORTANT : if the clip was being downloaded we instruct it not to play once it's done.
		/// </summary>
		/// <param name="uniqueId">Unique identifier.</param>
		public void StopSound(string uniqueId)
		{
			if (string.IsNullOrEmpty(uniqueId))
			{
				Debug.LogError("Cannot stop a sound with an empty unique id.");
				return;
			}
			SoundConfigParamObject config = new SoundConfigParamObject(){
				m_uniqueId = uniqueId
			};
			StopSound(config);
		}

		/// <summary>
		/// Stop all sounds that are playing. This includes the sounds being downloaded too, they are flag to not play them.
		/// </summary>
		public void StopAllSounds(bool isFromSceneLoad = false)
		{
			foreach (KeyValuePair<string, SoundConfigParamObject> entry in m_soundConfigs)
			{
				if (isFromSceneLoad && entry.Value.m_isPlayedThroughSceneLoad)
				{
					continue;
				}
				StopSound(entry.Value, isFromSceneLoad);
			}
		}

		/// <summary>
		/// Stops all sounds that belong to a particular audio channel.
		/// </summary>
		/// <param name="audioGroup">Audio group.</param>
		public void StopAllSounds(AudioGroupType audioGroup)
		{
			foreach (KeyValuePair<string, SoundConfigParamObject> entry in m_soundConfigs)
			{
				if (audioGroup == entry.Value.m_groupType)
				{
					StopSound(entry.Value);
				}
			}
		}

		/// <summary>
		/// Pauses all currently playing sounds.
		/// </summary>
		public void PauseAllSounds(bool isScenePause = false)
		{
            SetCustomeDebugLog(string.Format("PlayAllSound count = {0}", m_sounds.Count));
            foreach (KeyValuePair<string, Sound2D> entry in m_sounds)
			{
                SetCustomeDebugLog(string.Format("PlayAllSound pair = {0}", entry.Key));
                entry.Value.Pause(isScenePause);
			}
		}

		/// <summary>
		/// Resumes all the currently playing sounds.
		/// </summary>
		public void ResumeAllSounds()
		{
            SetCustomeDebugLog(string.Format("ResumeAllSounds count = {0}", m_sounds.Count));
            foreach (KeyValuePair<string, Sound2D> entry in m_sounds)
			{
                SetCustomeDebugLog(string.Format("ResumeAllSounds pair = {0}", entry.Key));
                entry.Value.ResumeAfterScenePause();
			}
		}

		/// <summary>
		/// PAuses the sound based on the config file.
		/// IMPORTANT : if the clip was being downloaded we instruct it not to play once it's done.
		/// </summary>
		/// <param name="config">Config.</param>
		public void PauseSound(SoundConfigParamObject config)
		{
			if (config == null)
			{
				Debug.LogError("Cannot pause a sound with an empty config object.");
				return;
			}
			if (!string.IsNullOrEmpty(config.m_uniqueId))
			{
				Sound2D currentSound;
				if (m_sounds.TryGetValue(config.m_uniqueId, out currentSound))
				{
					m_sounds[config.m_uniqueId].Pause(false);
					m_soundsCurrentlyPlaying.Remove(m_sounds[config.m_uniqueId]);
				} else
				{
					// Change the state of play so when it's finishes downloading it does not start playing
					SoundConfigParamObject downloadingConfig = GetDownloadingSoundConfig(config.m_uniqueId);

					if (downloadingConfig != null)
					{
						downloadingConfig.m_isPlayOnAwake = downloadingConfig.m_isPlayOnLoad = false;
						// Mark it so we don't play when it's downloaded
						downloadingConfig.m_stoppedDuringDownload = true;
					}
				}
			}
		}

		/// <summary>
		/// Pauses the sound based on the unique id.
		/// IMPORTANT : if the clip was being downloaded we instruct it not to play once it's done.
		/// </summary>
		/// <param name="uniqueId">Unique identifier.</param>
		public void PauseSound(string uniqueId)
		{
			if (string.IsNullOrEmpty(uniqueId))
			{
				Debug.LogError("Cannot pause a sound with an empty unique id.");
				return;
			}
			SoundConfigParamObject config = new SoundConfigParamObject(){
				m_uniqueId = uniqueId
			};
			PauseSound(config);
		}

		public void ToggleChannelAudio(AudioGroupType audioGroup)
		{
			m_soundOn[audioGroup] = !m_soundOn[audioGroup];
			if (!m_soundOn[audioGroup])
			{
				if (audioGroup == AudioGroupType.MASTER)
				{
					StopAllSounds(false);
				} else
				{
					foreach (Sound2D sound in m_soundsCurrentlyPlaying.ToArray())
					{
						if (sound.audioGroupType == audioGroup)
						{
							StopSound(sound.soundName);
						}
					}
				}
			}
		}

		/// <summary>
		/// STOPS ALL DOWNLOADS AND SOUNDS AND RELEASES ALMOST EVERYTHING. This method should only be called before an app initialization
		/// in some scenario where we get logged off.
		/// </summary>
		public void WebviewReleaseAudioMemory()
		{
			StopDownloads();
			StopAllSounds(false);
			ReleaseAllMemory();
		}

		private void SetCustomeDebugLog(string inDebugLog)
		{
        }
		#endregion
	}
}
