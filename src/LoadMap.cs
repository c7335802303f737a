using System;
using UnityEngine;

public class LoadMap : MonoBehaviour {

    bool isins, isunl;
    
    private void OnTriggerEnter(Collider other) {

        if (other.tag == "Player") {

            if (!isins) {

                bool isCity = false;
                string city = transform.name.Replace("Load", string.Empty);
                foreach (Custom.Cities myEnumMemberDeviceType in Enum.GetValues(typeof(Custom.Cities))) {
                    if (city == myEnumMemberDeviceType.ToString())
                        isCity = true;
                }

                GameObject.Find("Map").transform.Find((isCity ? "Cities/" : string.Empty) + city).gameObject.SetActive(true);

                Resources.UnloadUnusedAssets();
                AssetBundle.UnloadAllAssetBundles(true);

                if (Prefs.member) {
                    GameObject.Find("Assets/Ads/Interstitial").GetComponent<InterstitialAdManager>().MapLoaded();
                }
            }

            isins = true;
            isunl = false;
        }
    }

    private void OnTriggerExit(Collider other) {

        if (other.tag == "Player") {

            if (!isunl) {

                bool isCity = false;
                string city = transform.name.Replace("Load", string.Empty);
                foreach (Custom.Cities myEnumMemberDeviceType in Enum.GetValues(typeof(Custom.Cities))) {
                    if (city == myEnumMemberDeviceType.ToString())
                        isCity = true;
                }

                GameObject.Find("Map").transform.Find((isCity ? "Cities/" : string.Empty) + city).gameObject.SetActive(false);
            }

            isunl = true;
            isins = false;
        }
    }
}
