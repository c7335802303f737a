/*
 * Pans and zooms the menu map camera: the mouse in the editor, or one- and two-finger touch on
 * devices, changes an X/Y offset and a distance. A drag only counts after a pointer press on this
 * element, and SetOrbit clamps all three values each frame and writes them to NavCam's local
 * position and the child camera's field of view. Other scripts write m_orbitX, m_orbitY and
 * distance directly, and the next SetOrbit clamps them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OrbitMap : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Pan bounds at full zoom-out; SetOrbit widens them as the view zooms in.
    /// </summary>
    private float MinX = 790;
    private float MaxX = 1200;
    private float MinY = -1500;
    private float MaxY = -1245;
    private float MinD = 40; // min 40 max 90
    private float MaxD = 90;

    public float horizontalSpeed = 20.0f;
    public float verticalSpeed = 20.0f;
    public float distanceSpeed = 50.0f;

    public float m_orbitX = 0;
    public float m_orbitY = 0;
    public float zoomFactor = 0;
    public Transform NavCam;

    /// <summary>
    /// Set by the pointer events so that drags starting outside the map are ignored.
    /// </summary>
    bool clicked = false;
    /// <summary>
    /// Used directly as the camera's field of view in degrees, so a smaller value zooms in.
    /// </summary>
    public float distance;
    public Transform t;
    public Transform t1;

    void Awake()
    {
        m_orbitX = 1039;
        m_orbitY = -1065;
        distance = 70;
        SetOrbit();
    }
    void Update()
    {
        // In the editor, scroll zoom applies even without a press; a scroll of 0.1 gives a
        // zoomFactor of 1 and takes 50 off the distance before clamping.
        if (Application.isEditor)
        {
            if (Input.GetMouseButton(0) && clicked == true)
            {
                m_orbitX -= Input.GetAxis("Mouse X") * horizontalSpeed;
                m_orbitY -= Input.GetAxis("Mouse Y") * verticalSpeed;
            }
            zoomFactor = Input.GetAxis("Mouse ScrollWheel") * 10;
            distance -= zoomFactor * distanceSpeed;
        }
        else if (clicked == true)
        {
            Touch t = new Touch();
            bool move = false;
            if (Input.touchCount == 1)
            {
                t = Input.GetTouch(0);
                if (t.phase == TouchPhase.Moved)
                {
                    move = true;
                }
            }
            else if (Input.touchCount == 2)
            {
                // With two fingers, if only one moved, it pans as a single touch.
                t = Input.GetTouch(0);
                bool t0Use = false;
                bool t1Use = false;
                if (t.phase == TouchPhase.Moved)
                {
                    move = true;
                    t0Use = true;
                }
                Touch t1 = Input.GetTouch(1);
                if (t1.phase == TouchPhase.Moved)
                {
                    if (t0Use == false)
                    {
                        t = t1;
                        move = true;
                    }
                    t1Use = true;
                }
                // If both fingers moved, it pinches: fingers spreading from 100 to 120 pixels
                // apart give a zoomFactor of -20, so the distance drops by 12 and the view zooms
                // in.
                if (t0Use == true && t1Use == true)
                {
                    move = false;
                    Vector2 pp0 = t.position - t.deltaPosition;
                    Vector2 pp1 = t1.position - t1.deltaPosition;
                    float ppDis = (pp0 - pp1).magnitude;
                    float tdis = (t.position - t1.position).magnitude;
                    zoomFactor = ppDis - tdis;
                    distance -= -(zoomFactor * 0.6f);
                }
            }
            if (move == true)
            {
                // Touch pans at a tenth of the speed setting, 2 units per pixel at the defaults.
                m_orbitX -= t.deltaPosition.x * (horizontalSpeed * 0.1f);
                m_orbitY -= t.deltaPosition.y * (verticalSpeed * 0.1f);
            }
        }

        SetOrbit();
    }
    /// <summary>
    /// Example: distance 65 gives perc (90 - 65) / 50 × 100 = 50, so X may go down to 790 - 350 =
    /// 440 and Y ranges from -1600 to -845.
    /// </summary>
    private void SetOrbit()
    {
        distance = Mathf.Clamp(distance, MinD, MaxD);
        float perc = (MaxD - distance) / (MaxD - MinD) * 100;

        m_orbitX = Mathf.Clamp(m_orbitX, MinX - perc * 7, MaxX);
        m_orbitY = Mathf.Clamp(m_orbitY, MinY - perc * 2, MaxY + perc * 8);
        NavCam.localPosition = new Vector3(m_orbitX, m_orbitY, NavCam.localPosition.z);
        NavCam.Find("MenuNavCam").GetComponent<Camera>().fieldOfView = distance;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        clicked = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        clicked = false;
    }
}
