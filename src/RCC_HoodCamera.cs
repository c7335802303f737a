/*
 * Switches the attached Rigidbody's interpolation off for one physics step and then back on, at
 * Start and whenever FixShake is called. Objects without a Rigidbody are left alone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hood camera. Performance configuration. No extra feautures.
/// </summary>
[AddComponentMenu("BoneCracker Games/Realistic Car Controller/Camera/Hood Camera")]
public class RCC_HoodCamera : MonoBehaviour
{

    void Start()
    {
        StartCoroutine("FixShakeDelayed");
    }

    public void FixShake()
    {
        StartCoroutine("FixShakeDelayed");
    }
    IEnumerator FixShakeDelayed()
    {

        if (!GetComponent<Rigidbody>())
            yield break;

        // Each yield waits for the end of a fixed update, so the two settings land in separate
        // physics steps.
        yield return new WaitForFixedUpdate();
        GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.None;
        yield return new WaitForFixedUpdate();
        GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate;

    }
}
