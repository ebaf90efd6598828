using System.Collections.Generic;

using Newtonsoft.Json;

using CYDAVIK.Core.Bundles.V1B;

namespace CYDAVIK.WebServices.V1
{
    /// <summary>
    /// Reply of unity_get_bundles for several bundles: per bundle key, its path on the CDN and
    /// its manifest container.
    /// </summary>
    public class MultiBundlePathPayload : Payload
    {
        [JsonProperty("bundle_paths")]
        public Dictionary<string, string> m_bundlePaths;

        [JsonProperty("bundle_info")]
        public Dictionary<string, BundledSystemContainer> m_bundleInfo;
    }
}
