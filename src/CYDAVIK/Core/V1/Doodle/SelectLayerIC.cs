/*
 * Undoable command that changes the document's selected layer id and emits a SelectLayerOC. The
 * values int.MinValue and int.MaxValue are resolved to the lowest or highest existing id on
 * execution; any other value is stored as given, without checking that a layer has that id.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
    public class SelectLayerIC : InputCommand
    {
        public SelectLayerIC()
        {
        }

        /// <param name="layerId">
        /// any layerId sets activelayer to layer with Id
        /// int.MinValue sets activelayer to layer with minId
        /// int.MaxValue sets activelayer to layer with maxId
        /// </param>
        public SelectLayerIC(int layerId)
        {
            this.layerId = layerId;
        }

        private int layerId { get; set; }
        /// <summary>
        /// Stores the layer id that was selected before Execute ran.
        /// </summary>
        private int oldlayerIndex { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", GetType().Name, layerId);
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var model = modelBase as DrawingModel;
            var document = model.GetDrawingDocument();

                // The resolved id overwrites layerId, so a redo selects the same id even if layers
                // were added since.
                if (layerId == int.MinValue)
                {
                    layerId = document.layers.GetMinId();
                }

                if (layerId == int.MaxValue)
                {
                    layerId = document.layers.GetMaxId();
                }
           

            oldlayerIndex = document.selectedLayerId;
            document.selectedLayerId = layerId;

            var result = new List<OutputCommand>();
            result.Add(new SelectLayerOC(layerId));
            return result;
        }

        protected override List<OutputCommand> UnExecute(Model modelBase)
        {
            var model = modelBase as DrawingModel;
            var document = model.GetDrawingDocument();

            // Undo needs no resolution, because the stored id was read straight from the document.
            document.selectedLayerId = oldlayerIndex;

            var result = new List<OutputCommand>();
            result.Add(new SelectLayerOC(oldlayerIndex));
            return result;
        }
    }
}
