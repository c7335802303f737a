/*
 * Holds the material set that CheckSplat applies on trigger entry.
 */
using UnityEngine;

public class SplatChange : MonoBehaviour {
    public Material[] materials;
}
