/*
 * Runs the curriculum landing page. Taps on named child buttons either send a back request or
 * record the tapped level in a static field. Start builds the tap map, shows the loading indicator
 * and sizes the scroll content before calling the base Start. The GetAssets response then stores
 * the audio map and hides the indicator again. ParentCurriculumLevelsRootPage reads the recorded
 * level to choose which level its carousel opens at.
 */
using CYDAVIK.WebServices.V1;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CYDAVIK.UI.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Pages.V1;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.ParentDashboard.V1
{
    /// <summary>
    /// Parent dashboard curriculum landing page
    /// </summary>
    public class ParentCurriculumLandingPage : BasePageWithParameters
    {
        /// <summary>
        /// Key into the GetAssets payload's asset table; the map stored under it becomes
        /// m_audioAssets.
        /// </summary>
        private const string ASSETS_KEY = "ParentsHome";
        /// <summary>
        /// Shared static level, 1 by default and set to 1 to 5 by the level buttons. Being static,
        /// it keeps the last tapped level for ParentCurriculumLevelsRootPage.InitialPage, which
        /// clamps it to its MIN_PAGE..MAX_PAGE range.
        /// </summary>
        public static int initialPage = 1;

        /// <summary>
        /// Child path of the object whose ContentWindowResize sizes the scrolling button grid.
        /// </summary>
        private const string CONTENT_RESIZE_PATH = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters";


        private ContentWindowResize m_contentResize;

        /// <summary>
        /// Keys are child GameObject names; SetupPointerEventHandler looks each child up here, so
        /// the map must be filled before that override first runs.
        /// </summary>
        private Dictionary<string, System.Action> m_childActions;

        private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();



        /// <summary>
        /// With a null payload, m_audioAssets keeps its earlier value (an empty dictionary at
        /// first) and an error is logged. PreloadAudioButtons runs in both cases, so the loading
        /// indicator is always hidden.
        /// </summary>
        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            if (data.m_payload != null)
            {
                var payload = data.m_payload;
                m_audioAssets = payload.m_assets[ASSETS_KEY];
            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
            }

            PreloadAudioButtons();
        }


        protected override void Start()
        {
            m_childActions = new Dictionary<string, System.Action>()
            {
                {"BackButton", OnBackPressed},
                {"Level1", OnLevel1Pressed},
                {"Level2", OnLevel2Pressed},
                {"Level3", OnLevel3Pressed},
                {"Level4", OnLevel4Pressed},
                {"Level5", OnLevel5Pressed},
            };

            // Shown here and hidden in PreloadAudioButtons once asset data has arrived.
            LoadingIndicatorHandler.instance.ShowProgressIndicator();

            var contentGO = this.transform.FindChild(CONTENT_RESIZE_PATH);
            // A missing path or component is tolerated silently and the content keeps its current
            // height.
            if (contentGO != null)
            {
                m_contentResize = contentGO.GetComponent<ContentWindowResize>();
                if (m_contentResize != null)
                {
                    m_contentResize.CalculateHeight();
                }
            }

            base.Start();
        }



        public void OnEnable()
        {
            // Logged on every enable, so each return to this page counts as a new view.
            ViewAnalyticsEvent viewEvent = new ViewAnalyticsEvent
                ("native member::native parents::native curriculum overview::native curriculum overview main", "native member::native parents", "native member::native parents::native curriculum overview::native curriculum overview main");
            AnalyticsReceiver.instance.LogEvent(viewEvent);
        }

        /// <summary>
        /// Invoked when the back button is pressed. Sends Synapse
        /// request to switch back to Parent Dashboard.
        /// </summary>
        private void OnBackPressed()
        {
            Transmitter.instance.Send(new NativeBackButtonPressedSC());
        }

        private void OnLevel1Pressed()
        {
            OnLevelPressed(1);
        }

        private void OnLevel2Pressed()
        {
            OnLevelPressed(2);
        }

        private void OnLevel3Pressed()
        {
            OnLevelPressed(3);
        }

        private void OnLevel4Pressed()
        {
            OnLevelPressed(4);
        }

        private void OnLevel5Pressed()
        {
            OnLevelPressed(5);
        }

        private void OnLevelPressed(int level)
        {
            // Only records the level for the levels root page; nothing here navigates.
            initialPage = level;
        }

        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            System.Action fcnPointer;
            // A child whose name is not in m_childActions gets no tap handler.
            if (m_childActions.TryGetValue(child.name, out fcnPointer))
            {
                pointerEventHandler.OnTapAction += fcnPointer;
            }
        }


        private void PreloadAudioButtons()
        {
            // Hidden before the null check, so the indicator is dismissed even on the early
            // return.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            if (m_audioAssets == null)
            {
                Debug.LogError("Couldn't load audio assets. No audio will play");
                return;
            }
        }

    }


}
