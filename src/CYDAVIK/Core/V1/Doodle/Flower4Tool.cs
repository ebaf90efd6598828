/*
 * Supplies a stamp polygon to the FreePoligoneShapeTool base as relative points, scaled down by
 * 32. CreateRelativePoint builds a fixed 48-point outline, while CreateRelativePoint_star builds
 * an alternating star from numberOfRay and relativeInnerRadius. Both write the shared
 * relativePoints field, so whichever runs last decides the outline.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Doodle
{
	public class Flower4Tool : FreePoligoneShapeTool
	{
		public int numberOfRay {get;set;}
		
		public float relativeInnerRadius {get;set;}
		
		public Flower4Tool(){}

		/// <summary>
		/// Hardness is always passed to the base as 1.0, and numberOfRay and relativeInnerRadius
		/// are read only by CreateRelativePoint_star.
		/// </summary>
		public Flower4Tool (int id, int size, float initialRotation, bool keepAspectRatio, bool fromCenter, int numberOfRay, float relativeInnerRadius) : base(id, size, initialRotation, keepAspectRatio, fromCenter, 1.0f) 
		{
			this.numberOfRay = numberOfRay;
			
			this.relativeInnerRadius = relativeInnerRadius;
		}

		public override bool DoesNeedActiveLayerForDraw()
		{
			return false;
		}

		public override List<Vector2> CreateRelativePoint ()
		{
			List<Vector2> points = new List<Vector2>();
			
			// The points run in order of decreasing angle, starting just below the +x axis and
			// ending beside the first point. The outline mirrors across both axes and the
			// diagonals. Its eight inner points, such as (21.0126, 0) and (14.8582, 14.8582), all
			// lie 21.0126 from the centre at 45° steps.
			points.Add(new Vector2(26.4175f, -7.6203f));
            points.Add(new Vector2(26.2737f, -10.8829f));
            points.Add(new Vector2(24.0683f, -13.2916f));
            points.Add(new Vector2(20.0344f, -14.5732f));
            points.Add(new Vector2(14.8582f, -14.8582f));
            points.Add(new Vector2(14.5732f, -20.0344f));
            points.Add(new Vector2(13.2916f, -24.0683f));
            points.Add(new Vector2(10.8829f, -26.2737f));
            points.Add(new Vector2(7.6203f, -26.4175f));
            points.Add(new Vector2(3.8617f, -24.4712f));
            points.Add(new Vector2(0.0000f, -21.0126f));
            points.Add(new Vector2(-3.8617f, -24.4712f));
            points.Add(new Vector2(-7.6203f, -26.4175f));
            points.Add(new Vector2(-10.8829f, -26.2737f));
            points.Add(new Vector2(-13.2916f, -24.0683f));
            points.Add(new Vector2(-14.5732f, -20.0344f));
            points.Add(new Vector2(-14.8582f, -14.8582f));
            points.Add(new Vector2(-20.0344f, -14.5732f));
            points.Add(new Vector2(-24.0683f, -13.2916f));
            points.Add(new Vector2(-26.2737f, -10.8829f));
            points.Add(new Vector2(-26.4175f, -7.6203f));
            points.Add(new Vector2(-24.4712f, -3.8617f));
            points.Add(new Vector2(-21.0126f, -0.0000f));
            points.Add(new Vector2(-24.4712f, 3.8617f));
            points.Add(new Vector2(-26.4175f, 7.6203f));
            points.Add(new Vector2(-26.2737f, 10.8829f));
            points.Add(new Vector2(-24.0683f, 13.2916f));
            points.Add(new Vector2(-20.0344f, 14.5732f));
            points.Add(new Vector2(-14.8582f, 14.8582f));
            points.Add(new Vector2(-14.5732f, 20.0344f));
            points.Add(new Vector2(-13.2916f, 24.0683f));
            points.Add(new Vector2(-10.8829f, 26.2737f));
            points.Add(new Vector2(-7.6203f, 26.4175f));
            points.Add(new Vector2(-3.8617f, 24.4712f));
            points.Add(new Vector2(-0.0000f, 21.0126f));
            points.Add(new Vector2(3.8617f, 24.4712f));
            points.Add(new Vector2(7.6203f, 26.4175f));
            points.Add(new Vector2(10.8829f, 26.2737f));
            points.Add(new Vector2(13.2916f, 24.0683f));
            points.Add(new Vector2(14.5732f, 20.0344f));
            points.Add(new Vector2(14.8582f, 14.8582f));
            points.Add(new Vector2(20.0344f, 14.5732f));
            points.Add(new Vector2(24.0683f, 13.2916f));
            points.Add(new Vector2(26.2737f, 10.8829f));
            points.Add(new Vector2(26.4175f, 7.6203f));
            points.Add(new Vector2(24.4712f, 3.8617f));
            points.Add(new Vector2(21.0126f, 0.0000f));
            points.Add(new Vector2(24.4712f, -3.8617f));

			for (int i = 0; i < points.Count; i++)
			{
				// Division by 32 turns the coordinates into relative units: (26.4175, -7.6203)
				// becomes about (0.8255, -0.2381). No point is farther than about 28.44 from the
				// centre, so the scaled outline stays within about 0.89 of the origin.
				points[i] = points[i] /32.0f;
			}
			
			// The list is stored in relativePoints as well as returned, replacing whatever
			// CreateRelativePoint_star left there.
			relativePoints = points;
			return relativePoints;
		}

		public List<Vector2> CreateRelativePoint_star()
		{
			// Requests 2*numberOfRay points and pulls every even-indexed one in by
			// relativeInnerRadius, so scaled and unscaled vertices alternate. For example, with
			// numberOfRay 5 and a ratio of 0.4, points 0, 2, 4, 6 and 8 of the 10 move to 0.4
			// times their distance from the origin.
			relativePoints = GetPointForRegularPolygoneR1In00 (2*numberOfRay, initialRotation);
            for (int i = 0; i < relativePoints.Count; i++)
			{
				if(i%2 == 0)
				{
					relativePoints[i] = new Vector2(relativePoints[i].x * relativeInnerRadius, relativePoints[i].y *relativeInnerRadius);
				}
			}
			
			return relativePoints;
		}
	}
}
