/*
 * Base behaviour for tool panels that slide in and out. Awake takes the inspector's close button,
 * or finds a child named CloseButton, and wires its click to ClosePanel. OpenPanel and ClosePanel
 * tween the RectTransform pivot with DOTween and then raise the matching event, with m_isOpen
 * making repeat calls do nothing. Each call first kills both tweens by id so an open and a close
 * never run together. Subclasses call setTweenIds in Awake so that killing by id does not stop
 * another panel's tweens under the shared default ids.
 */
using System.Runtime.CompilerServices;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.ArtActivities.UI
{

    /// <summary>
    /// Art tool box panel base.
    /// </summary>
	public class ArtToolBoxPanelBase :  MonoBehaviour
	{
        public delegate void ActionDelegate();

		/// <summary>
		/// May be left empty in the inspector; Awake then looks for a child named CloseButton.
		/// </summary>
		[SerializeField] protected Button m_closeButton;

        /// <summary>
        /// Set at the start of each animation rather than at its end, so isOpen flips before the
        /// tween finishes.
        /// </summary>
        protected bool m_isOpen;

        private Tween m_openPanelTween;
        private Tween m_closePanelTween;

        /// <summary>
        /// Tween ids are matched globally by DOTween.Kill, so two panels keeping these defaults
        /// would cancel each other's animations.
        /// </summary>
        private string m_openPanelTweenId = "openPanel";
        private string m_closePanelTweenId = "closePanel";

        private const string CLOSE_BUTTON_NAME ="CloseButton";

        private ActionDelegate closePanelAction;
        private ActionDelegate openPanelAction;

		#region PUBLIC METHODS

        /// <summary>
        /// Synchronized accessors lock on the instance, so concurrent subscribe and unsubscribe
        /// calls cannot lose a handler.
        /// </summary>
        public event ActionDelegate ClosePanelAction
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { 
				closePanelAction += value; 
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { 
				closePanelAction -= value; 
			}
		}

		public event ActionDelegate OpenPanelAction
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { 
				openPanelAction += value; 
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { 
				openPanelAction -= value; 
			}
		}

        /// <summary>
        /// Gets a value indicating whether this panel is open.
        /// </summary>
        /// <value><c>true</c> if is open; otherwise, <c>false</c>.</value>
        public bool isOpen
        {
            get{ return m_isOpen;}
        }

        public Button closeButton
        {
            get{ return m_closeButton;}
        }
		#endregion

		#region COMMON METHODS

		public virtual void Awake()
        {
			if (m_closeButton == null)
			{
				// Looks up the child by name on this transform.
				var closeButtonTransform = transform.FindChild(CLOSE_BUTTON_NAME);
				if (closeButtonTransform != null)
				{
					m_closeButton = closeButtonTransform.GetComponent<Button>();
					if (m_closeButton == null)
					{
						Debug.LogError("Close button is set to required, but there was no button found on the game object.");
						// Returning here leaves the close button without a listener; the panel can
						// then only be closed by calling ClosePanel from code.
						return;
					}
				}
				else
				{
					Debug.LogError("Close button is set to required, but was not assigned for found as a child.");
					return;
				}
			}
			
			// Always true at this point, because both failing lookups return early.
			if (m_closeButton != null)
			{
				m_closeButton.onClick.AddListener(ClosePanel);
			}
        }

        public virtual void Start()
        {
        }
		#endregion

        /// <summary>
        /// Opens the panel.
        /// </summary>
        public virtual void OpenPanel()
        {
            if (!m_isOpen)
            {
                DOTween.Kill(m_openPanelTweenId);
                DOTween.Kill(m_closePanelTweenId);
                // Moves the pivot to (1, 0.5) over 0.5 seconds; the object is activated right
                // after, so the slide plays while it is visible.
                m_openPanelTween = DOTween.To(()=> GetComponent<RectTransform>().pivot, pivotTemp => GetComponent<RectTransform>().pivot = pivotTemp, new Vector2(1, 0.5f), 0.5f).SetId(m_openPanelTweenId);
                m_isOpen = true;
                gameObject.SetActive(true);
                
                // Raised after m_isOpen is set, so handlers already see isOpen as true.
                if (openPanelAction != null)
                {
                	openPanelAction();
                }
            }
        }

        /// <summary>
        /// Closes the panel.
        /// </summary>
        public virtual void ClosePanel()
        {
            if (m_isOpen)
            {
                DOTween.Kill(m_openPanelTweenId);
                DOTween.Kill(m_closePanelTweenId);
                // Pivot goes to (0, 0.5) and the object is deactivated only in OnComplete; if
                // OpenPanel kills this tween first, OnComplete never runs and the panel stays
                // active.
                m_closePanelTween = DOTween.To (() => GetComponent<RectTransform>().pivot, pivotTemp => GetComponent<RectTransform>().pivot = pivotTemp, new Vector2(0, 0.5f), 0.5f).OnComplete(()=> gameObject.SetActive(false)).SetId(m_closePanelTweenId);
                m_isOpen = false;
                
                if (closePanelAction != null)
                {
                	closePanelAction();
                }
            }
        }

        /// <summary>
        /// Must run before the first OpenPanel or ClosePanel, as the Awake overrides do, or the
        /// default ids are used for that call.
        /// </summary>
        protected void setTweenIds(string openPanelTweenId, string closePanelTweenId )
        {
            m_openPanelTweenId = openPanelTweenId;
            m_closePanelTweenId = closePanelTweenId;
        }
	}
}
