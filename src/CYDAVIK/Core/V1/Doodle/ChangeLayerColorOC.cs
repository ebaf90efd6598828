using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>The tint of a layer changed.</summary>
	public class ChangeLayerColorOC : OutputCommand
	{
		public ChangeLayerColorOC()
		{
		}

		public ChangeLayerColorOC(int layerId, Color color, int tick) : base(tick)
		{
			this.layerId = layerId;
			this.color = color;
		}

		public int layerId { get; set; }
		public Color color { get; set; }

		protected override float Execute(View view)
		{
			if (LayerViewSet.instance != null) {
				LayerView layerView = LayerViewSet.instance.GetLayerViewById(layerId);
				if (layerView != null) {
					layerView.SetColor(color);
				}
			}
			return 0;
		}
	}
}
