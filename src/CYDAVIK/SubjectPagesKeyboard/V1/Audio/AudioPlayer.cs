/*
 * Plays one sound at a time through the audio controller and each frame sends that sound's
 * playback time to a highlight player. Playback stops once the summed frame time reaches the
 * duration read when the sound started.
 */
using CYDAVIK.UnityAudio.V1;
using UnityEngine;

namespace CYDAVIK.SubjectPagesKeyboard.V1.Audio
{
    public class AudioPlayer : MonoBehaviour
    {
        public static AudioPlayer Instance { get; private set; }
        public CYDAVIK.SubjectPagesKeyboard.V1.Highlight.HighlightPlayer m_highlightPlayer;
        private bool playing = false;
        private string currentSoundId;

        private float m_duration;
        private float m_time;
        
        public void Awake()  
        {  
            // A newer instance replaces Instance; Destroy on the old one removes that component,
            // not its GameObject.
            if (Instance != null)  
                {Destroy(Instance);}  
            Instance = this;
            playing = false;
        }  

        public void PlayWithCore(string id)
        {
            if (currentSoundId != null)
            {
                // Stops the previous sound before its ID is replaced.
                UnityAudioPlayerController.instance.StopSound(currentSoundId);
            }
            playing = true;
            currentSoundId = id;
            UnityAudioPlayerController.instance.PlaySoundById(id);
            m_duration = UnityAudioPlayerController.instance.GetTimeDuration(id);
            m_time = 0;
        }

        public void Stop()
        {
            m_highlightPlayer.Clear();
            playing = false;
            if (!string.IsNullOrEmpty(currentSoundId))
            {
                UnityAudioPlayerController.instance.StopSound(currentSoundId);
            }
        }

        public void Update()
        {
            if (playing)
            {
                float m_seconds = UnityAudioPlayerController.instance.GetTimeAsSeconds(currentSoundId);
                m_highlightPlayer.UpdateHighlights(m_seconds);
                m_time += Time.deltaTime;
                // Example: with a duration of 3.2 s, Stop runs on the first frame where summed
                // deltaTime reaches 3.2.
                if (m_time >= m_duration)
                {
                    Stop();
                }
            }
        }
    }
}
