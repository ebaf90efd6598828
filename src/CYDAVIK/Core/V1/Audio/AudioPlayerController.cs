/*
 * Persistent Unity audio hub, reached through the static instance, that plays sounds along several
 * separate paths. Editor-map sounds are registered by url and selected by PlayFromEditorSoundMap,
 * then started on the next FixedUpdate on the component's own AudioSource. Queued sounds are keyed
 * by unique id, and their play and completion callbacks fire once each through ExecuteSoundEvent
 * and ExecuteSoundCompleteEvent. Add, Play, Pause and Stop also send input commands to MonoFacade.
 * Clip playback reuses or grows two AudioSource pools, and the dependant pool is stopped on every
 * scene load. Web sounds are registered by key, start loading at once and can be played later by
 * that key.
 */
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace CYDAVIK.Core.V1.Audio
{
    /// <summary>
    /// FixedUpdate fetches this required AudioSource lazily and uses it for editor-map playback.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class AudioPlayerController : SceneController, ISynapseListener<LoadSceneSC>
    {
        /// <summary>
        /// A completion handler receives the id it was registered under.
        /// </summary>
        public delegate void AudioCompleteDelegate(string uniqueId);

        /// <summary>
        /// Awake sets this, so if more than one controller exists, the one that woke last is the
        /// instance.
        /// </summary>
        public static AudioPlayerController instance
        {
            private set;
            get;
        }

        AudioSource audioSource;
        Sound soundToPlay;
        /// <summary>
        /// Holds sounds by uniqueId. An entry is removed after ExecuteSoundEvent runs its play
        /// callback, or by RemoveFromQueue.
        /// </summary>
        Dictionary<string, Sound> m_audioQueue = new Dictionary<string, Sound>();
        /// <summary>
        /// Holds one completion callback per id. A later registration for an id already present is
        /// ignored, and the entry is removed once it has been invoked.
        /// </summary>
        Dictionary<string, AudioCompleteDelegate> m_audioCompleteQueue = new Dictionary<string, AudioCompleteDelegate>();
        /// <summary>
        /// Maps each key to its relative link. AddSound checks this map for duplicates, so each key
        /// is accepted only once.
        /// </summary>
        protected Dictionary<string, string> defaultButtonWebSoundMap = new Dictionary<string, string>();
        private Dictionary<string, WebSound> webSounds = new Dictionary<string, WebSound>();


        /// <summary>
        /// Both pools grow at runtime through AddComponent. Scene loads stop the dependant sources;
        /// nothing here stops the independant ones.
        /// </summary>
        [SerializeField]
        List<AudioSource> independantSources = new List<AudioSource>();
        [SerializeField]
        List<AudioSource> dependantSources = new List<AudioSource>();

        /// <summary>
        /// Builds a Sound from the path, with the remaining constructor arguments fixed, and queues
        /// it through AddAudio.
        /// </summary>
        public void PlayOrLoadAndPlay(string audioPath)
        {
            Sound sound = new Sound(null, audioPath, "CONTENT", true, false);

            AddAudio(sound);
        }

        /// <summary>
        /// Reacts to a LoadSceneSC notification the same way the sceneLoaded hook does, by stopping
        /// the dependant sources.
        /// </summary>
        public void HandleSC(LoadSceneSC command)
        {
            StopAllDependantSources();
        }

        Dictionary<string, Sound> m_editorSoundMap = new Dictionary<string, Sound>();
        /// <summary>
        /// Keys the map by sound.url. A second registration for the same url is logged and ignored,
        /// and the first Sound is kept.
        /// </summary>
        public void AddToEditorSoundMap(Sound sound)
        {
            if(m_editorSoundMap.ContainsKey(sound.url))
            {
                Debug.Log("!!!You load this sound twice uniqueId = " + sound.url);
            }
            else
            {
                m_editorSoundMap.Add(sound.url, sound);
            }
        }

        /// <summary>
        /// Only marks the sound as pending; FixedUpdate assigns and plays it, so the clip starts on
        /// the next physics step. An unknown url is logged and nothing changes.
        /// </summary>
        public void PlayFromEditorSoundMap(string url)
        {
            if(!m_editorSoundMap.ContainsKey(url))
            {
                Debug.Log("!!!You need load this sound before play uniqueId = " + url);
            }
            else
            {
                soundToPlay = m_editorSoundMap[url];
            }
        }

        void FixedUpdate()
        {
            // The source is fetched lazily here, so the Pause and Stop editor-map methods do
            // nothing until the first FixedUpdate has run.
            if(audioSource == null)
            {
                audioSource = GetComponent<AudioSource>();
            }

            if(soundToPlay != null)
            {
                // A clip that has not finished loading is only logged; it is still assigned and
                // played.
                if(soundToPlay.clip.loadState != AudioDataLoadState.Loaded)
                {
                    Debug.Log("SOUND NOT READY TO PLAY = " + soundToPlay.url);
                }
                audioSource.clip = soundToPlay.clip;
                audioSource.loop = soundToPlay.looping;
                audioSource.Play();
                // Clearing the pending sound makes it start once rather than on every step.
                soundToPlay = null;
            }
        }

        /// <summary>
        /// The url only decides whether the call goes ahead; it then pauses the single shared
        /// AudioSource, whatever clip that source holds.
        /// </summary>
        public void PauseFromEditorSoundMap(string url)
        {
            if(!m_editorSoundMap.ContainsKey(url))
            {
                Debug.LogError("!!!You need load this sound berore play uniqueId = " + url);
            }
            else
            {
                if(audioSource != null)
                {
                    audioSource.Pause();
                }
            }
        }

        /// <summary>
        /// Stops the shared AudioSource whatever id is passed.
        /// </summary>
        public void StopFromEditorSoundMap(string m_uniqueId)
        {
            if(audioSource != null)
            {
                audioSource.Stop();
            }
        }

        /// <summary>
        /// Registers the singleton, creates the facade with an AudioPlayerModel, keeps the object
        /// alive across scenes and hooks scene loads.
        /// </summary>
        void Awake()
        {
            instance = this;
            MonoFacade.Create();
            MonoFacade.instance.CurrentModel = AudioPlayerModel.Test_Create();

            DontDestroyOnLoad(this);
            SceneManager.sceneLoaded += OnLevelLoaded;
        }

        void Start()
        {
            // Start replaces the Awake model with a plain Model before a new document is created,
            // so the AudioPlayerModel set in Awake lasts only until Start.
            MonoFacade.instance.CurrentModel = new Model();
            MonoFacade.instance.EvaluateInputCommand(new CreateNewDocumentIC());
        }

        private void OnLevelLoaded(Scene scene, LoadSceneMode mode)
        {
            StopAllDependantSources();
        }


        void StopAllDependantSources()
        {
            foreach (var source in dependantSources)
            {
                source.Stop();
            }
        }

        public void RemoveFromQueue(string uniqueId)
        {
            if(m_audioQueue.ContainsKey(uniqueId))
            {
                m_audioQueue.Remove(uniqueId);
            }
        }

        /// <summary>
        /// Invokes the queued sound's play callback if it has one, then drops the entry, so each
        /// queued sound fires at most once. Unknown ids are ignored.
        /// </summary>
        public void ExecuteSoundEvent(string uniqueId)
        {
            if(m_audioQueue.ContainsKey(uniqueId))
            {
                if(m_audioQueue[uniqueId].m_playSound != null)
                {
                    m_audioQueue[uniqueId].m_playSound(uniqueId);
                }
                m_audioQueue.Remove(uniqueId);
            }
        }

        /// <summary>
        /// Runs the registered completion callback once, then removes it. Ids with no registration
        /// are ignored.
        /// </summary>
        public void ExecuteSoundCompleteEvent(string uniqueId)
        {
            if(m_audioCompleteQueue.ContainsKey(uniqueId))
            {
                m_audioCompleteQueue[uniqueId](uniqueId);
                m_audioCompleteQueue.Remove(uniqueId);
            }
        }

        /// <summary>
        /// The first Sound queued for an id is kept. A repeat with the same id is not queued again
        /// but still sends another AddAudioIC.
        /// </summary>
        public void AddAudio(Sound sound)
        {
            if(!m_audioQueue.ContainsKey(sound.uniqueId))
            {
                m_audioQueue.Add(sound.uniqueId, sound);
            }

            MonoFacade.instance.EvaluateInputCommand(new AddAudioIC(sound));
        }

        public void AddAudioComplete(string uniqueId, AudioCompleteDelegate audioComplete)
        {
            if(!m_audioCompleteQueue.ContainsKey(uniqueId))
            {
                m_audioCompleteQueue.Add(uniqueId, audioComplete);
            }
        }

        /// <summary>
        /// Play, Pause and Stop only forward the id to the facade as input commands.
        /// </summary>
        public void PlayAudio(string uniqueId)
        {
            MonoFacade.instance.EvaluateInputCommand(new PlayAudioIC(uniqueId));
        }

        public void PauseAudio(string uniqueId)
        {
            MonoFacade.instance.EvaluateInputCommand(new PauseAudioIC(uniqueId));
        }

        public void StopAudio(string uniqueId)
        {
            MonoFacade.instance.EvaluateInputCommand(new StopAudioIC(uniqueId));
        }

        /// <summary>
        /// If the clip is already playing on a pool source, the call returns without restarting it
        /// or registering OnPlayFinished. Otherwise an idle source that last held the same clip is
        /// reused; failing that, a new AudioSource is added to this GameObject and to the pool.
        /// Idle sources holding other clips are never reused, so every new clip adds a source.
        /// </summary>
        public void PlayIndependantSound(AudioClip clip, System.Action OnPlayFinished = null)
        {
            for (int i = 0; i < independantSources.Count; i++)
            {
                if (independantSources[i].isPlaying && independantSources[i].clip == clip)
                {
                    return;
                }
            }

            AudioSource source = null;
            for (int i = 0; i < independantSources.Count; i++)
            {
                if (!independantSources[i].isPlaying && independantSources[i].clip == clip)
                {
                    source = independantSources[i];
                    break;
                }
            }

            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
                independantSources.Add(source);
            }

            source.clip = clip;
            source.Play();

            if (OnPlayFinished != null)
            {
                StartCoroutine(WaitForFinish(source, OnPlayFinished));
            }
        }

        /// <summary>
        /// Checks isPlaying once per frame. A pause or a stop ends the wait just as a natural
        /// finish does, and the callback then runs.
        /// </summary>
        IEnumerator WaitForFinish(AudioSource source, System.Action OnPlayFinished)
        {
            while (source.isPlaying)
            {
                yield return null;
            }
            OnPlayFinished();
        }


        /// <summary>
        /// Follows the same reuse rules as PlayIndependantSound, applied to the dependant pool that
        /// scene loads stop.
        /// </summary>
        public void PlayDependantSound(AudioClip clip, System.Action OnPlayFinished = null)
        {
            for (int i = 0; i < dependantSources.Count; i++)
            {
                if (dependantSources[i].isPlaying && dependantSources[i].clip == clip)
                {
                    return;
                }
            }

            AudioSource source = null;
            for (int i = 0; i < dependantSources.Count; i++)
            {
                if (!dependantSources[i].isPlaying && dependantSources[i].clip == clip)
                {
                    source = dependantSources[i];
                    break;
                }
            }

            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
                dependantSources.Add(source);
            }

            source.clip = clip;
            source.Play();

            if (OnPlayFinished != null)
            {
                StartCoroutine(WaitForFinish(source, OnPlayFinished));
            }
        }

        /// <summary>
        /// A duplicate key is logged and rejected before anything loads. With playOnLoad set,
        /// PlayWebMapSound is tried straight after loading starts, and it plays only if
        /// WebSound.CanPlaySound allows it at that moment.
        /// </summary>
        public void AddSound(string key,
                             string relativeLink,
                             bool loadOnAwake = true,
                             bool playOnLoad = false,
                             bool isIndependant = false,
                             System.Action<WebSound> OnPlayStarted = null,
                             System.Action<WebSound> OnLoaded = null,
                             System.Action<WebSound> OnLoadFailed = null,
                             System.Action OnPlayFinished = null)
        {
            if (defaultButtonWebSoundMap.ContainsKey(key))
            {
                Debug.LogError("Trying to add duplicate key: " + key);
                return;
            }

            AddWebSound(relativeLink, key, loadOnAwake, playOnLoad, isIndependant, OnPlayStarted, OnLoaded, OnLoadFailed, OnPlayFinished);

            if (playOnLoad)
            {
                PlayWebMapSound(key);
            }
        }

        /// <summary>
        /// A missing key, or a sound that reports it cannot play, is skipped silently.
        /// </summary>
        public void PlayWebMapSound(string key)
        {
            if (webSounds.ContainsKey(key) && webSounds[key].CanPlaySound())
            {
                webSounds[key].PlaySound(null);
            }
        }

        /// <summary>
        /// Records the link first, then builds, configures and starts loading the WebSound, and
        /// stores it under the same key, so both maps share their keys.
        /// </summary>
        void AddWebSound(string relativeAudioLink,
                         string key,
                         bool loadOnAwake = true,
                         bool playOnLoad = true,
                         bool isIndependant = false,
                         System.Action<WebSound> OnPlayStarted = null,
                         System.Action<WebSound> OnLoaded = null,
                         System.Action<WebSound> OnLoadFailed = null,
                         System.Action OnPlayFinished = null)
        {
            defaultButtonWebSoundMap.Add(key, relativeAudioLink);

            WebSound webSound = new WebSound();
            webSound.SetInfo(relativeAudioLink, loadOnAwake, playOnLoad, isIndependant, OnPlayStarted, OnLoaded, OnLoadFailed, OnPlayFinished);
            webSound.LoadSound();

            webSounds.Add(key, webSound);
        }
    }
}
