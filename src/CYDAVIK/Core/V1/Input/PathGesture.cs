/*
 * Checks one dot-to-dot segment at a time using static state. StartTrackingGesture records the
 * segment and resets progress, replacing any earlier one. Each GestureAccuracy call then tests one
 * pointer sample and returns {on path, reached end}.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.Core.V1.Input
{
    public class PathGesture
    {
        private static readonly float ENDPOINT_DISTANCE_THRESHOLD = 5f;

        private static float totalDistance;
        private static float travelledDistance;
        private static float currentDistance;
        private static float previousDistance;
        private static float accuracy;
        private static Vector3 previousPosition;

        public static Dot startPoint;
        public static Dot endPoint;

        public static void StartTrackingGesture(Dot a, Dot b, float acc = 0.1f, float scale = 1f)
        {
            totalDistance = Vector3.Distance(a.transform.position, b.transform.position);
            currentDistance = totalDistance;
            travelledDistance = 0;
            startPoint = a;
            endPoint = b;
            accuracy = acc;
            previousPosition = a.transform.position;
        }

        public static bool[] GestureAccuracy (Vector3 currentPos)
        {
            previousDistance = currentDistance;
            currentDistance = Vector3.Distance(currentPos, endPoint.transform.position);
            travelledDistance += Vector3.Distance(previousPosition, currentPos);
            previousPosition = currentPos;
            // A sample stays on the path if its distance to the end grows by less than the
            // accuracy fraction and the summed travel stays under the straight length plus that
            // fraction. With length 100 and accuracy 0.1, travel must stay below 110.
            if (currentDistance < previousDistance + previousDistance * accuracy &&
                travelledDistance < totalDistance + totalDistance * accuracy)
            {
                float distance = Vector3.Distance(currentPos, endPoint.transform.position);
                if (distance < ENDPOINT_DISTANCE_THRESHOLD)
                {
                    return new bool[]{true, true};
                }
                else
                {
                    return new bool[]{true, false};
                }
            }
            else
            {
                // Both entries are false here, and the state has already been updated for this
                // sample.
                return new bool[2];
            }
        }
    }
}
