/*
 * Output command carrying the layer produced by merging all drawing layers; its Execute does
 * nothing and returns zero.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.Art.V1.EndDialog
{
	public class MergeAllLayersDownOC : OutputCommand
	{
		public Layer mergedLayer;

		public MergeAllLayersDownOC() {}

		public MergeAllLayersDownOC( Layer mergedLayer ) {
			this.mergedLayer        = mergedLayer;
		}

		protected override float Execute(View view)
		{
			return 0;
		}
	}
}
