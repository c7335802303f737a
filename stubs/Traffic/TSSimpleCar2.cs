// Stand-in for the Traffic package's TSSimpleCar2 (the asset-store package is not here): a traffic car, plain; written from the game's callers.
using UnityEngine;

public class TSSimpleCar2 : MonoBehaviour
{
    public bool hasTrailer;
    public GameObject trailer;
}
