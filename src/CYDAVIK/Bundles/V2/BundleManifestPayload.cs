/*
 * Deserialization target for manifest JSON: "bundle_paths" maps strings to strings, and
 * "bundle_info" nests BundleManifest entries two dictionary levels deep.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace CYDAVIK.Bundles.V2
{
    public class BundleManifestPayload
    {
        [JsonProperty("bundle_paths")]
        public Dictionary<string, string> m_bundlePaths;

        [JsonProperty("bundle_info")]
        public Dictionary<string, Dictionary<string, BundleManifest>> m_bundleInfo;

        

    }
}
