/*
 * Brush settings for the doodle tool: anti-aliasing samples, a hardness value, and drawing allowed
 * with no active layer.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle{
	public class BrushTool : Tool
	{
		public BrushTool (): base(){}
		public BrushTool(int id, int size): base(id, size){}

		public Drawing.Samples AntiAlias 		= Drawing.Samples.Samples4;

		public float 		 		hardness		{ get; set; }

		public override bool DoesNeedActiveLayerForDraw ()
		{
			return false;
		}
	}
}
