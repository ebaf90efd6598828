using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>A layer became the active one.</summary>
	public class SelectLayerOC : OutputCommand
	{
		public SelectLayerOC()
		{
		}

		public SelectLayerOC(int layerId)
		{
			this.layerId = layerId;
		}

		public int layerId { get; set; }

		protected override float Execute(View view)
		{
			if (LayerViewSet.instance != null) {
				LayerViewSet.instance.activeLayerId = layerId;
			}
			return 0;
		}
	}
}
