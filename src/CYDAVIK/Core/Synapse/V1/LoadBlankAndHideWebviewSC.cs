namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Sent before a Unity scene or persistent page is shown: the webview loads a blank page and hides.
    /// </summary>
    public class LoadBlankAndHideWebviewSC : SynapseCommand
    {
        public LoadBlankAndHideWebviewSC()
        {
        }
    }
}
