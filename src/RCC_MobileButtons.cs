/*
 * Activates only the controller set at the index saved in Prefs.Controller, on start and whenever
 * ChangeController saves a new choice. An index outside the array hides every set.
 */
using UnityEngine;

public class RCC_MobileButtons : MonoBehaviour
{
    public float sensitivity;
    public GameObject[] controllerSets;

    void Start()
    {
        ChangeController(Prefs.Controller);
    }

    public void ChangeController(int i)
    {
        Prefs.Controller = i;
        for (int j = 0; j < controllerSets.Length; j++)
        {
            controllerSets[j].SetActive(j == i);
        }
    }
}
