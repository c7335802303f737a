// Stand-in for StandardAssets' FollowTarget (the package is not here): keeps its offset to the target; written from the game's callers.
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class FollowTarget : MonoBehaviour
    {
        public Transform target;
        public Vector3 offset;

        void LateUpdate()
        {
            if (target != null)
                transform.position = target.position + offset;
        }
    }
}
