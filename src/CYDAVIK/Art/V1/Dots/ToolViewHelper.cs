/*
 * Moves the tool cursor to follow the pointer while the mouse is held, and copies its position,
 * flattened to z 0, onto the active tool view. A block flag pauses that copying.
 * SetNewToolHelperPosition sets the flag, and the first press afterwards only clears it. When
 * board scaling starts, the flag is cleared for TWEEN_IN_DURATION seconds so the view follows
 * during the tween, then set again. Presses over the scaler button do not move the cursor.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.Dots {
    public class ToolViewHelper : MonoBehaviour {
        public static ToolViewHelper instance { get; private set; }

        private const float TWEEN_IN_DURATION = 0.4f;

        private Camera m_mainCam;
        private GraphicRaycaster m_uiRaycaster;
        private ActiveToolView m_activeToolView;
        private bool m_isBlocked;
        private string m_scalerObjectName = "Scaler";

        private void Awake() {
            instance = this;
        }

        private void OnDestroy() {
            instance = null;
        }

        private void Start() {
            if (m_mainCam == null) {
                m_activeToolView = ActiveToolView.instance;
                m_mainCam = UILayer.Find().GetComponent<Canvas>().worldCamera;

                // Takes the scaler's actual object name so the raycast filter below matches it.
                m_scalerObjectName = ScalerButton.instance.gameObject.name;
                m_uiRaycaster = UILayer.Find().gameObject.GetComponent<GraphicRaycaster>();
            }

            var builder = DrawingViewBuilder.instance as DotToDotViewBuilder;
            // Subscribes so each board move-and-scale starts the unblock window.
            builder.StartScalingAndMoving += OnScalingAndMovingStarted;
        }

        private void Update() {
            if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0)) {
                if (m_isBlocked) {
                    // Discard the first touch to prevent drawing after circle moving.
                    m_isBlocked = false;
                    return;
                }

                // Check if the input comes from UI.
                PointerEventData pointer = new PointerEventData(EventSystem.current);
                pointer.position = Input.mousePosition;
                List<RaycastResult> raycastResults = new List<RaycastResult>();
                m_uiRaycaster.Raycast(pointer, raycastResults);

                // Matches by object name, so any UI hit with the scaler's name counts.
                bool isAnyResult = raycastResults.Any(x => x.gameObject.name == m_scalerObjectName);

                if (isAnyResult) {
                    return;
                }

                // Drawing the tool point.
                transform.position = m_mainCam.ScreenToWorldPoint(Input.mousePosition);
            }

            if (!m_isBlocked) {
                // Example: a cursor at (2, 3, -10) places the tool view at (2, 3, 0).
                Vector3 newPosition = new Vector3(transform.position.x, transform.position.y, 0);
                m_activeToolView.gameObject.transform.position = newPosition;
            }
        }

        #region Public methods

        public void OnScalingAndMovingStarted() {
            m_isBlocked = false;
            StartCoroutine(MoveAndScaleBoard());
        }

        public void SetNewToolHelperPosition(Vector3 newPosition) {
            transform.position = newPosition;
            // The tool view is not moved here; it keeps its old place until a press or a scaling
            // window unblocks it.
            m_isBlocked = true;
        }

        #endregion

        private IEnumerator MoveAndScaleBoard() {
            yield return new WaitForSeconds(TWEEN_IN_DURATION);
            m_isBlocked = true;
        }
    }
}
