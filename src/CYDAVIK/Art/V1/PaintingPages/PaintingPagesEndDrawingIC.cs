/*
 * Commits a finished stroke to the document's active layer. It first stores the layer's current
 * rect, texture rect and texture in the inherited old-value fields. It then installs the new ones
 * and outputs a texture update followed by PaintingPagesEndDrawingOC. Because it is an
 * UpdateLayerTextureIC, PaintingPagesModel records it in document history before running it.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Art.V1.PaintingPages
{
    public class PaintingPagesEndDrawingIC : UpdateLayerTextureIC
    {
	    public PaintingPagesEndDrawingIC()
	    { }

	    public PaintingPagesEndDrawingIC( 
	    	Texture2D newlayerTextureWithPaintedElement, 
	    	int origLayerId,
	    	int maskLayerId, 
	    	Rect rect, 
	    	Rect rectTexture) 
	    : base(newlayerTextureWithPaintedElement, origLayerId, rect, rectTexture) 
	    {
            this.maskLayerId = maskLayerId;
	    }

        /// <summary>
        /// The mask layer id
        /// </summary>
        public int maskLayerId { get; set; }

	    protected override List<OutputCommand> Execute(Model modelBase)
	    {
			var model       = modelBase as PaintingPagesModel;
			var document    = model.activeDocument as PaintingPagesDocument;

	    	var output = new List<OutputCommand>();

		    var activeLayer = document.GetActiveLayer();
		        
            // Each old value is saved before it is overwritten; reversing the order would store
            // the new values as the old ones.
            rectOld = activeLayer.rect;
            textureRectOld = activeLayer.textureRect;
            activeLayer.rect = rect;
            activeLayer.textureRect = textureRect;

            
		    oldActivelayerTexture = activeLayer.texture;
		    activeLayer.texture = newLayerTexture;

	        output.Add(new UpdateLayerTextureOC(activeLayer.id, activeLayer.texture, activeLayer.rect, activeLayer.textureRect, 0));

	        output.Add(new PaintingPagesEndDrawingOC());

	        return output;
	    }
    }
}
