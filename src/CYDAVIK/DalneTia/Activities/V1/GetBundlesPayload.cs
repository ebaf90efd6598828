using System.Collections.Generic;

using Newtonsoft.Json;

using CYDAVIK.UnityResourcesBundles.V1;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Activities.V1
{
    /// <summary>
    /// Reply of unity_get_bundles: per bundle key, its path on the CDN and its manifest.
    /// </summary>
    public class GetBundlesPayload : Payload
    {
        [JsonProperty("bundle_paths")]
        public Dictionary<string, string> m_bundlePaths;

        [JsonProperty("bundle_info")]
        public Dictionary<string, UnityBundleInfoV2BookPlayer> m_bundleInfo;
    }
}
