/*
 * Controls the WeChat page of the parent dashboard, which is shown and hidden by switching its
 * Canvas, CanvasScaler, GraphicRaycaster and content camera on or off rather than by destroying
 * it. Awake caches the content-resize component and sets the initial orientation. Initialize,
 * called by the loader after instantiation, sizes the content and leaves the page hidden until
 * Show.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Pages.V1;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.ParentDashboard.V1
{
    public class WeChatPage : BasePage
    {
        const string PATH_TO_CONTENT_WINDOW_RESIZE = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content";

        [SerializeField]
        Camera m_contentCamera;

        ContentWindowResize contentWindowResize;

        static WeChatPage m_instance;
        public static WeChatPage instance
        {
            get { return m_instance; }
        }

        #region UnityMethods

        protected override void Awake()
        {
            base.Awake();
            // Each Awake overwrites m_instance, so the most recently awoken page is the one
            // returned.
            m_instance = this;

            GenerateReferences();

            OrientationManager.Instance.SetInitialOrientation();
        }

        #endregion

        #region PrivateMethods

        private void GenerateReferences()
        {
            Transform foundContentWindowResizeTransform = null;
            // If the path is missing, contentWindowResize stays null and Initialize skips the
            // height calculation.
            if ((foundContentWindowResizeTransform = transform.FindChild(PATH_TO_CONTENT_WINDOW_RESIZE)) != null)
            {
                contentWindowResize = foundContentWindowResizeTransform.gameObject.GetComponent<ContentWindowResize>();
            }
        }

        #endregion

        #region PublicMethods

        public void Initialize()
        {
            if (contentWindowResize != null)
            {
                contentWindowResize.CalculateHeight();
            }

            Hide();
        }

        public void OnBackButtonClicked()
        {
            Hide();
        }

        public void OnDoneClicked()
        {
            Hide();
        }

        public void Hide()
        {
            ChangePageDisplayState(false);
        }

        public void Show()
        {
            ChangePageDisplayState(true);
            // The analytics event is logged on every Show call, even when the page is already
            // visible.
            AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@parents:wechat"));
        }

        private void ChangePageDisplayState(bool p_show)
        {
            // The three canvas components and the content camera always switch together, all set
            // from p_show.
            GetComponent<Canvas>().enabled = p_show;
            GetComponent<CanvasScaler>().enabled = p_show;
            GetComponent<GraphicRaycaster>().enabled = p_show;
            m_contentCamera.gameObject.SetActive(p_show);
        }

        #endregion  
    }
}
