using UnityEngine;

namespace CYDAVIK.Classroom.V1
{
    /// <summary>
    /// Base of a landing page that stays loaded and is shown again later (persistent scene): it
    /// remembers whether it has already been shown once, so a page can log its view only when it
    /// comes back.
    /// </summary>
    public class LandingPageBase : MonoBehaviour
    {
        private bool m_wasAlreadyLoaded;

        protected virtual void OnEnable()
        {
            m_wasAlreadyLoaded = true;
        }

        protected bool WasAlreadyLoaded()
        {
            return m_wasAlreadyLoaded;
        }

        /// <summary>Logs the page's view analytics.</summary>
        public virtual void Track()
        {
        }
    }
}
