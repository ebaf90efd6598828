/*
 * Plain data records describing a subject page category and its subcategories, which
 * SubjectPageCategory reads when configured.
 */
using System;
using UnityEngine;

using CYDAVIK.Classroom.SubjectPage;
using Core.Localization.LinguaFranca.Runtime;


namespace CYDAVIK.SubjectPage
{
    [Serializable]
    public class SubjectPageCategoryData
    {
        public string m_label { get; set; }
        public string m_id { get; set; }
        /// <summary>
        /// IsCategory compares this with an exact string match.
        /// </summary>
        public string m_apiKeys { get; set; }
        public string m_analyticsKeys { get; set; }
        public string m_selectedIcon { get; set; }
        /// <summary>
        /// Configure uses this as the SpriteStorage key for the category image.
        /// </summary>
        public string m_deselectedIcon { get; set; }
        public string m_labelImage { get; set; }
    }

    [Serializable]
    public class SubjectPageSubcategoryData
    {
        public string m_label { get; set; }
        public string m_id { get; set; }
        public string m_apiKeys { get; set; }
        public string m_analyticsKeys { get; set; }
        public string m_labelImage { get; set; }
    }

}
