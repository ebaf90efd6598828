/*
 * Draws freehand strokes by joining each new pointer pixel to the last one while the press lasts,
 * and ends the press as soon as the pointer leaves the image.
 */
namespace CYDAVIK.Core.V1.Doodle
{
    using UnityEngine;
    public class PencilTool : Tool
    {
        public PencilTool() { }
        public PencilTool(int id, int size)
            : base(id, size)
        {
        }

        public override bool DoesNeedActiveLayerForDraw()
        {
            return false;
        }

        public override void OnDrawingBegin(Vector2 pixel)
        {
            m_lastPixel = pixel;
            DrawLineTo(pixel, m_drawingTexture);
            this.m_mouseIsPressed = true;
        }

        public override void OnDraw(Vector2 pixel)
        {
            // Leaving the image clears m_mouseIsPressed, so drawing stays off even if the pointer
            // comes back; in this class only OnDrawingBegin sets it true again.
            if (!IsValidPixelCoordinates(pixel, m_drawingTexture))
            {
                Debug.Log("pixel is out of image");
                m_mouseIsPressed = false;
                return;
            }

            if (!m_mouseIsPressed)
                return;

            DrawLineTo(pixel, m_drawingTexture);

            // Save changes in texture.
            m_drawingTexture.Apply();
        }
    }
}
