/*
 * Builds a fresh DotToDotModel through the base drawing-model setup, attaches a four-entry level
 * table, sets a 0.3-second line-drawing interval and black lines, and returns the model's start
 * commands.
 */
using System.Collections.Generic;
using UnityEngine;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.ArtActivities.UI;

namespace CYDAVIK.Art.V1.Dots
{
	public class DotToDotCreateNewModelIC : CreateNewDrawingModelArtToolboxIC
	{
		private const float DRAWING_LINE_TIME = 0.3f;

		override protected List<OutputCommand> Execute(Model oldModel)
		{
			var newModel = new DotToDotModel();

			base.InitDrawingModel(newModel);

			newModel.levels = LevelInfoLoad();
			newModel.drawingLineTimeInterval = DRAWING_LINE_TIME;
			newModel.lineColor = Color.black;

			return newModel.GetStartModelCommands();
		}

		/// <summary>
		/// Levels 0 to 3 cover every combination of the two boolean flags, from true/true to
		/// false/false.
		/// </summary>
		public LevelInfoContainer LevelInfoLoad()
		{
			var levels = new LevelInfoContainer();
			levels.Add(new LevelInfo(0, true, true));
			levels.Add(new LevelInfo(1, true, false));
			levels.Add(new LevelInfo(2, false, true));
			levels.Add(new LevelInfo(3, false, false));

			return levels;
		}
	}
}
