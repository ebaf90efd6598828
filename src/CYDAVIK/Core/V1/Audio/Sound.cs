/*
 * Holds the settings for one sound: a delegate, a URL, a type string, and autostart and looping
 * flags, all fixed at construction. It also holds a settable AudioClip that is marked to be left
 * out of serialization.
 */
using UnityEngine;
 
namespace CYDAVIK.Core.V1.Audio
{
    public class Sound
    {
        public delegate void PlaySoundDelegate(string uniqueId);

        private string m_uniqueId;
        private string m_url;
		private string m_type;
        private bool m_autostart;
		private bool m_looping;
        /// <summary>
        /// Stored but never invoked here; the delegate takes the sound's uniqueId.
        /// </summary>
        public PlaySoundDelegate m_playSound;
 
        public Sound (PlaySoundDelegate onPlaySound, string url, string type, bool autostart = false, bool looping = false)
        {
            m_playSound = onPlaySound;
            // Random.Range with ints excludes the upper bound, so values run from 0 to 999999998.
            // "D9" pads to nine digits, so 42 becomes "000000042". The id is not checked against
            // other sounds.
            m_uniqueId = Random.Range(0, 999999999).ToString("D9");
            m_url = url;
			m_type = type;
            m_autostart = autostart;
			m_looping = looping;
        }
		
		public Sound (PlaySoundDelegate onPlaySound, string uniqueId, string url, string type, bool autostart = false, bool looping = false)
        {
            m_playSound = onPlaySound;
            // Use this overload when the caller needs a known id, for example to match an id given
            // in page data.
            m_uniqueId = uniqueId;
            m_url = url;
			m_type = type;
            m_autostart = autostart;
			m_looping = looping;
        }

        public string uniqueId {get { return m_uniqueId; }}
        public string url {get { return m_url; }}
		public string type {get { return m_type; }}
		public bool autostart {get { return m_autostart; }}
		public bool looping {get { return m_looping; }}

        [Core.V1.Frameworks.MonoMVC.NoSerialization]
        public AudioClip clip {get; set;}
    }
}
