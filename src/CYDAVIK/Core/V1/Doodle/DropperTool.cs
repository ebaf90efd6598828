/*
 * Samples the brush-sized average color across all layers on touch, drag and release, keeping the
 * blend in resultColor. Only release sends it on, as a SelectColorIC command through the Facade.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
    public class DropperTool : Tool
    {

        Color resultColor { get; set; }

        public DropperTool() : base()
        {

        }

        public DropperTool(int id, int size) : base(id, size)
        {

        }

        /// <summary>
        /// Returns false because the dropper reads every layer instead of drawing on one.
        /// </summary>
        public override bool DoesNeedActiveLayerForDraw()
        {
            return false;
        }

        public override void OnDrawingBegin(Vector2 pixel)
        {
            ChangeColor(pixel);
        }

        public override void OnDraw(Vector2 pixel)
        {
            ChangeColor(pixel);
        }

        public override Texture2D OnDrawingEnd(Vector2 pixel)
        {
            // Samples again at the release point so the selected color matches where the touch
            // ended.
            ChangeColor(pixel);
            Facade.instance.Run(new CYDAVIK.Core.V1.Doodle.SelectColorIC(0,resultColor));
            return null;
        }

        void ChangeColor(Vector2 pixel)
        {
            // Starts fully transparent, and each layer's average is folded in with Layer.MixPixel
            // in GetAllLayers order. With no layers, the result stays transparent.
            Color c = new Color(0,0,0,0);
            foreach (var l in LayerViewSet.instance.GetAllLayers())
            {
                var col = Drawing.GetAvgColor(pixel, size, l.texture);
                c = Layer.MixPixel(col, c);
            }

            resultColor = c;
        }
    }
}
