/*
 * On each collision, lowers the saved truck or trailer health by impact speed / 1000, never below
 * 0. Only truck damage refreshes its dashboard gauge.
 */
using UnityEngine;
using UnityEngine.UI;

public class TruckDamage : MonoBehaviour
{
    public bool isTrailer;

    void OnCollisionEnter(Collision collision)
    {
        // An impact at 50 units per second removes 0.05.
        float hit = collision.relativeVelocity.magnitude / 1000f;
        if (isTrailer)
        {
            Prefs.TrailerDamage = Mathf.Max(0f, Prefs.TrailerDamage - hit);
            return;
        }
        Prefs.TruckDamage = Mathf.Max(0f, Prefs.TruckDamage - hit);
        GameObject.Find("UI/DashBoard/TruckDamage/Radial").GetComponent<Image>().fillAmount = Prefs.TruckDamage;
    }
}
