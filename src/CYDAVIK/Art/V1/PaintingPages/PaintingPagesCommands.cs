using System.Collections.Generic;
using System.IO;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.DalneTia.Activities.V1;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.Art.V1.PaintingPages
{
	/// <summary>
	/// Builds the colouring page document from the start payload and the content bundle: the
	/// background layer and, for each color guide image, a mask layer that limits the masked
	/// drawing modes; then shows it.
	/// </summary>
	public class PaintLoadDocumentFromPayloadIC : InputCommand
	{
		private const string OFFSETS_ASSET = "offsets";
		private const string ORIGINAL_SIZE_KEY = "OriginalSize";

		public PaintLoadDocumentFromPayloadIC()
		{
		}

		public PaintLoadDocumentFromPayloadIC(AssetBundle bundle, StartPaintingActivityPayload payload)
		{
			this.bundle = bundle;
			this.payload = payload;
		}

		public AssetBundle bundle { get; set; }
		public StartPaintingActivityPayload payload { get; set; }

		public override bool IsCommandForHistory()
		{
			return false;
		}

		private T LoadAsset<T>(string path) where T : Object
		{
			if (bundle == null || string.IsNullOrEmpty(path)) {
				return null;
			}
			T asset = bundle.LoadAsset<T>(path);
			if (asset == null) {
				asset = bundle.LoadAsset<T>(Path.GetFileNameWithoutExtension(path));
			}
			return asset;
		}

		protected override List<OutputCommand> Execute(Model modelBase)
		{
			var model = modelBase as DrawingModel;
			var content = payload.m_engineInfo.m_contentInfo;
			var result = new List<OutputCommand>();

			Texture2D background = LoadAsset<Texture2D>(content.m_backgroundImagePath);
			Dictionary<string, Vector2> offsets = null;
			TextAsset offsetsAsset = LoadAsset<TextAsset>(OFFSETS_ASSET);
			if (offsetsAsset != null) {
				offsets = JsonConvert.DeserializeObject<Dictionary<string, Vector2>>(offsetsAsset.text);
			}

			Vector2 size = Vector2.zero;
			if (offsets != null && offsets.ContainsKey(ORIGINAL_SIZE_KEY)) {
				size = offsets[ORIGINAL_SIZE_KEY];
			} else if (background != null) {
				size = new Vector2(background.width, background.height);
			}
			var doc = new PaintingPagesDocument();
			CreateNewDrawingDocumentIC.InitDocument(doc, (int)size.x, (int)size.y);
			model.activeDocument = doc;

			if (background != null) {
				result.AddRange(new AddLayerIC(background, LayerRect(background, content.m_backgroundImagePath, offsets, doc)).Invoke(model));
				doc.defaultDrawingLayerId = doc.selectedLayerId;
			}
			if (content.m_colorGuide != null) {
				foreach (string guide in content.m_colorGuide) {
					Texture2D mask = LoadAsset<Texture2D>(guide);
					if (mask == null) {
						continue;
					}
					Layer maskLayer = Layer.CreateLayer(LayerRect(mask, guide, offsets, doc), mask, Color.black, true);
					doc.layers.InsertLayerAboveLayer(maskLayer, doc.selectedLayerId);
				}
			}
			result.AddRange(new StartActivityIC().Invoke(model));
			result.Add(new PaintLoadDocumentFromPayloadOC(doc));
			return result;
		}

		private static Rect LayerRect(Texture2D tex, string path, Dictionary<string, Vector2> offsets, DrawingDocument doc)
		{
			Vector2 pos = Vector2.zero;
			if (offsets != null) {
				string key = Path.GetFileNameWithoutExtension(path);
				if (offsets.ContainsKey(key)) {
					pos = offsets[key];
				} else if (offsets.ContainsKey(path)) {
					pos = offsets[path];
				}
			}
			return new Rect(pos.x, pos.y, tex.width, tex.height);
		}
	}

	/// <summary>The colouring page document is loaded; the scene controller adds the text layers and the tool box.</summary>
	public class PaintLoadDocumentFromPayloadOC : OutputCommand
	{
		public PaintLoadDocumentFromPayloadOC()
		{
		}

		public PaintLoadDocumentFromPayloadOC(Document document)
		{
			this.document = document;
		}

		public Document document { get; set; }
	}

	/// <summary>Fits the board to the screen after the base layer.</summary>
	public class ScaleBoardIC : InputCommand
	{
		public override bool IsCommandForHistory()
		{
			return false;
		}

		protected override List<OutputCommand> Execute(Model model)
		{
			var doc = (model as DrawingModel).GetDrawingDocument();
			var result = new List<OutputCommand>();
			Layer baseLayer = doc.layers.GetById(doc.layers.GetMinId());
			result.Add(new ScaleBoardOC(baseLayer != null ? baseLayer.texture : null));
			return result;
		}
	}

	public class ScaleBoardOC : OutputCommand
	{
		public ScaleBoardOC()
		{
		}

		public ScaleBoardOC(Texture2D mainLayerTexture)
		{
			this.mainLayerTexture = mainLayerTexture;
		}

		public Texture2D mainLayerTexture { get; set; }
	}

	/// <summary>Moves the text layer views under the text input.</summary>
	public class RelocateTextLayersIC : InputCommand
	{
		public override bool IsCommandForHistory()
		{
			return false;
		}

		protected override List<OutputCommand> Execute(Model model)
		{
			var result = new List<OutputCommand>();
			result.Add(new RelocateTextLayerOC((model as DrawingModel).GetDrawingDocument()));
			return result;
		}
	}

	public class RelocateTextLayerOC : OutputCommand
	{
		public RelocateTextLayerOC()
		{
		}

		public RelocateTextLayerOC(DrawingDocument doc)
		{
			this.doc = doc;
		}

		public DrawingDocument doc { get; set; }
	}
}
