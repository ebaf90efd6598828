using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Loads a model from &lt;folder&gt;/&lt;modelName&gt;/&lt;A/B testing folder&gt;/model/main.json and makes it the
	/// current model.
	/// </summary>
	public class LoadModelIC : InputCommand
	{
		public LoadModelIC()
		{
		}

		public LoadModelIC(DocumentFolderType folderType, string modelName, Type modelType)
		{
			this.folderType = folderType;
			this.modelName = modelName;
			this.modelType = modelType;
		}

		public DocumentFolderType folderType { get; set; }
		public string modelName { get; set; }
		public Type modelType { get; set; }

		public override bool IsCommandForHistory()
		{
			return false;
		}

		protected override List<OutputCommand> Execute(Model oldModel)
		{
			string error;
			Model model = Loader.instance.LoadObjectInFolder(folderType, modelName, Facade.currentFolderNameABtesting, "model", out error, modelType) as Model;
			if (model == null) {
				Debug.LogError("LoadModelIC: cannot load " + modelName + ": " + error);
				return new List<OutputCommand>();
			}
			return model.GetStartModelCommands();
		}
	}

	/// <summary>
	/// Loads a document of the current model from
	/// &lt;folder&gt;/&lt;model type name&gt;/&lt;A/B testing folder&gt;/&lt;docName&gt;/main.json, makes it the active
	/// document and shows it.
	/// </summary>
	public class LoadDocumentIC : InputCommand
	{
		public LoadDocumentIC()
		{
		}

		public LoadDocumentIC(DocumentFolderType folderType, string docName, Type docType)
		{
			this.folderType = folderType;
			this.docName = docName;
			this.docType = docType;
		}

		public DocumentFolderType folderType { get; set; }
		public string docName { get; set; }
		public Type docType { get; set; }

		public override bool IsCommandForHistory()
		{
			return false;
		}

		protected override List<OutputCommand> Execute(Model model)
		{
			string error;
			string modelFolder = model.GetType().Name.ToLowerInvariant();
			Document doc = Loader.instance.LoadObjectInFolder(folderType, modelFolder, Facade.currentFolderNameABtesting, docName, out error, docType) as Document;
			if (doc == null) {
				Debug.LogError("LoadDocumentIC: cannot load " + docName + ": " + error);
				return new List<OutputCommand>();
			}
			doc.InitHistory();
			model.activeDocument = doc;
			return new StartActivityIC().Invoke(model);
		}
	}
}
