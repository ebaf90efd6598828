/*
 * The resource-enumerate reply: the usual envelope plus the layout maps (GOTO_KEY_MAPS,
 * GOTO_KEY_PERMISSIONS, POPUP_KEY_MAPS, ...), kept as raw JSON values.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.ResourceEnumerate.V1
{
    public class ResourceEnumerateResponse<T> : ResourceEnumerateCYDAVIKWebServicesResponse<T> where T : Payload
    {
        [JsonProperty("layout")]
        public Dictionary<string, object> m_layout;
    }
}
