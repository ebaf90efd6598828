/*
 * Payload whose animal_info key is read as a list of strings. The list starts out empty.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Converters;

namespace CYDAVIK.WebServices.V1
{
    public class AnimalEnumeratePayload : Payload
    {
        [JsonProperty("animal_info")]
        public List<string> m_assets = new List<string>();
    }
}
