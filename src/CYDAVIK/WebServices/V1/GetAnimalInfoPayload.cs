/*
 * Maps animal_info to AnimalInfo entries by string key. The dictionary starts out empty, and
 * unlike AnimalEnumeratePayload this type does not extend Payload.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Converters;

namespace CYDAVIK.WebServices.V1
{
    public class GetAnimalInfoPayload
    {

        [JsonProperty("animal_info")]
        public Dictionary<string, AnimalInfo> m_assets = new Dictionary<string, AnimalInfo>();
    }
}
