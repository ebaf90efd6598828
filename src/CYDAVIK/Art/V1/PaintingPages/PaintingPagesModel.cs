/*
 * Every input command goes through EvaluateInputCommand, which records layer texture updates in
 * the document's history before invoking the command. GetStartDocumentCommands prepares the active
 * document by hiding mask layers, ensuring a palette and choosing a selected layer. It then
 * gathers the start outputs, adds a layer and makes that layer the default drawing layer.
 */
using CYDAVIK.Art.V1;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using UnityEngine;
using System;
using CYDAVIK.Core.V1.Utils;

namespace CYDAVIK.Art.V1.PaintingPages
{
	public class PaintingPagesModel : DrawingModel {

		public PaintingPagesModel() { }

		public bool isTextInputNeeded {
			get;
			set;
		}

		public Color lineColor
		{
			get;
			set;
		}

		private bool IsCommandForHistory(InputCommand command)
		{
            var isForHistory = false;

            // The is-check also matches subclasses such as PaintingPagesEndDrawingIC; the
            // command's own IsCommandForHistory is not consulted.
            if(command is UpdateLayerTextureIC)
            {
                isForHistory = true;
            }

			return isForHistory;
		}


        /// <summary>
        /// Convenient function to return the activeDocument already cast as its proper
        /// document type.
        /// </summary>
        /// <returns></returns>
        public PaintingPagesDocument GetPaintingPagesDocument()
        {
            return activeDocument as PaintingPagesDocument;
        }

		public override List<OutputCommand> EvaluateInputCommand(InputCommand command)
		{
			if (IsCommandForHistory(command) == true)
			{

				activeDocument.AddCommandToHistory(command);
			}

            return command.Invoke(this);
		}

		#region overrides

        public override Type GetRecomendedDocumentType()
		{
			return typeof( PaintingPagesDocument );
		}

		public override List<OutputCommand> GetStartDocumentCommands()
		{
			var document = activeDocument as PaintingPagesDocument;
            
            // Assumes every child is a Layer; for any other child the as-cast would give null.
            foreach (var layerItem in document.layers.children.Values)
            {
                var layerIdItem = layerItem as Layer;

                if (layerIdItem.isMask)
                {
                    layerIdItem.isHided = true;
                }
            }      
            
			if( document.palette == null )
			{
				document.palette = new ColorInfoContainer();
			}

            // Zero means no layer is selected, so the highest layer id is picked instead.
            if (document.selectedLayerId == 0)
            {
                document.selectedLayerId = document.layers.GetMaxId();
            }
            
			// Adds a green entry with id 0 on each call, matching the SelectColorIC below.
			document.palette.Add( new ColorInfo(0, Color.green));
            
            var output = base.GetStartDocumentCommands();

            output.Add( new SwapHandOC ( false ) );
            output.Add( new UpdateLayersListOC( document.selectedLayerId, document.layers ) );
			// These commands are invoked directly, not through EvaluateInputCommand, so none of
			// them enter history.
			output.AddRange( new SelectToolContainerIC(0).Invoke(this) );
			output.AddRange( new SelectToolIC(0).Invoke(this));
			output.AddRange( new SelectColorIC(0, Color.green).Invoke(this) );
			output.AddRange( new ClearHistoryIC().Invoke( this ) );
            output.AddRange(new AddLayerIC().Invoke(this));

            // Read after AddLayerIC, so the default drawing layer is whatever layer is selected
            // once that command has run.
            document.defaultDrawingLayerId = document.selectedLayerId;

            return output;
		}
		#endregion
	}
}
