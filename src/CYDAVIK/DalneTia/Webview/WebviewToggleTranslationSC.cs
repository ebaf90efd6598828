namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Tells the webview that the language changed, so the shown page is reloaded.
    /// </summary>
    public class WebviewToggleTranslationSC : SynapseCommand
    {
    }
}
