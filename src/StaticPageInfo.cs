/*
 * JSON description of one page: its numeric id, name, url and hash string, read from snake_case
 * keys.
 */
using Newtonsoft.Json;

public class StaticPageInfo : CYDAVIK.Core.V1.Frameworks.MonoMVC.SerializableObject
{
    [JsonProperty("page_id")]
    public int pageId { get; set; }

    [JsonProperty("page_name")]
    public string pageName { get; set; }

    [JsonProperty("url")]
    public string url { get; set; }

    [JsonProperty("hash")]
    public string hash { get; set; }
}
