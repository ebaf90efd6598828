/*
 * Builds an ellipse-like polygon as relative points. CreateRelativePoint samples iteration evenly
 * spaced angles and shifts the phase of the y sine by compressionRatio, which flattens the circle.
 * It then turns every point by the fixed deltaAngle.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.ArtActivities.UI{
public class OvalTool : FreePoligoneShapeTool {

		public OvalTool() {}
		/// <summary>
		/// The base always receives 0 as initialRotation here, so any angle offset that
		/// CreateRelativePoint adds must be set on the property afterwards.
		/// </summary>
		public OvalTool(int id, int size, bool keepAspectRatio, bool fromCenter, int iteration, float compressionRatio, float hardness = 1) : base(id, size, 0, keepAspectRatio, fromCenter, hardness)
		{
			this.iteration = iteration;
			this.compressionRatio = compressionRatio;
		}

		public int iteration { get; set;}
		public float compressionRatio { get; set;}


		public override bool DoesNeedActiveLayerForDraw ()
		{
			return false;
		}
		public override System.Collections.Generic.List<Vector2> CreateRelativePoint()
		{
			// PRIMARY SHAPE 
			List<Vector2> _relativePoint = new List<Vector2>();
			float deltaAngle = -0.7853982f;
			for (int i = 0 ; i < iteration ; i++)
			{
				// With compressionRatio 0, initialRotation 0 and iteration 4, this gives (1,0),
				// (0,1), (-1,0), (0,-1) before the turn. A nonzero compressionRatio puts y out of
				// phase with x, and iteration 0 returns an empty list.
				Vector2 currentPoint = new Vector2( Mathf.Cos(2*i*Mathf.PI/iteration + initialRotation) , Mathf.Sin(2*i*Mathf.PI/iteration + initialRotation - compressionRatio) ) ;
				// These two lines apply a 2D rotation matrix that rotates the point by minus
				// deltaAngle.
				float tmpX = currentPoint.x * Mathf.Cos(deltaAngle) + currentPoint.y * Mathf.Sin(deltaAngle);
				float tmpY = -currentPoint.x * Mathf.Sin(deltaAngle) + currentPoint.y * Mathf.Cos(deltaAngle);
				currentPoint = new Vector2(tmpX,tmpY);

				_relativePoint.Add(currentPoint);
			}


			return _relativePoint;
		}
	}
}
