/*
 * Returns the center of a box that encloses every renderer under the given transform, skipping
 * trail and particle renderers. If no renderer remains, the default Bounds is returned, so the
 * result is Vector3.zero.
 */
using UnityEngine;

public class RCC_GetBounds : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    // Get bounds center of the object.
    public static Vector3 GetBoundsCenter(Transform obj)
    {
        
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
        Bounds bound = new Bounds();
        bool initBounds = false;
        foreach (Renderer r in renderers)
        {
            if (r is TrailRenderer || r is ParticleRenderer || r is ParticleSystemRenderer)
            {
                continue;
            }
            
            // The first renderer seeds the box so that the default box at the origin is not folded
            // into the result.
            if (!initBounds)
            {
                initBounds = true;
                bound = r.bounds;
            }
            else
            {
                bound.Encapsulate(r.bounds);
            }
        }
        return bound.center;
    }
}
