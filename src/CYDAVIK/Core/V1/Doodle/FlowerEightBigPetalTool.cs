/*
 * Gives the FreePoligoneShapeTool base a stamp outline as relative points divided by 32, with a
 * hardness that callers may set. CreateRelativePoint builds a fixed 48-point outline, and
 * CreateRelativePoint_star builds a star from numberOfRay and relativeInnerRadius instead. Both
 * overwrite the shared relativePoints field, so the most recent call determines the shape.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Doodle
{
	public class FlowerEightBigPetalTool : FreePoligoneShapeTool
	{
		public int numberOfRay {get;set;}

		public float relativeInnerRadius {get;set;}
        
		public FlowerEightBigPetalTool(){}

		/// <summary>
		/// hardness defaults to 1.0 and is forwarded to the base, while numberOfRay and
		/// relativeInnerRadius are read only by CreateRelativePoint_star.
		/// </summary>
		public FlowerEightBigPetalTool (int id, int size, float initialRotation, bool keepAspectRatio, bool fromCenter, int numberOfRay, float relativeInnerRadius, float hardness = 1.0f) : base(id, size, initialRotation, keepAspectRatio, fromCenter, hardness) 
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
            
            // The 48 points go in order of decreasing angle from just below the +x axis and close
            // beside the first point. Up to the last digit, they mirror across both axes and the
            // diagonals. The eight inner points, such as (22.4633, 0) and (15.8840, 15.8840), lie
            // 22.4633 from the centre at 45° steps.
            points.Add(new Vector2(26.6706f, -7.6933f));
            points.Add(new Vector2(26.2737f, -10.8829f));
            points.Add(new Vector2(24.2990f, -13.4190f));
            points.Add(new Vector2(20.8134f, -15.1398f));
            points.Add(new Vector2(15.8840f, -15.8840f));
            points.Add(new Vector2(15.1398f, -20.8134f));
            points.Add(new Vector2(13.4190f, -24.2990f));
            points.Add(new Vector2(10.8829f, -26.2737f));
            points.Add(new Vector2(7.6933f, -26.6706f));
            points.Add(new Vector2(4.0118f, -25.4228f));
            points.Add(new Vector2(0.0000f, -22.4633f));
            points.Add(new Vector2(-4.0118f, -25.4228f));
            points.Add(new Vector2(-7.6933f, -26.6706f));
            points.Add(new Vector2(-10.8829f, -26.2737f));
            points.Add(new Vector2(-13.4190f, -24.2990f));
            points.Add(new Vector2(-15.1398f, -20.8134f));
            points.Add(new Vector2(-15.8839f, -15.8840f));
            points.Add(new Vector2(-20.8134f, -15.1398f));
            points.Add(new Vector2(-24.2990f, -13.4190f));
            points.Add(new Vector2(-26.2737f, -10.8829f));
            points.Add(new Vector2(-26.6706f, -7.6933f));
            points.Add(new Vector2(-25.4228f, -4.0118f));
            points.Add(new Vector2(-22.4633f, -0.0000f));
            points.Add(new Vector2(-25.4228f, 4.0118f));
            points.Add(new Vector2(-26.6706f, 7.6933f));
            points.Add(new Vector2(-26.2737f, 10.8829f));
            points.Add(new Vector2(-24.2990f, 13.4190f));
            points.Add(new Vector2(-20.8134f, 15.1398f));
            points.Add(new Vector2(-15.8840f, 15.8839f));
            points.Add(new Vector2(-15.1398f, 20.8134f));
            points.Add(new Vector2(-13.4190f, 24.2990f));
            points.Add(new Vector2(-10.8829f, 26.2737f));
            points.Add(new Vector2(-7.6933f, 26.6706f));
            points.Add(new Vector2(-4.0118f, 25.4228f));
            points.Add(new Vector2(-0.0000f, 22.4633f));
            points.Add(new Vector2(4.0118f, 25.4228f));
            points.Add(new Vector2(7.6933f, 26.6706f));
            points.Add(new Vector2(10.8829f, 26.2737f));
            points.Add(new Vector2(13.4190f, 24.2990f));
            points.Add(new Vector2(15.1398f, 20.8134f));
            points.Add(new Vector2(15.8840f, 15.8840f));
            points.Add(new Vector2(20.8134f, 15.1398f));
            points.Add(new Vector2(24.2990f, 13.4190f));
            points.Add(new Vector2(26.2737f, 10.8829f));
            points.Add(new Vector2(26.6706f, 7.6933f));
            points.Add(new Vector2(25.4228f, 4.0118f));
            points.Add(new Vector2(22.4633f, 0.0000f));
            points.Add(new Vector2(25.4228f, -4.0118f));

			for (int i = 0; i < points.Count; i++)
			{
				// After division by 32, (26.6706, -7.6933) becomes about (0.8335, -0.2404) and the
				// inner points sit near 0.702. No point exceeds about 28.44 before scaling, or
				// about 0.89 after.
				points[i] = points[i] /32.0f;
			}
			
			// The list is kept in relativePoints and also returned, so it replaces any star
			// outline built earlier.
			relativePoints = points;
			return relativePoints;
		}

		public List<Vector2> CreateRelativePoint_star()
		{
			// Fetches 2*numberOfRay points and multiplies the even-indexed ones by
			// relativeInnerRadius, so scaled and unscaled vertices alternate. For example,
			// numberOfRay 6 with a ratio of 0.5 gives 12 points, and indices 0, 2, 4, 6, 8 and 10
			// end at half their distance from the origin.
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
