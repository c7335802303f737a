/*
 * Swaps a layer-10 object's renderer to its SplatChange materials while the object is inside this
 * trigger, and restores the single grass material when it leaves.
 */
using UnityEngine;

public class CheckSplat : MonoBehaviour {

    public Material grass;
    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.layer == 10 && other.gameObject.GetComponent<SplatChange>()) {
            other.gameObject.GetComponent<MeshRenderer>().sharedMaterials = other.gameObject.GetComponent<SplatChange>().materials;
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.gameObject.layer == 10 && other.gameObject.GetComponent<SplatChange>()) {
            other.gameObject.GetComponent<MeshRenderer>().sharedMaterial = grass;
        }
    }
}
