/*
 * Stores a path of 3D points and turns elapsed time into a position along it. Per-point times come
 * from the caller or, if absent, are built lazily from the interval, in proportion to segment
 * length. GetPosition finds the segment holding the time and blends its ends linearly or along a
 * quadratic or cubic Bézier curve whose control points come from neighbouring points.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	public class AnimationData : SerializableObject
	{
		public AnimationData()
		{
			interpolation = 1;
		}

		public AnimationData(List<Vector3> points, List<float> times, int interpolation = 1)
		{
			this.points = points;
			this.times = times;
			this.interpolation = interpolation;
		}

		public AnimationData(List<Vector3> points, float interval, int interpolation = 1)
		{
			this.points = points;
			this.interval = interval;
			this.interpolation = interpolation;
		}

		public List<Vector3> points { get; set;}
		public List<float> times { get; set; }

		public float interval { get; set; }
		public int interpolation { get; set; }

		/// <summary>
		/// Each point's time is interval times the share of total path length reached so far. For
		/// example, segments of length 1 and 3 with interval 8 give times 0, 2 and 8.
		/// </summary>
		private void InitTimes()
		{
			var sumDist = 0f;
			for (var i = 0; i < points.Count - 1; i++)
			{
				var point1 = points[i];
				var point2 = points[i + 1];
				var dist = Vector3.Distance(point1, point2);
				sumDist += dist;
			}

			var currentSumDist = 0f;
			times = new List<float>();
			times.Add(0);
			for (var i = 0; i < points.Count - 1; i++)
			{
				var point1 = points[i];
				var point2 = points[i + 1];
				var dist = Vector3.Distance(point1, point2);
				currentSumDist += dist;
				times.Add(interval*currentSumDist/sumDist);
			}
		}

		/// <summary>
		/// The last time entry is the total duration of the path.
		/// </summary>
		public float GetLenght()
		{
			if (times == null)
				InitTimes();

			return times[times.Count - 1];
		}

		public bool TimeIsOver(float timeFromStart)
		{
			if (times == null)
				InitTimes();

			var result = times[times.Count - 1] <= timeFromStart;
			return result;
		}

		public Vector3 GetPosition(float timeFromStart)
		{
			if (times == null)
				InitTimes();

			for (var i = 0; i < times.Count - 1; i++)
			{
				var intervalStart = times[i];
				var intervalEnd = times[i + 1];
				if (timeFromStart <= intervalEnd && timeFromStart >= intervalStart)
				{
					var point0 = points[i];
					var point1 = points[i + 1];
					// t is the fraction of the way through the segment: times 2 and 8 at time 5
					// give t 0.5.
					var t = (timeFromStart - intervalStart)/(intervalEnd - intervalStart);
					if (interpolation == 1)
						return Interpolate1(t, point0, point1);
					if (interpolation == 2)
					{
						// On the first segment the previous point falls back to point 0, so the
						// tangent becomes (point1 - point0)/4.
						var point0B = i != 0 ? points[i - 1] : points[0];
						return Interpolate2(t, point0, point0 + (point1 - point0B)/4f, point1);
					}
					if (interpolation == 3)
					{
						var point0B = i != 0 ? points[i - 1] : points[0];
						// On the final segment the point after the end falls back to the last
						// point.
						var point1E = i != times.Count - 2 ? points[i + 2] : points[times.Count - 1];
						return Interpolate3(t, point0, point0 + (point1 - point0B)/6f, point1 - (point1E - point0)/6f, point1);
					}
				}
			}
			// Returned when no segment range contains the time, or when interpolation is not 1, 2
			// or 3.
			return points[points.Count - 1];
		}

		public Vector3 GetFinalPosition()
		{
			return points[points.Count - 1];
		}

		public Vector3 GetStartPosition()
		{
			return points[0];
		}

		public Vector3 Interpolate1(float t, Vector3 p0, Vector3 p1)
		{
			return (1 - t)*p0 + t*p1;
		}

		/// <summary>
		/// Quadratic Bézier with p1 as its single control point.
		/// </summary>
		public Vector3 Interpolate2(float t, Vector3 p0, Vector3 p1, Vector3 p2)
		{
			return (1 - t)*(1 - t)*p0 + 2*t*(1 - t)*p1 + p2*t*t;
		}

		/// <summary>
		/// Cubic Bézier with p1 and p2 as its control points.
		/// </summary>
		public Vector3 Interpolate3(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
		{
			return (1 - t)*(1 - t)*(1 - t)*p0 + 3*t*(1 - t)*(1 - t)*p1 + 3*t*t*(1 - t)*p2 + t*t*t*p3;
		}
	}
}
