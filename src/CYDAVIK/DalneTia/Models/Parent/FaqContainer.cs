namespace CYDAVIK.DalneTia.Models.Parent
{
    using UnityEngine;

    /// <summary>
    /// Contains MonoBehaviours for Faq data.
    /// </summary>
    public class FaqContainer : MonoBehaviour
    {
        /// <summary>
        /// Faq data for this container.
        /// </summary>
        public Faq m_data;

        public void SetupData()
        {
            m_data = new Faq();
        }
    }
}
