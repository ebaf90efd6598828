using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>A tool container of the tool box was selected.</summary>
	public class SelectToolContainerOC : OutputCommand
	{
		public SelectToolContainerOC()
		{
		}

		public SelectToolContainerOC(ToolContainer selectedToolContainer, List<int> toolContainerIds)
		{
			this.selectedToolContainer = selectedToolContainer;
			this.toolContainerIds = toolContainerIds;
		}

		public ToolContainer selectedToolContainer { get; set; }
		public List<int> toolContainerIds { get; set; }
	}
}
