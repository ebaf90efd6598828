/*
 * Decides what ending a stroke on a layer does. The layer with the highest id and layers already
 * marked as correctly painted get nothing. A matching primary color gets a fill plus color audio,
 * and a wrong color gets a plain color change only if the level allows incorrect fills. Nested
 * commands are invoked against the model at once, and their outputs are returned in order.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Art.V1.PaintByMVC
{


    public class PaintByEndDrawingIC : InputCommand
    {
        public PaintByEndDrawingIC() { }

        public PaintByEndDrawingIC(int targetLayerId)
        {
            this.targetLayerId = targetLayerId;
        }
        public int targetLayerId { get; set; }

        protected override List<OutputCommand> Execute(Model model)
        {
            var paintByDocument = model.activeDocument as PaintByDocument;
            var outputs = new List<OutputCommand>();
            var colorInfo = paintByDocument.GetCurrentLevel();

            // The highest-id layer never takes paint through this command.
            if (targetLayerId == paintByDocument.layers.GetMaxId())
            {
                return outputs;
            }
            var layerData = paintByDocument.layers.GetById(targetLayerId);
            var colorCorrect = colorInfo.GetLayerCorrectColor(targetLayerId);


            if (layerData.isPaintedCorrectly)
            {
                return outputs;
            }
            // The comparison is exact Color equality between the layer's correct color and the
            // selected primary color.
            if (colorCorrect == paintByDocument.primaryColor)
            {
                outputs.AddRange(new ChangeLayerByColorFillingIC(targetLayerId, paintByDocument.primaryColor).Invoke(model));
                outputs.AddRange(new PaintByPlayColorAudioIC(colorCorrect).Invoke(model));
            }
            else
            {
                // When incorrect fills are not allowed, a wrong color produces no outputs.
                if (colorInfo.allowIncorrect)
                {
                    outputs.AddRange(new ChangeLayerColorIC(targetLayerId, paintByDocument.primaryColor).Invoke(model));
                }

            }

            return outputs;
        }

    }
}
