using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Removes a layer (-1: the selected one). When it was selected, the layer below (or above)
	/// becomes the selected one. Undo puts it back.
	/// </summary>
	public class DeleteLayerIC : InputCommand
	{
		public DeleteLayerIC()
		{
			layerId = -1;
		}

		public DeleteLayerIC(int layerId)
		{
			this.layerId = layerId;
		}

		public int layerId { get; set; }
		public int oldSelectedLayerId { get; set; }
		public Layer deletedLayer { get; set; }

		public override string ToString()
		{
			return string.Format("{0}:{1}", GetType().Name, layerId);
		}

		protected override List<OutputCommand> Execute(Model modelBase)
		{
			var doc = (modelBase as DrawingModel).GetDrawingDocument();
			var output = new List<OutputCommand>();
			if (layerId == -1) {
				layerId = doc.selectedLayerId;
			}
			deletedLayer = doc.layers.GetById(layerId);
			if (deletedLayer == null) {
				return output;
			}
			oldSelectedLayerId = doc.selectedLayerId;
			if (doc.selectedLayerId == layerId) {
				Layer next = doc.layers.GetLayerBelowOrAbove(layerId);
				if (next != null) {
					doc.selectedLayerId = next.id;
				}
			}
			doc.layers.DeleteChildById(layerId);
			output.Add(new DeleteLayerOC(layerId));
			if (oldSelectedLayerId != doc.selectedLayerId) {
				output.Add(new SelectLayerOC(doc.selectedLayerId));
			}
			return output;
		}

		protected override List<OutputCommand> UnExecute(Model modelBase)
		{
			var doc = (modelBase as DrawingModel).GetDrawingDocument();
			var output = new List<OutputCommand>();
			if (deletedLayer == null) {
				return output;
			}
			doc.layers.Add(deletedLayer);
			doc.selectedLayerId = oldSelectedLayerId;
			output.Add(new AddLayerOC(deletedLayer, doc.width, doc.height));
			output.Add(new SelectLayerOC(oldSelectedLayerId));
			return output;
		}
	}

	/// <summary>
	/// Replaces the texture of a layer (-1: the selected one) by a blank one of the same size;
	/// undo gives the old texture back.
	/// </summary>
	public class ClearLayerIC : InputCommand
	{
		public ClearLayerIC()
		{
			origLayerId = -1;
		}

		public ClearLayerIC(int origLayerId)
		{
			this.origLayerId = origLayerId;
		}

		public int origLayerId { get; set; }

		[DestroyImmediateIfCommandReleaseUnExecuted]
		public Texture2D newLayerTexture { get; set; }

		[DestroyImmediateIfCommandReleaseExecuted]
		public Texture2D oldLayerTexture { get; set; }

		public override string ToString()
		{
			return string.Format("{0}:{1}", GetType().Name, origLayerId);
		}

		protected override List<OutputCommand> Execute(Model modelBase)
		{
			var doc = (modelBase as DrawingModel).GetDrawingDocument();
			var output = new List<OutputCommand>();
			if (doc == null || doc.layers == null) {
				return output;
			}
			if (origLayerId == -1) {
				origLayerId = doc.selectedLayerId;
			}
			Layer layer = doc.layers.GetById(origLayerId);
			if (layer == null || layer.texture == null) {
				return output;
			}
			oldLayerTexture = layer.texture;
			if (newLayerTexture == null) {
				newLayerTexture = Layer.CreateMonoColorTexture(oldLayerTexture.width, oldLayerTexture.height, new Color(.5f, .5f, .5f, 0));
				newLayerTexture.name = "cleared " + layer.name;
			}
			layer.texture = newLayerTexture;
			output.Add(new UpdateLayerTextureOC(origLayerId, layer.texture, layer.rect, layer.textureRect));
			return output;
		}

		protected override List<OutputCommand> UnExecute(Model modelBase)
		{
			var doc = (modelBase as DrawingModel).GetDrawingDocument();
			var output = new List<OutputCommand>();
			Layer layer = doc.layers.GetById(origLayerId);
			if (layer == null || oldLayerTexture == null) {
				return output;
			}
			layer.texture = oldLayerTexture;
			output.Add(new UpdateLayerTextureOC(origLayerId, layer.texture, layer.rect, layer.textureRect));
			return output;
		}
	}

	/// <summary>
	/// Redraws a text layer with the given text (empty: a blank layer). onFailed is called when
	/// the text does not fit.
	/// </summary>
	public class EditTextLayerIC : InputCommand
	{
		public EditTextLayerIC()
		{
		}

		public EditTextLayerIC(int layerId, string text, bool isRasterizedLayer, Action onFailed)
		{
			this.layerId = layerId;
			this.text = text;
			this.isRasterizedLayer = isRasterizedLayer;
			this.onFailed = onFailed;
		}

		public int layerId { get; set; }
		public string text { get; set; }
		public bool isRasterizedLayer { get; set; }
		public Action onFailed { get; set; }

		public override bool IsCommandForHistory()
		{
			return false;
		}

		protected override List<OutputCommand> Execute(Model modelBase)
		{
			var doc = (modelBase as DrawingModel).GetDrawingDocument();
			var output = new List<OutputCommand>();
			Layer layer = doc.layers.GetById(layerId);
			if (layer == null || layer.texture == null) {
				return output;
			}
			Texture2D blank = Layer.CreateMonoColorTexture(layer.texture.width, layer.texture.height, new Color(.5f, .5f, .5f, 0));
			TextLayer textLayer = layer as TextLayer;
			if (!string.IsNullOrEmpty(text) && textLayer != null) {
				textLayer.text = text;
				Font font = textLayer.ttfFont;
				Texture2D fontTexture = textLayer.fontTexture;
				if (Art.V1.PaintingPages.PaintingPagesFontManager.instance != null) {
					font = Art.V1.PaintingPages.PaintingPagesFontManager.instance.GetFont();
					fontTexture = Art.V1.PaintingPages.PaintingPagesFontManager.instance.GetFontTexture();
				}
				blank = TextureHelper.DrawText(blank, text, (int)textLayer.offSet.x, (int)textLayer.offSet.y, font, fontTexture, textLayer.fontSize, textLayer.color, onFailed);
			} else if (textLayer != null) {
				textLayer.text = string.Empty;
			}
			Texture2D old = layer.texture;
			layer.texture = blank;
			layer.texture.name = "txt_layer_" + layer.id;
			if (old != null && old != blank) {
				UnityEngine.Object.Destroy(old);
			}
			output.Add(new UpdateLayerTextureOC(layerId, layer.texture, layer.rect, layer.textureRect));
			return output;
		}
	}

	/// <summary>Prints (merges) one layer's texture into another, e.g. the typed text into the rasterized text layer.</summary>
	public class PrintLayerIC : InputCommand
	{
		public PrintLayerIC()
		{
		}

		public PrintLayerIC(int fromLayerId, int toLayerId)
		{
			this.fromLayerId = fromLayerId;
			this.toLayerId = toLayerId;
		}

		public int fromLayerId { get; set; }
		public int toLayerId { get; set; }

		[DestroyImmediateIfCommandReleaseExecuted]
		public Texture2D oldTexture { get; set; }

		protected override List<OutputCommand> Execute(Model modelBase)
		{
			var doc = (modelBase as DrawingModel).GetDrawingDocument();
			var output = new List<OutputCommand>();
			Layer from = doc.layers.GetById(fromLayerId);
			Layer to = doc.layers.GetById(toLayerId);
			if (from == null || to == null || from.texture == null || to.texture == null) {
				return output;
			}
			oldTexture = to.texture;
			if (from.texture.width == to.texture.width && from.texture.height == to.texture.height) {
				to.texture = Layer.MergeTwoTexture(from.texture, to.texture);
			} else {
				to.texture = Layer.MergeDrawingTextureToLayer(from.texture, from.rect, from.textureRect, to.texture, to.rect, to.textureRect);
				to.rect = CanvasExtensions.GetEmbracingRect(from.rect, to.rect);
				to.textureRect = new Rect(0, 0, to.texture.width, to.texture.height);
			}
			to.texture.name = "printed_" + to.id;
			output.Add(new UpdateLayerTextureOC(toLayerId, to.texture, to.rect, to.textureRect));
			return output;
		}

		protected override List<OutputCommand> UnExecute(Model modelBase)
		{
			var doc = (modelBase as DrawingModel).GetDrawingDocument();
			var output = new List<OutputCommand>();
			Layer to = doc.layers.GetById(toLayerId);
			if (to == null || oldTexture == null) {
				return output;
			}
			to.texture = oldTexture;
			output.Add(new UpdateLayerTextureOC(toLayerId, to.texture, to.rect, to.textureRect));
			return output;
		}
	}
}
