/*
 * Takes pointer down, drag and up events on a UI dot and passes each one first to the shared
 * ActiveToolView instance, then to the assigned drawing controller along with this dot.
 * dotToDotDrawingController must be set before any pointer event arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.Art.V1.Dots
{
    public class DotView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public DotToDotDrawingController dotToDotDrawingController { get; set; }

        /// <summary>
        /// Set from outside. Holds the dot's location in texture space, separate from its screen
        /// position.
        /// </summary>
        public Vector2 positionInTextureCoord { get; set; }

        public Vector2 positionInScreenCoord { get; set; }

        public int index { get; set; }

        private Image m_myImage;

        public void OnPointerDown(PointerEventData data)
        {
            // The active tool sees the raw event before the controller reacts to this particular
            // dot.
            ActiveToolView.instance.OnPointerDown(data);
            dotToDotDrawingController.OnDownDotView(this, data);
        }

        public void OnDrag(PointerEventData data)
        {
            ActiveToolView.instance.OnDrag(data);
            dotToDotDrawingController.OnDragDotView(this, data);
        }

        public void OnPointerUp(PointerEventData data)
        {
            ActiveToolView.instance.OnPointerUp(data);
            dotToDotDrawingController.OnUpOnDotView(this, data);
        }
    }
}
