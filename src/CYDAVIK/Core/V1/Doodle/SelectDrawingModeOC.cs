using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>The drawing mode of a layer changed; the layer view takes it over.</summary>
	public class SelectDrawingModeOC : OutputCommand
	{
		public SelectDrawingModeOC()
		{
		}

		public SelectDrawingModeOC(int layerId, DrawingMode drawingMode)
		{
			this.layerId = layerId;
			this.drawingMode = drawingMode;
		}

		public int layerId { get; set; }
		public DrawingMode drawingMode { get; set; }

		protected override float Execute(View view)
		{
			if (LayerViewSet.instance != null) {
				LayerView layerView = LayerViewSet.instance.GetLayerViewById(layerId);
				if (layerView != null) {
					layerView.drawingMode = drawingMode;
				}
			}
			return 0;
		}
	}
}
