/*
 * Undoable command that adds a text layer above the selected layer and selects it. Execute builds
 * either an editable text layer, which keeps the text, font and offset, or a plain layer with the
 * text baked into its texture. TextureHelper.DrawText renders the text in both cases. The output
 * commands add the layer at layerRect's size, announce it as a text layer with its generated name,
 * and select it. UnExecute removes the layer and restores the selection recorded in Execute.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/**
	  @! add new Layer above selected and select it
	 **/
	public class AddTextLayerIC : InputCommand
	{
		Texture2D fontTexture { get; set; }
		Color color { get; set; }
		public int newLayerId { get; set; }
		public int oldActiveLayerId { get; set; }
		public int fontSize { get; set; }
		public Rect layerRect{ get; set; }
		public bool rasterize { get; set; }
		public string text { get; set; }
		public Vector2 textOffset { get; set; }
			
		/// <summary>
		/// Set only by the full constructor; the parameterless one leaves it null.
		/// </summary>
		private Font ttfFont;

		public AddTextLayerIC()
		{
			oldActiveLayerId = -1;
		}

		public AddTextLayerIC(Texture2D fontTexture, Vector2 textOffset, string text, Font ttfFont, int fontSize, Color color, Rect layerRect, bool rasterize)
		{
			this.fontTexture = fontTexture;
			this.textOffset = textOffset;
			this.text = text;
			this.ttfFont = ttfFont;
			this.fontSize = fontSize;
			this.color = color;
			this.layerRect = layerRect;
			this.rasterize = rasterize;
			oldActiveLayerId = -1;
		}

		public override string ToString()
		{
			return string.Format("{0}:{1}", GetType().Name, newLayerId);
		}

		protected override List<OutputCommand> Execute(Model modelBase)
		{
			List<OutputCommand> outputs = new List<OutputCommand>();
			DrawingModel model = modelBase as DrawingModel;
			DrawingDocument doc = model.GetDrawingDocument();
			if (doc.layers == null) {
				doc.layers = new LayerContainer();
			}
			//add layer above selected layer
			if ((doc.layers.count > 0) && (doc.selectedLayerId > 0)) {
				oldActiveLayerId = doc.GetActiveLayer().id;
			}
			// rasterize false keeps an editable TextLayer; true bakes the text into an ordinary
			// layer.
			Layer layer = !rasterize ? CreateTextLayer(outputs, doc, layerRect) : CreateRasterizedLayer(outputs, doc, layerRect);
			newLayerId = layer.id;
			doc.layers.InsertLayerAboveLayer(layer, doc.selectedLayerId);
			doc.selectedLayerId = layer.id;
			// Named after insertion, once the id is final; for example, rasterized id 7 gives
			// "txt_rast_7".
			layer.name = "txt_" + (!rasterize ? "dynm" : "rast") + "_" + layer.id;
			//generating output commands
			outputs.Add(new AddLayerOC(layer, (int)layerRect.width, (int)layerRect.height));
			// The label joins the id and the name, e.g. "7:txt_dynm_7".
			outputs.Add(new AddTextLayerOC(newLayerId, newLayerId + ":" + layer.name, rasterize));
			outputs.Add(new SelectLayerOC(layer.id));
			return outputs;
		}

		private Layer CreateTextLayer(List<OutputCommand> commandList, DrawingDocument doc, Rect rect)
		{
			TextLayer layer = TextLayer.CreateTextLayer(rect, fontTexture, text, ttfFont, fontSize, color, layerRect.position, textOffset);
			// Text is drawn at textOffset inside the layer texture, while layerRect.position goes
			// to the layer itself.
			layer.texture = TextureHelper.DrawText(layer.texture, text, (int)textOffset.x, (int)textOffset.y, ttfFont, fontTexture, fontSize, color, null);
			layer.texture.name = "layer_text_" + layer.id;
			return layer;
		}

		private Layer CreateRasterizedLayer(List<OutputCommand> commandList, DrawingDocument doc, Rect rect)
		{
			// Starts from grey with alpha 0, fully transparent; the text is then drawn at
			// layerRect.position rather than textOffset.
			Layer layer = Layer.CreateLayer(rect, null, new Color(0.5f, 0.5f, 0.5f, 0f), false);
			layer.texture = TextureHelper.DrawText(layer.texture, text, (int)layerRect.position.x, (int)layerRect.position.y, ttfFont, fontTexture, fontSize, color, null);
			return layer;
		}

		protected override List<OutputCommand> UnExecute(Model modelBase)
		{
			DrawingModel model = modelBase as DrawingModel;
			DrawingDocument doc = model.GetDrawingDocument();
			// Same guard as AddLayerIC: undo is skipped when one layer or fewer remains.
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
