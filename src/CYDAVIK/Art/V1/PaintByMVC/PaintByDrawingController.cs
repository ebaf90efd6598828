/*
 * Turns a tap into a fill request: press and drag do nothing, and on release, unless blocked, the
 * tool hotspot's screen position is converted to texture coordinates and the first layer with an
 * opaque pixel there is found. That layer's id is sent to the facade as a PaintByEndDrawingIC.
 * Colour selection only stores the new primary colour.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByDrawingController : DrawingController
    {
        public override float HandleOC(SelectColorOC command)
        {
            primaryColor = command.newColor;

            return 0;
        }

        /// <summary>
        /// Left empty so pressing paints nothing; only the release counts.
        /// </summary>
        protected override void StartDraw(PointerEventData data)
        {

        }

        protected override void DrawWhenDrag(PointerEventData data)
        {

        }

        protected override void EndDraw(PointerEventData data)
        {
            // isBlocked is set by the activity controller until the level UI has been created.
            if (isBlocked)
            {
                return;
            }

            LayerView activeLayer = LayerViewSet.instance.GetActiveLayerView();

            Vector2 clickedPoint = ConvertScreenToTextureCoord(ActiveToolView.instance.hotSpot.position);
            LayerView underLayerWithoutFirstOne = GetCroppedLayerWithNotTransparentPixelUnderPoint(activeLayer, clickedPoint);

            if(underLayerWithoutFirstOne == null)
            {
                return;
            }

            int targetLayerId = underLayerWithoutFirstOne.id;

            // Negative ids are not forwarded.
            if (targetLayerId >= 0)
            {
                Facade.instance.Run(new PaintByEndDrawingIC(targetLayerId));
            }
        }

        /// <summary>
        /// Scans layers 1 through Count-2 in list order, skipping the first and last, in uncropped
        /// texture coordinates; it stops at the first layer whose pixel alpha is at least 0.1, or
        /// at the first layer whose texture does not contain the point. EndDraw does not call this
        /// method.
        /// </summary>
        public LayerView GetLayerWithNotTransparentPixelUnderPointWithoutFirstLayer(LayerView activeLayer, Vector2 clickedPoint)
        {
            LayerView underLayerWithoutFirstOne = null;

            List<LayerView> allLayers = LayerViewSet.instance.GetAllLayers();
            LayerView currentLayer = null;

            for(int i = 1; i < allLayers.Count - 1; ++i)
            {
                currentLayer = allLayers[i];

                if (clickedPoint.x < 0 || clickedPoint.x >= currentLayer.texture.width ||
                    clickedPoint.y < 0 || clickedPoint.y >= currentLayer.texture.height)
                {
                    break;
                }

                Color pixel = currentLayer.texture.GetPixel((int)clickedPoint.x, (int)clickedPoint.y);
                float pixelOpacity = pixel.a;

                if (pixelOpacity >= 0.1f)
                {
                    underLayerWithoutFirstOne = currentLayer;
                    break;
                }
            }

            return underLayerWithoutFirstOne;
        }

        /// <summary>
        /// Scans layers 0 through Count-2, skipping the last, and passes over any layer whose rect
        /// does not contain the point; the point is shifted into that layer's cropped texture and
        /// the first layer with alpha of at least 0.5 wins. For a rect at (100, 40) sized 50x30,
        /// the point (120, 55) samples pixel (20, 15). The y test admits a point on the top edge,
        /// while the x test excludes the right edge.
        /// </summary>
        public LayerView GetCroppedLayerWithNotTransparentPixelUnderPoint(LayerView activeLayer, Vector2 clickedPoint)
        {
            LayerView underLayerWithoutFirstOne = null;

            List<LayerView> allLayers = LayerViewSet.instance.GetAllLayers();
            LayerView currentLayer = null;

            for (int i = 0; i < allLayers.Count - 1; ++i)
            {
                currentLayer = allLayers[i];
                Rect textureRect = currentLayer.rect;

                if (clickedPoint.x < textureRect.x || clickedPoint.x >= textureRect.x + textureRect.width ||
                    clickedPoint.y < textureRect.y || clickedPoint.y > textureRect.y + textureRect.height)
                {
                    continue;
                }

                Vector2 positionInTexture = DocumentToTexturePosition(textureRect, clickedPoint);

                Color pixel = currentLayer.texture.GetPixel((int)positionInTexture.x, (int)positionInTexture.y);
                float pixelOpacity = pixel.a;

                if (pixelOpacity >= 0.5f)
                {
                    underLayerWithoutFirstOne = currentLayer;
                    break;
                }
            }

            return underLayerWithoutFirstOne;
        }

        private Vector2 DocumentToTexturePosition(Rect textureRect, Vector2 clickedPoint)
        {
            float distFromLeft = clickedPoint.x - textureRect.x;      //We need translate to texture coordinates
            float distFromTop = clickedPoint.y - textureRect.y;       //Same thing

            return new Vector2(distFromLeft, distFromTop);
        }
    }
}
