using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>The list of layers changed. The views build their layers from AddLayerOC/DeleteLayerOC and follow the
	/// selected layer through SelectLayerOC; the id here may be another document's (the dot-to-dot's, when it turns into a
	/// colouring page), so it selects nothing.</summary>
	public class UpdateLayersListOC : OutputCommand
	{
		public UpdateLayersListOC()
		{
		}

		public UpdateLayersListOC(int selectedLayerId, LayerContainer layers)
		{
			this.selectedLayerId = selectedLayerId;
			this.layers = layers;
		}

		public int selectedLayerId { get; set; }
		public LayerContainer layers { get; set; }

		protected override float Execute(View view)
		{
			return 0;
		}
	}
}
