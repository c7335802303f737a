// Stand-in for Curvy's CurvySpline (the asset-store package is not here): a polyline through its child control points; written from the game's callers.
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public enum OrientationAxisEnum { Forward, Backward }

    public class CurvySpline : MonoBehaviour
    {
        /// <summary>
        /// Recomputed from the child control points on every read, unlike Curvy, which caches the
        /// length until the spline is refreshed.
        /// </summary>
        public float Length
        {
            get
            {
                List<Vector3> points = LocalPoints();
                float length = 0;
                for (int i = 1; i < points.Count; i++)
                    length += Vector3.Distance(points[i - 1], points[i]);
                return length;
            }
        }

        /// <summary>
        /// Returns the nearest point's share of the polyline's length, whereas Curvy's TF is not
        /// proportional to distance.
        /// </summary>
        public float GetNearestPointTF(Vector3 localPoint)
        {
            List<Vector3> points = LocalPoints();
            float length = 0, nearestAt = 0, nearestDistance = float.MaxValue;
            for (int i = 1; i < points.Count; i++)
            {
                Vector3 segment = points[i] - points[i - 1];
                float segmentLength = segment.magnitude;
                if (segmentLength == 0)
                    continue;
                float t = Mathf.Clamp01(Vector3.Dot(localPoint - points[i - 1], segment) / (segmentLength * segmentLength));
                float distance = (points[i - 1] + segment * t - localPoint).sqrMagnitude;
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearestAt = length + segmentLength * t;
                }
                length += segmentLength;
            }
            return length > 0 ? nearestAt / length : 0;
        }

        // The world position at the fraction tf of the length and the spline's world direction there (zero without a segment).
        internal void Evaluate(float tf, out Vector3 position, out Vector3 direction)
        {
            List<Vector3> points = LocalPoints();
            position = transform.TransformPoint(points.Count > 0 ? points[0] : Vector3.zero);
            direction = Vector3.zero;
            float left = Mathf.Clamp01(tf) * Length;
            for (int i = 1; i < points.Count; i++)
            {
                float segmentLength = Vector3.Distance(points[i - 1], points[i]);
                if (segmentLength == 0)
                    continue;
                Vector3 from = transform.TransformPoint(points[i - 1]);
                Vector3 to = transform.TransformPoint(points[i]);
                direction = (to - from).normalized;
                position = Vector3.Lerp(from, to, left / segmentLength);
                if (left <= segmentLength)
                    break;
                left -= segmentLength;
            }
        }

        private List<Vector3> LocalPoints()
        {
            List<Vector3> points = new List<Vector3>();
            foreach (Transform child in transform)
            {
                if (child.GetComponent<CurvySplineSegment>())
                    points.Add(child.localPosition);
            }
            return points;
        }
    }
}
