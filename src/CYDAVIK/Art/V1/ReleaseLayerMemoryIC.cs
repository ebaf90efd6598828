/*
 * Input command that empties the active drawing document's layers and history when present, then
 * releases the model's tools, returning no output commands.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1
{
    public class ReleaseLayerMemoryIC : InputCommand
    {
        protected override List<OutputCommand> Execute (Model model)
        {
            // The as-cast gives null for a non-drawing document, skipping the clearing.
            DrawingDocument activeDocument = model.activeDocument as DrawingDocument;
            if (activeDocument != null)
            {
                if (activeDocument.layers != null)
                {
                    activeDocument.layers.Clear();
                }
                if (activeDocument.history != null)
                {
                    activeDocument.history.Clear();
                }
            }

            (model as DrawingModel).ReleaseTools ();
            return new List<OutputCommand> ();
        }
    }
}
