/*
 * Sets truck damage or fuel back to full and resets its dashboard gauge. Unless the refill is a
 * reward, it then charges a price that grows with how much was missing: up to 1000 for a repair,
 * up to 500 for fuel.
 */
using UnityEngine;
using UnityEngine.UI;

public class RepairAndGas : MonoBehaviour
{
    public void Repair(bool isRewarded)
    {
        // A TruckDamage of 1 means undamaged, so 0.25 gives a price of (1 - 0.25) * 1000 = 750.
        RestoreDamage((1f - Prefs.TruckDamage) * 1000f, isRewarded);
    }

    public void Gas(bool isRewarded)
    {
        // The dashboard lowers the gauge as fuel is used; Prefs.Fuel is saved only with the game.
        RestoreFuel((1f - GameObject.Find("UI/DashBoard/Fuel/Radial").GetComponent<Image>().fillAmount) * 500f, isRewarded);
    }

    public static void RestoreDamage(float price, bool isRewarded)
    {
        Prefs.TruckDamage = 1f;
        GameObject.Find("UI/DashBoard/TruckDamage/Radial").GetComponent<Image>().fillAmount = 1f;
        Pay(price, isRewarded);
    }

    public static void RestoreFuel(float price, bool isRewarded)
    {
        Prefs.Fuel = 1f;
        GameObject.Find("UI/DashBoard/Fuel/Radial").GetComponent<Image>().fillAmount = 1f;
        Pay(price, isRewarded);
    }

    static void Pay(float price, bool isRewarded)
    {
        // Rewarded refills are free. Paid ones lower Money and raise MoneySpent by the same price.
        if (!isRewarded)
        {
            Prefs.Money -= price;
            Prefs.MoneySpent += price;
        }
    }
}
