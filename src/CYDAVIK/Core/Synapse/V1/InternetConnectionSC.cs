/*
 * Synapse message reporting whether the internet probe reached its test address.
 */
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.Synapse.V1
{
    public class InternetConnectionSC
        : SynapseCommand
    {
        public bool m_hasConnection;

        public InternetConnectionSC(bool hasInternet)
        {
            this.m_hasConnection = hasInternet;
        }
        
    }
}
