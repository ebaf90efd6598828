/*
 * Declares two synapse commands: one carries a server string given at construction, and the other
 * carries nothing.
 */
namespace CYDAVIK.Core.Synapse.V1
{
    public class ChangeServerSC : SynapseCommand
    {
        public string m_server;

        public ChangeServerSC(string server)
        {
            m_server = server;
        }
    }

    public class EndSessionSC : SynapseCommand
    {
        public EndSessionSC() : base()
        {

        }
    }
}
