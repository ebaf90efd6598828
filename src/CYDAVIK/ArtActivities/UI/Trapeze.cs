/*
 * Defines a trapezoid shape tool whose four outline points come from three relative values: the
 * top half-width, the bottom half-width and the half-height, each set through the constructor or
 * the properties.
 */
using CYDAVIK.Core.V1.Doodle;
using UnityEngine;
using System.Collections.Generic;

namespace CYDAVIK.ArtActivities.UI
{
	public class Trapeze : FreePoligoneShapeTool
	{
		public float relativeTopWidth
		{
			get;
			set;
		}

		public float relativeBottomWidth
		{
			get;
			set;
		}

		public float relativeHeight
		{
			get;
			set;
		}

		public Trapeze()
		{
		}

		public Trapeze(int id, int size, float initialRotation,
			bool keepAspectRatio, bool fromCenter, float relativeTopWidth, float relativeBottomWidth, float relativeHeight,
			float hardness = 1f) : base(id, size, initialRotation,
			keepAspectRatio, fromCenter, hardness)
		{
			this.relativeHeight = relativeHeight;
			this.relativeTopWidth = relativeTopWidth;
			this.relativeBottomWidth = relativeBottomWidth;
		}

		public override bool DoesNeedActiveLayerForDraw()
		{
			return false;
		}

		public override List<Vector2> CreateRelativePoint()
		{
			List<Vector2> points = new List<Vector2>();
			// Points run top-left, top-right, bottom-right, bottom-left; top 0.3, bottom 0.5 and
			// height 0.4 give (-0.3,0.4), (0.3,0.4), (0.5,-0.4), (-0.5,-0.4). The list is returned
			// without being assigned to relativePoints.
			points.Add(new Vector2(-relativeTopWidth, relativeHeight));
			points.Add(new Vector2(relativeTopWidth, relativeHeight));
			points.Add(new Vector2(relativeBottomWidth, -relativeHeight));
			points.Add(new Vector2(-relativeBottomWidth, -relativeHeight));

			return points;
		}
	}
}
