/*
 * Runs a horizontal carousel of the five curriculum level pages, with a strip of sub-headers that
 * moves with it and left and right chevrons to step between levels. ParentCurriculumLevelsLoader
 * adds each level page's RectTransform to SubPages. InitContent then reads the level picked on the
 * landing page, offsets both strips so that level is in view, and sets the chevrons. Each chevron
 * tap closes the m_allowPageChange gate and moves m_currentPage by one within MIN_PAGE..MAX_PAGE.
 * It then logs a view event and tweens both strips one page with DOTween; tween completion reopens
 * the gate.
 */
using CYDAVIK.WebServices.V1;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.ParentDashboard.V1
{
    /// <summary>
    /// Parent dashboard Curriculum Levels root page
    /// </summary>
    public class ParentCurriculumLevelsRootPage : GroupedPage
    {

        /// <summary>
        /// Inclusive, 1-based bounds for m_currentPage. UpdatePageState clamps to them, and
        /// UpdateChevrons hides a chevron at each bound.
        /// </summary>
        public const int MIN_PAGE = 1;
        public const int MAX_PAGE = 5;

        /// <summary>
        /// Child path of the camera returned by ContentCamera.
        /// </summary>
        private const string CONTENT_CAM_PATH = "ContentCamera";
        private const string BACK_TO_SCENE_NAME = "ParentCurriculumLanding";

        private const string ASSETS_KEY = "ParentsHome";

        /// <summary>
        /// The horizontal strip holding the level pages; ParentCurriculumLevelsLoader uses it as
        /// its prefab root.
        /// </summary>
        private const string CONTENT_PATH = "Content/UIPanel/CenterPanel/Content";
        /// <summary>
        /// The strip of sub-header items; InitContent collects its children into SubHeaders.
        /// </summary>
        private const string SUBHEADER_CONTENT_PATH = "Content/UIPanel/SubHeader/GroupedPageButton/ContentMask/Content";
        private const string LEFT_CHEVRON_PATH = "Content/UIPanel/SubHeader/GroupedPageButton/LeftChevron";
        private const string RIGHT_CHEVRON_PATH = "Content/UIPanel/SubHeader/GroupedPageButton/RightChevron";

        /// <summary>
        /// INITIALIZE takes the page from InitialPage; INCREASE and DECREASE step one page from
        /// m_currentPage.
        /// </summary>
        private enum PageStateModifier
        {
            INITIALIZE,
            INCREASE,
            DECREASE
        }

        private Camera m_contentCamera;
        private List<RectTransform> m_subPages;
        private List<RectTransform> m_subHeaders;
        private Transform m_contentTransform;
        private Transform m_subHeaderContentTransform;
        private RectTransform m_contentRectTransform;
        private RectTransform m_subHeaderContentRectTransform;
        private GameObject m_leftChevron;
        private GameObject m_rightChevron;
        /// <summary>
        /// Duration in seconds of each chevron slide; both strips use the same value.
        /// </summary>
        private float m_tweenDuration = 0.5f;
        /// <summary>
        /// 1-based level now in view, kept within MIN_PAGE..MAX_PAGE.
        /// </summary>
        private int m_currentPage;
        /// <summary>
        /// Gate that blocks chevron taps from the moment a slide starts until a slide tween
        /// completes.
        /// </summary>
        private bool m_allowPageChange = true;

        protected Dictionary<string, System.Action> m_childActions;

        private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();

        /// <summary>
        /// Found on first access and cached afterwards.
        /// </summary>
        public Camera ContentCamera
        {
            get
            {
                if (m_contentCamera == null)
                {
                    m_contentCamera = this.transform.FindChild(CONTENT_CAM_PATH).GetComponent<Camera>();
                }
                return m_contentCamera;
            }
        }

        /// <summary>
        /// Found on first access and cached. The loader reads it while the page is still being
        /// instantiated, which can be before Start.
        /// </summary>
        public Transform Content
        {
            get
            {
                if (m_contentTransform == null)
                {
                    m_contentTransform = this.transform.Find(CONTENT_PATH);
                }
                return m_contentTransform;
            }
        }

        private Transform SubHeaderContent
        {
            get
            {
                if (m_subHeaderContentTransform == null)
                {
                    m_subHeaderContentTransform = this.transform.Find(SUBHEADER_CONTENT_PATH);
                }
                return m_subHeaderContentTransform;
            }
        }

        /// <summary>
        /// Created on first access so the loader can add pages before InitContent reads them.
        /// </summary>
        public List<RectTransform> SubPages
        {
            get
            {
                if (m_subPages == null)
                {
                    m_subPages = new List<RectTransform>();
                }
                return m_subPages;
            }
        }

        /// <summary>
        /// Filled by InitContent from SubHeaderContent's children, in child order.
        /// </summary>
        public List<RectTransform> SubHeaders
        {
            get
            {
                if (m_subHeaders == null)
                {
                    m_subHeaders = new List<RectTransform>();
                }
                return m_subHeaders;
            }
        }

        /// <summary>
        /// While the chevron is missing, every access searches again and logs an error; once found,
        /// it is cached.
        /// </summary>
        public GameObject LeftChevron
        {
            get
            {
                if (m_leftChevron == null)
                {
                    var leftChev = this.transform.Find(LEFT_CHEVRON_PATH);
                    if (leftChev != null)
                    {
                        m_leftChevron = leftChev.gameObject;
                    }
                    else
                    {
                        Debug.LogError("Could not locate the Left Chevron gameobject at path: " + LEFT_CHEVRON_PATH);
                        m_leftChevron = null;
                    }
                }
                return m_leftChevron;

            }
        }

        public GameObject RightChevron
        {
            get
            {
                if (m_rightChevron == null)
                {
                    var rightChev = this.transform.Find(RIGHT_CHEVRON_PATH);
                    if (rightChev != null)
                    {
                        m_rightChevron = rightChev.gameObject;
                    }
                    else
                    {
                        Debug.LogError("Could not locate the Right Chevron gameobject at path: " + RIGHT_CHEVRON_PATH);
                        m_rightChevron = null;
                    }
                }
                return m_rightChevron;

            }
        }

        /// <summary>The level the carousel opens at, as picked on the landing page.</summary>
        protected virtual int InitialPage
        {
            get
            {
                // Because this is a static, it holds the last level tapped on the landing page, or
                // 1 if none was tapped.
                return ParentCurriculumLandingPage.initialPage;
            }
        }

        /// <summary>The view analytics name of a level's page.</summary>
        protected virtual string PageViewName(int page)
        {
            // For example, page 3 gives a name ending in "level::3".
            return "native member::native curriculum overview::native curriculum overview level::" + page;
        }

        public int CurrentPage
        {
            get
            {
                return m_currentPage;
            }
        }

        protected override void Awake()
        {
            // Built before base.Awake, so the map exists before any tap handler is set up.
            m_childActions = new Dictionary<string, System.Action>()
            {
                {"BackButton", OnBackPressed},
                {"LeftChevron", OnLeftChevron},
                {"RightChevron", OnRightChevron},
            };

            base.Awake();
        }

        protected override void Start()
        {
            // Runs before base.Start, so position, current page and chevrons are set before the
            // base page continues.
            InitContent();
            base.Start();
        }

        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            Debug.Log("SetupPointerEventHandler " + child.name);
            System.Action fcnPointer;
            if (m_childActions.TryGetValue(child.name, out fcnPointer))
            {
                pointerEventHandler.OnTapAction += fcnPointer;
            }
        }


        private void PreloadAudioButtons()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            if (m_audioAssets == null)
            {
                Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
                return;
            }
        }


        /// <summary>
        /// Requires at least one entry in SubPages and in SubHeaders, since it reads index 0 of
        /// each. Worked example: InitialPage 3, page width 800 and header width 200 give pageDiff
        /// 2. The content then shifts left by 1600 and the header strip by 400, bringing level 3
        /// into view.
        /// </summary>
        public void InitContent()
        {
            // Sets m_currentPage, logs the first view and sets the chevrons before any position
            // changes.
            UpdatePageState(PageStateModifier.INITIALIZE);

            // Setup Content for Tweening
            m_contentRectTransform = Content.GetComponent<RectTransform>();
            m_subHeaderContentRectTransform = SubHeaderContent.GetComponent<RectTransform>();
            // Every level page is switched on so each one is visible as the strip slides.
            foreach (var page in SubPages)
            {
                page.gameObject.SetActive(true);
            }

            for (int i = 0; i < SubHeaderContent.childCount; i++)
            {
                SubHeaders.Add(SubHeaderContent.GetChild(i).GetComponent<RectTransform>());
            }

            float pageWidth = 0f;
            float pageHeaderWidth = 0f;
            int pageDiff = 0;
            float pageDiffWidth = 0f;
            float pageDiffHeaderWidth = 0f;

            // Every page is taken to be as wide as the first one.
            Rect rect2 = SubPages[0].rect;
            pageWidth = rect2.width;
            pageHeaderWidth = SubHeaders[0].rect.width;

            pageDiff = (InitialPage - 1);
            pageDiffWidth = pageWidth * pageDiff;
            pageDiffHeaderWidth = pageHeaderWidth * pageDiff;

            // The shift is relative to the strip's current position, so level 1 is taken to be in
            // view beforehand.
            m_contentRectTransform.localPosition = new Vector3(m_contentRectTransform.localPosition.x - pageDiffWidth, m_contentRectTransform.localPosition.y, m_contentRectTransform.localPosition.z);
            m_subHeaderContentRectTransform.localPosition = new Vector3(m_subHeaderContentRectTransform.localPosition.x - pageDiffHeaderWidth, m_subHeaderContentRectTransform.localPosition.y, m_subHeaderContentRectTransform.localPosition.z);
        }

        private void UpdateChevrons()
        {
            // At level 1 only the right chevron shows, at level 5 only the left, and in between
            // both show.
            if (m_currentPage == ParentCurriculumLevelsRootPage.MIN_PAGE)
            {
                SetLeftChevron(false);
                SetRightChevron(true);
            }
            else if (m_currentPage == ParentCurriculumLevelsRootPage.MAX_PAGE)
            {
                SetRightChevron(false);
                SetLeftChevron(true);
            }
            else
            {
                SetRightChevron(true);
                SetLeftChevron(true);
            }
        }

        private void SetLeftChevron(bool enabled)
        {
            // The getter returns null when the object cannot be found, so this check keeps a
            // missing chevron from throwing.
            if (LeftChevron != null)
            {
                LeftChevron.SetActive(enabled);
            }
        }
        private void SetRightChevron(bool enabled)
        {
            if (RightChevron != null)
            {
                RightChevron.SetActive(enabled);
            }
        }

        /// <summary>
        /// Handler for changing the pages of the parent curriculum levels
        /// </summary>
        /// <param name="modifier"></param>
        private void UpdatePageState(PageStateModifier modifier)
        {
            switch (modifier)
            {
                case PageStateModifier.INITIALIZE:
                    // The clamp keeps an out-of-range landing value inside the bounds; for
                    // example, 7 becomes 5 and 0 becomes 1.
                    m_currentPage = Mathf.Clamp(InitialPage, MIN_PAGE, MAX_PAGE);
                    break;

                case PageStateModifier.INCREASE:
                    // Example: at page 5, the increment gives 6 and the clamp returns 5, so the
                    // page stays at 5 but a view event is still logged.
                    m_currentPage = Mathf.Clamp((++m_currentPage), MIN_PAGE, MAX_PAGE);
                    break;

                case PageStateModifier.DECREASE:
                    m_currentPage = Mathf.Clamp((--m_currentPage), MIN_PAGE, MAX_PAGE);
                    break;
            }

            // Logged on every call, including INITIALIZE; the page name serves as both the first
            // and third argument.
            ViewAnalyticsEvent viewEvent = new ViewAnalyticsEvent
            (PageViewName(m_currentPage),
            "native member::native parents",
            PageViewName(m_currentPage));
            AnalyticsReceiver.instance.LogEvent(viewEvent);

            UpdateChevrons();
        }


        /// <summary>
        /// Event handler for when the user has pressed left on the
        /// Parent Curriculum level 1-5 page chevron
        /// </summary>
        private void OnPageLeft()
        {
            // The state is updated before the tweens start, so m_currentPage already names the
            // page being moved to.
            UpdatePageState(PageStateModifier.DECREASE);
            float pageWidth = 0f;

            Rect rect = SubPages[0].rect;
            pageWidth = rect.width;


            // A positive X move brings the previous page into view. Both tweens reopen the gate,
            // so whichever finishes first allows the next tap.
            m_contentRectTransform.DOLocalMoveX(m_contentRectTransform.localPosition.x + pageWidth, m_tweenDuration).OnComplete(OnFinishedPageLeft);
            // The header step is the strip width split evenly between headers; for example, 1000 /
            // 5 gives 200.
            float pageWidthHeader = m_subHeaderContentRectTransform.rect.width / SubHeaders.Count;
            m_subHeaderContentRectTransform.DOLocalMoveX(m_subHeaderContentRectTransform.localPosition.x + pageWidthHeader, m_tweenDuration).OnComplete(OnFinishedPageLeft);
        }

        private void OnFinishedPageLeft()
        {
            m_allowPageChange = true;
        }


        /// <summary>
        /// Event handler for when the user has pressed right on the
        /// Parent Curriculum level 1-5 page chevron
        /// </summary>
        private void OnPageRight()
        {
            UpdatePageState(PageStateModifier.INCREASE);

            float pageWidth = 0f;

            Rect rect = SubPages[0].rect;
            pageWidth = rect.width;


            // A negative X move brings the next page into view.
            m_contentRectTransform.DOLocalMoveX(m_contentRectTransform.localPosition.x - pageWidth, m_tweenDuration).OnComplete(OnFinishedPageRight);


            // Same even split of the header strip as in OnPageLeft, moving the opposite way.
            float pageWidthHeader = m_subHeaderContentRectTransform.rect.width / SubHeaders.Count;
            m_subHeaderContentRectTransform.DOLocalMoveX(m_subHeaderContentRectTransform.localPosition.x - pageWidthHeader, m_tweenDuration).OnComplete(OnFinishedPageRight);

        }

        void OnFinishedPageRight()
        {
            m_allowPageChange = true;
        }

        /// <summary>
        /// With a null payload the audio map keeps its earlier value; either way
        /// PreloadAudioButtons hides the loading indicator.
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

        /// <summary>
        /// Invoked when the back button is pressed. Sends Synapse
        /// request to switch back to Parent Dashboard.
        /// </summary>
        private void OnBackPressed()
        {
            Transmitter.instance.Send(new NativeBackButtonPressedSC());
        }

        private void OnRightChevron()
        {
            // Taps that arrive while a slide is running are ignored rather than queued.
            if (m_allowPageChange)
            {
                m_allowPageChange = false;
                OnPageRight();
            }
        }
        private void OnLeftChevron()
        {

            if (m_allowPageChange)
            {
                m_allowPageChange = false;
                OnPageLeft();

            }

        }
    }

}
