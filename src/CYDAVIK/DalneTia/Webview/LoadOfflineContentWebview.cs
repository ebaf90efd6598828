namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Asks the webview controller to show the offline content page.
    /// </summary>
    public class LoadOfflineContentWebview : SynapseCommand
    {
    }
}
