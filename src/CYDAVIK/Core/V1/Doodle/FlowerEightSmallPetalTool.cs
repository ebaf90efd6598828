/*
 * Provides two outlines. CreateRelativePoint returns a fixed closed outline of 48 points scaled
 * down by 32. CreateRelativePoint_star builds a star of alternating inner and outer vertices from
 * a regular polygon. Both methods store their result in the inherited relativePoints before
 * returning it, so whichever runs last decides what that field holds.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Doodle
{
public class FlowerEightSmallPetalTool : FreePoligoneShapeTool {
		public FlowerEightSmallPetalTool() {}
		/// <summary>
		/// Hardness is fixed at 1 for the base. numberOfRay and relativeInnerRadius are only read
		/// by CreateRelativePoint_star.
		/// </summary>
		public FlowerEightSmallPetalTool(int id, int size, float initialRotation, bool keepAspectRatio, bool fromCenter, int numberOfRay, float relativeInnerRadius) : base(id, size, initialRotation, keepAspectRatio, fromCenter, 1f)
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

			// Points run counter-clockwise around the origin, and the outline repeats every
			// quarter turn. For example, (24.9748,-16.1323) rotated by 90 degrees reappears later
			// as (16.1323,24.9748).
			_relativePoint.Add( new Vector2(24.9748f, -16.1323f) );
			_relativePoint.Add( new Vector2(25.6387f, -12.0039f) );
			_relativePoint.Add( new Vector2(24.7461f, -7.8848f) );

			_relativePoint.Add( new Vector2(27.8572f, -5.0414f) );

			_relativePoint.Add( new Vector2(29.7041f, -1.2899f) );

			_relativePoint.Add( new Vector2(30.1017f, 2.5418f) );
			_relativePoint.Add( new Vector2(29.0672f, 6.2526f) );
			_relativePoint.Add( new Vector2(26.6174f, 9.6412f) );
			_relativePoint.Add( new Vector2(23.0736f, 11.9227f) );
			_relativePoint.Add( new Vector2(23.2628f, 16.1332f) );
			_relativePoint.Add( new Vector2(21.9161f, 20.0918f) );
			_relativePoint.Add( new Vector2(19.4878f, 23.0825f) );
			_relativePoint.Add( new Vector2(16.1323f, 24.9748f) );
			_relativePoint.Add( new Vector2(12.0039f, 25.6387f) );
			_relativePoint.Add( new Vector2(7.8848f, 24.7461f) );
			_relativePoint.Add( new Vector2(5.0414f, 27.8572f) );
			_relativePoint.Add( new Vector2(1.2899f, 29.7041f) );
			_relativePoint.Add( new Vector2(-2.5418f, 30.1017f) );
			_relativePoint.Add( new Vector2(-6.2526f, 29.0672f) );
			_relativePoint.Add( new Vector2(-9.6412f, 26.6174f) );
			_relativePoint.Add( new Vector2(-11.9227f, 23.0736f) );
			_relativePoint.Add( new Vector2(-16.1332f, 23.2628f) );
			_relativePoint.Add( new Vector2(-20.0918f, 21.9161f) );
			_relativePoint.Add( new Vector2(-23.0825f, 19.4878f) );
			_relativePoint.Add( new Vector2(-24.9748f, 16.1323f) );
			_relativePoint.Add( new Vector2(-25.6387f, 12.0039f) );
			_relativePoint.Add( new Vector2(-24.7461f, 7.8848f) );
			_relativePoint.Add( new Vector2(-27.8572f, 5.0414f) );
			_relativePoint.Add( new Vector2(-29.7041f, 1.2899f) );
			_relativePoint.Add( new Vector2(-30.1017f, -2.5418f) );
			_relativePoint.Add( new Vector2(-29.0672f, -6.2526f) );
			_relativePoint.Add( new Vector2(-26.6174f, -9.6412f) );
			_relativePoint.Add( new Vector2(-23.0736f, -11.9227f) );
			_relativePoint.Add( new Vector2(-23.2628f, -16.1332f) );
			_relativePoint.Add( new Vector2(-21.9161f, -20.0918f) );
			_relativePoint.Add( new Vector2(-19.4878f, -23.0825f) );
			_relativePoint.Add( new Vector2(-16.1323f, -24.9749f) );
			_relativePoint.Add( new Vector2(-12.0039f, -25.6387f) );
			_relativePoint.Add( new Vector2(-7.8848f, -24.7461f) );
			_relativePoint.Add( new Vector2(-5.0414f, -27.8572f) );
			_relativePoint.Add( new Vector2(-1.2899f, -29.7041f) );
			_relativePoint.Add( new Vector2(2.5418f, -30.1017f) );
			_relativePoint.Add( new Vector2(6.2526f, -29.0672f) );
			_relativePoint.Add( new Vector2(9.6413f, -26.6174f) );
			_relativePoint.Add( new Vector2(11.9227f, -23.0736f) );
			_relativePoint.Add( new Vector2(16.1332f, -23.2628f) );
			_relativePoint.Add( new Vector2(20.0918f, -21.9161f) );
			_relativePoint.Add( new Vector2(23.0825f, -19.4878f) );

			// Dividing by 32 brings the outline close to unit size; the largest x, 30.1017,
			// becomes about 0.9407.
			for (int i=0; i<_relativePoint.Count; i++) {
				_relativePoint[i] = _relativePoint[i]/32f;
			}

			// Stored in the base field as well as returned, so later reads of relativePoints see
			// this outline.
			relativePoints = _relativePoint;

			return relativePoints;
		}

		public List<Vector2> CreateRelativePoint_star()
		{
			// Asks for 2 * numberOfRay vertices so that tips and notches can alternate;
			// numberOfRay 5 gives 10 points.
			relativePoints = GetPointForRegularPolygoneR1In00 (2 * numberOfRay, initialRotation);

			for (int i=0; i<relativePoints.Count; i++) {
				// Even indices become the inner vertices, scaled by relativeInnerRadius. With 5
				// rays, indices 0, 2, 4, 6 and 8 are scaled and the odd ones stay as returned.
				// relativeInnerRadius 1 leaves a plain regular polygon.
				if (i % 2 == 0) {
					relativePoints[i] = new Vector2 (relativePoints[i].x * relativeInnerRadius, relativePoints[i].y * relativeInnerRadius);
				}
			}
			return relativePoints;
		}
	}
}
