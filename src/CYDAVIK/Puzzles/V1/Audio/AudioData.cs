/*
 * Plays an audio clip and fires listener events as its play time passes a list of timestamps.
 * Awake adds and configures an AudioSource. Start plays the clip and decides whether timestamps
 * are checked. Update adds up time only while the source plays and fires at most one event per
 * frame, in list order. Every event added through AddTimestampEvent also advances the caption
 * text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace CYDAVIK.Puzzles.V1.Audio
{
    public class AudioData : MonoBehaviour
    {
        private const string EVENTS_TIMESTAMPS_NOT_SPECIFIED = "Timestamps time markers or events are not specified at all!";
        private const string NOT_EQUAL = "The number of timestamps and events are not equal!";
        private const string CLIP_NOT_SPECIFIED = "Clip is not specified!";

        [SerializeField]
        private AudioClip m_clip;

        [SerializeField]
        private CaptionText m_captionText;

        [SerializeField]
        private List<float> m_timestamps;
        [SerializeField]
        private List<UnityEvent> TimestampsEvent;

        private UnityAction[] actions;
        private AudioSource m_aSource;
        /// <summary>
        /// Seconds of actual playback, summed from frame times only while the source is playing, so
        /// pauses do not move the timestamps.
        /// </summary>
        private float m_playTime = 0;

        private int m_timestampsCounter = 0;
        private bool m_timestampsAvailable = false;

        private void Awake()
        {
            m_aSource = gameObject.AddComponent<AudioSource>();
            InitializeAudioSource();
            InitializeTimestamps(actions);
        }

        private void Start()
        {
            PlayClip();

            // Checking turns on only when both lists have entries. This is decided once, here, so
            // lists passed in later through InitializeAudioData do not change it.
            if (m_timestamps.Count > 0 && TimestampsEvent.Count > 0)
            {
                m_timestampsAvailable = true;
            }
            else
            {
                Debug.LogWarning(EVENTS_TIMESTAMPS_NOT_SPECIFIED);
            }
            if (m_timestamps.Count!=TimestampsEvent.Count)
            {
                Debug.LogWarning(NOT_EQUAL);
            }
        }
        public void InitializeTimestamps(params UnityAction[] timestampEvents)
        {
            if (timestampEvents == null || timestampEvents.Length == 0)
                return;

            foreach (UnityAction item in timestampEvents)
            {
                AddTimestampEvent(item);
            }
        }

        private void Update()
        {
            if (m_aSource.isActiveAndEnabled && m_aSource.isPlaying)
            {
                m_playTime += Time.deltaTime;
            }

            if (m_timestampsAvailable)
            {
                // Only one timestamp is handled per frame: if play time passes 1.0 and 1.1 in the
                // same frame, the second event fires on the next frame.
                if (m_playTime >= m_timestamps[m_timestampsCounter])
                {
                    TriggerEventAtTimestamp();
                }
            }
        }

        private void TriggerEventAtTimestamp()
        {
            // With more timestamps than events, the extra timestamps advance the counter without
            // firing anything. With fewer timestamps, the events past the last timestamp never
            // fire.
            if (m_timestampsCounter < TimestampsEvent.Count)
            {
                TimestampsEvent[m_timestampsCounter].Invoke();
            }
            m_timestampsCounter++;
            if (m_timestampsCounter == m_timestamps.Count)
            {
                m_timestampsAvailable = false;
            }
        }

        public void AddTimestampEvent(UnityAction listener)
        {
            TimestampsEvent.Add(new UnityEvent());
            TimestampsEvent[TimestampsEvent.Count - 1].AddListener(listener);
            // Each added event also calls m_captionText.Next, so m_captionText must be assigned
            // first; otherwise creating the delegate throws.
            TimestampsEvent[TimestampsEvent.Count - 1].AddListener(m_captionText.Next);
        }

        private void PlayClip()
        {
            if (m_aSource != null && m_aSource.clip != null)
            {
                m_aSource.Play();
            }
            else
            {
                Debug.LogWarning(CLIP_NOT_SPECIFIED);
            }
        }

        void SetClip(AudioClip clip)
        {
            m_aSource.clip = clip;
        }

        private void InitializeAudioSource()
        {
            // Playback starts only from Start through PlayClip.
            m_aSource.playOnAwake = false;
            m_aSource.clip = m_clip;
            m_aSource.volume = 0.25f;
        }

        /// <summary>
        /// Must run after Awake, because it configures the AudioSource created there; it does not
        /// restart playback or reset the timestamp counter.
        /// </summary>
        public void InitializeAudioData(AudioClip clip, CaptionText text, List<float> timestamps, List<UnityEvent> timestampsEvents) //additional initializer
        {
            m_clip = clip;
            m_timestamps = timestamps;
            m_captionText = text;
            TimestampsEvent = new List<UnityEvent>();
            TimestampsEvent = timestampsEvents;
            InitializeAudioSource();
        }
    }
}
