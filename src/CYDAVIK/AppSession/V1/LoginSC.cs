/*
 * Defines three synapse command types: one carries a user data model given to its constructor, and
 * the other two carry no data, so only their type tells them apart.
 */
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.AppSession.V1
{
    public class LoginSuccessSC : CYDAVIK.Core.Synapse.V1.SynapseCommand
    {
        public LoginSuccessSC(UserDataModel loginResponse) : base()
        {
            LoginResponse = loginResponse;
        }

        /// <summary>
        /// The private setter leaves the constructor as the only place in this class that assigns
        /// the model.
        /// </summary>
        public CYDAVIK.DalneTia.Models.UserDataPayload.UserDataModel LoginResponse { get; private set; }
    }

    public class LogoutSC : CYDAVIK.Core.Synapse.V1.SynapseCommand
    {
        public LogoutSC() : base()
        {

        }
    }

    public class RestoreSessionSC : CYDAVIK.Core.Synapse.V1.SynapseCommand
    {
        public RestoreSessionSC() : base()
        {

        }
    }
}
