/*
 * A stored informative kill-switch prompt: its text, buttons, how often it may come back (hours)
 * and how many times it may be shown. InformativePromptPayload keeps them by identifier and is
 * saved to PlayerPrefs as JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Killswitch
{
    public class InformativePrompt
    {
        [JsonProperty("repeat_frequency")]
        public double m_repeatFrequency;

        [JsonProperty("max_displays")]
        public int m_maxDisplays;

        [JsonProperty("display_count")]
        public int m_displayCount;

        [JsonProperty("last_display")]
        public DateTime m_lastDisplay = DateTime.MinValue;

        [JsonProperty("message")]
        public string m_message;

        [JsonProperty("title")]
        public string m_title;

        [JsonProperty("image_bg")]
        public string m_imageBG;

        [JsonProperty("button_names")]
        public string[] m_buttonNames;

        [JsonConstructor]
        private InformativePrompt()
        {
        }

        public InformativePrompt(double repeatFrequency, int maxDisplays, string message, string title, string imageBG, string[] buttonNames, int displayCount)
        {
            m_repeatFrequency = repeatFrequency;
            m_maxDisplays = maxDisplays;
            m_message = message;
            m_title = title;
            m_imageBG = imageBG;
            m_buttonNames = buttonNames;
            m_displayCount = displayCount;
        }
    }

    public class InformativePromptPayload
    {
        [JsonProperty("prompts")]
        public Dictionary<string, InformativePrompt> prompts = new Dictionary<string, InformativePrompt>();
    }
}
