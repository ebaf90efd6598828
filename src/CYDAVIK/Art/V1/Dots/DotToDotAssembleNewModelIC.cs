/*
 * Builds a fresh DotToDotModel through the base drawing-model setup, with a 0.3-second
 * line-drawing interval and black lines, and returns its start commands; no level list is
 * assigned.
 */
using System.Collections.Generic;

using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1.Dots
{
	public class DotToDotAssembleNewModelIC : CreateNewDrawingModelArtToolboxIC
	{
		private const float DRAWING_LINE_TIME = 0.3f;

		override protected List<OutputCommand> Execute(Model oldModel)
		{
			var newModel = new DotToDotModel();

			base.InitDrawingModel(newModel);

			newModel.drawingLineTimeInterval = DRAWING_LINE_TIME;
			newModel.lineColor = UnityEngine.Color.black;

			return newModel.GetStartModelCommands();
		}
	}
}
