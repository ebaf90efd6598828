/*
 * Replaces the model's active document with a new DotToDotDocument and returns the commands that
 * start it. These are a start-activity command for the document, then the output of nested input
 * commands for the background layer, the default tool container and tool, and two colour slots,
 * then the model's own start-document commands.
 */
using System.Collections.Generic;
using UnityEngine;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.Art.V1.Dots
{
	public class DotToDotCreateNewDocumentIC : CreateNewDrawingDocumentIC
	{
		override protected List<OutputCommand> Execute(Model modelBase)
		{
			// Expects a DotToDotModel; any other model gives null here, and the next assignment
			// throws.
			var model = modelBase as DotToDotModel;
			var doc = new DotToDotDocument();
			model.activeDocument = doc;

			var commands = new List<OutputCommand>();

			commands.Add(new StartActivityOC(model.activeDocument));

			commands.AddRange(new AddLayerIC().Invoke(model));                          // background layer
			commands.AddRange(new SelectToolContainerIC(int.MinValue).Invoke(model));   // to default tool-container
			commands.AddRange(new SelectToolIC(int.MinValue).Invoke(model));            // to default tool
			commands.AddRange(new SelectColorIC(0, Color.red).Invoke(model));           // to default tool color
			commands.AddRange(new SelectColorIC(1, Color.blue).Invoke(model));          // to default background color
			commands.AddRange(model.GetStartDocumentCommands());

			return commands;
		}
	}
}
