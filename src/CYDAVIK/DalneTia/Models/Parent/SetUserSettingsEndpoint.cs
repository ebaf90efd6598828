/*
 * Models the response to saving per-child user settings. SetUserSettings holds a list of
 * SetUserSettingsUserSettings entries, and Newtonsoft.Json attributes bind each of their fields to
 * a snake_case JSON key. Callers look up one child's entry by member ID with GetSettingsForUser,
 * and ToString joins each entry's own ToString for logging. GetErrorObject hands the inherited
 * m_error to SetUserSettingsError, which maps two documented codes to fixed ResponseError entries
 * and any other non-null code to an undocumented-error entry.
 */
using System.Collections.Generic;
using System.Text;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Models.Parent
{
    [System.Serializable]
    public class SetUserSettings: Payload
    {
        /// <summary>
        /// Stays null when the JSON has no user_settings key, and ToString handles that by printing
        /// an empty list section.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("user_settings")] public List<SetUserSettingsUserSettings> userSettings;

        public override string ToString() {
            System.Text.StringBuilder sb = new StringBuilder();
            // Each entry is prefixed with a newline, so two entries give the header line, a blank
            // line, then one line per entry; null or empty settings leave only the header and a
            // trailing newline.
            if (userSettings != null) {
                foreach (var setting in userSettings)
                {
                    sb.Append("\n");
                    sb.Append(setting.ToString());
                } 
            }
            
            return string.Format("[SetUserSettings] userSettings:\n{0}", sb.ToString());
        }

        public override IEndpointError GetErrorObject() {
            return new SetUserSettingsError(m_error);
        }

        /// <summary>
        /// Scans the list in order and returns the first entry whose memberID equals the argument,
        /// or null when none matches; if IDs are duplicated, the later entries are never returned.
        /// </summary>
        public SetUserSettingsUserSettings GetSettingsForUser(string memberID)
        {  
            SetUserSettingsUserSettings found = null;

            foreach (var setting in userSettings)
            {  
                // String == compares values, so a null memberID matches an entry whose memberID is
                // also null.
                if (memberID == setting.memberID)
                {
                    found = setting;
                    break;
                }
            }

            return found;
        }
    }

    /// <summary>
    /// One child's settings from the user_settings array; the attribute strings, not the field
    /// names, decide which JSON keys fill each field.
    /// </summary>
    [System.Serializable]
    public class SetUserSettingsUserSettings
    {
        [Newtonsoft.Json.JsonProperty("member_id")] public string memberID;
        [Newtonsoft.Json.JsonProperty("first_name")] public string firstName;
        /// <summary>
        /// dobYear and dobMonth are plain integers, so a missing key leaves them at zero rather
        /// than null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("dob_year")] public int dobYear;
        [Newtonsoft.Json.JsonProperty("dob_month")] public int dobMonth;
        [Newtonsoft.Json.JsonProperty("gender")] public string gender;
        [Newtonsoft.Json.JsonProperty("teacher_id")] public string teacherID;
        [Newtonsoft.Json.JsonProperty("learning_path_id")] public string learningPathID;
        [Newtonsoft.Json.JsonProperty("learning_path_level")] public string learningPathLevel;
        [Newtonsoft.Json.JsonProperty("clothing_boy")] public bool clothingBoy;
        [Newtonsoft.Json.JsonProperty("clothing_girl")] public bool clothingGirl;
        [Newtonsoft.Json.JsonProperty("username_voiceover")] public string userNameVoiceOver;
        [Newtonsoft.Json.JsonProperty("username_voiceover_enabled")] public bool userNameVoiceOverEnabled;
        [Newtonsoft.Json.JsonProperty("allow_lang_toggle")] public bool allowLangToggle;
        [Newtonsoft.Json.JsonProperty("allow_spend_tickets")] public bool allowSpendTickets;
        [Newtonsoft.Json.JsonProperty("audio_no_background_music")] public bool audioNoBackgroundMusic;
        /// <summary>
        /// The only double here, so a fractional JSON value such as 0.75 keeps its fraction.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("audio_master_volume")] public double audioMasterVolume;
        [Newtonsoft.Json.JsonProperty("audio_ticket_effects")] public bool audioTicketEffects;
        [Newtonsoft.Json.JsonProperty("decorations_halloween")] public bool decorationsHalloween;
        [Newtonsoft.Json.JsonProperty("decorations_thanksgiving")] public bool decorationsThanksgiving;
        [Newtonsoft.Json.JsonProperty("decorations_winter_holidays")] public bool decorationsWinterHolidays;
        [Newtonsoft.Json.JsonProperty("site_time_limit_active")] public bool siteTimeLimitActive;
        [Newtonsoft.Json.JsonProperty("site_time_limit_minutes")] public int siteTimeLimitMinutes;

        /// <summary>
        /// Prints all 22 fields in declaration order through placeholders {0} to {21}. A
        /// placeholder with no matching argument makes string.Format throw a FormatException, while
        /// an extra argument is silently ignored, so a new field needs both.
        /// </summary>
        public override string ToString() {
            return string.Format("[SetUserSettingsUserSettings] memberID:{0}, firstName:{1}, dobYear{2}, dobMonth:{3}, gender:{4}, teacherID:{5}, learningPathID:{6}, learningPathLevel{7} clothingBoy:{8}, clothingGirl:{9}, userNameVoiceOver:{10}, userNameVoiceOverEnabled:{11}, allowLangToggle:{12}, allowSpendTickets:{13}, audioNoBackgroundMusic:{14}, audioMasterVolume:{15}, audioTicketEffects:{16}, decorationsHalloween:{17}, decorationsThanksgiving:{18}, decorationsWinterHolidays:{19}, siteTimeLimitActive:{20}, siteTimeLimitMinutes:{21}",
                memberID, firstName, dobYear, dobMonth, gender, teacherID, learningPathID, learningPathLevel, clothingBoy, clothingGirl, userNameVoiceOver, userNameVoiceOverEnabled, allowLangToggle, allowSpendTickets, audioNoBackgroundMusic, audioMasterVolume, audioTicketEffects, decorationsHalloween, decorationsThanksgiving, decorationsWinterHolidays, siteTimeLimitActive, siteTimeLimitMinutes);
        }
    }

    public class SetUserSettingsError : EndpointError
    {
        private const int CHILD_NOT_LINKED_TO_MASTER_MEMBER = 1101120;
        private const int SETTINGS_TO_SET_ARE_INVALID = 1101121;

        private const string CHILD_NOT_LINKED_TO_MASTER_MEMBER_MESSAGE = "Child is not linked to master member.";
        private const string SETTINGS_TO_SET_ARE_INVALID_MESSAGE = "Settings to set are invalid.";

        public SetUserSettingsError(ErrorCode code) : base(code, allPossibleErrors) { }

        /// <summary>
        /// Both entries are initialized before allPossibleErrors because static field initializers
        /// run in textual order.
        /// </summary>
        static readonly ResponseError ChildNotLinkedToMasterMember
         = new ResponseError(CHILD_NOT_LINKED_TO_MASTER_MEMBER, CHILD_NOT_LINKED_TO_MASTER_MEMBER_MESSAGE);

        static readonly ResponseError SettingsToSetAreInvalid
         = new ResponseError(SETTINGS_TO_SET_ARE_INVALID, SETTINGS_TO_SET_ARE_INVALID_MESSAGE);

        static System.Collections.Generic.List<ResponseError> allPossibleErrors = new System.Collections.Generic.List<ResponseError>
        {
            ChildNotLinkedToMasterMember,
            SettingsToSetAreInvalid,
        };

        protected override System.Collections.Generic.List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }

        protected override System.Collections.Generic.List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            System.Collections.Generic.List<ResponseError> output = new System.Collections.Generic.List<ResponseError>();

            // A null code is logged and gives an empty list; any other code gives exactly one
            // entry, with the undocumented-error fallback for codes other than the two constants.
            if (code != null) {
                switch (code.m_code) {
                    case CHILD_NOT_LINKED_TO_MASTER_MEMBER:
                        output.Add(ChildNotLinkedToMasterMember);
                        break;
                    case SETTINGS_TO_SET_ARE_INVALID:
                        output.Add(SettingsToSetAreInvalid);
                        break;
                    default:
                        output.Add(ResponseError.UndocumentedError(code.m_code));
                        break;
                }
            }
            else {
                UnityEngine.Debug.LogError("ErrorCode is null.");
            }

            return output;
        }
    }
}
