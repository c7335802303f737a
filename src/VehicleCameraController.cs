/*
 * Orbits a camera around the car controller, found again each frame. Mouse movement turns the
 * orbit, and the camera sits behind and above the car at distance plus an extra gap while a
 * trailer is attached.
 */
using UnityEngine;

public class VehicleCameraController : MonoBehaviour
{
    public MouseOrbit mouseOrbit = new MouseOrbit();

    private float orbitX;
    private float orbitY = 15f;

    [System.Serializable]
    public class MouseOrbit
    {
        public float distance = 10f;
        public float _distance;
        public float trailerDistance = 6f;
        public float height = 1.2f;
        public float horizontalSpeed = 2f;
        public float verticalSpeed = 2f;
        public float _horizontalSpeed = 2f;
        public float _verticalSpeed = 2f;
        public bool orbit = true;

        public void SetTrailer()
        {
            // Call this when the trailer link changes. The extra gap is trailerDistance (6) with a
            // trailer and 0 without one.
            _distance = Prefs.IsTrailerContacted ? trailerDistance : 0f;
        }
    }

    void LateUpdate()
    {
        Transform truck = FindObjectOfType<RCC_CarControllerV3>().transform;

        if (mouseOrbit.orbit)
        {
            orbitX += Input.GetAxis("Mouse X") * mouseOrbit._horizontalSpeed;
            // Pitch stays between -10 and 80 degrees.
            orbitY = Mathf.Clamp(orbitY - Input.GetAxis("Mouse Y") * mouseOrbit._verticalSpeed, -10f, 80f);
        }

        Quaternion rotation = Quaternion.Euler(orbitY, truck.eulerAngles.y + orbitX, 0f);
        transform.rotation = rotation;
        // With distance 10, a trailer gap of 6 and height 1.2, the camera sits 16 back and 1.2 up
        // in the rotated orbit frame.
        transform.position = truck.position + rotation * new Vector3(0f, mouseOrbit.height, -(mouseOrbit.distance + mouseOrbit._distance));
        transform.LookAt(truck);
    }
}
