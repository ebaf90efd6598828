using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>A text layer (dynamic or rasterized) was added.</summary>
	public class AddTextLayerOC : OutputCommand
	{
		public AddTextLayerOC()
		{
		}

		public AddTextLayerOC(int layerId, string layerName, bool rasterized)
		{
			this.layerId = layerId;
			this.layerName = layerName;
			this.rasterized = rasterized;
		}

		public int layerId { get; set; }
		public string layerName { get; set; }
		public bool rasterized { get; set; }
	}
}
