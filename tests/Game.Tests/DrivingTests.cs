/*
 * Each driving test boots the truck scene with Boot, which runs an optional setup between
 * Play.Empty and PlayScene.Build and then advances the engine host, so any Prefs the setup writes
 * are in place when the scene starts. Tests then move the truck with Drive, which teleports it and
 * runs the host once per waypoint. Results are read back through scene paths, Prefs and UI text.
 * Truck, Find and On look objects up by name on every call, so they follow the rebuilt scene after
 * a second Boot. Most tests end by requiring EngineHost.Errors to be empty.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

// Driving the truck on the PlayScene: boot, intro, saved jobs, navigation, saving, day and night, map streaming, cities, hitching, ground, dashboard, damage, camera and steering wheel.
public class DrivingTests
{
    /// <summary>
    /// Returns the Init component on Truck/Camera for tests that call SpawnTrailer or FinishJob on
    /// it. Boot(0) is used to read the loaded state before any simulated time passes.
    /// </summary>
    static Init Boot(float seconds, Action setup = null)
    {
        Play.Empty();
        setup?.Invoke();
        PlayScene.Build();
        EngineHost.Run(seconds);
        return Play.Get<Init>("Truck/Camera");
    }

    /// <summary>
    /// Builds the saved job the tests resume: Play.Job, then the hitch flag, Berlin as the current
    /// city and member set false (it defaults to true, see HelperTests).
    /// </summary>
    static void Job(bool hitched)
    {
        Play.Job();
        Prefs.IsTrailerContacted = hitched;
        Prefs.CurrentCity = "Berlin";
        Prefs.member = false;
    }

    /// <summary>
    /// Returns null when no object has that path, so Truck.position on a missing truck throws
    /// NullReferenceException.
    /// </summary>
    static Transform Find(string path) => GameObject.Find(path)?.transform;
    static Transform Truck => Find("Truck/Renault");
    /// <summary>
    /// A missing object counts as off instead of throwing, so a negated check such as
    /// !On("Map/Highway1") passes whether the object is inactive or absent.
    /// </summary>
    static bool On(string path) => GameObject.Find(path)?.activeInHierarchy == true;

    /// <summary>
    /// Each step teleports the truck, then runs the host for the full time, so every waypoint gets
    /// that long to trip triggers and update the dashboard before the next one.
    /// </summary>
    static void Drive(float seconds, params Vector3[] steps)
    {
        foreach (Vector3 p in steps)
        {
            Truck.position = p;
            EngineHost.Run(seconds);
        }
    }

    const string KmLeft = "UI/DashBoard/Nav/Text/KmLeft";

    /// <summary>
    /// DeltaAngle maps a stored Euler angle into -180..180, e.g. a local z of 330 reads as -30, so
    /// assertions can compare against signed angles such as -150.
    /// </summary>
    static float Z(Transform t) => Mathf.DeltaAngle(0, t.localEulerAngles.z);

    /// <summary>
    /// The 0.01 tolerance applies to the distance between the vectors, not to each component.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);

    [Fact]
    public void FirstBootShowsTheTutorialAndSetsTheGameUp()
    {
        // Fuel and truck damage are stored before the scene is built; the radial gauges must show
        // them unchanged after four seconds.
        Boot(4, () => { Prefs.Fuel = 0.4f; Prefs.TruckDamage = 0.6f; });
        Assert.Equal("Welcome Guest", Play.Text("UI/Tutorial(Clone)/Start/Page1/Shadow/Welcome"));
        Assert.True(Prefs.GetTruckBought("Renault") && Prefs.GetTruckBought("CurtainSide") && !Prefs.FirstRun);
        Near(new Vector3(-10, 0, 5), Truck.position);
        Assert.Equal(0.4f, Play.Get<Image>("UI/DashBoard/Fuel/Radial").fillAmount);
        Assert.Equal(0.6f, Play.Get<Image>("UI/DashBoard/TruckDamage/Radial").fillAmount);
        Assert.Equal(LightShadows.Hard, Play.Get<Light>("Assets/Sky Dome/Light").shadows);
        Assert.True(Prefs.PostEffects && Play.Get<PostProcessingBehaviour>("Truck/Camera") != null);
        // Width 1280 goes with the default Resolution of 1.5 (see HelperTests); MenuTests shows a
        // Resolution of 2 giving 960.
        Assert.Equal(1280, Screen.width);
        Assert.Equal(1.5f, Play.Get<SteeringWheel>("UI/Controls/SteeeringWheel/Steering Wheel").screenSize);
        // Only the Berlin chunk starts active; Highway1 and Prague stay off until the truck
        // reaches them (see LoadTriggersShowAndHideMapChunks).
        Assert.True(On("Map/Cities/Berlin") && !On("Map/Highway1") && !On("Map/Cities/Prague"));
        Assert.True(On("Assets/Ads/Banner") && On("Assets/Ads/Interstitial") && On("Assets/Ads/RewardedVideo"));
        Assert.False(On("UI/Transition"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void StartEngineIntroPlaysThePanelsAndHandsOverTheCamera()
    {
        Init init = Boot(1);
        Transform head = Truck.Find("Chassis/Head");
        Quaternion rest = head.localRotation;
        // Before the click, the controls sit 350 below their anchor and the chase camera
        // controller is off; finishing the intro is what turns it on.
        Assert.Equal(-350f, Play.Get<RectTransform>("UI/Controls").anchoredPosition.y);
        Assert.False(Play.Get<VehicleCameraController>("Truck/Camera").enabled);
        Play.Click("UI/StartEngine");
        // A third of a second in, the head has already left its rest rotation; fifteen seconds
        // later it must be back exactly at rest.
        EngineHost.Run(0.3f);
        Assert.NotEqual(rest, head.localRotation);
        EngineHost.Run(15);
        Assert.False(On("UI/StartEngine"));
        // The path is passed as the assertion message so a failure names the panel whose animation
        // is not playing.
        foreach (string p in new[] { "DashBoard/RPM", "DashBoard/Nav", "DashBoard/BottomBg", "DashBoard/Fuel", "DashBoard/NavPercentage", "Pause", "NavMask/Masked", "Controls" })
            Assert.True(Play.Get<Animation>("UI/" + p).isPlaying, p);
        Assert.Equal(rest, head.localRotation);
        Assert.Equal(60f, init.GetComponent<Camera>().fieldOfView);
        Assert.True(Play.Get<VehicleCameraController>("Truck/Camera").enabled);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void UnhitchedJobResumesWithTheTrailerAtItsSpawn()
    {
        // Unhitched, the trailer waits at its spawn (15, 0, 0) as a kinematic body with the Static
        // objects and the Arrow showing, and no navigation path is drawn.
        Init init = Boot(1, () => { Job(false); Prefs.LastPosition = new Vector3(300, 0, -300); });
        Transform trailer = Find("Truck/CurtainSide");
        Near(new Vector3(15, 0, 0), trailer.position);
        Assert.True(trailer.GetComponent<Rigidbody>().isKinematic);
        Assert.True(On("Truck/CurtainSide/Static") && On("Truck/Renault/Static") && On("Truck/Arrow"));
        Assert.Equal("To: Prague, € 5,000", Play.Text("UI/DashBoard/BottomBg/CurrentJob"));
        Assert.False(On("NavigationPath"));
        // PlayerTraffic is put on the trailer's spawn before SpawnTrailer runs again; afterwards
        // the truck stands at (-10, 0, 5), the first-boot start, although LastPosition was (300,
        // 0, -300).
        Find("Traffic/PlayerTraffic").position = new Vector3(15, 0, 0);
        init.SpawnTrailer();
        Near(new Vector3(-10, 0, 5), Truck.position);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void HitchedJobResumesWithTheTrailerOnTheJoint()
    {
        Boot(1.5f, () => Job(true));
        Transform trailer = Find("Truck/CurtainSide");
        // (-10, 0, 13.8) is 8.8 along z from the truck's start at (-10, 0, 5); the hitch test
        // checks the same 8.8 gap in the truck's own frame.
        Near(new Vector3(-10, 0, 13.8f), trailer.position);
        Assert.Same(Truck.GetComponent<Rigidbody>(), trailer.GetComponent<ConfigurableJoint>().connectedBody);
        Near(new Vector3(0, 0, -2.8f), trailer.GetComponent<ConfigurableJoint>().connectedAnchor);
        Assert.False(trailer.GetComponent<Rigidbody>().isKinematic || On("Truck/CurtainSide/Static") || On("Truck/Renault/Static") || On("Truck/Arrow") || On("UI/Controls/ConnectTrailer"));
        // Hitched on resume, the path, the percentage gauge and the Prague park spot are shown,
        // and the connect button stays hidden.
        Assert.True(On("NavigationPath") && On("UI/DashBoard/NavPercentage") && On("Areas/DeliverAreas/Prague/ParkSpot(Clone)"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void KmLeftFallsAsTheTruckDrivesAlongTheRoute()
    {
        Boot(1.5f, () => Job(true));
        Assert.Equal("BerlinExit(Clone) PragueEnter(Clone) BerlinPrague(Clone)", string.Join(" ", Find("NavigationPath").Cast<Transform>().Select(t => t.name)));
        // A jump straight to (900, 0, -1100) still reads 350 KM, the full job; only after passing
        // (0, 0, -200) and (600, 0, -800) does it drop to 207, and the same (900, 0, -1100) then
        // gives 135, so the count follows the waypoints visited in order, not position alone.
        Drive(3.2f, new Vector3(900, 0, -1100));
        Assert.Equal("350 KM", Play.Text(KmLeft));
        Drive(3.2f, new Vector3(0, 0, -200), new Vector3(600, 0, -800));
        Assert.Equal("207 KM", Play.Text(KmLeft));
        Drive(3.2f, new Vector3(900, 0, -1100));
        Assert.Equal("135 KM", Play.Text(KmLeft));
        Assert.Equal(0.612f, Play.Get<Image>("UI/DashBoard/NavPercentage").fillAmount, 3);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SavedProgressCountsCompletedPartsAndFinishJobClearsIt()
    {
        // The saved NavPercentage record names BerlinExit(Clone) before the scene starts, so the
        // first reading is 316 KM instead of the 350 a fresh job shows.
        Init init = Boot(4.7f, () => { Job(true); Prefs.NavPercentage = "BerlinExit(Clone):True:200|"; });
        Assert.Equal("316 KM", Play.Text(KmLeft));
        // FinishJob must, within 3.5 s, empty the saved progress and the km text and hide both the
        // gauge and the path.
        init.FinishJob();
        EngineHost.Run(3.5f);
        Assert.Equal("", Prefs.NavPercentage);
        Assert.Equal("", Play.Text(KmLeft));
        Assert.False(On("UI/DashBoard/NavPercentage") || On("NavigationPath"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void QuitSavesTheDriveAndTheNextBootResumesIt()
    {
        // Prefs go to a temp file so the second Boot reads what Quit wrote; the file is deleted
        // right after that boot, before any assertion can fail.
        string file = Path.GetTempFileName();
        Boot(1.5f, () => { EngineHost.LoadPrefs(file); Job(true); });
        Drive(3.2f, new Vector3(0, 0, -200), new Vector3(600, 0, -800));
        // Trailer rotation and fuel fill are changed by hand after driving, so the resumed values
        // can only match if Quit stored them.
        Find("Truck/CurtainSide").rotation = Quaternion.Euler(0, 170, 0);
        Play.Get<Image>("UI/DashBoard/Fuel/Radial").fillAmount = 0.5f;
        EngineHost.Quit();
        // Prefs.Time after Quit must equal the sky's tick count on the next boot.
        long time = Prefs.Time;
        Boot(0, () => EngineHost.LoadPrefs(file));
        File.Delete(file);
        Assert.Equal(time, Play.Get<TOD_Sky>("Assets/Sky Dome").Cycle.Ticks);
        Near(new Vector3(600, 0, -800), Truck.position);
        Assert.True(Quaternion.Euler(0, 170, 0) == Find("Truck/CurtainSide").rotation);
        Assert.Equal(0.5f, Play.Get<Image>("UI/DashBoard/Fuel/Radial").fillAmount);
        // After 4.5 s the km display is back to 207, the value the same two waypoints gave in the
        // KmLeft test.
        EngineHost.Run(4.5f);
        Assert.Equal("207 KM", Play.Text(KmLeft));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void NightTurnsTheSunOffAndRaisesExposure()
    {
        Boot(1.5f);
        TOD_Sky sky = Play.Get<TOD_Sky>("Assets/Sky Dome");
        PostProcessingProfile profile = Play.Get<PostProcessingBehaviour>("Truck/Camera").profile;
        Material interior = Truck.Find("Chassis/Head/Interior/Interior").GetComponent<MeshRenderer>().sharedMaterials[0];
        // Hour 23 must, within 1.5 s, switch off the sun light and bloom, raise post exposure to
        // 1.5, cut reflections to 0.25 and dim the cab interior's emission red to 0.15; noon
        // restores 0, 1 and 0.8.
        sky.Cycle.Hour = 23;
        EngineHost.Run(1.5f);
        Assert.False(sky.Components.LightSource.enabled || profile.bloom.enabled);
        Assert.Equal(1.5f, profile.colorGrading.settings.basic.postExposure);
        Assert.Equal(0.25f, RenderSettings.reflectionIntensity);
        Assert.Equal(0.15f, interior.GetColor("_EmisColor").r, 3);
        sky.Cycle.Hour = 12;
        EngineHost.Run(1.5f);
        Assert.True(sky.Components.LightSource.enabled && profile.bloom.enabled);
        Assert.Equal(0f, profile.colorGrading.settings.basic.postExposure);
        Assert.Equal(1f, RenderSettings.reflectionIntensity);
        Assert.Equal(0.8f, interior.GetColor("_EmisColor").r, 3);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void LoadTriggersShowAndHideMapChunks()
    {
        Boot(4);
        var ads = Play.Get<InterstitialAdManager>("Assets/Ads/Interstitial");
        // loadMapTime is read first so the check is relative: entering the highway chunk adds
        // exactly one.
        int loads = ads.loadMapTime;
        Drive(0.2f, new Vector3(600, 0, -800));
        Assert.True(On("Map/Highway1") && !On("Map/Cities/Berlin"));
        Assert.Equal(loads + 1, ads.loadMapTime);
        Drive(0.2f, new Vector3(-10, 0, 5));
        Assert.True(!On("Map/Highway1") && On("Map/Cities/Berlin"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void EnteringACitySetsTheCurrentCity()
    {
        Boot(0.2f);
        Assert.Equal("Berlin", Prefs.CurrentCity);
        Drive(0.2f, new Vector3(1200, 0, -1600));
        Assert.Equal("Prague", Prefs.CurrentCity);
        // (600, 0, -800) is where Highway1 loads (see LoadTriggersShowAndHideMapChunks);
        // CurrentCity stays Prague there, so leaving a city does not reset it.
        Drive(0.2f, new Vector3(600, 0, -800));
        Assert.Equal("Prague", Prefs.CurrentCity);
    }

    [Fact]
    public void ConnectButtonShowsWhileTheConnectCollidersTouchAndHitchesTheTrailer()
    {
        // The trailer spawns turned 90 degrees; the truck copies that rotation and goes 9.4 ahead
        // in the trailer's frame, where the connect button must appear, and must vanish once the
        // truck leaves.
        Boot(1, () => { Job(false); Prefs.LastPosition = new Vector3(300, 0, -300); Prefs.LastTrailerRotation = Quaternion.Euler(0, 90, 0); });
        Transform trailer = Find("Truck/CurtainSide");
        Assert.False(On("UI/Controls/ConnectTrailer"));
        Truck.rotation = trailer.rotation;
        Drive(0.1f, trailer.TransformPoint(new Vector3(0, 0, 9.4f)));
        Assert.True(On("UI/Controls/ConnectTrailer"));
        Drive(0.1f, new Vector3(-10, 0, 5));
        Assert.False(On("UI/Controls/ConnectTrailer"));
        Drive(0.1f, trailer.TransformPoint(new Vector3(0, 0, 9.4f)));
        // After the click, the trailer is joined to the truck body 8.8 behind it in the truck's
        // frame and becomes a dynamic body.
        Play.Click("UI/Controls/ConnectTrailer");
        EngineHost.Run(1.5f);
        Assert.True(Prefs.IsTrailerContacted && On("NavigationPath") && On("UI/DashBoard/NavPercentage"));
        Assert.Same(Truck.GetComponent<Rigidbody>(), trailer.GetComponent<ConfigurableJoint>().connectedBody);
        Near(Truck.TransformPoint(new Vector3(0, 0, -8.8f)), trailer.position);
        Assert.False(trailer.GetComponent<Rigidbody>().isKinematic || On("Truck/CurtainSide/Static") || On("Truck/Arrow") || On("UI/Controls/ConnectTrailer"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SplatCheckSwapsTheFieldMaterials()
    {
        Boot(0.5f);
        MeshRenderer field = Play.Get<MeshRenderer>("Map/Cities/Berlin/Field");
        Assert.Equal("GrassDirtSplat Mud", string.Join(" ", Array.ConvertAll(field.sharedMaterials, m => m.name)));
        // Near (100, 0, 100) the Berlin field drops its two splat materials for a single Grass
        // material within 0.1 s.
        Drive(0.1f, new Vector3(100, 0, 100));
        Assert.Equal("Grass", field.sharedMaterial.name);
    }

    [Fact]
    public void DashboardShowsSpeedGearNeedlesAndClock()
    {
        Boot(1);
        var car = Truck.GetComponent<RCC_CarControllerV3>();
        // Values are written straight onto the car controller and get 7 s to reach the dashboard:
        // speed 100 reads 100 KMH, 3500 RPM puts the needle at 50 degrees and the speed needle at
        // -24, and gear index 2 is shown as D6.
        car.speed = 100;
        car.engineRPM = 3500;
        car.currentGear = 2;
        EngineHost.Run(7);
        Assert.Equal("100", Play.Text("UI/DashBoard/RPM/Speed"));
        Assert.Equal("KMH", Play.Text("UI/DashBoard/RPM/Unit"));
        Assert.Equal("D6", Play.Text("UI/DashBoard/RPM/Gear"));
        Assert.Equal(50f, Z(Find("UI/DashBoard/RPM/Needle")), 2);
        Assert.Equal(-24f, Z(Find("UI/DashBoard/RPM/SpeedNeedle")), 2);
        Assert.Equal("12:07", Play.Text("UI/DashBoard/BottomBg/Clock"));
        // A negative direction overrides the gear text with R within 0.2 s.
        car.direction = -1;
        EngineHost.Run(0.2f);
        Assert.Equal("R", Play.Text("UI/DashBoard/RPM/Gear"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void MphLowFuelMessageOnceAndEmptyTankStopsTheEngine()
    {
        // MPH is set on the shared settings before the build; 100 km/h reads as 62, about 100 ×
        // 0.621.
        Boot(1, () => { RCC_Settings.Instance.units = RCC_Settings.Units.MPH; Prefs.Fuel = 0.35f; });
        var car = Truck.GetComponent<RCC_CarControllerV3>();
        car.speed = 100;
        car.engineRunning = true;
        car.currentConsumption = 0.0005f;
        // Fuel 0.35 with consumption running for 7.5 s brings up the low-fuel message; it must be
        // gone 14 s later with consumption stopped, and a high rate for 6 s empties the tank,
        // shows FuelRunOut and stops the engine.
        EngineHost.Run(7.5f);
        Assert.Equal("62", Play.Text("UI/DashBoard/RPM/Speed"));
        Assert.Equal("MPH", Play.Text("UI/DashBoard/RPM/Unit"));
        Assert.True(On("UI/DashBoard/Fuel/Message"));
        Assert.Equal("Low fuel!", Play.Text("UI/DashBoard/Fuel/Message/Image/Text"));
        car.currentConsumption = 0;
        EngineHost.Run(14);
        Assert.False(On("UI/DashBoard/Fuel/Message"));
        car.currentConsumption = 0.01f;
        EngineHost.Run(6);
        Assert.True(On("UI/DashBoard/Fuel/FuelRunOut"));
        Assert.Equal(0f, Play.Get<Image>("UI/DashBoard/Fuel/Radial").fillAmount);
        Assert.False(car.engineRunning);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ImpactsLowerTruckAndTrailerDamage()
    {
        Boot(1, () => Job(true));
        // A hit at 30 along z from PlayerTraffic placed on the truck's start lowers truck damage
        // from 1 to 0.97, with the gauge matching; a 2000 hit on the trailer drops TrailerDamage
        // to 0 while truck damage stays 0.97.
        Truck.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 30);
        Find("Traffic/PlayerTraffic").position = new Vector3(-10, 0, 5);
        EngineHost.Run(0.1f);
        Assert.Equal(0.97f, Prefs.TruckDamage, 4);
        Assert.Equal(0.97f, Play.Get<Image>("UI/DashBoard/TruckDamage/Radial").fillAmount, 4);
        Find("Truck/CurtainSide").GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 2000);
        Find("Traffic/PlayerTraffic").position = new Vector3(-10, 0, 16);
        EngineHost.Run(0.1f);
        Assert.Equal(0f, Prefs.TrailerDamage);
        Assert.Equal(0.97f, Prefs.TruckDamage, 4);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ChaseCameraFollowsFurtherBackWithATrailer()
    {
        Boot(1, () => { Application.platform = RuntimePlatform.WindowsEditor; Job(true); });
        var vcc = Play.Get<VehicleCameraController>("Truck/Camera");
        Assert.True(vcc.enabled);
        Drive(0.1f, new Vector3(100, 0, 100));
        // Hitched, the camera sits 16.04 from the truck after a move; clearing the flag and
        // calling SetTrailer brings it to 10.07, so SetTrailer rereads IsTrailerContacted.
        Assert.Equal(16.04f, (vcc.transform.position - Truck.position).magnitude, 2);
        Prefs.IsTrailerContacted = false;
        vcc.mouseOrbit.SetTrailer();
        Drive(0.1f, new Vector3(200, 0, 100));
        Assert.Equal(10.07f, (vcc.transform.position - Truck.position).magnitude, 2);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SteeringWheelTurnsWithTheDragAndReturnsAtTheSensitivitySpeed()
    {
        Boot(1);
        var wheel = Play.Get<SteeringWheel>("UI/Controls/SteeeringWheel/Steering Wheel");
        // A 100 drag to the right turns the wheel to -150; released, it springs back 50 degrees in
        // 0.5 s, 100 per second before Sensitivity changes. With Sensitivity 1 and SetChanges it
        // is back at 0 within 0.2 s, and a 1000 drag left, applied inside OnDrag with no frame
        // run, stops at 90.
        wheel.OnPointerDown(new PointerEventData());
        wheel.OnDrag(new PointerEventData { delta = new Vector2(100, 0) });
        EngineHost.Run(0.5f);
        Assert.Equal(-150f, Z(wheel.transform), 2);
        wheel.OnPointerUp(new PointerEventData());
        EngineHost.Run(0.5f);
        Assert.Equal(-100f, Z(wheel.transform), 2);
        Prefs.Sensitivity = 1;
        wheel.SetChanges();
        EngineHost.Run(0.2f);
        Assert.Equal(0f, Z(wheel.transform), 2);
        wheel.OnDrag(new PointerEventData { delta = new Vector2(-1000, 0) });
        Assert.Equal(90f, Z(wheel.transform), 2);
    }
}
