/*
 * Output command carrying a pair of dot indices and an optional tick for the base command; the
 * parameterless constructor leaves both indices at 0.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System;

namespace CYDAVIK.Art.V1.Dots
{
	public class DotToDotChangeDotsColorOC : OutputCommand
	{
		public DotToDotChangeDotsColorOC() { }
		public DotToDotChangeDotsColorOC(int firstDotIndex, int secondDotIndex, int tick = 0) : base(tick)
		{
			this.firstDotIndex = firstDotIndex;
			this.secondDotIndex = secondDotIndex;
		}

		public int firstDotIndex
		{
			get;
			set;
		}

		public int secondDotIndex
		{
			get;
			set;
		}

		public override string ToString()
		{
			// e.g. indices 2 and 3 give "DotToDotChangeDotsColorOC:2:3".
			return String.Format("{0}:{1}:{2}", this.GetType().Name, firstDotIndex, secondDotIndex);
		}

		protected override float Execute(View view)
		{
			return 0;
		}
	}
}
