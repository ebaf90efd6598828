/*
 * The reply envelope of every API call: a success flag and the endpoint's payload, plus the
 * token the base response carries.
 */
using Newtonsoft.Json;

namespace CYDAVIK.WebServices.V1
{
    public class CYDAVIKWebServicesResponse<T> : WebServicesResponse
    {
        [JsonProperty("success")]
        public bool m_success;

        [JsonProperty("payload")]
        public T m_payload;
    }
}
