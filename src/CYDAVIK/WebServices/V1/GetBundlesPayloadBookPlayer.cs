/*
 * Deserialises a bundle reply: bundle_paths maps each key to a path string, and bundle_info maps
 * each key to its UnityBundleInfoV2BookPlayer.
 */
using UnityEngine;
using System.Collections.Generic;

using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;
using CYDAVIK.UnityResourcesBundles.V1;

#pragma warning disable 0649


namespace CYDAVIK.WebServices.V1
{
    public class GetBundlesPayloadBookPlayer : Payload
    {
        [JsonProperty("bundle_paths")]
        public Dictionary<string, string> m_bundlePaths;

        [JsonProperty("bundle_info")]
        public Dictionary<string, UnityBundleInfoV2BookPlayer> m_bundleInfo;
    }
}
