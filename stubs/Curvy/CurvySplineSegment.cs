// Stand-in for Curvy's CurvySplineSegment (the asset-store package is not here): a control point of its parent spline; written from the game's callers.
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public class CurvySplineSegment : MonoBehaviour
    {
        // Faces the next control point among the siblings; the last one faces away from the one before it.
        public void BakeOrientation(bool refresh)
        {
            Transform parent = transform.parent;
            Transform previous = null;
            bool passed = false;
            for (int i = 0; parent != null && i < parent.childCount; i++)
            {
                Transform sibling = parent.GetChild(i);
                if (sibling == transform)
                {
                    passed = true;
                }
                else if (sibling.GetComponent<CurvySplineSegment>())
                {
                    if (passed)
                    {
                        Face(sibling.position - transform.position);
                        return;
                    }
                    previous = sibling;
                }
            }
            if (previous != null)
                Face(transform.position - previous.position);
        }

        private void Face(Vector3 direction)
        {
            if (direction != Vector3.zero)
                transform.rotation = Quaternion.LookRotation(direction);
        }
    }
}
