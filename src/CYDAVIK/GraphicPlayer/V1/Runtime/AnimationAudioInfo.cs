/*
 * Controls one sound, identified by Id, through the shared UnityAudioPlayerController instance.
 * Callers can play it, pause it, and read or set its position in seconds.
 */
using CYDAVIK.UnityAudio.V1;
using UnityEngine;

namespace CYDAVIK.GraphicPlayer.V1.Runtime
{
    public class AnimationAudioInfo : MonoBehaviour
    {
        /// <summary>
        /// Tracks only this component's own Play and Pause calls; it does not change when the sound
        /// ends by itself.
        /// </summary>
        private bool m_isPlaying = false;

        public string Id { get; set; }

        public bool IsPlaying { get { return m_isPlaying; } }

        public void Play()
        {
            m_isPlaying = true;
            UnityAudioPlayerController.instance.PlaySoundById(this.Id, null, null, false);
        }

        public void Pause()
        {
            m_isPlaying = false;
            UnityAudioPlayerController.instance.PauseSound(this.Id);
        }

        public float Time
        {
            get { return UnityAudioPlayerController.instance.GetTimeAsSeconds(this.Id); }
            set { UnityAudioPlayerController.instance.SetTimeAsSeconds(this.Id, value, false); }
        }
    }
}
