using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>A layer was added; the DrawingViewBuilder builds its view.</summary>
	public class AddLayerOC : OutputCommand
	{
		public AddLayerOC()
		{
		}

		public AddLayerOC(Layer newLayer, int width, int height)
		{
			this.newLayer = newLayer;
			this.width = width;
			this.height = height;
		}

		public Layer newLayer { get; set; }
		public int width { get; set; }
		public int height { get; set; }
	}
}
