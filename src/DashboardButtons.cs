/*
 * Dashboard service actions pass their price and rewarded flag to RepairAndGas; the fuel one also
 * hides Fuel/FuelRunOut and calls KillOrStartEngine(true).
 */
using UnityEngine;

public class DashboardButtons : MonoBehaviour
{
    public void GasService(bool isRewarded, float price)
    {
        RepairAndGas.RestoreFuel(price, isRewarded);
        transform.Find("Fuel/FuelRunOut").gameObject.SetActive(false);
        FindObjectOfType<RCC_CarControllerV3>().KillOrStartEngine(true);
    }

    public void RepairService(bool isRewarded, float price)
    {
        RepairAndGas.RestoreDamage(price, isRewarded);
    }
}
