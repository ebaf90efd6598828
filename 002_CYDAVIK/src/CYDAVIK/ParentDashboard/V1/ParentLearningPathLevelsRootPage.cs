using System;
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.UserData;
using DG.Tweening;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
    /// <summary>
    /// Root page of the learning-path levels scene: a horizontal carousel of the five level pages,
    /// opened at the level picked on the landing page and moved with the chevrons.
    /// </summary>
    public class ParentLearningPathLevelsRootPage : GroupedPage
    {
        public const int MIN_PAGE = 1;
        public const int MAX_PAGE = 5;

        private const string CONTENT_PATH = "Content/UIPanel/CenterPanel/Content";
        private const string LEFT_CHEVRON_PATH = "Content/UIPanel/SubHeader/GroupedPageButton/LeftChevron";
        private const string RIGHT_CHEVRON_PATH = "Content/UIPanel/SubHeader/GroupedPageButton/RightChevron";

        private Transform m_contentTransform;
        private List<RectTransform> m_subPages;
        private Dictionary<string, Action> m_childActions;
        private float m_tweenDuration = 0.5f;
        private int m_currentPage;
        private bool m_allowPageChange = true;

        public Transform Content
        {
            get
            {
                if (m_contentTransform == null)
                {
                    m_contentTransform = transform.Find(CONTENT_PATH);
                }
                return m_contentTransform;
            }
        }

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

        protected override void Awake()
        {
            m_childActions = new Dictionary<string, Action>()
            {
                {"BackButton", OnBackPressed},
                {"LeftChevron", OnLeftChevron},
                {"RightChevron", OnRightChevron},
            };

            base.Awake();
        }

        protected override void Start()
        {
            InitContent();
            base.Start();
        }

        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            Action action;
            if (m_childActions.TryGetValue(child.name, out action))
            {
                pointerEventHandler.OnTapAction += action;
            }
        }

        private void InitContent()
        {
            m_currentPage = Mathf.Clamp(ParentLearningPathLandingPage.initialPage, MIN_PAGE, MAX_PAGE);

            foreach (RectTransform page in SubPages)
            {
                page.gameObject.SetActive(true);
            }

            if (SubPages.Count > 0 && Content != null)
            {
                float pageWidth = SubPages[0].rect.width;
                Vector3 position = Content.localPosition;
                Content.localPosition = new Vector3(position.x - pageWidth * (m_currentPage - 1), position.y, position.z);
            }

            OnPageChanged();
        }

        private void OnPageChanged()
        {
            string page = String.Format("{0}::{1}::{2}::{3} - {4}::{5}", "native member", "native parents", "native settings",
                "native general - change learning path level", UserDataManager.instance.SelectedIsParentAsString, m_currentPage);
            AnalyticsReceiver.instance.LogEvent(new ViewAnalyticsEvent(page, "native member::native parents", page));

            SetChevron(LEFT_CHEVRON_PATH, m_currentPage > MIN_PAGE);
            SetChevron(RIGHT_CHEVRON_PATH, m_currentPage < MAX_PAGE);
        }

        private void SetChevron(string path, bool enabled)
        {
            Transform chevron = transform.Find(path);
            if (chevron != null)
            {
                chevron.gameObject.SetActive(enabled);
            }
        }

        private void MovePage(int direction)
        {
            int page = Mathf.Clamp(m_currentPage + direction, MIN_PAGE, MAX_PAGE);
            if (!m_allowPageChange || page == m_currentPage || SubPages.Count == 0)
            {
                return;
            }

            m_allowPageChange = false;
            m_currentPage = page;
            OnPageChanged();

            float pageWidth = SubPages[0].rect.width;
            Content.DOLocalMoveX(Content.localPosition.x - direction * pageWidth, m_tweenDuration).OnComplete(() => m_allowPageChange = true);
        }

        private void OnLeftChevron()
        {
            MovePage(-1);
        }

        private void OnRightChevron()
        {
            MovePage(1);
        }

        private void OnBackPressed()
        {
            Transmitter.instance.Send(new NativeBackButtonPressedSC());
        }
    }
}
