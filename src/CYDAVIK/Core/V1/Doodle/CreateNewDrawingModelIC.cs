using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Makes a new drawing model (with its tool box) the current model. Subclasses make their own
	/// model type and tool set and call InitDrawingModel.
	/// </summary>
	public class CreateNewDrawingModelIC : InputCommand
	{
		public const int DEFAULT_MAX_LAYER_NUMBER = 20;

		public CreateNewDrawingModelIC()
		{
		}

		public CreateNewDrawingModelIC(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public int width { get; set; }
		public int height { get; set; }

		public override bool IsCommandForHistory()
		{
			return false;
		}

		protected override List<OutputCommand> Execute(Model oldModel)
		{
			var model = new DrawingModel();
			InitDrawingModel(model);
			return model.GetStartModelCommands();
		}

		protected void InitDrawingModel(DrawingModel model)
		{
			model.maxLayerNumber = DEFAULT_MAX_LAYER_NUMBER;
			InitDefaultTool(model);
			ToolMasksController masks = ToolMasksController.Find();
			if (masks != null) {
				model.textureFillInfoContainer = masks.maskTextures;
			}
		}

		/// <summary>Default tool box: one container with a pencil, a brush and an eraser.</summary>
		public virtual void InitDefaultTool(DrawingModel model)
		{
			model.toolbox = new ToolBox();
			ToolContainer container = new ToolContainer();
			container.id = 0;
			model.toolbox.Add(container);
			container.Add(new PencilWithMasking(0, 2, 1.0f, false));
			container.Add(new BrushWithMasking(1, 12, 0.5f, false));
			container.Add(new EraserWithMasking(2, 15, 0.7f));
			model.toolbox.selectedToolContainerId = 0;
		}

		/// <summary>Adds a container holding the fill tool used in the masked filling mode.</summary>
		protected void AddTexturingToolContainer(DrawingModel model, int containerId)
		{
			ToolContainer container = new ToolContainer();
			container.id = containerId;
			model.toolbox.Add(container);
			container.Add(new BucketTool(0));
		}
	}

	/// <summary>
	/// Makes a new empty drawing document (one blank layer) the active document of the model and
	/// shows it.
	/// </summary>
	public class CreateNewDrawingDocumentIC : InputCommand
	{
		public CreateNewDrawingDocumentIC()
		{
			width = 640;
			height = 480;
		}

		public CreateNewDrawingDocumentIC(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public int width { get; set; }
		public int height { get; set; }

		public override bool IsCommandForHistory()
		{
			return false;
		}

		protected override List<OutputCommand> Execute(Model model)
		{
			DrawingDocument doc = System.Activator.CreateInstance(model.GetRecomendedDocumentType()) as DrawingDocument;
			InitTestDrawingDocument(doc, width, height);
			doc.palette = CreateTestPallet();
			model.activeDocument = doc;
			var result = new List<OutputCommand>();
			result.AddRange(new AddLayerIC().Invoke(model));
			result.AddRange(new StartActivityIC().Invoke(model));
			return result;
		}

		protected void InitTestDrawingDocument(DrawingDocument doc, int width, int height)
		{
			InitDocument(doc, width, height);
		}

		/// <summary>
		/// Makes doc an empty document of the size: no layers or labels yet, a fresh history, black on white. Every
		/// command that makes a drawing document starts it here.
		/// </summary>
		public static DrawingDocument InitDocument(DrawingDocument doc, int width, int height)
		{
			doc.width = width;
			doc.height = height;
			doc.layers = new LayerContainer();
			doc.labels = new LabelContainer();
			doc.InitHistory();
			doc.primaryColor = Color.black;
			doc.secondaryColor = Color.white;
			return doc;
		}

		protected ColorInfoContainer CreateTestPallet()
		{
			ColorInfoContainer palette = new ColorInfoContainer();
			palette.Add(new ColorInfo(0, Color.black, "black"));
			palette.Add(new ColorInfo(1, Color.red, "red"));
			palette.Add(new ColorInfo(2, Color.green, "green"));
			palette.Add(new ColorInfo(3, Color.blue, "blue"));
			palette.Add(new ColorInfo(4, Color.yellow, "yellow"));
			palette.Add(new ColorInfo(5, Color.white, "white"));
			return palette;
		}
	}
}
