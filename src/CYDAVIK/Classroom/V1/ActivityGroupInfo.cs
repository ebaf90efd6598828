/*
 * Types for the server's activity-group data. ActivityGroupApiResponse holds a success flag and an
 * ActivityGroupInfoPayload. That payload names a page, lists activity ids and maps string keys to
 * ActivityGroupInfo entries, the same entry type that RelatedActivities in AnimalInfo uses. The
 * payload field is read through ObjectOrEmptyArrayConverter.
 */
using Newtonsoft.Json;
using System;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Classroom.V1
{
    /// <summary>
    /// Activity group info payload.
    /// </summary>
    [Serializable]
    public class ActivityGroupInfoPayload : Payload
    {
        [JsonProperty("id")]
        public string m_pageId;

        [JsonProperty("name")]
        public string m_pageName;

        [JsonProperty("activity_ids")]
        public int[] m_acitvityIds;

        [JsonProperty("activity_info")]
        public Dictionary<string, ActivityGroupInfo> m_activityInfo;
    }

    /// <summary>
    /// Activity group info.
    /// </summary>
    [Serializable]
    public class ActivityGroupInfo
    {
        /// <summary>
        /// This delegate takes an int play count and has no JsonProperty. None of the types here
        /// invoke it.
        /// </summary>
        public System.Action<int> receivedPlayCount;

        // This is a local use variable (not set by the API)
        public int m_playCount = -1;

        [JsonProperty("id")]
        public int m_id;

        [JsonProperty("type")]
        public string m_type;

        [JsonProperty("name")]
        public string m_activityName;

        [JsonProperty("url")]
        public string m_url;

        [JsonProperty("icon")]
        public string m_iconUrl;

        [JsonProperty("icontext")]
        public string m_iconLabel;

        [JsonProperty("description")]
        public string m_description;

        /// <summary>
        /// This flag is stored as an int rather than a bool.
        /// </summary>
        [JsonProperty("flash_only")]
        public int m_flashOnly;

        [JsonProperty("sound")]
        public string m_soundUrl;
    }

    /// <summary>
    /// A response from the server for getting group activity data
    /// </summary>
    [Serializable]
    public class ActivityGroupApiResponse : CYDAVIKWebServicesResponse<ActivityGroupInfoPayload>
    {
        [JsonProperty("success")]
        public bool m_success;

        /// <summary>
        /// The converter applies only to this payload field. m_success is read with the default
        /// handling.
        /// </summary>
        [JsonProperty("payload")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<ActivityGroupInfoPayload>))]
        public ActivityGroupInfoPayload m_payload;
    }

}
