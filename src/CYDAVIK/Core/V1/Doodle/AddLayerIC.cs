/*
 * Undoable command that inserts a layer above the selected one and selects it. Execute builds the
 * layer from a texture, a colour or nothing, sized to a custom rect or the whole document. It
 * records the previously active layer id and the new id, then returns output commands that add and
 * select the layer. UnExecute relies on those two recorded ids to delete the layer and restore the
 * old selection.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/**
	  @! add new Layer above selected and select it
	 **/
	public class AddLayerIC : InputCommand
	{
		Texture2D newTexure { get; set; }
		Color color { get; set; }
		public int newLayerId { get; set; }
		public int newCustomLayerId { get; set; }
		public int oldActiveLayerId { get; set; }
		public Rect customLayerRect { get; set; }
		public Rect textureRect { get; set; }
		public bool isMask { get; set; }

		public AddLayerIC(Texture2D newTexure, bool isMask = false, int newCustomLayerId = -1)
		{
			this.newTexure = newTexure;
			// -1 means no previous active layer; UnExecute checks for it before restoring the
			// selection.
			oldActiveLayerId = -1;
			// -1 keeps the id that Layer.CreateLayer assigns; a value of 0 or more overrides it in
			// Execute.
			this.newCustomLayerId = newCustomLayerId;
			this.isMask = isMask;
		}

		public AddLayerIC(Texture2D newTexure, Rect rect)
		{
			this.newTexure = newTexure;
			customLayerRect = rect;
			oldActiveLayerId = -1;
			newCustomLayerId = -1;
		}

		public AddLayerIC(Texture2D newTexure, Rect rect, Rect textureRect)
		{
			this.newTexure = newTexure;
			customLayerRect = rect;
			this.textureRect = textureRect;
			oldActiveLayerId = -1;
			newCustomLayerId = -1;
		}

		public AddLayerIC(Color color)
		{
			this.color = color;
			oldActiveLayerId = -1;
			newCustomLayerId = -1;
		}

		public AddLayerIC()
		{
			oldActiveLayerId = -1;
			newCustomLayerId = -1;
		}

		public override string ToString()
		{
			return string.Format("{0}:{1}", GetType().Name, newLayerId);
		}

		protected override List<OutputCommand> Execute(Model modelBase)
		{
			DrawingModel model = modelBase as DrawingModel;
			DrawingDocument doc = model.GetDrawingDocument();
			if (doc.layers == null) {
				doc.layers = new LayerContainer();
			}
			//add layer above selected layer
			if (doc.layers.count > 0) {
				// Recorded only when layers already exist; for the first layer it stays -1.
				oldActiveLayerId = doc.GetActiveLayer().id;
			}
			Rect rect = new Rect(0, 0, doc.width, doc.height);
			// A default Rect means no custom rect was given, so the layer spans the document, e.g.
			// 0,0,640,480.
			if (customLayerRect != default(Rect)) {
				rect = customLayerRect;
			}
			Layer layer = Layer.CreateLayer(rect, newTexure, color, false);
			Debug.Log("[AddLayerIC]: " + layer.texture.name);
			layer.isMask = isMask;
			layer.textureRect = textureRect;
			if (newCustomLayerId >= 0) {
				layer.id = newCustomLayerId;
			}
			// Kept on the command so UnExecute can find this layer to delete.
			newLayerId = layer.id;
			doc.layers.InsertLayerAboveLayer(layer, doc.selectedLayerId);
			doc.selectedLayerId = layer.id;
			//generating output commands
			List<OutputCommand> commandSet = new List<OutputCommand>();
			commandSet.Add(new AddLayerOC(layer, doc.width, doc.height));
			commandSet.Add(new SelectLayerOC(layer.id));
			return commandSet;
		}

		protected override List<OutputCommand> UnExecute(Model modelBase)
		{
			DrawingModel model = modelBase as DrawingModel;
			DrawingDocument doc = model.GetDrawingDocument();
			// Undo does nothing when one layer or fewer remains, so the document is never emptied.
			if (doc.layers.count <= 1) {
				return new List<OutputCommand>();
			}
			doc.layers.DeleteChildById(newLayerId);
			if (oldActiveLayerId > -1) {
				doc.selectedLayerId = oldActiveLayerId;
			}
			List<OutputCommand> commandSet = new List<OutputCommand>();
			commandSet.Add(new DeleteLayerOC(newLayerId));
			if (oldActiveLayerId > -1) {
				commandSet.Add(new SelectLayerOC(oldActiveLayerId));
			}
			return commandSet;
		}
	}
}
