using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>The primary (index 0) or secondary color changed.</summary>
	public class SelectColorOC : OutputCommand
	{
		public SelectColorOC()
		{
		}

		public SelectColorOC(int colorIndex, Color newColor)
		{
			this.colorIndex = colorIndex;
			this.newColor = newColor;
		}

		public int colorIndex { get; set; }
		public Color newColor { get; set; }
	}
}
