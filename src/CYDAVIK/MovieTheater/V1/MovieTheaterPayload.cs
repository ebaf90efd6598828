using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.MovieTheater.V1
{
    /// <summary>
    /// Reply of get_navigation_build_by_key for the movie theater: one navigation page per category.
    /// </summary>
    public class MovieTheaterPayload : Payload
    {
        [JsonProperty("page_files")]
        public Dictionary<string, PageFile> pageFiles;
    }

    /// <summary>
    /// A category page: its id, its name (the name of its category toggle) and the CDN path of its JSON.
    /// </summary>
    public class PageFile
    {
        [JsonProperty("page_id")]
        public int pageId;

        [JsonProperty("page_name")]
        public string pageName;

        [JsonProperty("url")]
        public string url;
    }

    /// <summary>
    /// A category page's JSON on the CDN: its id, its name and its videos by cid.
    /// </summary>
    public class MovieTheaterPagePayload
    {
        [JsonProperty("id")]
        public string id;

        [JsonProperty("name")]
        public string name;

        [JsonProperty("activity_info")]
        public Dictionary<string, ActivityInfo> activityInfo;
    }

    /// <summary>
    /// A video of a category: its cid, name, label, icon path, type and rollover sound path.
    /// </summary>
    public class ActivityInfo
    {
        [JsonProperty("id")]
        public string id;

        [JsonProperty("name")]
        public string name;

        [JsonProperty("icontext")]
        public string iconText;

        [JsonProperty("icon")]
        public string iconUri;

        [JsonProperty("type")]
        public string type;

        [JsonProperty("sound")]
        public string sound;
    }
}
