/*
 * Carries the result of a finished video as a synapse command: the video id, the fraction watched,
 * whether it was played again, optional parameters and a cid. Omitted optional constructor
 * arguments mean a full, first viewing. The constructor leaves m_parameters null and m_cid empty.
 */
using CYDAVIK.Core.Synapse.V1;
using System.Collections.Generic;

namespace CYDAVIK.Video.V1
{
    public class VideoEndSC : SynapseCommand
    {
        public long m_id;
        /// <summary>
        /// A value of 1.0 means the whole video was watched; the constructor overwrites this
        /// default with its own argument.
        /// </summary>
        public float m_percentWatched = 1.0f;
        public bool m_playedAgain;
        public Dictionary<string, string> m_parameters;
        public string m_cid = string.Empty;

        public VideoEndSC(long id, bool playAgain = false, float percentWatched = 1.0f)
        {
            m_id = id;
            m_percentWatched = percentWatched;
            m_playedAgain = playAgain;
        }
    }
}
