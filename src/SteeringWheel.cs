/*
 * Runs an on-screen steering wheel. Dragging turns it by the pointer's horizontal movement, and
 * once released it springs back to centre at a speed set from the saved sensitivity.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SteeringWheel : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public float screenSize = 1;
    public float maxAngle = 450f;

    private float angle;
    private float returnSpeed;
    private bool held;

    void Start()
    {
        SetChanges();
    }

    public void SetChanges()
    {
        // Sensitivity 0.5 gives 100 + 200 = 300 degrees per second. Call this again after the
        // setting changes.
        returnSpeed = 100f + Prefs.Sensitivity * 400f;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        held = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Drag in pixels, scaled by screenSize, is kept within ±maxAngle (450 by default). The Z
        // angle is negated, so dragging right turns the wheel clockwise on screen.
        angle = Mathf.Clamp(angle + eventData.delta.x * screenSize, -maxAngle, maxAngle);
        transform.localEulerAngles = new Vector3(0f, 0f, -angle);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        held = false;
    }

    void Update()
    {
        // Nothing moves it back while it is held or already centred.
        if (held || angle == 0f)
            return;
        angle = Mathf.MoveTowards(angle, 0f, returnSpeed * Time.deltaTime);
        transform.localEulerAngles = new Vector3(0f, 0f, -angle);
    }
}
