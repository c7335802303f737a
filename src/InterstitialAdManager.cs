/*
 * Loads an interstitial at start and shows it on map loads that MapLoaded counts, freezing time
 * and audio while it is up. After counting a load, MapLoaded ignores further calls for 3 seconds
 * of scaled time. ShowAd can show a loading panel first and wait 2 real seconds. Closing the ad
 * reloads a new one, restores the volume from Prefs, and eases timeScale back up to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using System.Collections;

public class InterstitialAdManager : MonoBehaviour
{
    private InterstitialAd interstitial;

    public string AndroidAdUnitID = "ANDROID_INTERSTITIAL_AD_UNIT_ID";
    public string IosAdUnitID = string.Empty;

    public int loadMapTime = 1;

    bool increaseLoad = true, isEditor;

    void Start()
    {
        RequestInterstitial();

        if (Application.isEditor)
        {
            isEditor = true;
        }
    }

    public void MapLoaded()
    {
        if (increaseLoad)
        {
            loadMapTime += 1;

            // Starting from 1, the first counted load reaches 2 and shows an ad. After the reset
            // to 0, the next load reaches 1 and the one after that shows again.
            if (loadMapTime == 2)
            {
                loadMapTime = 0;
                ShowAd(true);
            }

            // LastLoad waits on scaled time, so if an ad has frozen the game, the 3-second lockout
            // only ends after time resumes.
            increaseLoad = false;
            StartCoroutine(LastLoad());
        }
    }

    IEnumerator LastLoad()
    {
        yield return new WaitForSeconds(3);

        increaseLoad = true;
    }

    private void RequestInterstitial()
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

        interstitial = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().AddTestDevice("TEST_DEVICE_ID").Build();

        interstitial.LoadAd(request);

        interstitial.OnAdClosed += OnAdClosed;
        interstitial.OnAdFailedToLoad += OnAdFailedToLoad;
    }

    public void ShowAd(bool showLoading)
    {
        // The ad is never shown in the editor or before it loads, and then time and volume are
        // left untouched.
        if (interstitial != null && interstitial.IsLoaded() && !isEditor)
        {
            if (showLoading)
            {
                GameObject.Find("UI").transform.Find("LoadingMap").gameObject.SetActive(true);
                StartCoroutine(ShowAdAfter());
            }
            else
            {
                interstitial.Show();
            }

            // A timeScale of 0 also halts WaitForSeconds coroutines, which is why ShowAdAfter
            // waits in real time.
            Time.timeScale = 0;
            Time.fixedDeltaTime = 0;
            AudioListener.volume = 0;
        }
    }

    IEnumerator ShowAdAfter()
    {
        yield return StartCoroutine(WaitForRealTime(2.0f)); 

        interstitial.Show();
    }

    public static IEnumerator WaitForRealTime(float delay)
    {
        while (true)
        {
            // realtimeSinceStartup ignores timeScale, so this wait still ends while the game is
            // frozen.
            float pauseEndTime = Time.realtimeSinceStartup + delay;
            while (Time.realtimeSinceStartup < pauseEndTime)
            {
                yield return 0;
            }
            break;
        }
    }

    private void OnAdClosed(object sender, System.EventArgs args)
    {
        GameObject.Find("UI").transform.Find("LoadingMap").gameObject.SetActive(false);

        interstitial.Destroy();
        RequestInterstitial();

        // Resumes from nearly stopped; FadeTimeScale adds 0.04 to the scale and 0.0008 to the
        // fixed step every 0.03 scaled seconds.
        Time.timeScale = 0.02f;
        Time.fixedDeltaTime = 0.0004f;
        AudioListener.volume = Prefs.Audio;
        StartCoroutine(FadeTimeScale());
    }

    private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
    }

    IEnumerator FadeTimeScale()
    {
        // From 0.02 the scale passes 1 after 25 steps (about 1.02). Both values are then set to
        // exact final ones, with the fixed step taken from RCC_Settings.
        while (Time.timeScale < 1)
        {
            Time.timeScale += 0.04f;
            Time.fixedDeltaTime += 0.0008f;

            yield return new WaitForSeconds(0.03f);
        }

        Time.fixedDeltaTime = RCC_Settings.instance.fixedTimeStep;
        Time.timeScale = 1;
    }
}
