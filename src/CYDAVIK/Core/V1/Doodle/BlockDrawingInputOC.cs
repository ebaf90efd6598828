using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>Blocks or unblocks the drawing input; a positive interval unblocks it after that many seconds.</summary>
	public class BlockDrawingInputOC : OutputCommand
	{
		public BlockDrawingInputOC()
		{
		}

		public BlockDrawingInputOC(bool isBlocked, float interval = 0)
		{
			this.isBlocked = isBlocked;
			this.interval = interval;
		}

		public bool isBlocked { get; set; }
		public float interval { get; set; }
	}
}
