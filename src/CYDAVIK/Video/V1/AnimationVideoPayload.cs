/*
 * Defines the JSON shape for an animation video payload, deserialized with Newtonsoft through the
 * JsonProperty names. The payload holds a game result id and engine info. The engine info splits
 * into activity metadata and content info, which pairs an activity id with a video path.
 */
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Video.V1
{
    public class AnimationVideoPayload: Payload
    {
        [JsonProperty("game_result_id")]
        public long m_game;

        [JsonProperty("engine_info")]
        public AnimationVideoEngineInfo m_engineInfo;
    }

    public class AnimationVideoEngineInfo
    {
        [JsonProperty("activity_info")]
        public AnimationVideoActivityInfo m_activityInfo;

        [JsonProperty("content_info")]
        public AnimationVideoContentInfo m_contentInfo;
    }

    public class AnimationVideoActivityInfo
    {
        [JsonProperty("id")]
        public int m_id;

        [JsonProperty("type")]
        public string m_type;

        [JsonProperty("name")]
        public string m_name;

        [JsonProperty("url")]
        public string m_url;

        [JsonProperty("icon")]
        public string m_icon;

        [JsonProperty("description")]
        public string m_description;

        /// <summary>
        /// flash_only is read as an integer, so a JSON boolean or string here would not bind to
        /// this field.
        /// </summary>
        [JsonProperty("flash_only")]
        public int m_flashOnly;

        [JsonProperty("sound")]
        public string m_sound;

        [JsonProperty("icontext")]
        public string m_iconText;
    }

    public class AnimationVideoContentInfo
    {
        /// <summary>
        /// activity_id is a separate int in the content info and is not checked against the
        /// activity info id.
        /// </summary>
        [JsonProperty("activity_id")]
        public int m_activityId;

        [JsonProperty("video_path")]
        public string m_videoPath;
    }
}
