/*
 * Kill-switch prompts from the resource-enumerate action data. Informative prompts suggest an
 * update, restrictive ones block the app. Empty bounds mean "any"; an api version of 0 or none
 * means any version below the maximum.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CYDAVIK.ResourceEnumerate
{
    public class KillSwitchData
    {
        [JsonProperty("informative")]
        public List<KillSwitchPromptData> informative;

        [JsonProperty("restrictive")]
        public List<KillSwitchPromptData> restrictive;
    }

    public class KillSwitchPromptData
    {
        [JsonProperty("identifier")]
        public string m_identifier;

        [JsonProperty("title")]
        public string m_title;

        [JsonProperty("message")]
        public string m_message;

        [JsonProperty("image_bg")]
        public string m_imageBG;

        [JsonProperty("api_version")]
        public float? m_apiVersion;

        [JsonProperty("app_version_min")]
        public string m_appVersionMin;

        [JsonProperty("app_version_max")]
        public string m_appVersionMax;

        [JsonProperty("os_min")]
        public string m_osMin;

        [JsonProperty("os_max")]
        public string m_osMax;

        /// <summary>
        /// Hours between two showings of an informative prompt.
        /// </summary>
        [JsonProperty("repeat_frequency")]
        public double m_repeatFrequency;

        [JsonProperty("display_max")]
        public int m_displayMax;

        /// <summary>
        /// Device models the prompt is not shown on.
        /// </summary>
        [JsonProperty("device")]
        public List<string> m_device;
    }
}
