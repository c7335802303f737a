/*
 * Only holds road materials assigned in the inspector and has no behaviour of its own.
 */
using UnityEngine;

public class WeatherTs : MonoBehaviour
{
    public Material[] RoadMaterials;
}
