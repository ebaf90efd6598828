/*
 * Declares a synapse command that carries a user data model, passed to its constructor and kept in
 * a public field.
 */
using CYDAVIK.DalneTia.Models.UserDataPayload;

namespace CYDAVIK.Core.Synapse.V1
{
    public class ValidatedSessionSC : SynapseCommand
    {
        public UserDataModel userDataPayload;

        public ValidatedSessionSC (UserDataModel payload) : base()
        {
            userDataPayload = payload;
        }
    }
}
