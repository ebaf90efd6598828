/*
 * Undoable command that sets the drawing mode of one layer, either the one given by id or the
 * currently active layer, and reports the change with a SelectDrawingModeOC. The previous mode is
 * stored on the command so UnExecute can put it back and report it.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
    public class SelectDrawingModeIC : InputCommand
    {
        public SelectDrawingModeIC()
        {
            // -1 means use the active layer, matching the default of the other constructor.
            layerId = -1;
        }

        public SelectDrawingModeIC(DrawingMode drawingMode, int layerId = -1)
        {
            this.layerId = layerId;
            this.drawingMode = drawingMode;
        }

        public int layerId { get; set; }
        public DrawingMode drawingMode { get; set; }
        public DrawingMode oldDrawingMode { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", GetType().Name, drawingMode);
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var model = modelBase as DrawingModel;
            var document = model.GetDrawingDocument();

            // Any negative id picks the active layer; the layer found is used without a null
            // check, so a given id must exist.
            var layer = layerId >= 0 ? document.layers.GetById(layerId) : document.GetActiveLayer();
            oldDrawingMode = layer.drawingMode;
            layer.drawingMode = drawingMode;


            var result = new List<OutputCommand>();
            result.Add(new SelectDrawingModeOC(layer.id, drawingMode));
            return result;
        }

        protected override List<OutputCommand> UnExecute(Model modelBase)
        {
            var model = modelBase as DrawingModel;
            var document = model.GetDrawingDocument();


            // The layer is looked up again rather than stored, using the same rule as Execute.
            var layer = layerId >= 0 ? document.layers.GetById(layerId) : document.GetActiveLayer();

            layer.drawingMode = oldDrawingMode;


            var result = new List<OutputCommand>();
            result.Add(new SelectDrawingModeOC(layer.id, oldDrawingMode));
            return result;
        }
    }
}
