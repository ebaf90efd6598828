/*
 * An input command kept out of the undo history. It reads the drawing document from the model and
 * emits one CreateAndInitArtToolboxOC carrying that document and the isLayerBlank flag. Undoing it
 * produces no output commands.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;
using System.Collections.Generic;

namespace CYDAVIK.Art.V1.PaintingPages
{
	public class CreateAndInitArtToolboxIC : InputCommand
	{
		public CreateAndInitArtToolboxIC( )
		{}
		public CreateAndInitArtToolboxIC( bool isLayerBlank)
		{
			this.isLayerBlank = isLayerBlank;
		}

		/// <summary>
		/// Stays false when the parameterless constructor is used.
		/// </summary>
		public bool isLayerBlank{ get; set; }

		public override bool IsCommandForHistory()
		{
			return false;
		}

		protected override List<OutputCommand> Execute( Model modelBase )
		{
			DrawingModel model = modelBase as DrawingModel;
			DrawingDocument doc = model.GetDrawingDocument();

			List<OutputCommand> commandList = new List<OutputCommand>();

			commandList.Add( new CreateAndInitArtToolboxOC( doc, this.isLayerBlank ) );
			return commandList;
		}

		protected override List<OutputCommand> UnExecute( Model model )
		{
			List<OutputCommand> commandList = new List<OutputCommand>();

			return commandList;
		}
	}
}
