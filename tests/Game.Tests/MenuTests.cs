/*
 * Each test boots the scene for 0.1 s, opens the pause menu by clicking UI/Pause and clicks
 * through the settings panel, its tabs and the job market by path, using the prefixes S, N, J, C
 * and M. Job tests chain helpers in order: List opens the market, Pick selects an entry and
 * presses GetJob, and Take confirms with Yes. Delivery tests go Resume, Hitch and Park, then press
 * the autopark button or slider. Results are read from Prefs, Time.timeScale and UI text, and most
 * tests end by requiring EngineHost.Errors to be empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

// The pause menu, settings, job market, jobs and deliveries, the menu map and the debug text.
public class MenuTests
{
    /// <summary>
    /// Prefixes nest: N and C extend S, and J extends N, so J is UI/SettingsPanel/Navigation/Jobs/.
    /// </summary>
    const string S = "UI/SettingsPanel/", N = S + "Navigation/", J = N + "Jobs/", C = N + "Panel/CurrentJob/", M = "Assets/MenuNavigation/";

    static void Boot(Action prefs = null)
    {
        Play.Empty();
        prefs?.Invoke();
        PlayScene.Build();
        EngineHost.Run(0.1f);
    }

    static void Open()
    {
        Play.Click("UI/Pause");
        EngineHost.Frame(0.1f);
    }

    /// <summary>
    /// Splits at the first slash, finds the root with GameObject.Find and the rest with
    /// Transform.Find; with no slash, IndexOf gives -1 and Substring(0) looks for a child named
    /// like the root. A missing root or child throws NullReferenceException.
    /// </summary>
    static T G<T>(string p) => GameObject.Find(p.Split('/')[0]).transform.Find(p.Substring(p.IndexOf('/') + 1)).GetComponent<T>();

    static string Tx(string p) => G<Text>(p).text;

    static bool On(string p) => GameObject.Find(p)?.activeInHierarchy == true;

    static string Lines(string prefix, params string[] names) => string.Join("|", names.Select(n => Tx(prefix + n)));

    /// <summary>
    /// Reads activeSelf, so a child counts as on by its own flag even when a parent is off, unlike
    /// On.
    /// </summary>
    static bool Act(Transform t, string p) => t.Find(p).gameObject.activeSelf;

    static string Tt(Transform t, string p) => t.Find(p).GetComponent<Text>().text;

    /// <summary>
    /// Re-read on every call, so it reflects the list after each refresh.
    /// </summary>
    static Transform[] Entries => GameObject.Find(J + "ScrollView/Viewport/Content").transform.Cast<Transform>().ToArray();

    /// <summary>
    /// First throws InvalidOperationException when no entry is headed "To " + city.
    /// </summary>
    static Transform Entry(string city) => Entries.First(t => Tt(t, "Header/Text") == "To " + city);

    static void List()
    {
        Open();
        Play.Click(N + "Panel/NoJob/FindJob");
    }

    static void Pick(Transform entry)
    {
        // GetJob then opens either the confirm dialog or a refusal (see
        // JobRefusalsNameTheMissingLevelOrTrailer).
        entry.GetComponent<Button>().onClick.Invoke();
        Play.Click(J + "GetJob/Button");
    }

    static void Take(string city)
    {
        List();
        Pick(Entry(city));
        Play.Click(J + "Warn/Sure/Yes");
        // One frame runs after Yes before callers check the new job.
        EngineHost.Frame(0.1f);
    }

    static Transform Truck => GameObject.Find("Truck/Renault").transform;

    static Transform Trailer => GameObject.FindWithTag("Trailer").transform;

    // Resumes a saved Berlin-Prague job, its trailer not yet hitched.
    static void Resume(float reward, float damage)
    {
        Boot(() =>
        {
            Play.Job(reward);
            Prefs.TrailerDamage = damage;
            Social.localUser.Authenticate(ok => { });
        });
        // Money is zeroed after the boot, so the delivery tests read the payout alone as the
        // balance.
        Prefs.Money = 0;
    }

    // Backs the truck onto the trailer and clicks ConnectTrailer.
    static void Hitch()
    {
        Truck.rotation = Trailer.rotation;
        // 9.4 ahead of the trailer in its own frame is where the connect button appears, the point
        // DrivingTests also uses; the assertion fails the calling test if it does not.
        Truck.position = Trailer.TransformPoint(new Vector3(0, 0, 9.4f));
        EngineHost.Frame(0.1f);
        Assert.True(On("UI/Controls/ConnectTrailer"));
        Play.Click("UI/Controls/ConnectTrailer");
    }

    // Drives truck and trailer to a point of Prague's park spot, the trailer turned by yaw from the spot's heading.
    static void Park(Vector3 local, float yaw)
    {
        Transform spot = GameObject.Find("Areas/DeliverAreas/Prague/ParkSpot(Clone)").transform;
        // Both bodies share one heading, and the truck goes 8.8 ahead of the trailer, the gap the
        // hitched trailer keeps in DrivingTests.
        Trailer.rotation = Truck.rotation = Quaternion.Euler(0, spot.eulerAngles.y + yaw, 0);
        Trailer.position = spot.TransformPoint(local);
        Truck.position = Trailer.TransformPoint(new Vector3(0, 0, 8.8f));
        EngineHost.Frame(0.1f);
    }

    static void Deliver(float reward, bool auto, float damage = 1)
    {
        Resume(reward, damage);
        Hitch();
        // Auto delivery stops 20 along the spot's forward axis and manual delivery on the spot
        // itself; the chosen control must be showing before it is clicked.
        Park(new Vector3(0, 0, auto ? 20 : 0), 0);
        string button = auto ? "UI/Autopark/Bg/Button" : "UI/Autopark/Bg/Slider";
        Assert.True(On(button));
        Play.Click(button);
    }

    [Fact]
    public void MenuStopsTimePlaysMusicShowsProfileAndClosingRestartsTime()
    {
        Boot();
        Prefs.Money = 1234;
        Prefs.Xp = 500;
        Open();
        // Both values are non-negative, so a zero sum means time and physics steps are both
        // frozen.
        Assert.Equal(0f, Time.timeScale + Time.fixedDeltaTime);
        AudioSource song = G<AudioSource>("UI/Pause");
        Assert.True(song.isPlaying && song.clip.name == "MenuSong" && On(M));
        Assert.Equal("€ 1,234|1|Guest", Lines(N + "Panel/", "Profile/Panel/Balance", "Profile/Panel/Experience", "Header/Name"));
        // The ring is half full for 500 XP at level 1, where a level needs 1000.
        Assert.Equal(0.5f, G<Image>(N + "Panel/Profile/Panel/Logo/Ring").fillAmount);
        Play.Click(S + "Header/Close");
        // Closing sets timeScale to 0.06 at once; after a frame the panel and map are hidden, the
        // menu's AudioSource is gone (G gives null, which converts to false) and mouse orbit is
        // back on.
        Assert.Equal(0.06f, Time.timeScale);
        EngineHost.Frame(0.1f);
        Assert.False(On(S) || On(M) || G<AudioSource>("UI/Pause"));
        Assert.True(G<VehicleCameraController>("Truck/Camera").mouseOrbit.orbit);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SavedControllerAppliesAtStartMenuShowsSavedPrefsUnappliedAndTimeFadesBackInSteps()
    {
        Boot(() => { Prefs.Controller = 0; Prefs.Resolution = 1; Prefs.Quality = "Medium"; Prefs.Shadows = "Off"; Prefs.Audio = 0.3f; Prefs.Sensitivity = 0.6f; });
        // Saved Controller 0 shows the button controls instead of the wheel at start; Resolution 1
        // ticks the 100 toggle.
        Assert.True(On("UI/Controls/Buttons") && !On("UI/Controls/SteeeringWheel"));
        Open();
        foreach (string t in new[] { "Controls/Controllers/Button", "Settings/Resolution/100", "Settings/Graphics/Medium", "Settings/Shadows/Off", "Settings/PostEffects/On" })
            Assert.True(G<Toggle>(S + t).isOn, t);
        Assert.False(G<Toggle>(S + "Controls/Controllers/Steering").isOn);
        Assert.Equal("0.3 0.6", G<Slider>(S + "Settings/Sound/Slider").value + " " + G<Slider>(S + "Controls/Sensitivity/Slider").value);
        // Not applied: PostOn would add a second post-processing behaviour.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<PostProcessingBehaviour>());
        Play.Click(S + "Header/Close");
        EngineHost.Run(1);
        // After closing, timeScale climbs in steps: between 0.1 and 0.9 after 1 s, and 3 s later
        // timeScale plus fixedDeltaTime reach 1.02.
        Assert.InRange(Time.timeScale, 0.1f, 0.9f);
        EngineHost.Run(3);
        Assert.Equal(1.02f, Time.timeScale + Time.fixedDeltaTime);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void EachSettingChangesWhatItNamesAndSavesIt()
    {
        Boot();
        Open();
        Play.Click(S + "Header/Settings");
        foreach (string t in new[] { "Graphics/Low", "Resolution/50", "Shadows/Off", "PostEffects/Off" })
            G<Toggle>(S + "Settings/" + t).isOn = true;
        G<Slider>(S + "Settings/Sound/Slider").value = 0.4f;
        TOD_Sky sky = G<TOD_Sky>("Assets/Sky Dome");
        float hour = sky.Cycle.Hour;
        Play.Click(S + "Settings/Time/Button");
        Play.Click(S + "Header/Controls");
        G<Toggle>(S + "Controls/Controllers/Tilt").isOn = true;
        G<Slider>(S + "Controls/Sensitivity/Slider").value = 0.5f;
        EngineHost.Frame(0.1f);
        Assert.Equal("Mobile/Diffuse", G<MeshRenderer>("Truck/Renault/Chassis/Body").sharedMaterials[0].shader.name);
        Assert.Equal("Mobile/Diffuse", G<WeatherTs>("Assets/Weather").RoadMaterials[0].shader.name);
        // Resolution/50 saves 2 and the screen becomes 960 wide (the default 1.5 gave 1280 in
        // DrivingTests); Tilt saves Controller 1, and sound 0.4 is copied to AudioListener.volume.
        Assert.Equal("Low 2 Off False 0.4 0.4 1 0.5", string.Join(" ", Prefs.Quality, Prefs.Resolution, Prefs.Shadows, Prefs.PostEffects, Prefs.Audio, AudioListener.volume, Prefs.Controller, Prefs.Sensitivity));
        Assert.True(Screen.width == 960 && G<Light>("Assets/Sky Dome/Light").shadows == LightShadows.None && !G<PostProcessingBehaviour>("Truck/Camera"));
        // The Time button advances the sky by exactly one hour.
        Assert.Equal(hour + 1, sky.Cycle.Hour, 3);
        Assert.True(On("UI/Controls/Tilt") && !On("UI/Controls/SteeeringWheel"));
        Assert.Equal(0.5f, G<RCC_MobileButtons>("UI/Controls").sensitivity);
        // With no player car, a lower quality is still applied and saved.
        UnityEngine.Object.Destroy(Truck.gameObject);
        EngineHost.Frame(0.1f);
        G<Toggle>(S + "Settings/Graphics/Medium").isOn = true;
        // Medium puts road materials on Standard (Specular setup), against Mobile/Diffuse for Low.
        Assert.Equal("Medium Standard (Specular setup)", Prefs.Quality + " " + G<WeatherTs>("Assets/Weather").RoadMaterials[0].shader.name);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ChosenTabIsLitWithItsSelectedSpriteOthersDim()
    {
        Boot();
        Open();
        Play.Click(S + "Header/Garage");
        foreach (string tab in new[] { "Navigation", "Settings", "Controls", "Garage" })
        {
            // Only the chosen tab gets its Selected sprite, full alpha and an active panel; the
            // others keep the sprite named after the tab, alpha 0 and a hidden panel.
            bool lit = tab == "Garage";
            Assert.Equal(lit ? "GarageSelected" : tab, G<Image>(S + "Header/" + tab + "/Image").sprite.name);
            Assert.Equal(lit ? 1f : 0f, G<Image>(S + "Header/" + tab).color.a);
            Assert.Equal(lit, On(S + tab));
        }
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void MarketListsOneEntryPerDestinationOfTheCityAfterEachRefresh()
    {
        Boot();
        List();
        Play.Click(J + "Header/Refresh");
        Play.Click(J + "Header/Refresh");
        EngineHost.Frame(0.1f);
        Assert.True(On(J + "ScrollView") && !On(N + "Panel") && !On(J + "GoToCity"));
        // After two quick refresh clicks the list still holds exactly Job1 and Job2, one per
        // destination.
        Assert.Equal("Job1 Job2", string.Join(" ", Entries.Select(e => e.name)));
        foreach (var (city, km) in new[] { ("Prague", 350), ("Munich", 585) })
        {
            Transform e = Entry(city);
            // Substring(2) drops the euro sign and space; float.Parse uses the current culture, so
            // the comma is read as a group separator only where that culture uses one.
            float reward = float.Parse(Tt(e, "Reward/Value").Substring(2));
            // For Prague's 350 km the band is 2,855 to about 4,321: 350 × 8 × 1.02 − 1 and 350 ×
            // 12.1 × 1.02 + 1.
            Assert.InRange(reward, km * 8 * 1.02f - 1, km * 12.1f * 1.02f + 1);
            // Rating is reward per km with cents, e.g. 3,000 over 350 km gives € 8.57 / KM.
            Assert.Equal(km + " KM|" + (reward / km).MoneyStr(true) + " / KM", Tt(e, "Distance/Value") + "|" + Tt(e, "Rating"));
            Assert.True(!Act(e, "Lvl") && Act(e, "IsOk/Ok") && !Act(e, "IsOk/NotOk"));
        }
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void MarketAsksToGoToACityAndBlocksASecondRefreshFor3Seconds()
    {
        Boot();
        // An empty CurrentCity makes the market ask to go to a city and list nothing; setting
        // Berlin and reopening lists two entries.
        Prefs.CurrentCity = string.Empty;
        List();
        Assert.True(On(J + "GoToCity"));
        Assert.Empty(Entries);
        Prefs.CurrentCity = "Berlin";
        Play.Click(J + "Back");
        Play.Click(N + "Panel/NoJob/FindJob");
        string b = J + "Header/Block";
        Assert.False(On(J + "GoToCity") || On(b));
        Assert.Equal(2, Entries.Length);
        Play.Click(J + "Header/Refresh");
        EngineHost.Frame(0.1f);
        // The Block overlay counts down from 3, reads 2 a second later and hides by 3.1 s, its
        // text reset to 3 for the next refresh.
        Assert.True(On(b) && Tx(b + "/Text") == "3");
        EngineHost.Run(1);
        Assert.Equal("2", Tx(b + "/Text"));
        EngineHost.Run(2.1f);
        Assert.True(!On(b) && Tx(b + "/Text") == "3");
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TakingAJobShowsItsRouteThenSpawnsTheTrailerAndNavigation()
    {
        Boot();
        List();
        // Selecting an entry shows its route and the destination's To pin on the menu map; Back
        // hides the route and leaves GetJob not interactable.
        Entry("Prague").GetComponent<Button>().onClick.Invoke();
        Assert.True(On(M + "Navs/Berlin-Prague") && !On(M + "Navs/Prague-Munich"));
        Assert.True(On(M + "Canvas/Pins/Prague/To") && !On(M + "Canvas/Pins/Prague/Image"));
        Play.Click(J + "Back");
        Assert.False(On(M + "Navs/Berlin-Prague") || G<Button>(J + "GetJob/Button").interactable);
        Play.Click(N + "Panel/NoJob/FindJob");
        Pick(Entry("Prague"));
        Assert.True(On(J + "Warn/Sure") && !On(J + "Warn/NotOk"));
        Play.Click(J + "Warn/Sure/Yes");
        EngineHost.Frame(0.1f);
        // Taking the job stores From, To, trailer name and Km and assigns a nonzero JobID.
        Assert.Equal("Berlin Prague CurtainSide 350 True", string.Join(" ", Prefs.Job.From, Prefs.Job.To, Prefs.Job.Name, Prefs.Job.Km, Prefs.Job.JobID != 0));
        Assert.True(On("Truck/CurtainSide") && On("Areas/DeliverAreas/Prague/ParkSpot(Clone)") && On(C) && !On(J + "ScrollView"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void JobRefusalsNameTheMissingLevelOrTrailer()
    {
        Boot(() => Prefs.Level = 3);
        List();
        // The Tanker entry was marked NotOk when listed at level 3; the refusal text is rebuilt on
        // each GetJob click from the current Level and owned trailers, without relisting: level 3
        // with no tanker names the trailer, level 2 names both, and buying the tanker leaves only
        // the level.
        Transform tanker = Entries.First(e => e.Find("Trailer").GetComponent<Image>().sprite.name == "Tanker");
        Assert.True(Act(tanker, "IsOk/NotOk") && !Act(tanker, "IsOk/Ok"));
        Pick(tanker);
        string text = J + "Warn/NotOk/Text";
        Assert.True(On(text) && !On(J + "Warn/Sure"));
        Assert.Equal("You don't own a trailer suitable for this job, you can buy this trailer from garage", Tx(text));
        Prefs.Level = 2;
        Play.Click(J + "GetJob/Button");
        Assert.Equal("You need to be Level 3 and a trailer suitable for this job", Tx(text));
        Prefs.SetTruckBought("Tanker");
        Play.Click(J + "GetJob/Button");
        Assert.Equal("You need to be Level 3 to get this job", Tx(text));
        // No refusal takes the job.
        Assert.Equal(0, Prefs.Job.JobID);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void CurrentJobPanelShowsTheJobAndMovesTheTractor()
    {
        Boot();
        Open();
        Assert.True(On(N + "Panel/NoJob") && !On(C));
        // Before any job the map camera sits at (1000, -1282, 0).
        Assert.Equal(new Vector3(1000, -1282, 0), G<Transform>(M + "NavCam").localPosition);
        Take("Prague");
        string r = Prefs.Job.Reward.MoneyStr();
        Assert.True(On(C) && !On(N + "Panel/NoJob"));
        // KMP casts reward per km to int and drops the cents, e.g. 3,000 / 350 = 8.57 shows $ 8;
        // cargo damage starts at 0 %.
        Assert.Equal("Berlin to Prague|" + r + "|350 KM|% 0|$ " + (int)(Prefs.Job.Reward / 350), Lines(C, "Path", "Reward/Value", "Km/Value", "CargoDamage/Value", "KMP/Value"));
        Assert.Equal("To: Prague, " + r, Tx("UI/DashBoard/BottomBg/CurrentJob"));
        // The tractor icon moves to within 1 of (18000, 0, -950) once the job is taken.
        Assert.True(On(M + "Tractor") && (G<Transform>(M + "Tractor").position - new Vector3(18000, 0, -950)).magnitude < 1);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void CancellingCostsAFifthOfTheRewardAndRemovesTheTrailer()
    {
        Boot();
        Take("Munich");
        Prefs.Money = 1000;
        Prefs.TrailerDamage = 0.5f;
        // Cancelling costs a fifth: a 4,000 reward leaves 1000 − 800 = 200; JobID returns to 0 and
        // TrailerDamage is reset to 1 although 0.5 was set.
        float reward = Prefs.Job.Reward;
        Play.Click(C + "Cancel");
        Play.Click(C + "Warn/Sure/Yes");
        EngineHost.Frame(0.1f);
        Assert.Equal((1000 - reward / 5) + " 0 1", string.Join(" ", Prefs.Money, Prefs.Job.JobID, Prefs.TrailerDamage));
        Assert.False(On("Truck/CurtainSide") || On("Areas/DeliverAreas/Munich/ParkSpot(Clone)") || On(C));
        Assert.True(On(N + "Panel/NoJob") && !On(C + "Warn"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AutoParkPaysTheRewardWithoutParkBonusAnimatesAndContinues()
    {
        Deliver(3000, true);
        // A source added to the truck lets the test watch the delivery mute it and unmute it
        // later.
        AudioSource engine = Truck.gameObject.AddComponent<AudioSource>();
        // With autopark the park lines show "-", so a 3,000 reward gives a 3,000 total and 500 XP;
        // the raw PlayerPrefs key must read 1, and the distance driven is near the 350 km job.
        Assert.Equal("€ 3,000|-|€ 0,00|€ 3,000|500 XP|-|0,00 XP|500 XP", Lines("UI/JobDone/Panel/Content/", "Reward", "Park", "Damage", "Total", "RewardXP", "ParkXP", "DamageXP", "TotalXP"));
        Assert.Equal("3000 3000 500 1 0 1", string.Join(" ", Prefs.Money, Prefs.MoneyEarnt, Prefs.Xp, Prefs.CompetedJobs, Prefs.Job.JobID, PlayerPrefs.GetInt("ondsad3k3kk3xylcn")));
        Assert.InRange(Prefs.DistanceDriven, 340, 360);
        EngineHost.Run(0.5f);
        Assert.False(On("Areas/DeliverAreas/Prague/ParkSpot(Clone)"));
        // During the animation timeScale is 0.02 and the JobDone sound plays; Continue drops it to
        // 0, the next frame closes the panel and removes the trailer, and six seconds later time
        // is back to 1 with the engine unmuted.
        Assert.True(Time.timeScale == 0.02f && G<AudioSource>("UI/JobDone").isPlaying && engine.mute);
        EngineHost.Run(6);
        Assert.Equal("500 / 1000", Tx("UI/JobDone/Panel/Top/XP"));
        Assert.Equal(0.5f, G<Image>("UI/JobDone/Panel/Top/Logo/Ring").fillAmount, 1);
        Play.Click("UI/JobDone/Panel/Continue");
        Assert.Equal(0f, Time.timeScale);
        EngineHost.Frame(0.1f);
        Assert.False(On("UI/JobDone") || On("Truck/CurtainSide"));
        EngineHost.Run(6);
        Assert.True(Time.timeScale == 1 && !engine.mute);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ParkSpotWantsTheHitchedTrailerLinedUpInsideAndHidesOutsideTheArea()
    {
        Resume(1000, 1);
        // Unhitched, the truck at the spot gets no autopark UI; hitched but turned 90 degrees
        // shows only Wrong; 60 along the spot's axis is outside the area and hides it all.
        Park(Vector3.zero, 0);
        Assert.False(On("UI/Autopark"));
        Hitch();
        Park(Vector3.zero, 90);
        Assert.True(On("UI/Autopark/Bg/Wrong") && !On("UI/Autopark/Bg/Slider") && !On("UI/Autopark/Bg/Button"));
        Park(new Vector3(0, 0, 60), 0);
        Assert.False(On("UI/Autopark"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ManualParkAddsParkBonusAndCargoDamageCostsRewardShare()
    {
        Deliver(1000, false, 0.5f);
        // Manual parking adds a €100 bonus and a TrailerDamage of 0.5 costs €100, so the total
        // stays 1,000 = 1,000 + 100 − 100; XP gains +100 park and −33 damage for 233, and
        // TrailerDamage is reset to 1.
        Assert.Equal("€ 100|€ -100|€ 1,000|100 XP|-33 XP|233 XP", Lines("UI/JobDone/Panel/Content/", "Park", "Damage", "Total", "ParkXP", "DamageXP", "TotalXP"));
        Assert.Equal("1000 233 1", string.Join(" ", Prefs.Money, Prefs.Xp, Prefs.TrailerDamage));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AutoParkCanRaiseTwoLevelsAndTheRingCountsThemUp()
    {
        Deliver(15000, true);
        var levels = new HashSet<string>();
        // 300 frames of 1/30 s cover 10 s of the animation and collect every Lvl label shown, so
        // the ring must pass through levels 1, 2 and 3; at level 3 the bar reads against 1400.
        for (int i = 0; i < 300; i++)
        {
            EngineHost.Frame(1f / 30);
            levels.Add(Tx("UI/JobDone/Panel/Top/Lvl"));
        }
        Assert.Equal(new[] { "Lvl 1", "Lvl 2", "Lvl 3" }, levels.OrderBy(l => l));
        Assert.Equal(3, Prefs.Level);
        // 2500 XP at level 1: two levels of 1000, the rest carried.
        Assert.Equal(500, Prefs.Xp);
        Assert.Equal("500 / 1400", Tx("UI/JobDone/Panel/Top/XP"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void MenuMapPansAndZoomsWithinItsClampsWhilePressed()
    {
        Boot();
        Open();
        var map = G<OrbitMap>(N + "Nav/RawImage");
        Transform cam = G<Transform>(M + "NavCam");
        Camera lens = G<Camera>(M + "NavCam/MenuNavCam");
        var touches = EngineHost.Touches;
        // One moving touch pans against the drag at twice the delta per 0.1 s frame: (10, 5) moves
        // the camera from (1000, -1282) to (980, -1292); held 3 s it stops at the clamp (230,
        // -1660).
        touches.Add(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(10, 5) });
        map.OnPointerDown(null);
        EngineHost.Frame(0.1f);
        Assert.Equal(new Vector3(980, -1292, 0), cam.localPosition);
        EngineHost.Run(3);
        Assert.Equal(new Vector3(230, -1660, 0), cam.localPosition);
        touches.Clear();
        touches.Add(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(-5, 0) });
        // Two touches moving apart narrow the field of view to 44 in one frame, and it stops at 40
        // after a second.
        touches.Add(new Touch { phase = TouchPhase.Moved, position = new Vector2(100, 0), deltaPosition = new Vector2(5, 0) });
        EngineHost.Frame(0.1f);
        Assert.Equal(44f, lens.fieldOfView, 3);
        EngineHost.Run(1);
        Assert.Equal(40f, lens.fieldOfView);
        map.OnPointerUp(null);
        touches.Clear();
        // After OnPointerUp, one frame with mouse button 0, Mouse X -5 and scroll -0.1 sets the
        // lens to 90 and x to 790; after OnPointerDown and another second, x is 1200.
        Application.platform = RuntimePlatform.WindowsEditor;
        EngineHost.MouseButtons.Add(0);
        EngineHost.Axes["Mouse X"] = -5;
        EngineHost.Axes["Mouse ScrollWheel"] = -0.1f;
        EngineHost.Frame(0.1f);
        Assert.Equal(90f, lens.fieldOfView);
        Assert.Equal(790f, cam.localPosition.x);
        map.OnPointerDown(null);
        EngineHost.Run(1);
        Assert.Equal(1200f, cam.localPosition.x);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void DebugShowsItsText()
    {
        Boot();
        // The text must appear on UI/debug and that object must be active.
        Custom.Debug("hello");
        Assert.True(On("UI/debug") && Tx("UI/debug") == "hello");
    }
}
