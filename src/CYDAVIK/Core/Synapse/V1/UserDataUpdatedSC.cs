namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Tells that the current user's data changed (the shell, the user switcher, the webview
    /// session and the play-time limit refresh themselves). It carries nothing.
    /// </summary>
    public class UserDataUpdatedSC : SynapseCommand
    {
    }
}
