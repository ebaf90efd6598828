using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>A tool of the current container was selected.</summary>
	public class SelectToolOC : OutputCommand
	{
		public SelectToolOC()
		{
		}

		public SelectToolOC(Tool activeTool, List<int> toolIds)
		{
			this.activeTool = activeTool;
			this.toolIds = toolIds;
		}

		public Tool activeTool { get; set; }
		public List<int> toolIds { get; set; }
	}
}
