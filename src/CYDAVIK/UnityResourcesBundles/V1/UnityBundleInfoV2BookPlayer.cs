/*
 * One entry of the book player's bundle_info reply: the bundle's manifest.
 */
using Newtonsoft.Json;
using CYDAVIK.Bundles.V2;

namespace CYDAVIK.UnityResourcesBundles.V1
{
    public class UnityBundleInfoV2BookPlayer
    {
        [JsonProperty("manifest")]
        public BundleManifest m_manifest;
    }
}
