/*
 * Synapse command that carries one UserDataModel. The constructor only stores that model in a
 * public field, where whoever handles the command can read it.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Models.UserDataPayload;

public class UnityWebviewValidatedSC : SynapseCommand
{
    #region Member Variables
    public UserDataModel userDataPayloadAfterWebview;
    #endregion // Member Variables

    #region Constructors
    public UnityWebviewValidatedSC(UserDataModel payloadToSend)
    {
        userDataPayloadAfterWebview = payloadToSend;
    }
    #endregion // Constructors
}
