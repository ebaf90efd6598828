using System;

namespace CYDAVIK.Classroom.SubjectPage
{
    /// <summary>
    /// One entry of the category maps (Resources Categories/SubjectPageCategories and
    /// SubjectPageSubCategories): the api key of a category with its label, icon and analytics key.
    /// </summary>
    [Serializable]
    public class SubjectPageCategory
    {
        public string m_label { get; set; }
        public string m_id { get; set; }
        public string m_apiKeys { get; set; }
        public string m_analyticsKeys { get; set; }
        public string m_selectedIcon { get; set; }
        public string m_deselectedIcon { get; set; }
        public string m_labelImage { get; set; }
    }
}
