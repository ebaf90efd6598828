/*
 * An input command kept out of the undo history. Execute takes the active PaintingPagesDocument
 * and returns what a SelectLayerIC for its default drawing layer produces. UnExecute returns an
 * empty list.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Art.V1.PaintingPages
{
	public class CreateAndInitTextLayersIC : InputCommand
	{
		public CreateAndInitTextLayersIC( )
		{}

		public CreateAndInitTextLayersIC( bool isTextLayersNeeded, RectTransform targetImageRect)
		{
			this.isTextLayersNeeded = isTextLayersNeeded;
			this.targetImageRect = targetImageRect;
		}

		public bool isTextLayersNeeded{ get; set; }
		public RectTransform targetImageRect {get; set;}

		public override bool IsCommandForHistory()
		{
			return false;
		}

		public override string ToString()
		{ 
			// Formats as NewTextInput:(flag,rectName), reading the name from targetImageRect.
			return string.Format("NewTextInput:({0},{1})",this.isTextLayersNeeded, this.targetImageRect.name);
		}

		protected override List<OutputCommand> Execute( Model modelBase)
		{
			DrawingModel model = modelBase as DrawingModel;
			PaintingPagesDocument doc = model.activeDocument as PaintingPagesDocument;

			List<OutputCommand> commandList = new List<OutputCommand>();

			// select the first valid layer (should not be null if it's a fresh load)
			commandList.AddRange( (new SelectLayerIC(doc.defaultDrawingLayerId)).Invoke(model) );

			return commandList;
		}

		protected override List<OutputCommand> UnExecute( Model model )
		{
			List<OutputCommand> commandList = new List<OutputCommand>();

			return commandList;
		}
	}
}
