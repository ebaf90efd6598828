using CYDAVIK.Pages.V1;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
    /// <summary>
    /// A page of a grouped-pages scene (see GroupedPagesLoader). Only one top-level page of the
    /// group is active at a time; pages nested in another page's content are shown with it.
    /// </summary>
    public class GroupedPage : BasePageWithParameters
    {
        /// <summary>
        /// True while the page is on screen (its object and all its parents are active).
        /// </summary>
        public bool IsShowing
        {
            get { return gameObject.activeInHierarchy; }
        }

        /// <summary>
        /// Called by the loader each time the page (or the page holding it) is switched to.
        /// </summary>
        public virtual void InitPage()
        {
        }

        /// <summary>
        /// Hands the page the camera that renders the content it sits in.
        /// </summary>
        public virtual void SetContentCamera(Camera contentCamera)
        {
        }

        public void ShowPage(bool show = true)
        {
            gameObject.SetActive(show);
        }
    }
}
