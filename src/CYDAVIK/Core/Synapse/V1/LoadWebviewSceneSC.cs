using System;
using Newtonsoft.Json;

namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Shows a web path (starting with "/") full screen in the webview instead of a Unity scene;
    /// OnComplete runs when the page has loaded.
    /// </summary>
    public class LoadWebviewSceneSC : SynapseCommand
    {
        public string sceneName;

        [JsonIgnore]
        public Action OnComplete;

        public LoadWebviewSceneSC(string sceneName)
        {
            this.sceneName = sceneName;
        }
    }
}
