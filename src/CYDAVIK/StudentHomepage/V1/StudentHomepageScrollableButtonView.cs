/*
 * Button view whose content sits inside a scroll-snap carousel. It adds page dots and forwards the
 * carousel's pointer callbacks into the base tap, hold and swipe logic. The direct EventSystem
 * pointer overrides are empty, so press handling runs only when ScrollSnapRect invokes the two
 * ScrollSnap methods that Init hooks up.
 */
namespace CYDAVIK.StudentHomepage.V1
{
    using System.Collections.Generic;
    using Analytics.V1;
    using global::Core.Localization.LinguaFranca.Runtime;
    using TMPro;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class StudentHomepageScrollableButtonView : StudentHomepageButtonView
    {
        [SerializeField] private ScrollSnapRect m_scrollSnapRect;
        [SerializeField] private RectTransform m_scrollablePanel;
        [SerializeField] private Image m_characterMaskImage;
        [SerializeField] private RectTransform m_carouselDotsPlaceholder;
        [SerializeField] private GameObject m_carouselDot;

        [SerializeField] private GameObject m_arrows;
        [SerializeField] private List<Image> m_arrowSprites;

        [SerializeField] private AnalyticsObject m_arrowsAnalytics;
        [SerializeField] private AnalyticsObject m_swipeAnalytics;

        [SerializeField] [TranslationKeyIsValueInInspector("student_homepage")] 
        private TextMeshProUGUI m_pleaseTranslateThisText;

        private bool m_dotsInitialized = false;

        #region Properties

        public int carouselCurrentPage
        {
            get { return m_scrollSnapRect.currentPage; }
        }

        /// <summary>
        /// True while the carousel is being dragged or is still lerping to a page.
        /// </summary>
        public bool scrollRectDragging
        {
            get { return m_scrollSnapRect.isDragging || m_scrollSnapRect.isLerping; }
        }

        public override Image characterMaskImage
        {
            get
            {
                return m_characterMaskImage;
            }
        }

        #endregion

        /// <summary>
        /// Order: the base sets up the ticket, then the dots are built, then the scroll snap gets
        /// its analytics objects and the pointer callbacks.
        /// </summary>
        public override void Init(StudentHomepageButtonBehaviour buttonBehaviour)
        {
            base.Init(buttonBehaviour);

            SetCarouselDots(buttonBehaviour);

            m_scrollSnapRect.Init(m_arrowsAnalytics, m_swipeAnalytics);

            m_scrollSnapRect.AdditionalFunctionForEventTrigger_PointerDown = OnPointerDown_ScrollSnap;
            m_scrollSnapRect.AdditionalFunctionForEventTrigger_PointerUp = OnPointerUp_ScrollSnap;
        }

        public override void SetParentToBackgroundLimiter(RectTransform rectTransform)
        {
            // Content goes under the scrollable panel instead of the background limiter and takes
            // the panel's size and pivot.
            rectTransform.SetParent(m_scrollablePanel, false);

            rectTransform.ResetLocalTransform();
            rectTransform.CopySizePivot(m_scrollablePanel);
        }

        public void SetCarouselDots(StudentHomepageButtonBehaviour buttonBehaviour)
        {
            // When the dots were built for a different count, they are all removed so they can be
            // rebuilt below.
            if (m_dotsInitialized && m_carouselDotsPlaceholder.childCount != buttonBehaviour.carouselDotNumber)
            {
                for (int i = m_carouselDotsPlaceholder.childCount - 1; i >= 0; i--)
                {
                    Transform carouselDot = m_carouselDotsPlaceholder.GetChild(i);
                    // Detaching first lowers childCount right away, because Destroy only takes
                    // effect at the end of the frame.
                    carouselDot.SetParent(null);
                    Destroy(carouselDot.gameObject);
                }

                m_dotsInitialized = false;
            }

            // Dots are built only once per count, only with a template, and only for 1 to 10 dots.
            // More than 10 logs an error and builds none.
            if (!m_dotsInitialized && m_carouselDot != null && buttonBehaviour.carouselDotNumber > 0)
            {
                if (buttonBehaviour.carouselDotNumber <= 10)
                {
                    var carouselDotRectTransform = m_carouselDot.transform as RectTransform;
                    var xDistance = new Vector3(carouselDotRectTransform.rect.width, 0, 0);

                    for (int carouselDotIndex = 0; carouselDotIndex < buttonBehaviour.carouselDotNumber; carouselDotIndex++)
                    {
                        var carouselDotInstance = Instantiate(m_carouselDot);
                        carouselDotInstance.transform.SetParent(m_carouselDotsPlaceholder);

                        (carouselDotInstance.transform as RectTransform).ResetLocalTransform();

                        // Dots are spaced 1.5 template widths apart and centred on the
                        // placeholder. With 3 dots of width 20, they land at -30, 0 and 30. With 4
                        // dots, they land at -45, -15, 15 and 45.
                        carouselDotInstance.transform.localPosition = xDistance * 1.5f * (carouselDotIndex - buttonBehaviour.carouselDotNumber / 2f + 0.5f);
                    }

                    m_dotsInitialized = true;
                }
                else
                {
                    Debug.LogError("You can't set more than " + 10 + " carousel dots");
                }
            }
        }

        /// <summary>
        /// Left empty so presses arriving directly from the EventSystem are ignored, and only the
        /// scroll snap's forwarded events drive the button.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
        }

        public void OnPointerDown_ScrollSnap(PointerEventData eventData)
        {
            // Calls the base press logic, which the override above would otherwise hide.
            base.OnPointerDown(eventData);
        }

        public void OnPointerUp_ScrollSnap(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
        }
    }
}
