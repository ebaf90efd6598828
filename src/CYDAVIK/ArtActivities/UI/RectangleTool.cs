/*
 * Supplies the four corners of an axis-aligned rectangle centred on the origin, where
 * relativeWidth and relativeHeight are half-extents rather than full sizes.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.ArtActivities.UI{
	public class RectangleTool : FreePoligoneShapeTool {
		public RectangleTool() {}
		public RectangleTool(int id, int size, float initialRotation, bool keepAspectRatio, bool fromCenter, float relativeWidth, float relativeHeight, float hardness = 1) : base(id, size, initialRotation, keepAspectRatio, fromCenter, hardness)
		{
			this.relativeWidth = relativeWidth;
			this.relativeHeight = relativeHeight;
		}

		public float relativeWidth { get; set;}
		public float relativeHeight { get; set;}


		public override bool DoesNeedActiveLayerForDraw ()
		{
			return false;
		}
		// MAIN -------------------------------

		public override System.Collections.Generic.List<Vector2> CreateRelativePoint()
		{
			// PRIMARY SHAPE 
			List<Vector2> _relativePoint = new List<Vector2>();
			// Order is top-left, top-right, bottom-right, bottom-left, so relativeWidth 1 and
			// relativeHeight 0.5 give a 2 by 1 box from (-1,0.5) to (1,-0.5). A negative width or
			// height mirrors the corners and reverses that winding.
			_relativePoint.Add( new Vector2(-relativeWidth, relativeHeight) );
			_relativePoint.Add( new Vector2(relativeWidth, relativeHeight) );
			_relativePoint.Add( new Vector2(relativeWidth, -relativeHeight) );
			_relativePoint.Add( new Vector2(-relativeWidth, -relativeHeight) );

			return _relativePoint;
		}
	}
}
