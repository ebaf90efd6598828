using CYDAVIK.Analytics.V1;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Classroom.V1
{
    /// <summary>
    /// A tappable item of the classroom (a hot-spot or the grade toggle): id is the subject-page
    /// api key it stands for; a tap on its button is logged as a click with its analytics id.
    /// </summary>
    public class ClassroomItem : MonoBehaviour
    {
        [SerializeField]
        private string m_id;

        [SerializeField]
        private string m_analyticsId;

        public string id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public string analyticsId
        {
            get { return m_analyticsId; }
            set { m_analyticsId = value; }
        }

        private void Start()
        {
            Button button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(OnClicked);
            }
        }

        private void OnClicked()
        {
            if (!string.IsNullOrEmpty(m_analyticsId) && AnalyticsReceiver.instance != null)
            {
                AnalyticsReceiver.instance.LogClickEvent(m_analyticsId);
            }
        }
    }
}
