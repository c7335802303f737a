/*
 * When a collider tagged Player enters this trigger, saves this GameObject's name as
 * Prefs.CurrentCity.
 */
using UnityEngine;

public class SetCity : MonoBehaviour
{
    public Job[] jobs;

    [System.Serializable]
    public class Job
    {
        public Custom.Cities City;
        public int Km;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
            Prefs.CurrentCity = name;
    }
}
