/*
 * Plain data classes that Newtonsoft.Json fills from, and writes to, the JSON keys named in each
 * JsonProperty attribute. AccountData holds a user's profile and nests a PathInfo and a
 * LanguageInfo object. Cookie describes one browser cookie and can be copied as is or cloned under
 * a new name, logging a warning each time.
 */
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Models.UserDataPayload
{

    public class AccountData
    {
        [JsonProperty("id")]
        public string m_id;
        [JsonProperty("username")]
        public string m_username;
        [JsonProperty("firstname")]
        public string m_firstname;
        [JsonProperty("lastname")]
        public string m_lastname;
        [JsonProperty("gender")]
        public string gender;
        /// <summary>
        /// Nullable, so a missing or null "points" value stays null instead of becoming 0.
        /// </summary>
        [JsonProperty("points")]
        public int? m_points;
        [JsonProperty("avatar")]
        public string m_avatar;
        [JsonProperty("path_info")]
        public PathInfo m_pathInfo;
        [JsonProperty("language_info")]
        public LanguageInfo m_languageInfo;
        [JsonProperty("type_of_user")]
        public string m_accountType;
        /// <summary>
        /// Non-nullable int, so when the key is absent from the JSON the field keeps 0.
        /// </summary>
        [JsonProperty("daily_points", NullValueHandling = NullValueHandling.Include)]
        public int m_dailyPoints;
        [JsonProperty("boy_features")]
        public bool m_boyFeatures;
        [JsonProperty("girl_features")]
        public bool m_girlFeatures;
        [JsonProperty("requires_password")]
        public bool m_passwordRequired;
        [JsonProperty("flags")]
        public int m_flags;
    }

    public class Cookie
    {
        /// <summary>
        /// Requred! Name of the cookie.
        /// </summary>
        [JsonProperty("name")]
        public string m_name;
        /// <summary>
        /// Requred! Value of the cookie.
        /// </summary>
        [JsonProperty("value")]
        public string m_value;
        [JsonProperty("expire")]
        /// <summary>
        /// Timestamp. Number of seconds passed since January 1, 1970.
        /// </summary>
        public int? m_expire;
        [JsonProperty("path")]
        /// <summary>
        ///  Path for the cookie.
        /// </summary>
        public string m_path;
        [JsonProperty("domain")]
        /// <summary>
        /// Domain for the cookie.
        /// </summary>
        public string m_domain;
        [JsonProperty("secure")]
        /// <summary>
        /// Set cookie with secure. Secure://
        /// </summary>
        public bool m_secure;

        /// <summary>
        /// Newtonsoft.Json uses this public parameterless constructor when deserializing, so any
        /// key missing from the JSON keeps these defaults.
        /// </summary>
        public Cookie()
        {
            m_name = null;
            m_value = null;
            m_expire = null;
            m_path = null;
            m_domain = null;
            m_secure = false;
        }

        /// <summary>
        /// Copies every field of inCookie. A null inCookie throws NullReferenceException at the log
        /// line, because its name is read first.
        /// </summary>
        public Cookie(Cookie inCookie)
        {
            UnityEngine.Debug.LogWarning("UnityCookie: Cookie with name: " + inCookie.m_name + " // copied into a new cookie.");
            m_name = inCookie.m_name;
            m_value = inCookie.m_value;
            m_expire = inCookie.m_expire;
            m_path = inCookie.m_path;
            m_domain = inCookie.m_domain;
            m_secure = inCookie.m_secure;
        }

        /// <summary>
        /// Copies all fields except the name, which becomes inNewName. For example, a cookie
        /// plog=abc cloned with "ulog" yields ulog=abc with the same expiry, path, domain and
        /// secure flag.
        /// </summary>
        public Cookie(Cookie inCookie, string inNewName)
        {
            UnityEngine.Debug.LogWarning("UnityCookie: New cookie with name: " + inNewName + " // created from another cookie with name: " + inCookie.m_name);
            m_name = inNewName;
            m_value = inCookie.m_value;
            m_expire = inCookie.m_expire;
            m_path = inCookie.m_path;
            m_domain = inCookie.m_domain;
            m_secure = inCookie.m_secure;
        }
    }

    public class LanguageInfo
    {
        [JsonProperty("user_language")]
        public string m_userLang;
        /// <summary>
        /// Filled from a JSON array, and null when the key is absent.
        /// </summary>
        [JsonProperty("available_languages")]
        public string[] m_availableLanguages;
    }

    public class PathInfo
    {
        [JsonProperty("name")]
        public string m_name;
        [JsonProperty("level")]
        public int m_level;
        [JsonProperty("path_id")]
        public int m_pathId;
    }
}
