/*
 * The user-data payload of the login, revalidate and change-user replies: session token and
 * content hash, the go-to location (a LOCATION_* key), the master account and its type, the
 * active user's account data, the site cookies, the login popup key, assessment access and the
 * user's country. Also the account kinds and the clothing store a user is shown.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Models.UserDataPayload
{
    public class UserDataModel : Payload
    {
        [JsonProperty("token")]
        public string m_token;

        [JsonProperty("content_hash")]
        public string m_contentHash;

        [JsonProperty("go_to")]
        public string m_goTo;

        [JsonProperty("master_id")]
        public string m_masterID;

        [JsonProperty("master_account_type")]
        public string m_masterAccountType;

        [JsonProperty("user_info")]
        public AccountData m_userInfo;

        [JsonProperty("cookies")]
        public List<Cookie> m_cookies = new List<Cookie>();

        [JsonProperty("popup")]
        public string m_popup;

        [JsonProperty("has_assessment_access")]
        public bool m_hasAssessmentAccess;

        [JsonProperty("country")]
        public string m_country;

        public string GetGoTo()
        {
            return m_goTo;
        }
    }

    public enum AccountType
    {
        NONE,
        CHILD,
        STUDENT,
        PARENT,
        PARENT_DEMO,
        TEACHER,
        LIBRARY
    }

    public enum ChosenClothingStore
    {
        NONE,
        MALE,
        FEMALE
    }
}
