/*
 * Shows the connect-trailer button while this object overlaps a collider named "ConnectCollider",
 * and hides the button when they separate.
 */
using UnityEngine;

public class ConnectCollider : MonoBehaviour {

    GameObject connectTrailerButton;

    private void Start() {
        // The button is looked up once here; transform.Find can also reach a child that is
        // inactive, which GameObject.Find cannot.
        connectTrailerButton = GameObject.Find("UI/Controls").transform.Find("ConnectTrailer").gameObject;
    }

    private void OnTriggerEnter(Collider collider) {
        if (collider.name == "ConnectCollider") {
            connectTrailerButton.SetActive(true);
        }
    }

    private void OnTriggerExit(Collider collider) {
        if (collider.name == "ConnectCollider") {
            connectTrailerButton.SetActive(false);
        }
    }
}
