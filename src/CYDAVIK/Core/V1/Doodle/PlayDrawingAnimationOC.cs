using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>Plays the animation of the tool drawing along the points.</summary>
	public class PlayDrawingAnimationOC : OutputCommand
	{
		public PlayDrawingAnimationOC()
		{
		}

		public PlayDrawingAnimationOC(AnimationData animationData)
		{
			this.animationData = animationData;
		}

		public AnimationData animationData { get; set; }
	}
}
