/*
 * Runs the customer support page. Taps on named children load the FAQ scene, open a contact-us web
 * view popup, toggle the parent dashboard language or send a back request. A main view event is
 * logged in Awake, and again whenever HandleSC receives a LoadPageSC naming this page, so coming
 * back to it counts as a new view. Start builds the tap map and sizes the scroll content. The
 * GetAssets response fills the audio map and hides the loading indicator.
 */
using CYDAVIK.WebServices.V1;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Analytics.V1;


namespace CYDAVIK.ParentDashboard.V1
{
    /// <summary>
    /// Parent dashboard customer support page
    /// </summary>
    public class ParentCustomerSupportPage : GroupedPage, ISynapseListener<LoadPageSC>
    {
        private const string ASSETS_KEY = "ParentsHome";
        /// <summary>
        /// Child path of the scroll content whose ContentWindowResize sets its height in Start.
        /// </summary>
        private const string CONTENT_RESIZE_PATH = @"Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/Content";

        /// <summary>
        /// Colour value handed to the contact-us web view popup loader.
        /// </summary>
        private const string CUSTOMER_SUPPORT_COLOR = "8f53e7";

        private ContentWindowResize m_contentResize;

        private Dictionary<string, System.Action> m_childActions;

        private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();
        
        /// <summary>
        /// With a null payload, m_audioAssets keeps its earlier value and an error is logged;
        /// PreloadAudioButtons runs in both cases.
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


        private void Awake()
        {
            // Logged before base.Awake; HandleSC logs the same three names on later returns to
            // this page.
            ViewAnalyticsEvent viewEvent = new ViewAnalyticsEvent
                ("native member::native parents::native customer support::native customer support main", "native member::native parents", "native member::native parents::native customer support::native customer support main");
            AnalyticsReceiver.instance.LogEvent(viewEvent);

            base.Awake();
        }

        protected override void Start()
        {
            // Built in Start, before base.Start, so SetupPointerEventHandler can find these names.
            // Keys must match child GameObject names exactly.
            m_childActions = new Dictionary<string, System.Action>()
            {
                {"BackButton", OnBackButtonClicked},
                {"LanguageToggle", ToggleLanguage},
                {"ContactUsButton", OnContactUsClicked},
                {"FAQ", OnFAQsClicked}
            };

            var contentGO = this.transform.FindChild(CONTENT_RESIZE_PATH);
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

        private void OnFAQsClicked()
        {
            // Asks the scene system, through the Synapse transmitter, to load the ParentFAQs
            // scene.
            Transmitter.instance.Send(new LoadSceneSC("ParentFAQs"));
        }
        private void OnContactUsClicked()
        {
            ParentWebviewPopupLoader.instance.Load(ParentWebviewPopupLoader.ParentWebviewPopups.CONTACT_US, CUSTOMER_SUPPORT_COLOR);
        }

        /// <summary>
        /// Invoked when the back button is pressed. Sends Synapse
        /// request to switch back to Parent Dashboard.
        /// </summary>
        private void OnBackButtonClicked()
        {
            Transmitter.instance.Send(new NativeBackButtonPressedSC());
        }

        private void ToggleLanguage()
        {
            TranslationManager.instance.ToggleLanguage_parent_dashboard();
        }

        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            System.Action fcnPointer;
            // Children whose names are not in m_childActions get no tap handler.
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
                Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
                return;
            }
        }

        public void HandleSC(LoadPageSC command)
        {
            // Loads of any other page in the group are ignored here; only a return to this page
            // logs a view.
            if (command.m_page == ParentCustomerSupportLoader.CUSTOMER_SUPPORT_PAGE_NAME)
            {
                ViewAnalyticsEvent viewEvent = new ViewAnalyticsEvent
                    ("native member::native parents::native customer support::native customer support main", "native member::native parents", "native member::native parents::native customer support::native customer support main");
                AnalyticsReceiver.instance.LogEvent(viewEvent);
            }
        }
    }
}
