/*
 * Fields serialized by Json.NET for the feedback request, each under the snake_case key in its
 * attribute. The two int fields carry 0 or 1 flags.
 */
namespace CYDAVIK.DalneTia.Popups
{
    using Newtonsoft.Json;

    internal class FeedbackPayload
    {
        [JsonProperty("noshow")]
        public int m_noShow;
        [JsonProperty("requested_reply")]
        public int m_requestReply;
        [JsonProperty("timestamp")]
        public string m_timestamp;
        [JsonProperty("message")]
        public string m_message;
        [JsonProperty("tracker_cookie")]
        public string m_trackerCookie;
        [JsonProperty("user_agent")]
        public string m_userAgent;
    }
}
