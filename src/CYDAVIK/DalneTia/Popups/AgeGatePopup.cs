/*
 * Shows an age-gate popup that is dismissed by a rightward swipe across a named hit-box image or
 * by a window button. Before the base window is shown, InitAndShowWidow finds that image, attaches
 * pointer handlers to it and sizes the swipe threshold from its width. HandleArguments supplies
 * the callback that runs after a successful swipe. A press stores its screen position, and the
 * release compares the horizontal travel against the threshold. The native back button is ignored,
 * and the view and appear events are reported when the content loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using CYDAVIK.Analytics.V1;
using CYDAVIK.AppSession.V1;

namespace CYDAVIK.DalneTia.Popups
{
    public class AgeGatePopup : ELAWindow
    {
        #region Consts

        public const string ADDITIONAL_CONTENT_NAME = "Popups/AgeGatePopUpAdditionalContent";

        #endregion

        #region private fields

        private Camera mainCamera;

        private RectTransform m_swipeBackgroundRectTransform;
        private Action m_onSwipesRightCallback;

        private PointerEventHandler m_eventHandler;

        private Vector2 m_downPosition;

        /// <summary>
        /// Fallback that holds only when no child image carries the hit-box name; otherwise
        /// InitComponents replaces it.
        /// </summary>
        private float m_swipeDistanceThreshold = 190f;
        /// <summary>
        /// Fraction of the scaled hit-box width that the pointer must travel to the right.
        /// </summary>
        private float m_swipeDistanceThreshold_AdjustmentFactor = 0.6f;
        private float canvasScaleFactor = 1f;

        private readonly string m_swipeBackgroundHitBoxName = "SwipeBackgroundHitBox";

        #endregion

        #region Implement override functions

        public override void InitAndShowWidow (string title, string message, string windowsStyle, System.Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockClose = true)
        {
            // The hit box and the threshold are set up before the window is shown, so a swipe can
            // be measured as soon as it appears.
            InitComponents();
            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockClose);
        }

        #endregion

        #region Private functions

        private void InitComponents()
        {
            mainCamera = GetComponentInChildren<Camera>();

            Image[] children = GetComponentsInChildren<Image>();

            foreach (Image child in children)
            {
                // Every image with this name gets handlers; with none, no pointer handler exists,
                // the threshold stays 190 and no swipe can occur.
                if (child.name == m_swipeBackgroundHitBoxName)
                {
                    AddPointerEventHandler(child.gameObject);

                    m_swipeBackgroundRectTransform = child.rectTransform;

                    canvasScaleFactor = child.gameObject.GetComponentInParent<Canvas>().scaleFactor;
                    // sizeDelta.x is the rect width when its anchors do not stretch, and the
                    // canvas scale factor turns it into screen pixels, the unit of pointer
                    // positions; for example, width 800 at scale 1.5 gives 1200, and times 0.6
                    // gives a 720-pixel threshold.
                    m_swipeDistanceThreshold = m_swipeBackgroundRectTransform.sizeDelta.x * canvasScaleFactor;
                    m_swipeDistanceThreshold *= m_swipeDistanceThreshold_AdjustmentFactor;
                }
            }
        }

        public override void StartAnalyticsView()
        {
            // The base version is empty, so this override is what makes the age gate log a view
            // event when its content loads.
            AnalyticsReportView();
        }

        public override void SendCustomEvent(bool p_hasCustomEvent)
        {
            // Forces true, so the appear event is logged whenever the content defines one, even
            // though ELAWindow passes false.
            base.SendCustomEvent(true);
        }

        public override void HandleArguments(List<object> arguments)
        {
            // Exactly one argument is expected; with any other count the callback is left
            // unchanged.
            if (arguments == null || arguments.Count != 1)
            {
                Debug.LogError("The arguments of Age Gate popup cannot be null and should contain only one value.");
                return;
            }

            try
            {
                // A non-Action value makes the cast throw, and the error is only logged; a null
                // element casts to a null callback, which OnSwipesRight skips.
                m_onSwipesRightCallback = (Action)arguments.First();
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("The Age Gate popup argument should be an Action. Exception: {0} {1}",
                    e.Message, e.StackTrace);
            }
        }

        private void AddPointerEventHandler(GameObject child)
        {
            // An existing handler on the hit box is reused rather than adding a second one.
            m_eventHandler = child.GetComponent<PointerEventHandler>();
            if (m_eventHandler == null)
            {
                m_eventHandler = child.AddComponent<PointerEventHandler>();
            }

            m_eventHandler.OnPointerDownAction += OnSwipePointerDown;
            m_eventHandler.OnPointerUpAction += OnSwipePointerUp;
        }

        private void OnSwipePointerDown()
        {
            m_downPosition = m_eventHandler.LastEventData.position;
        }

        private void OnSwipePointerUp()
        {
            // Zero marks that no press is pending; it is reset after each measured release, so one
            // press gives at most one swipe check.
            if (m_downPosition == Vector2.zero)
            {
                return;
            }

            // A release outside the hit box is ignored, and the stored press stays until the next
            // press overwrites it.
            if(!RectTransformUtility.RectangleContainsScreenPoint(
                m_swipeBackgroundRectTransform, m_eventHandler.LastEventData.position, mainCamera))
            {
                return;
            }

            Vector2 distance = m_eventHandler.LastEventData.position - m_downPosition;
            m_downPosition = Vector2.zero;

            // Only rightward x travel counts, and vertical movement is ignored; for example, a
            // press at x=100 and a release at x=900 give 800, which meets a 720 threshold.
            if (distance.x >= m_swipeDistanceThreshold)
            {
                OnSwipesRight();
            }
        }

        private void OnSwipesRight()
        {
            // The click is reported while the window is still open, and the window closes before
            // the caller's callback runs.
            AnalyticsReportClick("OnSwipe");
            
            CloseWindowImediately();

            if (!ReferenceEquals(m_onSwipesRightCallback, null))
            {
                m_onSwipesRightCallback();
            }
        }

        /// <summary>
        /// Window buttons function
        /// </summary>
        /// <param name="buttonName"></param>
        public override void OnWindowButtonPressed(string buttonName)
        {
            // ELAWindow's handler reports the click, and every button then closes the popup.
            base.OnWindowButtonPressed(buttonName);

            CloseWindowImediately();
        }

        /// <summary>
        /// Empty override, so the native back button does not close the age gate.
        /// </summary>
        public override void HandleNativeBackButtonPressed()
        {
        }

        #endregion
    }
}
