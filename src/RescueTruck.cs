/*
 * Runs the roadside-rescue menu and moves the truck. ShowUI freezes time and describes the offer,
 * HideUI restores time, and Video asks the rewarded-ad manager for a rescue ad. Rescue teleports
 * the truck alone to the nearest spawn point, or, with a trailer connected, moves truck and
 * trailer to the nearest navigation-path point and recouples them. It then charges 500 unless the
 * rescue was rewarded, and calls HideUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class RescueTruck : MonoBehaviour
{

    public void ShowUI() {

        // A zero time scale and a zero fixed step halt the game and its physics while the menu is
        // open; HideUI restores both.
        Time.timeScale = 0f;
        Time.fixedDeltaTime = 0f;
        GameObject.Find("UI").transform.Find("RescueMenu").gameObject.SetActive(true);

        // With a trailer connected, the text names no place, because Rescue then uses the nearest
        // navigation point instead of a spawn point.
        if (Prefs.IsTrailerContacted) {
            GameObject.Find("UI/RescueMenu/Window/Text").GetComponent<Text>().text =
                "Road assistance will take your vehicle to the road for " +
                TsTools.MoneyStr(500) +
                " \r\n\r\n Alternatively you can watch an ad video for <color=#008000ff>free</color> assistance";
        } else {

            Transform player = FindObjectOfType<RCC_CarControllerV3>().transform;
            Transform locations = GameObject.Find("Areas/SpawnPoints").transform;

            // The large starting distance lets the first spawn point checked become the nearest.
            // Rescue repeats the same nearest-by-TrailerSpawn search, so the named location
            // matches the one actually used.
            float dist = 1500000f;
            string loc = string.Empty;

            foreach (Transform location in locations) {
                float d = Vector3.Distance(location.Find("TrailerSpawn").transform.position, player.position);
                if (d < dist) {
                    dist = d;
                    loc = location.name;
                }
            }

            GameObject.Find("UI/RescueMenu/Window/Text").GetComponent<Text>().text =
                "Road assistance will take your vehicle to " + loc + " for " +
                TsTools.MoneyStr(500) +
                " \r\n\r\n Alternatively you can watch an ad video for <color=#008000ff>free</color> assistance";
        }

        GameObject.Find("UI/RescueMenu/Window/Yes/Text").GetComponent<Text>().text = "Pay " + TsTools.MoneyStr(500);
        GameObject.Find("UI/RescueMenu/Window/Video/Text").GetComponent<Text>().text = "Watch Video";
        GameObject.Find("UI/RescueMenu/Window/Video").GetComponent<Button>().interactable = true;
    }

    public void HideUI() {
        Time.timeScale = 1f;
        // The physics step is restored from the RCC settings rather than set to a fixed value.
        Time.fixedDeltaTime = RCC_Settings.instance.fixedTimeStep;
        GameObject.Find("UI").transform.Find("RescueMenu").gameObject.SetActive(false);
    }

    public void Video() {

        RewardedAdsManager rewardedAds = GameObject.Find("Assets/Ads/RewardedVideo").GetComponent<RewardedAdsManager>();
        rewardedAds.type = "Rescue";
        rewardedAds.ShowAd();
    }

    /// <summary>
    /// When isRewarded is true, the 500 charge is skipped; both paths end in HideUI.
    /// </summary>
    public void Rescue(bool isRewarded) {

        GameObject playerTruck = FindObjectOfType<RCC_CarControllerV3>().gameObject;

        if (!Prefs.IsTrailerContacted) {

            Transform locations =
                GameObject.Find("Areas/SpawnPoints").transform;

            string newLoc = string.Empty;
            Transform myLocation = null;

            float dist = 1500000f;

            // Distance is measured to each spawn point's TrailerSpawn, but the truck is placed at
            // that spawn point's TruckSpawn.
            foreach (Transform location in locations) {
                float d = Vector3.Distance(location.Find("TrailerSpawn").transform.position, playerTruck.transform.position);
                if (d < dist) {
                    dist = d;
                    newLoc = location.name;
                    myLocation = location.Find("TruckSpawn").transform;
                }
            }

            // Zeroing velocity and sleeping the body before the teleport, then waking it
            // afterward, keeps old momentum from carrying over to the new position.
            playerTruck.GetComponent<Rigidbody>().Sleep();
            playerTruck.GetComponent<Rigidbody>().velocity = Vector3.zero;
            playerTruck.transform.Find("Chassis/Head").GetComponent<Rigidbody>().velocity = Vector3.zero;
            playerTruck.transform.position = myLocation.position;
            playerTruck.transform.rotation = myLocation.rotation;
            playerTruck.transform.Find("Chassis/Head").transform.localPosition = new Vector3(0f, 1.85f, 1.7f);
            // The cab is reset to a fixed local pose. The four trucks named here get a -90° X
            // rotation, and all other trucks get none.
            playerTruck.transform.Find("Chassis/Head").transform.localRotation =
                (playerTruck.name == "Daf" || playerTruck.name == "Iveco" || playerTruck.name == "Ford" || playerTruck.name == "Renault") ?
                Quaternion.Euler(-90f, 0f, 0f) :
                Quaternion.identity;

            playerTruck.GetComponent<Rigidbody>().WakeUp();

        } else {

            GameObject playerTrailer = GameObject.FindWithTag("Trailer");
            Transform locations =
                GameObject.Find("NavigationPath").transform;

            float dist = 1500000f;
            Transform location = null;
            bool needToTurn = false;

            // Every child of every child of NavigationPath is a candidate. needToTurn follows the
            // nearest point and is true when its path has IsArrowsStraight off or its name
            // contains "enter" in any case.
            foreach (Transform navPath in locations) {
                foreach (Transform loc in navPath.transform) {
                    float d = Vector3.Distance(loc.position, playerTruck.transform.position);
                    if (d < dist) {
                        dist = d;
                        location = loc;
                        if ((navPath.GetComponent<NavigationPath>() && !navPath.GetComponent<NavigationPath>().IsArrowsStraight) || navPath.name.ToLower().Contains("enter"))
                            needToTurn = true;
                        else
                            needToTurn = false;
                    }
                }
            }

            // Orientation is baked on the chosen segment before its rotation is copied to the
            // truck.
            location.GetComponent<FluffyUnderware.Curvy.CurvySplineSegment>().BakeOrientation(true);

            playerTruck.GetComponent<Rigidbody>().velocity = Vector3.zero;
            playerTruck.GetComponent<Rigidbody>().Sleep();

            playerTruck.transform.Find("Chassis/Head").GetComponent<Rigidbody>().velocity = Vector3.zero;
            playerTruck.transform.Find("Chassis/Head").GetComponent<Rigidbody>().Sleep();

            playerTrailer.GetComponent<Rigidbody>().velocity = Vector3.zero;
            playerTrailer.GetComponent<Rigidbody>().Sleep();

            // The truck is placed 3 units below the path point.
            playerTruck.transform.position = new Vector3(location.position.x, location.position.y - 3, location.position.z);

            playerTruck.transform.Find("Chassis/Head").transform.localPosition = new Vector3(0f, 1.85f, 1.7f);
            playerTruck.transform.Find("Chassis/Head").transform.localRotation =
                (playerTruck.name == "Daf" || playerTruck.name == "Iveco" || playerTruck.name == "Ford" || playerTruck.name == "Renault") ?
                Quaternion.Euler(-90f, 0f, 0f) :
                Quaternion.identity;

            playerTruck.transform.rotation = location.rotation;

            playerTruck.GetComponent<Rigidbody>().WakeUp();
            playerTruck.transform.Find("Chassis/Head").GetComponent<Rigidbody>().WakeUp();
            playerTrailer.GetComponent<Rigidbody>().WakeUp();

            // The 180° turn happens before the trailer copies the truck's rotation, so both end up
            // facing the same way.
            if (needToTurn) {
                playerTruck.transform.Rotate(0, 180, 0);
            }
                
            playerTrailer.transform.rotation = playerTruck.transform.rotation;
            Vector3 truckConnectPoint = playerTruck.transform.Find("Static/ConnectPoint").transform.position;
            Vector3 trailerConnectPoint = playerTrailer.transform.Find("Static/ConnectPoint").localPosition;
            // The trailer is offset from the truck's world connect point by its own connect
            // point's depth and absolute height. That offset is rotated by the trailer's yaw minus
            // 180°, so the trailer lands behind the truck.
            playerTrailer.transform.position =
                truckConnectPoint +
                (Quaternion.Euler(0, playerTrailer.transform.eulerAngles.y - 180, 0) * new Vector3(0, Mathf.Abs(trailerConnectPoint.y), trailerConnectPoint.z));

            playerTrailer.GetComponent<Rigidbody>().isKinematic = false;

            // The joint anchor is rebuilt from the local height and depth of the truck's connect
            // point, with x fixed at 0.
            playerTrailer.GetComponent<ConfigurableJoint>().connectedAnchor =
                new Vector3(0,
                    playerTruck.transform.Find("Static/ConnectPoint").transform.localPosition.y,
                    playerTruck.transform.Find("Static/ConnectPoint").transform.localPosition.z);

            // Within 15 units of the point, the parent object of any collider named "Player
            // Sensor" is deactivated.
            Collider[] hitColliders = Physics.OverlapSphere(location.position, 15f);
            foreach (Collider collider in hitColliders) {
                if (collider.name == "Player Sensor")
                    collider.transform.parent.gameObject.SetActive(false);
            }
        }

        // The 500 charge is recorded both as a deduction from Money and as an addition to
        // MoneySpent.
        if (!isRewarded) {
            Prefs.Money -= 500;
            Prefs.MoneySpent += 500;
        }

        HideUI();
    }
}
