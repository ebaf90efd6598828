/*
 * Undoable command that replaces a layer's colour. Execute saves the previous colour so UnExecute
 * can put it back. Both directions emit a ChangeLayerColorOC carrying the colour now in the model.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/**
	  @! Change layer Color
	 * @! used only to change color of a filling layer
	 **/
	public class ChangeLayerColorIC : InputCommand
	{
		public int layerId { get; set; }
		public Color oldColor { get; set; }
		public Color newColor { get; set; }

		public ChangeLayerColorIC()
		{
		}

		public ChangeLayerColorIC(int layerId, Color newColor)
		{
			this.layerId = layerId;
			this.newColor = newColor;
		}

		public override string ToString()
		{
			return string.Format("{0}:{1}", GetType().Name, layerId);
		}

		protected override List<OutputCommand> Execute(Model modelBase)
		{
			DrawingModel model = modelBase as DrawingModel;
			DrawingDocument doc = model.GetDrawingDocument();
			// -1 targets the selected layer; the resolved id is written back, so UnExecute acts on
			// the same layer even if the selection changes later.
			if (layerId == -1) {
				layerId = doc.selectedLayerId;
			}
			Layer layer = doc.layers.GetById(layerId);

			// Captured before it is overwritten; UnExecute restores from it.
			oldColor = layer.color;
			layer.color = newColor;

			//generating output commands
			List<OutputCommand> commandSet = new List<OutputCommand>();
			commandSet.Add(new ChangeLayerColorOC(layerId, layer.color, 0));
			return commandSet;
		}

		protected override List<OutputCommand> UnExecute(Model modelBase)
		{
			DrawingModel model = modelBase as DrawingModel;
			DrawingDocument doc = model.GetDrawingDocument();
			Layer layer = doc.layers.GetById(layerId);

			layer.color = oldColor;

			List<OutputCommand> commandSet = new List<OutputCommand>();
			commandSet.Add(new ChangeLayerColorOC(layerId, layer.color, 0));
			return commandSet;
		}
	}
}
