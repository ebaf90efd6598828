/*
 * Toggles the board between zoomed and normal views from a UI button and keeps the button's sprite
 * in step. m_state is true while the board is not zoomed in. A press flips it, then either resets
 * board scaling or asks the controller for a new scale and rect. If the helper circle is not yet
 * in position, the flip is undone. OnScaleComplete lets the scaling code push the real state back.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.Dots {
    public class ScalerButton : MonoBehaviour {
        public static ScalerButton instance { get; private set; }

        private const string SCALER_BUTTON_NAME = "Scaler";

        private DotToDotDrawingController m_ddDrawControl;
        private DotToDotViewBuilder m_ddViewBuilder;
        private Button m_scalerButton;
        private Image m_scalerImage;

        [SerializeField] private Sprite m_zoomInSprite;
        [SerializeField] private Sprite m_zoomOutSprite;

        private bool m_state = true;

        /// <summary>
        /// Looks the object up by scene name only; logs an error and returns null when none exists.
        /// </summary>
        public static ScalerButton Find(Transform parent) {
            GameObject modal = GameObject.Find(SCALER_BUTTON_NAME);

            if (modal != null) {
                var m = modal.GetComponent<ScalerButton>();
                return m;
            } else {
                Debug.LogError("Scaler is not found!");
                return null;
            }
        }

        private void Awake() {
            instance = this;
        }

        private void Start() {
            Initialize();
        }

        private void OnDestroy() {
            instance = null;
        }

        protected void Initialize() {
            m_scalerButton = GetComponent<Button>();
            m_scalerImage = GetComponent<Image>();

            m_ddDrawControl = DotToDotDrawingController.instance;
            // Null if the current view builder is not a Dot-To-Dot one.
            m_ddViewBuilder = DrawingViewBuilder.instance as DotToDotViewBuilder;

            m_scalerButton.onClick.AddListener(OnButtonPressed);
        }

        private void OnButtonPressed() {
            m_state = !m_state;
            CheckButtonState();
        }

        public void OnScaleComplete(bool isZoomedIn) {
            // The sprite shows the action a press would take: the zoom-in sprite while the board
            // is not zoomed in.
            m_state = !isZoomedIn;

            if (!isZoomedIn) {
                m_scalerImage.sprite = m_zoomInSprite;
            } else {
                m_scalerImage.sprite = m_zoomOutSprite;
            }
        }

        private void CheckButtonState() {
            // Re-reads the singletons if Initialize ran before they existed.
            if ((m_ddDrawControl == null) || (m_ddViewBuilder == null)) {
                m_ddDrawControl = DotToDotDrawingController.instance;
                m_ddViewBuilder = DrawingViewBuilder.instance as DotToDotViewBuilder;
            }

            // True after the flip means the press asked to leave the zoomed view; from the initial
            // true, the first press goes to the else branch and zooms in.
            if (m_state) {
                if (m_ddViewBuilder.isCircleOnPosition) {
                    m_scalerImage.sprite = m_zoomInSprite;
                    m_ddViewBuilder.isScalingNeeded = false;
                    m_ddViewBuilder.ResetBoardScaling();
                } else {
                    // Undoes the toggle, so a press while the circle is off position has no
                    // effect.
                    m_state = !m_state;
                }
            } else {
                if (m_ddViewBuilder.isCircleOnPosition) {
                    m_scalerImage.sprite = m_zoomOutSprite;
                    m_ddViewBuilder.isScalingNeeded = true;
                    m_ddDrawControl.SetNewBoardScaleAndRect();
                } else {
                    m_state = !m_state;
                }
            }
        }
    }
}
