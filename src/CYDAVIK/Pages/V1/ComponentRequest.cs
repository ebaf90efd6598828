/*
 * Maps the JSON field component_handler to a type name that the page loader attaches as a
 * component.
 */
using Newtonsoft.Json;

namespace CYDAVIK.Pages.V1
{
    public class ComponentRequest
    {
        [JsonProperty("component_handler")]
        public string m_componentHandler;
    }
}
