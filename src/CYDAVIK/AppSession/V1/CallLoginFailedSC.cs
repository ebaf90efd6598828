/*
 * Carries the server error code from a rejected login; the field defaults to -1.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.AppSession.V1
{
    public class CallLoginFailedSC : SynapseCommand
    {
        public int m_code = -1;

        public CallLoginFailedSC(int code)
        {
            m_code = code;
        }
    }
}
