using System.Collections.Generic;

using Newtonsoft.Json;

namespace CYDAVIK.WebServices.V1
{
    /// <summary>
    /// Reply of unity_get_assets: per asset group key, a map of asset name to its path under the
    /// CDN content root.
    /// </summary>
    public class AssetPathPayload : Payload
    {
        [JsonProperty("asset_info")]
        public Dictionary<string, Dictionary<string, string>> assetInfo;
    }
}
