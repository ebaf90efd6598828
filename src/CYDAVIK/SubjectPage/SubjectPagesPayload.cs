using System;
using System.Collections.Generic;
using CYDAVIK.Classroom.SubjectPage;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.SubjectPage
{
    /// <summary>
    /// Payload of get_navigation_build: the navigation tree of the subject pages, the activity-group
    /// file of each page id, and the grade levels the tree covers ("Preschool", "1st Grade", ...).
    /// </summary>
    [Serializable]
    public class SubjectPagesPayload : Payload
    {
        [JsonProperty("navigation_nodes")]
        public NavigationNode[] m_navigationNodes;

        [JsonProperty("page_files")]
        public Dictionary<string, PageFile> m_pageFiles;

        [JsonProperty("grade_level_info")]
        public string[] m_gradeLevelInfo = new string[0];
    }

    /// <summary>
    /// Where the activity-group JSON of a page lies on the content CDN, and its hash.
    /// </summary>
    [Serializable]
    public class PageFile
    {
        [JsonProperty("page_url")]
        public string m_pageUrl;

        [JsonProperty("page_hash")]
        public string m_pageHash;
    }

    /// <summary>
    /// Reply of the subject-page navigation endpoint.
    /// </summary>
    public class SubjectPagesCYDAVIKWebServicesResponse<T> : CYDAVIKWebServicesResponse<T>
    {
    }

    /// <summary>
    /// One entry of Resources Categories/CategoryDefinitions: a category id such as
    /// "&lt;category&gt;-&lt;grade&gt;-us", the subject-page key it opens and the arguments of its
    /// navigation request.
    /// </summary>
    [Serializable]
    public struct CategoryMapping
    {
        public string m_id;
        public string m_dbKey;
        public string m_apiParameters;
    }
}
