namespace CYDAVIK.DalneTia.Models.Parent
{
    using System.Collections.Generic;
    using System.Text;

    using Newtonsoft.Json;

    using UnityEngine;

    using WebServices.V1;

    /// <summary>
    /// Representation of the "GetUserSettings" object from the GetUserSettings endpoint.
    /// </summary>
    public class GetUserSettings : Payload
    {
        /* Attributes: */

        /// <summary>
        /// All user setting objects for all child ids.
        /// </summary>
        [JsonProperty("user_settings")]
        public List<UserSettings> userSettings;
        
        /* Functions: */

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            foreach (UserSettings settings in userSettings ?? new List<UserSettings>())
            {
                builder.Append("\n");
                builder.Append(settings.ToString());
            }

            return string.Format("[GetUserSettings] userSettings:{0}", builder.ToString());
        }

        /// <summary>
        /// Creates the error for this endpoint.
        /// </summary>
        public override IEndpointError GetErrorObject()
        {
            return new GetUserSettingsError(this.m_error);
        }
    }

    /// <summary>
    /// A set of user settings for a user.
    /// </summary>
    public class UserSettings
    {
        /* Attributes: */

        /// <summary>
        /// This is the unique id assigned to each member/child in the system
        /// (not to be confused with login or master id.)
        /// </summary>
        [JsonProperty("member_id")]
        public string memberID;

        /// <summary>
        /// Is the user settings for a parent?
        /// </summary>
        [JsonProperty("is_parent")]
        public bool isParent;

        /// <summary>
        /// Parent id for child under parent.
        /// </summary>
        [JsonProperty("parent_id")]
        public string parentID;

        /// <summary>
        /// First name of child under parent.
        /// </summary>
        [JsonProperty("first_name")]
        public string firstName;

        /// <summary>
        /// Year of birth of this child.
        /// </summary>
        [JsonProperty("dob_year")]
        public int dobYear;

        /// <summary>
        /// Month of birth of this child.
        /// </summary>
        [JsonProperty("dob_month")]
        public int dobMonth;

        /// <summary>
        /// Gender of child under this parent.
        /// </summary>
        [JsonProperty("gender")]
        public string gender;

        /// <summary>
        /// Teacher id which child will appear as in Kids Desktop.
        /// </summary>
        [JsonProperty("teacher_id")]
        public string teacherID;

        /// <summary>
        /// Flag indicating whether the teacher will appear with hair
        /// up or down in Kids Desktop (only applies to female teachers).
        /// </summary>
        [JsonProperty("teacher_hair_up")]
        public bool teacherHairUp;

        /// <summary>
        /// Learning Path id for child.
        /// </summary>
        [JsonProperty("learning_path_id")]
        public string learningPathID;

        /// <summary>
        /// Learning path level for child.
        /// </summary>
        [JsonProperty("learning_path_level")]
        public string learningPathLevel;

        /// <summary>
        /// Flag indicating whether clothing item for boy character is owned.
        /// </summary>
        [JsonProperty("clothing_boy")]
        public bool clothingBoy;

        /// <summary>
        /// Flag indicating whether clothing item for girl character is owned.
        /// </summary>
        [JsonProperty("clothing_girl")]
        public bool clothingGirl;

        /// <summary>
        /// Username voice over id.
        /// </summary>
        [JsonProperty("username_voiceover")]
        public string userNameVoiceOver;

        /// <summary>
        /// Flag indicating the username voice over will be played in kids desktop.
        /// </summary>
        [JsonProperty("username_voiceover_enabled")]
        public bool userNameVoiceOverEnabled;

        /// <summary>
        /// Flag indicating if the child can toggle between English and Spanish.
        /// </summary>
        [JsonProperty("allow_lang_toggle")]
        public bool allowLangToggle;

        /// <summary>
        /// Flag indicating if the child can use tickets to purchase items in the shop.
        /// </summary>
        [JsonProperty("allow_spend_tickets")]
        public bool allowSpendTickets;

        /// <summary>
        /// Flag indicating if there is a time limit on the site.
        /// </summary>
        [JsonProperty("site_time_limit_active")]
        public bool siteTimeLimitActive;

        /// <summary>
        /// The time limit of the site in minutes.
        /// </summary>
        [JsonProperty("site_time_limit_minutes")]
        public int siteTimeLimitMinutes;

        /// <summary>
        /// Flag indicating if there is a time range setting enabled for the site.
        /// A time range is the configured amount of time that the child can play within on the site.
        /// </summary>
        [JsonProperty("site_time_range_active")]
        public bool siteTimeRangeActive;

        /// <summary>
        /// Time when the chidl can start using the site (24-hour style).
        /// </summary>
        [JsonProperty("site_time_range_start")]
        public string siteTimeRangeStart;

        /// <summary>
        /// Time when the chidl can stop using the site (24-hour style).
        /// </summary>
        [JsonProperty("site_time_range_end")]
        public string siteTimeRangeEnd;

        /// <summary>
        /// Flag indicating if the child can toggle background music.
        /// </summary>
        [JsonProperty("audio_no_background_music")]
        public bool audioNoBackgroundMusic;

        /// <summary>
        /// Flag indicating if the afformentioned toggled setting is on or off (0 indicates off, any other number inidcates on).
        /// </summary>
        [JsonProperty("audio_master_volume")]
        public double audioMasterVolume;

        /// <summary>
        /// Flag indicating the child can toggle sound effects.
        /// </summary>
        [JsonProperty("audio_ticket_effects")]
        public bool audioTicketEffects;

        /// <summary>
        /// Flag indicating the child can toggle on and off halloween decorations on the site.
        /// </summary>
        [JsonProperty("decorations_halloween")]
        public bool decorationsHalloween;

        /// <summary>
        /// Flag indicating the child can toggle on and off thanksgiving decorations on the site.
        /// </summary>
        [JsonProperty("decorations_thanksgiving")]
        public bool decorationsThanksgiving;

        /// <summary>
        /// Flag indicating the child can toggle on and off winter holiday decorations on the site.
        /// </summary>
        [JsonProperty("decorations_winter_holidays")]
        public bool decorationsWinterHolidays;
        
        /* Functions: */

        public override string ToString()
        {
            return string.Format("[UserSettings] memberID:{0}, " +
                                               "isParent:{1}, " +
                                               "parentID:{2}, " +
                                               "firstName:{3}, " +
                                               "dobYear{4}, " +
                                               "dobMonth:{5}, " +
                                               "gender:{6}, " +
                                               "teacherID:{7}, " +
                                               "teacherHairUp:{8}, " +
                                               "learningPathID:{9}, " +
                                               "learningPathLevel:{10}, " +
                                               "clothingBoy:{11}, " +
                                               "clothingGirl:{12}, " +
                                               "userNameVoiceOver:{13}, " +
                                               "userNameVoiceOverEnabled:{14}, " +
                                               "allowLangToggle:{15}, " +
                                               "allowSpendTickets:{16}, " +
                                               "siteTimeLimitActive:{17}, " +
                                               "siteTimeLimitMinutes:{18}, " +
                                               "siteTimeRangeActive:{19}, " +
                                               "siteTimeRangeStart:{20}, " +
                                               "siteTimeRangeEnd:{21}, " +
                                               "audioNoBackgroundMusic:{22}, " +
                                               "audioMasterVolume:{23}, " +
                                               "audioTicketEffects:{24}, " +
                                               "decorationsHalloween:{25}, " +
                                               "decorationsThanksgiving:{26}, " +
                                               "decorationsWinterHolidays:{27}",
                                    memberID, isParent, parentID, firstName, dobYear, dobMonth, gender, teacherID, teacherHairUp,
                                    learningPathID, learningPathLevel, clothingBoy, clothingGirl, userNameVoiceOver, userNameVoiceOverEnabled,
                                    allowLangToggle, allowSpendTickets, siteTimeLimitActive, siteTimeLimitMinutes, siteTimeRangeActive, siteTimeRangeStart,
                                    siteTimeRangeEnd, audioNoBackgroundMusic, audioMasterVolume, audioTicketEffects, decorationsHalloween, decorationsThanksgiving,
                                    decorationsWinterHolidays);
        }
    }
}
