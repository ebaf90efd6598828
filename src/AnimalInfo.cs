/*
 * Plain data classes that Newtonsoft.Json fills from an animal record: name, movie and sound
 * paths, facts, section and related activities grouped by kind. Each public field is bound to the
 * snake_case key in its JsonProperty attribute, and related_activities is read through
 * ObjectOrEmptyArrayConverter instead of the default reader.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using CYDAVIK.Classroom.V1;

/// <summary>
/// Animal info for deserialization.
/// </summary>
public class AnimalInfo
{
    [JsonProperty("name")]
    public string m_name;
    
    [JsonProperty("mobile_movie_path")]
    public string m_moviePath;
    
    [JsonProperty("sound_path")]
    public string m_soundPath;
    
    /// <summary>
    /// Both a single sound_path and a sound_paths array are mapped; each stays null when its key is
    /// absent from the JSON.
    /// </summary>
    [JsonProperty("sound_paths")]
    public string[] m_soundList;
    
    [JsonProperty("facts")]
    public Fact[] m_facts;
    
    [JsonProperty("section")]
    public string m_section;

    [JsonProperty("related_activities")]
    [JsonConverter(typeof(ObjectOrEmptyArrayConverter<RelatedActivities>))]
    public RelatedActivities m_activities;
}

/// <summary>
/// Related activities.
/// </summary>
public class RelatedActivities
{
    /// <summary>
    /// Every activity kind is a string-keyed dictionary of ActivityGroupInfo, the same type that
    /// ActivityGroupInfoPayload uses.
    /// </summary>
    [JsonProperty("art")]
    public Dictionary<string, ActivityGroupInfo> m_artActivities;
    
    [JsonProperty("books")]
    public Dictionary<string, ActivityGroupInfo> m_bookActivities;
    
    [JsonProperty("games")]
    public Dictionary<string, ActivityGroupInfo> m_gameActivities;
    
    [JsonProperty("puzzles")]
    public Dictionary<string, ActivityGroupInfo> m_puzzleActivities;
    
    [JsonProperty("music")]
    public Dictionary<string, ActivityGroupInfo> m_musicActivities;
}

/// <summary>
/// Fact.
/// </summary>
public class Fact
{
    [JsonProperty("id")]
    public string m_id;
    
    [JsonProperty("text")]
    public string m_text;
    
    [JsonProperty("sound_path")]
    public string m_soundPath;

    /// <summary>
    /// Fact has no parameterless constructor, so Json.NET builds it through this one by matching
    /// the id and text keys to the parameters. It then sets sound_path from that field's attribute.
    /// </summary>
    public Fact(string id, string text)
    {
        m_id = id;
        m_text = text;
    }
}
