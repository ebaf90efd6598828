using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	public class ClearLayerWithoutExtraSavingIC : InputCommand
	{
		/// <summary>
		/// If not explicitly set -1 the layer with this ID will be cleared instead of the selected layer from the :attr:`document <.selectedLayerId>`.
		/// </summary>
		/// <value>-1 for a selected layer by default</value>
		public int origLayerId
		{
			get;
			set;
		}

		public ClearLayerWithoutExtraSavingIC()
		{
			this.origLayerId = -1;
		}

		public ClearLayerWithoutExtraSavingIC(int origLayerId = -1)
		{
			this.origLayerId = origLayerId;
		}


		public override string ToString()
		{
			return string.Format("{0}", GetType().Name);
		}

		protected override List<OutputCommand> Execute(Model modelBase)
		{
			DrawingModel model = (DrawingModel) modelBase;
			DrawingDocument document = model.GetDrawingDocument();

			if (origLayerId == -1)
			{
				origLayerId = document.selectedLayerId;
			}

			Layer origLayer = document.layers.GetById(origLayerId);

			int width = origLayer.texture.width;
			int height = origLayer.texture.height;

			if (origLayer.texture != null)
			{
				UnityEngine.Object.DestroyImmediate(origLayer.texture, false);
			}

			origLayer.texture = Layer.CreateMonoColorTexture(width, height, new Color(.5f, .5f, .5f, 0));
			origLayer.texture.name = "NEW " + origLayer.name;

			List<OutputCommand> commandList = new List<OutputCommand>();

			commandList.Add(new UpdateLayerTextureOC(origLayerId, origLayer.texture, origLayer.rect, origLayer.textureRect));

			return commandList;
		}
	}
}
