using UnityEngine;

/// <summary>
/// Mirror script.
/// </summary>
[AddComponentMenu("BoneCracker Games/Realistic Car Controller/Misc/Mirror")]
public class RCC_Mirror : MonoBehaviour {

    //Camera component.
    Camera cam;
    RCC_CarControllerV3 carController;

    //Inverting the camera.
	void InvertCamera () {

        //Getting camera component.
        cam = GetComponent<Camera>();
        // The reset comes first so the flip applies to the default projection rather than stacking
        // on an earlier one.
        cam.ResetWorldToCameraMatrix();
        cam.ResetProjectionMatrix();
        // Negating X mirrors the image. It also reverses triangle winding, hence the inverted
        // culling during render.
        cam.projectionMatrix = cam.projectionMatrix * Matrix4x4.Scale(new Vector3(-1f, 1f, 1f));

        carController = GetComponentInParent<RCC_CarControllerV3>();

    }

    //Before render, set culling to inverted.
    void OnPreRender() {

        GL.invertCulling = true;

    }

    //After render, set culling back to normal.
    void OnPostRender() {

        GL.invertCulling = false;

    }

    //To disable mirror camera effectively outside of the ingame.
    private void Update(){

        // The first Update only sets up the camera and skips the enable check.
        if (!cam){

            InvertCamera();
            return;

        }
        
        // The mirror renders only while the car can be controlled.
        cam.enabled = carController.canControl;

    }

}
