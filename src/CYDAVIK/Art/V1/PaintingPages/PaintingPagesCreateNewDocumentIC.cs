/*
 * Builds a new PaintingPagesDocument, makes it the model's active document and collects the output
 * commands that start it. With no generic document, it uses the width and height given to the
 * constructor and adds a first layer. With a generic document, it copies that document's size and
 * layers. Both paths then select tool container 0 and tool 0 and append the model's start-document
 * commands. The command is kept out of history, and its undo returns an empty list.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace CYDAVIK.Art.V1.PaintingPages
{
    public class PaintingPagesCreateNewDocumentIC : CreateNewDrawingDocumentIC {
        /// <summary>
        /// When set, Execute takes the size and layers from this document and ignores width and
        /// height.
        /// </summary>
        public DrawingDocument genericDocument;

        public PaintingPagesCreateNewDocumentIC()
        {}

	    public PaintingPagesCreateNewDocumentIC(
			int width,
			int height,
			RectTransform layerInfo
		) 
		: base(width, height)
	    {
            this.width = width;
            this.height = height;
            this.layerInfo = layerInfo;
	    }

        public PaintingPagesCreateNewDocumentIC(
            DrawingDocument genericDocument = null
            )
        {
            this.genericDocument = genericDocument;
        }

        public RectTransform layerInfo { get; set; }
        
        public override bool IsCommandForHistory()
        {
            return false;
        }
        
        public override string ToString()
        {                     
            return string.Format("NewDoc:({0},{1})", width, height);
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            // Execute needs a PaintingPagesModel; the as-cast gives null for any other model, and
            // the assignment to activeDocument would then throw.
            var model       = modelBase as PaintingPagesModel;
            var document    = new PaintingPagesDocument();
            
            var output = new List<OutputCommand>();

            if(genericDocument == null)
            {
                document.width = width;
                document.height = height;
                model.activeDocument = document;
                
                output.Add(new StartActivityOC(model.activeDocument));
                        
                //Add layer
                var addLayerIC = new AddLayerIC();
                output.AddRange(addLayerIC.Invoke(model));

                // Read only after AddLayerIC has produced its outputs, so the layer selected at
                // that point becomes the default drawing layer.
                document.defaultDrawingLayerId = document.selectedLayerId; 
                   
            }

            else
            {
                document.width = genericDocument.width;
                document.height = genericDocument.height;
                model.activeDocument = document;
                                        
                //Add layers from the document
                document.layers = genericDocument.layers;
            }


            var selecToolContainerIC = new SelectToolContainerIC(0);
            output.AddRange(selecToolContainerIC.Invoke(model));

            var createToolCommand = new SelectToolIC(0);
            output.AddRange(createToolCommand.Invoke(model));

            // PaintingPagesModel.GetStartDocumentCommands adds another layer and sets
            // defaultDrawingLayerId again, so the value stored above is replaced.
            output.AddRange(model.GetStartDocumentCommands());

            return output;
        }

        protected override List<OutputCommand> UnExecute(Model model)
        {
            var output = new List<OutputCommand>();
            return output;
        }
    }
}
