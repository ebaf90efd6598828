/*
 * A Synapse command that carries a password string; the parameterless constructor leaves it null.
 */
namespace CYDAVIK.DalneTia.Popups
{
    public class GetPasswordSC : CYDAVIK.Core.Synapse.V1.SynapseCommand
    {
        public string m_password { set; get; }
        public GetPasswordSC() { }
        public GetPasswordSC(string p_password)
        {
            m_password = p_password;
        }
    }
}
