/*
 * Loads a rewarded video through the shared RewardBasedVideoAd instance and grants the reward
 * named by type once it is earned. type picks the game method that RewardUser calls. It also picks
 * the UI button that ShowAd and OnAdFailedToLoad relabel and disable when no video is available.
 * Each close requests the next video, so a new one starts loading after every viewing.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;
using UnityEngine.UI;

public class RewardedAdsManager : MonoBehaviour
{
    private RewardBasedVideoAd rewardBasedVideo;

    public string AndroidAdUnitID = "ANDROID_REWARDED_AD_UNIT_ID";
    public string IosAdUnitID = string.Empty;
    public string type = string.Empty;

    public void Start()
    {
        // Instance is shared, so the events come from one object however many components
        // subscribe; each handler acts on its own type.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;
        this.RequestRewardedVideo();
    }

    void RequestRewardedVideo()
    {
        string adUnitId = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            adUnitId = AndroidAdUnitID;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            adUnitId = IosAdUnitID;
        }

        AdRequest request = new AdRequest.Builder().AddTestDevice("TEST_DEVICE_ID").Build();
        rewardBasedVideo.LoadAd(request, adUnitId);
        // Removing before adding keeps each handler attached once even though this method runs
        // again after every close. Removing a handler that was never added does nothing.
        rewardBasedVideo.OnAdRewarded -= this.RewardUser;
        rewardBasedVideo.OnAdClosed -= this.OnClosed;
        rewardBasedVideo.OnAdFailedToLoad -= OnAdFailedToLoad;
        rewardBasedVideo.OnAdRewarded += this.RewardUser;
        rewardBasedVideo.OnAdClosed += this.OnClosed;
        rewardBasedVideo.OnAdFailedToLoad += OnAdFailedToLoad;
    }

    public void ShowAd()
    {
        // When no video is loaded, the current type's button is disabled with a note; a type
        // outside the listed ones changes nothing.
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
        else
        {
            if (type == "Rescue")
            {
                GameObject.Find("UI/RescueMenu/Window/Video/Text").GetComponent<Text>().text = "Ad not loaded";
                GameObject.Find("UI/RescueMenu/Window/Video").GetComponent<Button>().interactable = false;
            }
            else if (type == "Repair" || type == "Gas" || type == "GasService" || type == "RepairService")
            {
                GameObject.Find("UI/RepairGas/Bg/Watch/Text").GetComponent<Text>().text = "Ad not loaded";
                GameObject.Find("UI/RepairGas/Bg/Watch").GetComponent<Button>().interactable = false;
            }
        }
    }

    public void RewardUser(object sender, Reward args)
    {
        // Each known type maps to exactly one reward call, always passing true; an unrecognised
        // type grants nothing.
        if (type == "Rescue")
        {
            GameObject.Find("UI/RescueMenu").GetComponent<RescueTruck>().Rescue(true);
        }
        else if (type == "Repair")
        {
            FindObjectOfType<RepairAndGas>().Repair(true);
        }
        else if (type == "Gas")
        {
            FindObjectOfType<RepairAndGas>().Gas(true);
        }
        else if (type == "GasService")
        {
            FindObjectOfType<DashboardButtons>().GasService(true, 0);
        }
        else if (type == "RepairService")
        {
            FindObjectOfType<DashboardButtons>().RepairService(true, 0);
        }
    }

    public void OnClosed(object sender, EventArgs args)
    {
        // The next video is requested on close, not on reward, so skipping a video also triggers a
        // reload.
        RequestRewardedVideo();
    }

    public void OnAdFailedToLoad(object sender, EventArgs args)
    {
        // Uses the same buttons as ShowAd but labels them "Video Error"; nothing in this component
        // re-enables them afterwards.
        if (type == "Rescue")
        {
            GameObject.Find("UI/RescueMenu/Window/Video/Text").GetComponent<Text>().text = "Video Error";
            GameObject.Find("UI/RescueMenu/Window/Video").GetComponent<Button>().interactable = false;
        }
        else if (type == "Repair" || type == "Gas" || type == "GasService" || type == "RepairService")
        {
            GameObject.Find("UI/RepairGas/Bg/Watch/Text").GetComponent<Text>().text = "Video Error";
            GameObject.Find("UI/RepairGas/Bg/Watch").GetComponent<Button>().interactable = false;
        }
    }
}
