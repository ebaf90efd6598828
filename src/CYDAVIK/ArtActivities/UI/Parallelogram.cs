/*
 * Supplies the four corners of a parallelogram centred on the origin, with the top edge shifted
 * right of the bottom edge; relativeHeight is the half-height.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.ArtActivities.UI{
public class Parallelogram : FreePoligoneShapeTool  {
	
	public Parallelogram() {}
	public Parallelogram(int id, int size, float initialRotation, bool keepAspectRatio, bool fromCenter, float relativeHeight, float hardness = 1) : base(id, size, initialRotation, keepAspectRatio, fromCenter, hardness)
	{
		this.relativeHeight = relativeHeight;
	}

	public float relativeHeight { get; set;}


	public override bool DoesNeedActiveLayerForDraw ()
	{
		return false;
	}
	public override System.Collections.Generic.List<Vector2> CreateRelativePoint()
	{
		// PRIMARY SHAPE 
		List<Vector2> _relativePoint = new List<Vector2>();
		// Corners go top-left, top-right, bottom-right, bottom-left. With relativeHeight 0.5, the
		// top runs from x -0.5 to 1 at y 0.5 and the bottom from -1 to 0.5 at y -0.5, so each edge
		// is 1.5 long.
		_relativePoint.Add( new Vector2(-0.5f, relativeHeight) );
		_relativePoint.Add( new Vector2(1f, relativeHeight) );
		_relativePoint.Add( new Vector2(0.5f, -relativeHeight) );
		_relativePoint.Add( new Vector2(-1f, -relativeHeight) );


		return _relativePoint;
	}
}
}
