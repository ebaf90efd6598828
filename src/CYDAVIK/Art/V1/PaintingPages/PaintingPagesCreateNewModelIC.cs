/*
 * Builds a fresh PaintingPagesModel, runs the base model initialisation on it, attaches the mask
 * textures held by ToolMasksController and returns the model's start commands.
 */
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Art.V1.PaintingPages
{
    public class PaintingPagesCreateNewModelIC : CreateNewDrawingModelArtToolboxIC
    {
        public PaintingPagesCreateNewModelIC()
        {}

	    public PaintingPagesCreateNewModelIC(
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
            var model = new PaintingPagesModel ();

            base.InitDrawingModel( model );

            model.textureFillInfoContainer = ToolMasksController.Find().maskTextures;

            var output = new List<OutputCommand>();

            // Called after the mask textures are set, so the start commands are built from a model
            // that already has them.
            output.AddRange ( model.GetStartModelCommands());

            return output;
        }
    }
}
