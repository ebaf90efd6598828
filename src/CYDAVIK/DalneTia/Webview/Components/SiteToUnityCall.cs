using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Webview.Components
{
    /// <summary>
    /// Base of every JSON call the site sends to the app; "action" names the call.
    /// </summary>
    public class SiteToUnityCall
    {
        [JsonProperty("action")]
        public string action;
    }
}
