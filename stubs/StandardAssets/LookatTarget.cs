// Stand-in for StandardAssets' LookatTarget (the package is not here): turns to face its target each frame; written from the game's callers.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public class LookatTarget : MonoBehaviour
    {
        private Transform target;

        public void SetTarget(Transform newTarget) => target = newTarget;

        void Update()
        {
            if (target != null)
                transform.LookAt(target);
        }
    }
}
