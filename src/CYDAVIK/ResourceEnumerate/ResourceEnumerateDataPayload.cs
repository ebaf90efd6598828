/*
 * The payload of the resource-enumerate reply: the API domains and endpoints of the base payload,
 * plus the library-account token and content hash, the tracker cookie, the server time (seconds)
 * and the typed view of the "action" object, which carries the kill-switch prompts.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.ResourceEnumerate
{
    public class ResourceEnumerateDataPayload : ResourceEnumeratePayload
    {
        [JsonProperty("token")]
        public string m_token;

        [JsonProperty("content_hash")]
        public string m_contentHash;

        [JsonProperty("tracker_cookie")]
        public TrackerCookie m_trackerCookie = new TrackerCookie();

        [JsonProperty("server_timestamp")]
        public long m_serverTimeStamp;

        [JsonIgnore]
        public ResourceEnumerateActionData m_actionData = new ResourceEnumerateActionData();

        [OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            JObject action = m_action as JObject;
            if (action != null)
            {
                m_actionData = action.ToObject<ResourceEnumerateActionData>();
            }
        }
    }

    public class ResourceEnumerateActionData
    {
        [JsonProperty("kill_switch")]
        public KillSwitchData killSwitchData;
    }
}
