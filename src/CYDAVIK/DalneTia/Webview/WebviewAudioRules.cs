/*
 * Audio rules for the webview in which no group is prevented by, stops or lowers another. The
 * prevention, stop and volume queries return false, null or 1, whatever they are passed. The only
 * rule that holds data is looping, kept in a dictionary that the constructor fills.
 */
using CYDAVIK.UnityAudio.V1;
using System.Collections.Generic;

namespace  CYDAVIK.DalneTia.Webview
{
    public class WebviewAudioRules : BaseAudioRules
    {
        public const float DEFAULT_REDUCED_VOLUME = 0.5f;
        public const float DEFAULT_VOLUME = 1f;

        private Dictionary<AudioGroupType, List<AudioGroupType>> m_preventedBy;
        private Dictionary<AudioGroupType, List<AudioGroupType>> m_stops;
        private Dictionary<AudioGroupType, List<AudioGroupType>> m_volumeReduced;
        private Dictionary<AudioGroupType, bool> m_loops;

        public WebviewAudioRules()
        {
            m_loops = new Dictionary<AudioGroupType, bool>();
            // BACKGROUND_AUDIO is the only entry, so it is the only group reported as looped.
            m_loops.Add(AudioGroupType.BACKGROUND_AUDIO, true);
        }

        protected override float GetReducedAudio(AudioGroupType groupType)
        {
            return 1.0f;
        }

        internal override bool GetPreventedBy(AudioGroupType type, out List<AudioGroupType> preventByList)
        {
            preventByList = null;
            return false;
        }

        internal override List<AudioGroupType> GetStoppedGroups(AudioGroupType type)
        {
            return null;
        }

        internal override float GetVolumeReduction(List<AudioGroupType> currentAudioGroups, AudioGroupType audioGroup)
        {
            return 1;
        }

        internal override bool GetIsLooped(AudioGroupType type)
        {
            // A group with no entry counts as not looped instead of throwing.
            return m_loops.ContainsKey(type) ? m_loops[type] : false;
        }
    }
}
