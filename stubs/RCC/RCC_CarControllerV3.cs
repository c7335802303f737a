// Stand-in for the RCC package's RCC_CarControllerV3 (the asset-store package is not here): no vehicle physics, fields hold what is set; written from the game's callers.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public float speed;
    public float engineRPM;
    public int currentGear;
    public int direction = 1;
    public bool changingGear;
    public float currentConsumption;
    public bool engineRunning;
    public bool canControl = true;

    public void KillOrStartEngine(bool state) => engineRunning = state;
}
