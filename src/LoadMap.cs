/*
 * Shows a map section while the player is inside this trigger and hides it when the player leaves.
 * The section name is this object's name with every "Load" removed. It is looked up under
 * Map/Cities when it matches a Custom.Cities value, and directly under Map otherwise.
 */
using System;
using UnityEngine;

public class LoadMap : MonoBehaviour {

    bool isInside, isUnloaded;
    
    private void OnTriggerEnter(Collider other) {

        if (other.tag == "Player") {

            // isInside stops a second player collider from loading the section again while the
            // player is already inside.
            if (!isInside) {

                bool isCity = false;
                string city = transform.name.Replace("Load", string.Empty);
                foreach (Custom.Cities knownCity in Enum.GetValues(typeof(Custom.Cities))) {
                    if (city == knownCity.ToString())
                        isCity = true;
                }

                GameObject.Find("Map").transform.Find((isCity ? "Cities/" : string.Empty) + city).gameObject.SetActive(true);

                Resources.UnloadUnusedAssets();
                // Passing true also unloads the objects that were loaded from the bundles.
                AssetBundle.UnloadAllAssetBundles(true);

                if (Prefs.member) {
                    GameObject.Find("Assets/Ads/Interstitial").GetComponent<InterstitialAdManager>().MapLoaded();
                }
            }

            isInside = true;
            isUnloaded = false;
        }
    }

    private void OnTriggerExit(Collider other) {

        if (other.tag == "Player") {

            // Mirrors the enter path, so the same name resolves to the same child here.
            if (!isUnloaded) {

                bool isCity = false;
                string city = transform.name.Replace("Load", string.Empty);
                foreach (Custom.Cities knownCity in Enum.GetValues(typeof(Custom.Cities))) {
                    if (city == knownCity.ToString())
                        isCity = true;
                }

                GameObject.Find("Map").transform.Find((isCity ? "Cities/" : string.Empty) + city).gameObject.SetActive(false);
            }

            isUnloaded = true;
            isInside = false;
        }
    }
}
