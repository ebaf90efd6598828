namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Asks the webview controller to load a site page as a popup over the current scene.
    /// </summary>
    public class LoadWebviewPopupSC : SynapseCommand
    {
        public string popupUrl;
        public string continueToCookie;
        public string accountRedirectCookie;

        public LoadWebviewPopupSC(string popupUrl, string accountRedirectCookie = null, string continueToCookie = null)
        {
            this.popupUrl = popupUrl;
            this.accountRedirectCookie = accountRedirectCookie;
            this.continueToCookie = continueToCookie;
        }
    }
}
