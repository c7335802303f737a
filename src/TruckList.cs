/*
 * Drives menu display. SetNavTruck shows only the child of Assets/MenuNavigation/Tractor whose
 * name matches. SetList fills each list entry named after a Trailers item with its level text, and
 * shows that entry's bought marker as Prefs reports.
 */
using UnityEngine;
using UnityEngine.UI;

public class TruckList : MonoBehaviour
{
    public Truck[] Trailers;

    [System.Serializable]
    public class Truck
    {
        public string Name;
        public int Level;
        public Sprite Image;
    }

    public void SetNavTruck(string name)
    {
        foreach (Transform truck in GameObject.Find("Assets").transform.Find("MenuNavigation/Tractor"))
        {
            truck.gameObject.SetActive(truck.name == name);
        }
    }

    public void SetList()
    {
        foreach (Truck t in Trailers)
        {
            Transform entry = transform.Find("List/" + t.Name);
            entry.Find("Lvl").GetComponent<Text>().text = "Lvl " + t.Level;
            entry.Find("Bought").gameObject.SetActive(Prefs.GetTruckBought(t.Name));
        }
    }
}
