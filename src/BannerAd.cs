/*
 * Shows and hides a top-of-screen Google Mobile Ads banner on a repeating timer. A coroutine ticks
 * about once a second, requests a banner once showAfter ticks have passed, and destroys it after
 * showTime more ticks. Requesting a banner stops the coroutine. The banner's loaded or failed
 * callback then restarts it, with the counters as they were set just before the request. isShowing
 * and isRequested tell whether it is waiting to request a banner or counting down one already
 * shown.
 */
using System.Collections;
using UnityEngine;
using GoogleMobileAds.Api;

public class BannerAd : MonoBehaviour
{
    public BannerView bannerView;

    public string AndroidAdUnitID = "ANDROID_BANNER_AD_UNIT_ID";
    public string IosAdUnitID = string.Empty;

    public bool SetCustomSize; 
    public int width = 320;
    public int height = 50;

    /// <summary>
    /// Counts ticks of WaitForSeconds, which runs on scaled game time, so a timeScale of 0 pauses
    /// the count; it is reset to 0 at each request and each destroy.
    /// </summary>
    private int timer;
    private int showAfter = 30;
    private int showTime = 45;

    /// <summary>
    /// Cached so the loop reuses one wait object instead of allocating a new one every tick.
    /// </summary>
    private WaitForSeconds shortWait = new WaitForSeconds(1);

    private bool isCorotineActive = true;

    public bool isShowing;
    private bool isRequested;

    private void Start()
    {
        StartCoroutine(BannerUpdate());
    }

    IEnumerator BannerUpdate()
    {
        while (isCorotineActive)
        {
            // isShowing is set before the load result is known, so a banner that fails to load
            // still waits out showTime before the reset.
            if (isShowing)
            {
                if (timer >= showTime)
                {
                    bannerView.Destroy();
                    timer = 0;
                    isShowing = false;
                    isRequested = false;
                }
            }
            else
            {
                if (timer >= showAfter && !isRequested)
                {
                    isRequested = true;
                    isShowing = true;
                    // Only the first wait is 30 ticks; every later gap between a destroy and the
                    // next request is 77.
                    showAfter = 77;
                    timer = 0;
                    RequestBanner();
                }
            }

            timer += 1;

            yield return shortWait;
        }
    }

    void RequestBanner()
    {
        // Clearing the flag also ends the loop at its next check, so no tick runs until OnAdLoaded
        // or OnAdFailed starts a fresh coroutine.
        isCorotineActive = false;
        StopAllCoroutines();

        string adUnitId = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            adUnitId = AndroidAdUnitID;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            adUnitId = IosAdUnitID;
        }

        AdSize adSize = AdSize.Banner;
        if (SetCustomSize)
        {
            adSize = new AdSize(width, height);
        }

        bannerView = new BannerView(adUnitId, adSize, AdPosition.Top);
        AdRequest request = new AdRequest.Builder().AddTestDevice("TEST_DEVICE_ID").Build();

        bannerView.LoadAd(request);

        this.bannerView.OnAdFailedToLoad += OnAdFailed;
        this.bannerView.OnAdLoaded += OnAdLoaded;
    }

    private void OnAdLoaded(object sender, System.EventArgs args)
    {
        StopAllCoroutines();
        isCorotineActive = true;
        StartCoroutine(BannerUpdate());
    }

    private void OnAdFailed(object sender, System.EventArgs args)
    {
        StopAllCoroutines();
        isCorotineActive = true;
        StartCoroutine(BannerUpdate());
    }

    void OnDisable()
    {
        if (bannerView != null)
            bannerView.Destroy();
    }
}
