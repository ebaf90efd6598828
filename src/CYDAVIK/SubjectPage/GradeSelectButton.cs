using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.SubjectPage
{
    /// <summary>
    /// A button of the grade selector: reports its grade key ("Preschool", "1st Grade", ...) and
    /// the prefix of that grade in the subject-page keys ("pres", "firs", ...) when tapped.
    /// </summary>
    public class GradeSelectButton : MonoBehaviour
    {
        public event Action<string, string> gradeSelected;

        private string m_gradeKey;
        private string m_gradePrefix;

        public void Initialize(string gradeKey, string gradePrefix)
        {
            m_gradeKey = gradeKey;
            m_gradePrefix = gradePrefix;

            Button button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.RemoveListener(OnClicked);
                button.onClick.AddListener(OnClicked);
            }
        }

        private void OnClicked()
        {
            if (gradeSelected != null)
            {
                gradeSelected(m_gradeKey, m_gradePrefix);
            }
        }
    }
}
