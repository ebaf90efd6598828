using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>A layer was removed: its view goes too.</summary>
	public class DeleteLayerOC : OutputCommand
	{
		public DeleteLayerOC()
		{
		}

		public DeleteLayerOC(int layerId)
		{
			this.layerId = layerId;
		}

		public int layerId { get; set; }

		protected override float Execute(View view)
		{
			if (LayerViewSet.instance != null) {
				LayerView layerView = LayerViewSet.instance.GetLayerViewById(layerId);
				if (layerView != null) {
					LayerViewSet.instance.RemoveLayer(layerView);
					Object.Destroy(layerView.gameObject);
				}
			}
			return 0;
		}
	}
}
