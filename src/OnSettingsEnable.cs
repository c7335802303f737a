/*
 * Runs each time the settings panel is enabled. It pauses the game, handles the banner ad
 * according to Prefs.member, and loads saved preferences into the tab controls. Before writing
 * toggle and slider values, it clears triggerChange on the SettingMenuButtons under each tab, so
 * OnClicked ignores those writes. It sets the flag back afterward. On enable it calls
 * MenuEnable.Enabled on "UI/Pause", and OnDisable calls Disabled on it and may show the banner
 * again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.Rendering;

public class OnSettingsEnable : MonoBehaviour
{
    public GameObject settings;
    public GameObject nav;
    public GameObject controls;
    public GameObject garage;
    /// <summary>
    /// Read only in OnDisable, where it decides whether the banner is shown again.
    /// </summary>
    public bool showAd = true;

    /// <summary>
    /// Found in OnEnable and reused in OnDisable.
    /// </summary>
    GameObject pause;
    GameObject bannerAd;

    /// <summary>
    /// One-shot flags. The Purchaser call runs once per component lifetime. The profile image is
    /// retried on each enable until it is set.
    /// </summary>
    bool isProfileImgSet;
    bool isStoreSet;

    void OnEnable()
    {
        if(!isStoreSet)
        {
            this.transform.Find("Iap").GetComponent<Purchaser>().Destroy();
            isStoreSet = true;
        }
        
        // When Prefs.member is true, the banner is hidden. When it is false, the RemoveAds header
        // object is deactivated instead.
        if(Prefs.member)
        {
            if(bannerAd == null)
            {
                // Looked up on the first member enable and cached after that.
                bannerAd = GameObject.Find("Assets/Ads").transform.Find("Banner").gameObject;
            }
            if(bannerAd.GetComponent<BannerAd>().isShowing)
                bannerAd.GetComponent<BannerAd>().bannerView.Hide();
        }
        else
        {
            GameObject.Find("UI/SettingsPanel/Header/RemoveAds").SetActive(false);
        }

        SetTrigger(false, settings);
        SetTrigger(false, nav);
        SetTrigger(false, controls);
        SetTrigger(false, garage);

        // Enabled mutes scene audio, starts the menu music and shows MenuNav.
        pause = GameObject.Find("UI/Pause");
        pause.GetComponent<MenuEnable>().Enabled();

        int savedController = Prefs.Controller;
        // The saved controller index maps 0 to "Button", 1 to "Tilt" and any other value to
        // "Steering". These match the ChangeController indices used in SettingMenuButtons.
        controls.transform.Find("Controllers/" + (savedController == 0 ? "Button" : (savedController == 1 ? "Tilt" : "Steering"))).GetComponent<Toggle>().isOn = true;
        controls.transform.Find("Sensitivity/Slider").GetComponent<Slider>().value = Prefs.Sensitivity;

        float savedResolution = Prefs.Resolution;
        // The resolution value maps 1 to "100", 1.5 to "75" and any other value to "50". These are
        // the reverse of the values SettingMenuButtons passes to SetResolution (1.0, 1.5 and 2.0).
        settings.transform.Find("Resolution/" + (savedResolution == 1f ? "100" : (savedResolution == 1.5f ? "75" : "50"))).GetComponent<Toggle>().isOn = true;
        
        string savedQuality = Prefs.Quality;
        // An unrecognised quality string selects "Low".
        settings.transform.Find("Graphics/" + (savedQuality == "High" ? "High" : (savedQuality == "Medium" ? "Medium" : "Low"))).GetComponent<Toggle>().isOn = true;
        string savedShadow = Prefs.Shadows;
        // Any shadow value other than "On" selects "Off".
        settings.transform.Find("Shadows/" + (savedShadow == "On" ? "On" : "Off")).GetComponent<Toggle>().isOn = true;

        settings.transform.Find("Sound/Slider").GetComponent<Slider>().value = Prefs.Audio;
        settings.transform.Find("PostEffects/" + (Prefs.PostEffects ? "On" : "Off")).GetComponent<Toggle>().isOn = true;

        nav.GetComponent<JobList>().SetCurrentJobMenu();
        garage.transform.Find("Garage").GetComponent<TruckList>().SetNavTruck(Prefs.CurrentTruck);

        // The game stays frozen while the panel is open. MenuEnable.Disabled later resets time to
        // slow motion and ramps it back up.
        Time.timeScale = 0.0f;
        Time.fixedDeltaTime = 0f;

        nav.transform.Find("Panel/Profile/Panel/Balance").GetComponent<Text>().text = TsTools.MoneyStr(Prefs.Money);
        nav.transform.Find("Panel/Profile/Panel/Experience").GetComponent<Text>().text = Prefs.Level.ToString();
        nav.transform.Find("Panel/Header/Name").GetComponent<Text>().text = Prefs.Player;
        // The cast forces floating-point division. For example, Xp 30 with XpToLevelUp 120 fills
        // the ring to 0.25.
        nav.transform.Find("Panel/Profile/Panel/Logo/Ring").GetComponent<Image>().fillAmount = (float)Prefs.Xp / Prefs.XpToLevelUp;

        SetTrigger(true, settings);
        SetTrigger(true, nav);
        SetTrigger(true, controls);
        SetTrigger(true, garage);

        // The truck list is rebuilt only when the garage tab is the active tab.
        if(garage.activeSelf)
        {
            garage.transform.Find("Garage").GetComponent<TruckList>().SetList();
        }

        // GameObject.Find returns only active objects, so once this is deactivated, later lookups
        // return null and the step is skipped.
        if(GameObject.Find("UI/Transition"))
        {
            GameObject.Find("UI/Transition").SetActive(false);
        }

        if(!isProfileImgSet && Social.localUser.authenticated && Social.localUser.image != null)
        {
            nav.transform.Find("Panel/Profile/Panel/Logo/Mask/Logo").GetComponent<RawImage>().texture = Social.localUser.image;
            isProfileImgSet = true;
        }
        
        // Passing true to UnloadAllAssetBundles also unloads objects already loaded from the
        // bundles.
        Resources.UnloadUnusedAssets();
        AssetBundle.UnloadAllAssetBundles(true);
    }

    /// <summary>
    /// Searches only the children and grandchildren of item. A SettingMenuButtons component nested
    /// deeper is not affected.
    /// </summary>
    void SetTrigger(bool trigger, GameObject item)
    {
        foreach(Transform t in item.transform)
        {
           foreach(Transform tt in t.transform)
           {
                if(tt.GetComponent<SettingMenuButtons>() != null)
                    tt.GetComponent<SettingMenuButtons>().triggerChange = trigger;
           }
        }
    }
    void OnDisable()
    {
        pause.GetComponent<MenuEnable>().Disabled();
        // The Unity null check on bannerAd skips this when it was never looked up, as on
        // non-member opens.
        if(showAd && Prefs.member && bannerAd && bannerAd.GetComponent<BannerAd>().isShowing)
            bannerAd.GetComponent<BannerAd>().bannerView.Show();
    }
}
