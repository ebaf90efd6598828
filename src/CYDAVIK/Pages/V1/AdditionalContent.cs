/*
 * An additional-content item of a dynamic page: besides the path, components and parameters of
 * every item, it names the prefab to instantiate (bundle key, prefab name, where it is loaded
 * from), the name the instance gets and the path of the object it is placed under.
 */
using Newtonsoft.Json;

namespace CYDAVIK.Pages.V1
{
    public class AdditionalContent : BaseAdditionalContent
    {
        [JsonProperty("asset_source")]
        public string m_assetSource;                                    //AssetSourceType name, any case

        [JsonProperty("bundle_key")]
        public string m_bundleKey;

        [JsonProperty("prefab_name")]
        public string m_prefabName;

        [JsonProperty("instance_name")]
        public string m_instanceName;

        [JsonProperty("parent_hierarchy_path")]
        public string m_parentHierarchyPath;
    }
}
