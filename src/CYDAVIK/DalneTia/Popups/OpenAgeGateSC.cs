using System;

namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Asks the windows manager to open the age gate; the callback runs once the gate is passed.
    /// </summary>
    public class OpenAgeGateSC : SynapseCommand
    {
        public Action m_callBack;

        public OpenAgeGateSC(Action callBack)
        {
            m_callBack = callBack;
        }
    }
}
