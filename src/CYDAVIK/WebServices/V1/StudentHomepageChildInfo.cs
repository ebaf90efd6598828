/*
 * Maps the student homepage's JSON replies onto structs through Json.NET JsonProperty attributes.
 * The structs cover the child's id, name and custom-audio flag, featured activities with prize
 * points, level-selector upgrade state, news records, things-to-do entries, a welcome-back file
 * path and the What's New list. Only the attribute strings must match the reply's keys; the C#
 * field names are free. Keys missing from a reply leave their fields at default values: null
 * strings and arrays, zero numbers and false flags.
 */
using Newtonsoft.Json;

namespace CYDAVIK.WebServices.V1
{
    public struct StudentHomepageChildInfo
    {
        [JsonProperty("id")]
        public string m_id;

        /// <summary>
        /// The reply's username key fills m_firstname, so search for the JSON key, not the field
        /// name, when tracing this value.
        /// </summary>
        [JsonProperty("username")]
        public string m_firstname;

        [JsonProperty("has_custom_username_audio")]
        public bool m_hasCustomUsernameAudio;
    }

    /// <summary>
    /// Because this is a struct, an entry read from a dictionary is a copy, and editing its fields
    /// leaves the stored entry unchanged.
    /// </summary>
    public struct StudentHomepageFeaturedActivityInfo
    {
        [JsonProperty("id")]
        public int m_id;

        [JsonProperty("name")]
        public string m_name;

        [JsonProperty("icon")]
        public string m_iconUrl;

        [JsonProperty("url")]
        public string m_navigationUrl;

        [JsonProperty("type")]
        public string m_type;

        [JsonProperty("icontext")]
        public string m_iconText;
    }

    public struct StudentHomepageFeaturedInfo
    {
        /// <summary>
        /// Each property under activity_info becomes a key that holds that activity's record.
        /// </summary>
        [JsonProperty("activity_info")]
        public System.Collections.Generic.Dictionary<string, StudentHomepageFeaturedActivityInfo> m_featuredActivities;

        [JsonProperty("prize_points")]
        public int m_prizePoints;
    }

    public struct StudentHomepageLevelSelectorInfo
    {
        [JsonProperty("show_upgrade_button")]
        public bool m_showUpgradeButton;

        [JsonProperty("end_time")]
        public string m_endTime;
    }

    public struct StudentHomepageNewsInfo
    {
        [JsonProperty("news_id")]
        public int m_newsId;

        /// <summary>
        /// This is read as an int, so the reply's date must be a whole number within int range.
        /// </summary>
        [JsonProperty("date")]
        public int m_date;

        [JsonProperty("title")]
        public string m_title;

        [JsonProperty("short")]
        public string m_short;

        [JsonProperty("title_color")]
        public int m_titleColor;

        [JsonProperty("html5_image")]
        public string m_htmlImage;

        [JsonProperty("link")]
        public string m_link;

        [JsonProperty("body")]
        public string m_body;

        [JsonProperty("minimum_ios_version")]
        public string m_minimumIosVersion;

        [JsonProperty("minimum_android_version")]
        public string m_minimumAndroidVersion;

        [JsonProperty("activity_id")]
        public int m_activityId;
    }

    public struct StudentHomepageThingsToDoInfo
    {
        [JsonProperty("url")]
        public string m_navigationUrl;

        [JsonProperty("image_path")]
        public string m_imagePath;

        [JsonProperty("background_path")]
        public string m_background_path;

        [JsonProperty("character_path")]
        public string m_character_path;

        [JsonProperty("display_method")]
        public string m_displayMethod;
    }

    public struct StudentHomepageWelcomeBackInfo
    {
        [JsonProperty("file_path")]
        public string m_filePath;
    }

    // The data in this struct is used to populate the What's New panel.
    public struct StudentHomepageWhatsNewInfo
    {
        // The ids of the news items to show, in the order they're listed.
        [JsonProperty("news_ids")]
        public int[] m_newsIds;

        /// <summary>
        /// Keyed by the property names found under news_info.
        /// </summary>
        [JsonProperty("news_info")]
        public System.Collections.Generic.Dictionary<string, StudentHomepageNewsInfo> m_newsInfoRecords;
    }
}
