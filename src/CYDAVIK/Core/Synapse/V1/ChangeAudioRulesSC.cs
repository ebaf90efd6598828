/*
 * Synapse command that carries one BaseAudioRules instance, stored exactly as the constructor
 * receives it.
 */
using UnityEngine;
using CYDAVIK.UnityAudio.V1;

namespace CYDAVIK.Core.Synapse.V1
{
    public class ChangeAudioRulesSC : SynapseCommand
    {
        public BaseAudioRules m_rules;

        public ChangeAudioRulesSC(BaseAudioRules rules)
        {
            m_rules = rules;
        }
    }
}
