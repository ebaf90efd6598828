/*
 * Home page button that turns pointer input into a click, a tap-and-hold or a horizontal swipe.
 * OnPointerDown records the touch point and starts a 0.5-second coroutine that flags a swipe or a
 * hold. OnPointerUp stops that coroutine and fires the click delegate only when neither flag was
 * set. The click and hold delegates come from the serialized behaviour in Awake, which also
 * decides whether press and release animations play. Other methods re-parent content under the
 * background and character placeholders.
 */
namespace CYDAVIK.StudentHomepage.V1
{
    using System;
    using System.Collections;
    using global::Core.Localization.LinguaFranca.Runtime;
    using DG.Tweening;
    using TMPro;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class StudentHomepageButtonView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        #region Delegates

        /// <summary>
        /// Called after button click event detected.
        /// </summary>
        public Action m_OnButtonClicked;

        /// <summary>
        /// Called after button tap and hold event detected.
        /// </summary>
        public Action m_OnButtonTapAndHold;

        #endregion Delegates

        //******************************************************************************//
        // SERIALIZE FIELDS
        //******************************************************************************//
        #region Serialize Fields

        [SerializeField]
        private Animation m_onClickAnimation;

        [SerializeField]
        private RectTransform m_backgroundPlaceholder;

        [SerializeField]
        private RectTransform m_backgroundLimiter;

        [SerializeField]
        private RectTransform m_characterPlaceholder;

        [SerializeField]
        private RectTransform m_characterLimiter;

        [SerializeField]
        private Image m_buttonBackgroundSprite;

        [SerializeField]
        private string m_GoToName;

        [SerializeField]
        [TranslationKeyIsValueInInspector("student_homepage")]
        private TextMeshProUGUI m_label;

        [SerializeField]
        private GameObject m_ticket;

        [SerializeField]
        private TextMeshProUGUI m_ticketLabel;

        /// <summary>
        /// Must be assigned in the inspector, because Awake reads it without a null check.
        /// </summary>
        [SerializeField]
        private StudentHomepageButtonBehaviour m_buttonBehaviour;

        #endregion Serialize Fields

        /// <summary>
        /// Set by CoTapAndHold and read by OnPointerUp. Both flags are cleared on every pointer
        /// down.
        /// </summary>
        private bool m_isTapAndHold;

        private bool m_isSwipe;

        //******************************************************************************//
        // FIELDS
        //******************************************************************************//
        #region Fields

        public Image background
        {
            get { return m_buttonBackgroundSprite; }
            set { m_buttonBackgroundSprite = value; }
        }

        public virtual Image characterMaskImage
        {
            get { return null; }
        }

        #endregion Fields

        //******************************************************************************//
        // PROPERTIES
        //******************************************************************************//
        #region Properties

        private Vector2 touchPosition { get; set; }

        /// <summary>
        /// Returns a new random tilt between -5 and 5 degrees each time it is read.
        /// </summary>
        private float rotationAngle
        {
            get { return UnityEngine.Random.Range(-5f, 5f); }
        }

        #endregion Properties

        //******************************************************************************//
        // SETUP
        //******************************************************************************//

        #region Setup

        private void Awake()
        {
            // Clearing the animation also turns off the press rotation and the release rotation,
            // since both are gated on this field.
            if (!m_buttonBehaviour.isTapAnimated)
            {
                m_onClickAnimation = null;
            }

            // Assigned in Awake, so anything set on these delegates before Awake is replaced by
            // the behaviour's handlers.
            m_OnButtonClicked = m_buttonBehaviour.OnClickHandler;
            m_OnButtonTapAndHold = m_buttonBehaviour.TapAndHoldHandler;
        }

        private void OnEnable()
        {
            //reset rotation and scale after disable
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }

        public virtual void Init(StudentHomepageButtonBehaviour buttonBehaviour)
        {
            InitTicket(buttonBehaviour);
        }

        private void InitTicket(StudentHomepageButtonBehaviour buttonBehaviour)
        {
            if (m_ticket != null && m_ticketLabel != null)
            {
                // The ticket is shown only when the behaviour's ticket text is non-empty. Nothing
                // happens unless both ticket references are set in the inspector.
                m_ticket.SetActive(!string.IsNullOrEmpty(buttonBehaviour.ticketText));
                m_ticketLabel.text = buttonBehaviour.ticketText;
            }
        }

        #endregion Setup

        //******************************************************************************//
        // PUBLIC MEMBERS
        //******************************************************************************//

        #region Public Members

        public virtual void SetButtonPosition(RectTransform buttonTransform)
        {
            buttonTransform.SetParent(m_backgroundPlaceholder, false);
        }

        public virtual void SetParentToBackgroundLimiter(RectTransform rectTransform)
        {
            rectTransform.SetParent(m_backgroundLimiter, false);
            rectTransform.ResetLocalTransform(false, false, true);
        }

        public void SetParentToCharacterLimiter(RectTransform rectTransform, bool rebase = false)
        {
            // With no second argument, SetParent keeps the world position. Only when rebase is
            // true is the local transform reset and the limiter's size and pivot copied.
            rectTransform.SetParent(m_characterLimiter);

            if (rebase)
            {
                rectTransform.ResetLocalTransform();
                rectTransform.CopySizePivot(m_characterLimiter);
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            m_isTapAndHold = false;
            m_isSwipe = false;
            touchPosition = eventData.position;
            // Marks the event as used before the animation and the hold timer start.
            eventData.Use();

            if (m_onClickAnimation != null)
            {
                m_onClickAnimation.clip = m_onClickAnimation.GetClip("BaseButtonOnClickAnimation");
                m_onClickAnimation.Play();
                ButtonRotationAnimation(rotationAngle);
            }

            // Started by name so that OnPointerUp can stop it by the same name. StopCoroutine with
            // a string only stops coroutines that were started with a string.
            StartCoroutine("CoTapAndHold");
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            StopCoroutine("CoTapAndHold");

            if (m_onClickAnimation != null)
            {
                m_onClickAnimation.clip = m_onClickAnimation.GetClip("BaseButtonOnReleaseAnimation");
                m_onClickAnimation.Play();
                ButtonRotationRestoreDefaultAnimation();
            }

            // A release before 0.5 s, with less than 50 px of horizontal movement, leaves both
            // flags false and counts as a click. A completed hold or a detected swipe suppresses
            // the click.
            if (!m_isTapAndHold && !m_isSwipe)
            {
                m_OnButtonClicked();
            }
        }

        #endregion Public Members

        private TweenCallback ButtonRotationAnimation(float angle)
        {
            // Tweens the z rotation to the given angle over 0.14 s. The returned callback is
            // always null.
            transform.DORotate(new Vector3(0, 0, angle), 0.14f);

            return null;
        }

        private TweenCallback ButtonRotationRestoreDefaultAnimation()
        {
            transform.DORotate(new Vector3(0, 0, 0), 0.14f);

            return null;
        }

        #region Protected Members

        /// <summary>
        /// Polls each frame for up to 0.5 s of accumulated deltaTime. If the current mouse x moves
        /// more than 50 px from the recorded touch x, e.g. 60 px at 0.2 s, the press is a swipe and
        /// the coroutine ends without a callback. Otherwise, after 0.5 s the press is a hold and
        /// the hold delegate fires while the pointer is still down. Only horizontal distance is
        /// checked.
        /// </summary>
        protected IEnumerator CoTapAndHold()
        {
            float time = 0;

            while (time < 0.5f)
            {
                if (Mathf.Abs(Input.mousePosition.x - touchPosition.x) > 50)
                {
                    m_isSwipe = true;
                    m_isTapAndHold = false;
                    yield break;
                }

                time += Time.deltaTime;

                yield return null;
            }

            m_isTapAndHold = true;
            m_isSwipe = false;

            m_OnButtonTapAndHold();
        }

        #endregion Protected Members

        private void OnDestroy()
        {
            // Drops the references to the behaviour's handlers when the button is destroyed.
            m_OnButtonClicked = null;
            m_OnButtonTapAndHold = null;
        }
    }
}
