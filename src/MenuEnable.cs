/*
 * Pauses sound and camera control while a pause menu is open, then eases the game back to normal
 * speed. Enabled turns off the main camera's mouse orbit, mutes every AudioSource it finds, adds a
 * looping AudioSource that plays song, and shows MenuNav. Disabled does the reverse only while
 * this object is active in the hierarchy. It restarts time at slow motion and lets FadeTimeScale
 * ramp it up, and it destroys an AudioSource on this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuEnable : MonoBehaviour
{
    public AudioClip song;
    public GameObject MenuNav;

    public void Enabled()
    {//set up pause menu
        Camera.main.GetComponent<VehicleCameraController>().mouseOrbit.orbit = false;

        AudioSource[] allAudioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
        foreach (AudioSource audioS in allAudioSources)
        {
            audioS.mute = true;
        }
        // The music source is added after the muting loop, so it is not muted.
        AudioSource s = this.gameObject.AddComponent<AudioSource>();
        s.clip = song;
        s.volume = 0.7f;
        s.loop = true;
        s.Play();

        MenuNav.SetActive(true);
    }

    public void Disabled()
    {
        if (this.gameObject.activeInHierarchy == true)
        {
            Camera.main.GetComponent<VehicleCameraController>().mouseOrbit.orbit = true;

            AudioSource[] allAudioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
            foreach (AudioSource audioS in allAudioSources)
            {
                audioS.mute = false;
            }

            // The ratio matches: 0.0004 is 0.02 × 0.02, so the physics step scales with the time
            // scale.
            Time.timeScale = 0.02f;
            Time.fixedDeltaTime = 0.0004f;
            StartCoroutine(FadeTimeScale());
            Destroy(this.gameObject.GetComponent<AudioSource>());
            MenuNav.SetActive(false);
        }
    }

    /// <summary>
    /// Each pass adds 0.04 to timeScale and 0.0008 to fixedDeltaTime, keeping the 0.02 ratio.
    /// Starting from 0.02, about 25 passes reach 1.0 (0.02 + 25 × 0.04 = 1.02). WaitForSeconds
    /// counts scaled time, so the early waits take much longer in real time.
    /// </summary>
    IEnumerator FadeTimeScale()
    {
        while (Time.timeScale < 1.0f)
        {        
            Time.timeScale += 0.04f;
            Time.fixedDeltaTime += 0.0008f;
            yield return new WaitForSeconds(0.03f);
        }
        // Make sure timeScale ends at exactly 1.
        Time.fixedDeltaTime = RCC_Settings.instance.fixedTimeStep;
        Time.timeScale = 1.0f;
    }
}
