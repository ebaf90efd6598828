/*
 * Provides two outlines. CreateRelativePoint returns a fixed closed outline of 56 points, moved so
 * its centre sits at the origin and scaled down by 32. CreateRelativePoint_star builds a star of
 * alternating inner and outer vertices from a regular polygon. Each method writes its result into
 * the inherited relativePoints before returning it, so the most recent call decides what that
 * field holds.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Doodle
{
	public class FlowerTool : FreePoligoneShapeTool {
		public FlowerTool() {}
		/// <summary>
		/// Hardness is fixed at 1 for the base. numberOfRay and relativeInnerRadius only feed
		/// CreateRelativePoint_star.
		/// </summary>
		public FlowerTool(int id, int size, float initialRotation, bool keepAspectRatio, bool fromCenter, int numberOfRay, float relativeInnerRadius) : base(id, size, initialRotation, keepAspectRatio, fromCenter, 1f)
		{
			this.numberOfRay = numberOfRay;
			this.relativeInnerRadius = relativeInnerRadius;
		}

		public int numberOfRay { get; set;}
		public float relativeInnerRadius { get; set;}


		public override bool DoesNeedActiveLayerForDraw ()
		{
			return false;
		}
		// MAIN -------------------------------
		public override System.Collections.Generic.List<Vector2> CreateRelativePoint()
		{
			// PRIMARY SHAPE 
			List<Vector2> _relativePoint = new List<Vector2> ();

			// The raw points mirror about x = 0 and about y = 190.1964. For example, y values
			// 158.4879 and 221.9049 lie 31.7085 on either side of that line, and every point with
			// x has a partner with -x.
			_relativePoint.Add( new Vector2(-12.1716f, 158.4879f) );
			_relativePoint.Add( new Vector2(-13.8146f, 159.1684f) );
			_relativePoint.Add( new Vector2(-14.9394f, 160.9227f) );
			_relativePoint.Add( new Vector2(-15.4204f, 163.6987f) );
			_relativePoint.Add( new Vector2(-15.8038f, 174.3925f) );
			_relativePoint.Add( new Vector2(-26.4977f, 174.776f) );
			_relativePoint.Add( new Vector2(-29.2737f, 175.257f) );
			_relativePoint.Add( new Vector2(-31.0279f, 176.3817f) );
			_relativePoint.Add( new Vector2(-31.7085f, 178.0247f) );
			_relativePoint.Add( new Vector2(-31.2634f, 180.0605f) );
			_relativePoint.Add( new Vector2(-29.6405f, 182.3635f) );
			_relativePoint.Add( new Vector2(-22.35f, 190.1964f) );
			_relativePoint.Add( new Vector2(-29.6405f, 198.0292f) );
			_relativePoint.Add( new Vector2(-31.2634f, 200.3322f) );
			_relativePoint.Add( new Vector2(-31.7085f, 202.368f) );
			_relativePoint.Add( new Vector2(-31.0279f, 204.011f) );
			_relativePoint.Add( new Vector2(-29.2737f, 205.1358f) );
			_relativePoint.Add( new Vector2(-26.4977f, 205.6167f) );
			_relativePoint.Add( new Vector2(-15.8038f, 206.0002f) );
			_relativePoint.Add( new Vector2(-15.4204f, 216.694f) );
			_relativePoint.Add( new Vector2(-14.9394f, 219.47f) );
			_relativePoint.Add( new Vector2(-13.8147f, 221.2243f) );
			_relativePoint.Add( new Vector2(-12.1716f, 221.9049f) );
			_relativePoint.Add( new Vector2(-10.1358f, 221.4597f) );
			_relativePoint.Add( new Vector2(-7.8328f, 219.8369f) );
			_relativePoint.Add( new Vector2(-0, 212.5464f) );
			_relativePoint.Add( new Vector2(7.8328f, 219.8369f) );
			_relativePoint.Add( new Vector2(10.1358f, 221.4597f) );
			_relativePoint.Add( new Vector2(12.1716f, 221.9049f) );
			_relativePoint.Add( new Vector2(13.8147f, 221.2243f) );
			_relativePoint.Add( new Vector2(14.9394f, 219.47f) );
			_relativePoint.Add( new Vector2(15.4204f, 216.694f) );
			_relativePoint.Add( new Vector2(15.8038f, 206.0002f) );
			_relativePoint.Add( new Vector2(26.4977f, 205.6167f) );
			_relativePoint.Add( new Vector2(29.2737f, 205.1358f) );
			_relativePoint.Add( new Vector2(31.0279f, 204.011f) );
			_relativePoint.Add( new Vector2(31.7085f, 202.368f) );
			_relativePoint.Add( new Vector2(31.2634f, 200.3322f) );
			_relativePoint.Add( new Vector2(29.6405f, 198.0292f) );
			_relativePoint.Add( new Vector2(22.35f, 190.1964f) );
			_relativePoint.Add( new Vector2(29.6405f, 182.3635f) );
			_relativePoint.Add( new Vector2(31.2634f, 180.0605f) );
			_relativePoint.Add( new Vector2(31.7085f, 178.0247f) );
			_relativePoint.Add( new Vector2(31.0279f, 176.3817f) );
			_relativePoint.Add( new Vector2(29.2737f, 175.2569f) );
			_relativePoint.Add( new Vector2(26.4977f, 174.776f) );
			_relativePoint.Add( new Vector2(15.8038f, 174.3925f) );
			_relativePoint.Add( new Vector2(15.4204f, 163.6987f) );
			_relativePoint.Add( new Vector2(14.9394f, 160.9227f) );
			_relativePoint.Add( new Vector2(13.8147f, 159.1684f) );
			_relativePoint.Add( new Vector2(12.1716f, 158.4879f) );
			_relativePoint.Add( new Vector2(10.1358f, 158.933f) );
			_relativePoint.Add( new Vector2(7.8328f, 160.5558f) );
			_relativePoint.Add( new Vector2(0, 167.8464f) );
			_relativePoint.Add( new Vector2(-7.8328f, 160.5558f) );
			_relativePoint.Add( new Vector2(-10.1358f, 158.933f) );

			for (int i=0; i<_relativePoint.Count; i++) {
				// Subtracting the centre before dividing by 32 puts the outline around the origin
				// at about unit size. (22.35,190.1964) becomes (0.6984,0), and (-12.1716,158.4879)
				// becomes about (-0.3804,-0.9909).
				_relativePoint[i] = (_relativePoint[i] - new Vector2(0, 190.1964f))/32f;
			}

			// Kept in the base field as well as returned, so later reads of relativePoints see
			// this outline until another method replaces it.
			relativePoints = _relativePoint;

			return relativePoints;
		}

		public List<Vector2> CreateRelativePoint_star()
		{
			// Requests 2 * numberOfRay vertices so tips and notches alternate; numberOfRay 6 gives
			// 12 points, and numberOfRay 0 asks for none.
			relativePoints = GetPointForRegularPolygoneR1In00 (2 * numberOfRay, initialRotation);

			for (int i=0; i<relativePoints.Count; i++) {
				// Only even indices are scaled by relativeInnerRadius and become the inner
				// vertices. Odd indices keep the polygon's radius, and relativeInnerRadius 1
				// leaves the polygon unchanged.
				if (i % 2 == 0) {
					relativePoints[i] = new Vector2 (relativePoints[i].x * relativeInnerRadius, relativePoints[i].y * relativeInnerRadius);
				}
			}
			return relativePoints;
		}
	}
}
