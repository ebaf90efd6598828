/*
 * Base for menus that slide in and out. Awake hooks a close button's click to Hide, using the
 * serialized button or else a child found by name. Show and Hide pick a direction method from
 * m_inDirection or m_outDirection. Those direction methods are empty here, so a subclass must
 * override the ones it uses and assign the direction fields. A subclass that overrides Awake
 * should call base.Awake to keep the close button wiring.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.UI
{
    /// <summary>
    /// A symple base class for pop in and out menus.  
    /// </summary>
    public abstract class PopInMenu : MonoBehaviour
    {

        /// <summary>
        /// Looked up among this object's children only when m_closeButton was not assigned in the
        /// Inspector.
        /// </summary>
        private const string CLOSE_BUTTON_NAME = "CloseButton";

		[SerializeField]
        protected Button m_closeButton;
        public Button CloseButton { get { return m_closeButton; } }

        public enum Direction { IN_FROM_TOP, IN_FROM_BOTTOM, IN_FROM_LEFT, IN_FROM_RIGHT, OUT_TO_TOP, OUT_TO_BOTTOM, OUT_TO_LEFT, OUT_TO_RIGHT }

        protected Direction m_inDirection;
        protected Direction m_outDirection;

        protected bool m_isInitialized = false;
        /// <summary>
        /// Read only in Awake, so a subclass must set it before base.Awake runs for a missing child
        /// to be reported.
        /// </summary>
        protected bool m_isCloseButtonRequired = false;

        protected Action CompleteInTween;
        protected Action CompleteOutTween;

        protected virtual void Awake()
        {
            if (m_closeButton == null)
            {
                Transform closeButton = this.transform.FindChild(CLOSE_BUTTON_NAME);

                if (closeButton != null)
                {
                    m_closeButton = closeButton.GetComponent<Button>();

                    // A child with that name but no Button component ends Awake here, whatever
                    // m_isCloseButtonRequired holds, so no click listener is added.
                    if (m_closeButton == null)
                    {
                        Debug.LogError("Close button is set to required, but there was no button found on the game object.");
                        return;
                    }
                }
                else
                {
                    if (m_isCloseButtonRequired)
                    {
                        Debug.LogError("Close button is set to required, but was not assigned for found as a child.");
                        return;
                    }
                }

            }

            // The lambda calls Hide virtually, so a subclass override runs on close. The listener
            // is added once per Awake and is not removed in this class.
            if (m_closeButton != null)
                m_closeButton.onClick.AddListener(() => Hide());
        }

        protected void TweenIn()
        {
            // OUT_ values match no case and do nothing. An unassigned field holds IN_FROM_TOP, the
            // enum's zero value.
            switch (m_inDirection)
            {
                case PopInMenu.Direction.IN_FROM_BOTTOM:
                    InFromBottom();
                    break;
                case PopInMenu.Direction.IN_FROM_TOP:
                    InFromTop();
                    break;
                case PopInMenu.Direction.IN_FROM_LEFT:
                    InFromLeft();
                    break;
                case PopInMenu.Direction.IN_FROM_RIGHT:
                    InFromRight();
                    break;                
            }
        }

        protected void TweenOut()
        {
            // An unassigned m_outDirection is IN_FROM_TOP, which matches no case here, so Hide
            // does nothing until an OUT_ value is set.
            switch (m_outDirection)
            {
                case PopInMenu.Direction.OUT_TO_BOTTOM:
                    OutToBottom();
                    break;
                case PopInMenu.Direction.OUT_TO_TOP:
                    OutToTop();
                    break;
                case PopInMenu.Direction.OUT_TO_LEFT:
                    OutToLeft();
                    break;
                case PopInMenu.Direction.OUT_TO_RIGHT:
                    OutToRight();
                    break;                
            }
        }

        public virtual void Show()
        {
            TweenIn();
        }

        public virtual void Hide()
        {
            TweenOut();
        }

        public virtual void Kill()
        {
        }

        #region Virtual Tween Methods

        /// <summary>
        /// Every tween hook below is empty; a subclass supplies the motion.
        /// </summary>
        protected virtual void InFromTop()
        {
        }

        protected virtual void InFromBottom()
        {
        }

        protected virtual void InFromLeft()
        {
        }

        protected virtual void InFromRight()
        {
        }

        protected virtual void OutToTop()
        {
        }

        protected virtual void OutToBottom()
        {
        }

        protected virtual void OutToLeft()
        {
        }

        protected virtual void OutToRight()
        {
        }
        #endregion 
    }
}
