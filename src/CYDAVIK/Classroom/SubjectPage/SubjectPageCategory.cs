using System;
using CYDAVIK.SubjectPage;

namespace CYDAVIK.Classroom.SubjectPage
{
    /// <summary>
    /// One entry of the category maps (Resources Categories/SubjectPageCategories and
    /// SubjectPageSubCategories): the api key of a category with its label, icon and analytics key.
    /// </summary>
    [Serializable]
    public class SubjectPageCategory : SubjectPageCategoryData
    {
    }
}
