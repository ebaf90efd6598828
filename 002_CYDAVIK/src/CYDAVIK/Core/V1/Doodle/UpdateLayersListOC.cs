using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>The list of layers changed; keeps the active layer of the views in step.</summary>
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
			if (LayerViewSet.instance != null) {
				LayerViewSet.instance.activeLayerId = selectedLayerId;
			}
			return 0;
		}
	}
}
