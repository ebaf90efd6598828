using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CYDAVIK.Classroom.SubjectPage
{
    /// <summary>
    /// A node of the subject-page navigation tree (get_navigation_build): a subject page, one of its
    /// categories or a sub-category, with the id of the activity-group page it shows.
    /// </summary>
    [Serializable]
    public class NavigationNode
    {
        [JsonProperty("key")]
        public string m_key;

        [JsonProperty("label")]
        public string m_label;

        [JsonProperty("page_id")]
        public string m_pageId;

        [JsonProperty("child_nodes")]
        public List<NavigationNode> m_childNodes = new List<NavigationNode>();
    }
}
