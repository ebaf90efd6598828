/*
 * Input command that removes one layer from the drawing document and can restore it. Execute
 * resolves the id, deletes the layer from the model's container and emits DeleteLayerOC. UnExecute
 * re-adds the layer stored in deletedLayer and emits AddLayerOC then SelectLayerOC for it. It
 * depends on an earlier Execute having filled that property.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Art.V1.PaintByMVC
{

    public class DeletePaintByLayerIC : InputCommand
    {
        public DeletePaintByLayerIC(){}


        public DeletePaintByLayerIC(int layerIndex)
        {
            layerId = layerIndex;
        }

        public int layerId { get; set; }
        public Layer deletedLayer { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", this.GetType().Name, layerId);
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var model = modelBase as DrawingModel;
            var doc = model.GetDrawingDocument();
            // An id of -1 means the document's currently selected layer.
            if (layerId == -1)
            {
                layerId = doc.selectedLayerId;

            }
            List<OutputCommand> output = new List<OutputCommand>();
            // With no layers, no output is produced and deletedLayer stays as it was.
            if (doc.layers.count < 1)
            {
                return output;
            }
            // The removed layer is kept so UnExecute can add the same object back.
            deletedLayer = doc.layers.GetById(layerId);
            doc.layers.DeleteChildById(deletedLayer.id);
            output.Add(new DeleteLayerOC(layerId));
            return output;
        }

        protected override List<OutputCommand> UnExecute(Model modelBase)
        {
            var model = modelBase as DrawingModel;
            var doc = model.GetDrawingDocument();
            doc.layers.Add(deletedLayer);
            List<OutputCommand> output = new List<OutputCommand>();
            output.Add(new AddLayerOC(deletedLayer, doc.width, doc.height));
            output.Add(new SelectLayerOC(deletedLayer.id));
            return output;
        }
    }
}
