/*
 * Output command carrying one dot index and an optional tick for the base; the parameterless
 * constructor leaves the index at 0.
 */
using System;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1.Dots
{
	public class DotToDotChangeSingleDotColorOC : OutputCommand
	{
		public DotToDotChangeSingleDotColorOC() { }
		public DotToDotChangeSingleDotColorOC(int dotIndex, int tick = 0) : base(tick)
		{
			this.dotIndex = dotIndex;
		}

		public int dotIndex
		{
			get;
			set;
		}

		public override string ToString()
		{
			// e.g. index 5 gives "DotToDotChangeSingleDotColorOC:5".
			return String.Format("{0}:{1}", this.GetType().Name, dotIndex);
		}

		protected override float Execute(View view)
		{
			return 0;
		}
	}
}
