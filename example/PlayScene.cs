// The play scene that Unity would load, built as blank placeholders: the objects, resources and wiring the scripts look up.
using System;
using System.Collections.Generic;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using UnityStandardAssets.Utility;

/// <summary>
/// Everything is created beneath six inactive roots, and Build turns those roots on only after
/// every field, listener and collider is set, so nothing under them is active while the wiring is
/// half done.
/// </summary>
public static class PlayScene
{
    /// <summary>
    /// Cities, Centres, Exits and Pins are parallel arrays, and row and column i of Km belong to
    /// the same city. Each name must also parse as a Custom.Cities member, as City requires.
    /// </summary>
    static readonly string[] Cities = { "Berlin", "Prague", "Munich" };
    static readonly Vector3[] Centres = { new Vector3(0, 0, 0), new Vector3(1200, 0, -1600), new Vector3(-600, 0, -2400) };
    /// <summary>
    /// These are offsets from each centre to that city's exit point; Berlin's exit is
    /// (0,0,0)+(0,0,-200) = (0,0,-200).
    /// </summary>
    static readonly Vector3[] Exits = { new Vector3(0, 0, -200), new Vector3(0, 0, 200), new Vector3(0, 0, 200) };
    static readonly Vector3[] Pins = { new Vector3(18000, 0, -950), new Vector3(18150, 0, -1150), new Vector3(17900, 0, -1300) };
    /// <summary>
    /// Symmetric distance table with a zero diagonal; BuildAreas reads Km[i,j] as the job distance
    /// from city i to city j, so Berlin to Munich is Km[0,2] = 585.
    /// </summary>
    static readonly int[,] Km = { { 0, 350, 585 }, { 350, 0, 380 }, { 585, 380, 0 } };
    /// <summary>
    /// The order must match the buys array in BuildSettingsPanel, which pairs entry i with the
    /// purchase action at the same index.
    /// </summary>
    static readonly string[] Products = { "remove_ads", "100_coins", "220_coins", "450_coins" };

    /// <summary>
    /// The call order carries dependencies: prefabs and shared resources are registered first,
    /// BuildAssets returns the sky that BuildTruck stores in Init, and BuildUi needs that Init plus
    /// the Assets root to look up the ads and menu objects by path.
    /// </summary>
    public static void Build()
    {
        GameObject ui = Root("UI", true), map = Root("Map", false), areas = Root("Areas", false);
        GameObject assets = Root("Assets", false), traffic = Root("Traffic", false), truck = Root("Truck", false);
        // road[0] is the surface material and road[1] the line material; the same array later goes
        // to WeatherTs.
        Material[] road = { Mat("Road"), Mat("RoadLines") };
        Material grass = Mat("Grass");
        BuildResources(grass);
        BuildMap(map.transform, road, grass);
        BuildAreas(areas.transform);
        TOD_Sky sky = BuildAssets(assets.transform, road);
        BuildTraffic(traffic.transform);
        Init init = BuildTruck(truck.transform, sky);
        BuildUi(ui.transform, init, assets.transform);
        foreach (GameObject root in new[] { ui, map, areas, assets, traffic, truck })
            root.SetActive(true);
    }

    /// <summary>
    /// Prefabs made here are registered with EngineHost under their path key and are never parented
    /// under the six roots; their children are filled in by path with the same helpers as scene
    /// objects.
    /// </summary>
    static void BuildResources(Material grass)
    {
        // The tutorial root is the only prefab here built with a RectTransform.
        Transform tutorial = Prefab("Tutorial", "Tutorial", true);
        Ui("Start/Page1", tutorial, typeof(Image));
        Label("Start/Page1/Shadow/Welcome", tutorial);
        Label("Start/Page1/Shadow/Text", tutorial, "Go to a city, take a job from the menu, hitch the trailer and deliver it.");

        Transform truck = Prefab("Truck/Renault", "Renault", false);
        truck.gameObject.tag = "Player";
        truck.gameObject.AddComponent<RCC_CarControllerV3>();
        truck.gameObject.AddComponent<Rigidbody>();
        truck.gameObject.AddComponent<TruckDamage>();
        // This is the solid body collider: centre height 1.7 with height 3 spans y 0.2 to 3.2, and
        // length 7 spans z -3.5 to 3.5.
        Box(truck.gameObject, new Vector3(0, 1.7f, 0), new Vector3(2.5f, 3, 7), false);
        // Make also creates the empty Chassis parent, and the interior meshes below reuse this
        // Head through Add's lookup.
        Transform head = Make("Chassis/Head", truck, typeof(Rigidbody)).transform;
        head.localPosition = new Vector3(0, 1.85f, 1.7f);
        head.localRotation = Quaternion.Euler(-90, 0, 0);
        Mesh("Chassis/Head/Interior/Interior", truck, Mat("Interior"));
        Mesh("Chassis/Head/Interior/Wheel", truck, Mat("SteeringWheel"));
        Mesh("Chassis/Body", truck, Mat("RenaultPaint"));
        // These are the hitch points: the truck's ConnectPoint sits 2.8 behind its origin, with
        // its trigger further back at -3.2, while each trailer puts its pair at the front, at +6
        // and +6.2.
        Make("Static/ConnectPoint", truck).transform.localPosition = new Vector3(0, 0, -2.8f);
        // Box returns the GameObject, so the position set afterwards moves the object itself and
        // the collider stays centred on it.
        Box(Make("Static/ConnectCollider", truck, typeof(ConnectCollider)), Vector3.zero, new Vector3(1.5f, 1.5f, 1.5f), true).transform.localPosition = new Vector3(0, 1.3f, -3.2f);
        // CheckSplat gets the same grass material instance that BuildMap puts on the Berlin field.
        Box(Make("SplatCheck", truck, typeof(CheckSplat)), Vector3.zero, new Vector3(2, 1, 6), true).GetComponent<CheckSplat>().grass = grass;

        // Both trailers share one layout and differ only in names and materials.
        Trailer("CurtainSide", "Curtain");
        Trailer("Tanker", "Tank");

        Transform nav = Prefab("Navigation", "Navigation", false);
        // Spline sets control points by world position, so this offset and flip change only the
        // Navigation object itself, not where its points end up.
        nav.position = new Vector3(0, -2, 0);
        nav.rotation = Quaternion.Euler(180, 0, 0);
        for (int i = 0; i < Cities.Length; i++)
        {
            Vector3 c = Centres[i], e = Exits[i];
            // The Exit spline runs from the centre through the midpoint to the exit, lifted by 3:
            // for Berlin (0,3,0), (0,3,-100), (0,3,-200).
            Spline("City/" + Cities[i] + "Exit", nav, Lift(c, c + e / 2, c + e));
            // The Enter spline starts 20 left and 20 forward of the centre, the same offset
            // BuildAreas uses for each ParkPoint, then passes through the same midpoint and exit
            // as the Exit spline.
            Spline("City/" + Cities[i] + "Enter", nav, Lift(c + new Vector3(-20, 0, 20), c + e / 2, c + e));
        }
        // These are the world exit points, e.g. Prague (1200,0,-1600)+(0,0,200) = (1200,0,-1400).
        Vector3 berlin = Centres[0] + Exits[0], prague = Centres[1] + Exits[1], munich = Centres[2] + Exits[2];
        // Two junction points on the Berlin–Munich route; the interchange roads at the end link j1
        // to j2.
        Vector3 j1 = new Vector3(-300, 0, -1100), j2 = new Vector3(-380, 0, -1250);
        // Roads come in pairs with identical control points in identical order; the partner
        // differs only in IsArrowsStraight and in swapped From and To cities.
        Road(nav, "Roads/BerlinPrague", true, "Berlin", "Prague", berlin, new Vector3(600, 0, -800), prague);
        Road(nav, "Roads/PragueBerlin", false, "Prague", "Berlin", berlin, new Vector3(600, 0, -800), prague);
        Road(nav, "Roads/PragueMunich", true, "Prague", "Munich", prague, new Vector3(300, 0, -1800), munich);
        Road(nav, "Roads/MunichPrague", false, "Munich", "Prague", prague, new Vector3(300, 0, -1800), munich);
        // Berlin and Munich connect in three pieces: Berlin exit to j1, the interchange from j1 to
        // j2, and j2 to Munich's exit, each tagged with the whole Berlin–Munich trip.
        Road(nav, "Roads/BerlinJunction", true, "Berlin", "Munich", berlin, j1);
        Road(nav, "Roads/JunctionBerlin", false, "Munich", "Berlin", berlin, j1);
        Road(nav, "Roads/JunctionMunich", true, "Berlin", "Munich", j2, munich);
        Road(nav, "Roads/MunichJunction", false, "Munich", "Berlin", j2, munich);
        Road(nav, "Junction/InterchangeSouth", true, "Berlin", "Munich", j1, new Vector3(-330, 0, -1180), j2);
        Road(nav, "Junction/InterchangeNorth", false, "Munich", "Berlin", j1, new Vector3(-330, 0, -1180), j2);

        Transform spot = Prefab("ParkSpot", "ParkSpot", false);
        // This 4 by 4 by 16 trigger is the box ParkSpot tests the trailer position against; the
        // object it is placed under must also carry a BoxCollider.
        Box(spot.gameObject, new Vector3(0, 1, 0), new Vector3(4, 4, 16), true).AddComponent<ParkSpot>();
        Mesh("Marker", spot, Mat("ParkMarker"));
        EngineHost.Register("PostProfile", new PostProcessingProfile { name = "PostProfile" });
        EngineHost.Register("Cubemap", new Cubemap { name = "Cubemap" });
    }

    /// <summary>
    /// The trailer is registered under Trailer/ plus its name and tagged Trailer, the tag ParkSpot
    /// searches for. The paint material is the name plus Paint, e.g. TankerPaint, and the part mesh
    /// nests inside Chassis/Body.
    /// </summary>
    static void Trailer(string name, string part)
    {
        Transform trailer = Prefab("Trailer/" + name, name, false);
        trailer.gameObject.tag = "Trailer";
        trailer.gameObject.AddComponent<Rigidbody>();
        trailer.gameObject.AddComponent<ConfigurableJoint>();
        // Collider centre 2.2 and height 4 span y 0.2 to 4.2, and length 13 spans z -6.5 to 6.5,
        // so the front hitch at z 6 lies inside it.
        Box(trailer.gameObject, new Vector3(0, 2.2f, 0), new Vector3(2.5f, 4, 13), false);
        Mesh("Chassis/Body", trailer, Mat(name + "Paint"));
        Mesh("Chassis/Body/" + part, trailer, Mat(part));
        Make("Static/ConnectPoint", trailer).transform.localPosition = new Vector3(0, 0, 6);
        Box(Make("Static/ConnectCollider", trailer, typeof(ConnectCollider)), Vector3.zero, new Vector3(1.5f, 1.5f, 1.5f), true).transform.localPosition = new Vector3(0, 1.3f, 6.2f);
        Mesh("Static/Legs", trailer, Mat("Legs"));
    }

    /// <summary>
    /// Builds a lifted spline from the points and attaches a single NavigationPath entry with one
    /// From city and a one-item To list; City throws if either name is not a Custom.Cities member.
    /// </summary>
    static void Road(Transform nav, string path, bool straight, string from, string to, params Vector3[] points)
    {
        NavigationPath np = Spline(path, nav, Lift(points)).gameObject.AddComponent<NavigationPath>();
        np.IsArrowsStraight = straight;
        np.NavigateTo = new List<NavigationPath.Navigate> { new NavigationPath.Navigate { From = City(from), To = new List<Custom.Cities> { City(to) } } };
    }

    /// <summary>
    /// Highway i joins city i's exit to the next city's exit, wrapping so the third highway joins
    /// Munich back to Berlin. Each highway gets a road mesh and a LoadMap trigger at its midpoint,
    /// and each city gets streets and its own LoadMap trigger.
    /// </summary>
    static void BuildMap(Transform map, Material[] road, Material grass)
    {
        for (int i = 0; i < Cities.Length; i++)
        {
            // For i = 0, from is (0,0,-200) and to is (1200,0,-1400), so the highway sits at
            // (600,0,-800), the same point used by the Berlin–Prague roads and the traffic car.
            Vector3 from = Centres[i] + Exits[i], to = Centres[(i + 1) % 3] + Exits[(i + 1) % 3];
            At(Mesh("Highway" + (i + 1) + "/Road", map, road[0]), (from + to) / 2);
            // Lines is created under the existing Road object, so it follows the road's position.
            Mesh("Highway" + (i + 1) + "/Road/Lines", map, road[1]);
            // Highway LoadMap triggers are 300 by 300 and the city ones 600 by 600, both 100 tall
            // and centred on their point.
            Box(At(Make("LoadMap/LoadHighway" + (i + 1), map, typeof(LoadMap)), (from + to) / 2), Vector3.zero, new Vector3(300, 100, 300), true);
            At(Mesh("Cities/" + Cities[i] + "/Streets", map, road[0]), Centres[i]);
            Box(At(Make("LoadMap/Load" + Cities[i], map, typeof(LoadMap)), Centres[i]), Vector3.zero, new Vector3(600, 100, 600), true);
        }
        // Only Berlin gets the field: a layer-10 mesh with a solid collider whose top is at y 0
        // (centre -0.5, height 1), and a SplatChange with two materials.
        GameObject field = At(Mesh("Cities/Berlin/Field", map, grass), Centres[0]);
        field.layer = 10;
        Box(field, new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40), false);
        field.AddComponent<SplatChange>().materials = new[] { Mat("GrassDirtSplat"), Mat("Mud") };
    }

    /// <summary>
    /// For each city, places the spawn points, a deliver area with its park point, and a SetCity
    /// trigger that lists a job to every other city.
    /// </summary>
    static void BuildAreas(Transform areas)
    {
        for (int i = 0; i < Cities.Length; i++)
        {
            string city = Cities[i];
            // Only Berlin's exit has a negative z, so Berlin's points face yaw 180 and the others
            // face yaw 0.
            float yaw = Exits[i].z < 0 ? 180 : 0;
            At(Make("SpawnPoints/" + city + "/TrailerSpawn", areas), Centres[i] + new Vector3(15, 0, 0), yaw);
            At(Make("SpawnPoints/" + city + "/TruckSpawn", areas), Centres[i] + new Vector3(-10, 0, 5), yaw);
            // The deliver area is an 80 by 10 by 80 trigger centred on the city, and ParkPoint is
            // created as its child.
            Box(At(Make("DeliverAreas/" + city, areas), Centres[i]), Vector3.zero, new Vector3(80, 10, 80), true);
            At(Make("DeliverAreas/" + city + "/ParkPoint", areas), Centres[i] + new Vector3(-20, 0, 20), yaw);
            var jobs = new List<SetCity.Job>();
            for (int j = 0; j < Cities.Length; j++)
            {
                // Skipping j == i leaves two jobs per city; e.g. Prague gets Berlin at 350 km and
                // Munich at 380 km.
                if (j != i)
                    jobs.Add(new SetCity.Job { City = City(Cities[j]), Km = Km[i, j] });
            }
            // At 400 by 50 by 400, the SetCity trigger covers more ground than the deliver area
            // but less than the 600-wide LoadMap box.
            GameObject trigger = Box(At(Make("Cities/" + city, areas, typeof(SetCity)), Centres[i]), Vector3.zero, new Vector3(400, 50, 400), true);
            trigger.GetComponent<SetCity>().jobs = jobs.ToArray();
        }
        // Only Berlin's truck spawn is tagged SpawnPoint; the other two keep the default tag.
        areas.Find("SpawnPoints/Berlin/TruckSpawn").gameObject.tag = "SpawnPoint";
    }

    /// <summary>
    /// Builds the inactive menu map with its camera, tractor, city pins and connecting splines,
    /// plus the three inactive ad objects, the sky with its light, and the weather object.
    /// </summary>
    static TOD_Sky BuildAssets(Transform assets, Material[] road)
    {
        Transform menu = Off(Make("MenuNavigation", assets)).transform;
        // Add finds the existing MenuNavigation even though it is inactive, because Transform.Find
        // also returns inactive children, so NavCam lands under it rather than beside it.
        Make("MenuNavigation/NavCam/MenuNavCam", assets, typeof(Camera));
        Mesh("Tractor/Renault", menu, Mat("RenaultPaint"));
        // Tractor was created as the parent of the Renault mesh, so Find returns it here.
        menu.Find("Tractor").gameObject.AddComponent<SplineController>();
        for (int i = 0; i < Cities.Length; i++)
        {
            // The pairs are (0,1), (1,2) and (2,0); putting the lower index first names the last
            // spline Berlin-Munich rather than Munich-Berlin.
            int j = (i + 1) % 3, a = Math.Min(i, j), b = Math.Max(i, j);
            // Menu splines use the raw Pins without Lift, with the midpoint as the middle control
            // point.
            Spline("Navs/" + Cities[a] + "-" + Cities[b], menu, Pins[a], (Pins[a] + Pins[b]) / 2, Pins[b]);
            // Each pin is placed at its city's Pins position, and its To marker starts hidden.
            At(Ui("Canvas/Pins/" + Cities[i], menu), Pins[i]);
            Off(Ui("Canvas/Pins/" + Cities[i] + "/To", menu, typeof(Image)));
            Ui("Canvas/Pins/" + Cities[i] + "/Image", menu, typeof(Image));
        }
        // All three ad objects start inactive; BuildUi later finds RewardedVideo by this path.
        Off(Make("Ads/Banner", assets, typeof(BannerAd)));
        Off(Make("Ads/Interstitial", assets, typeof(InterstitialAdManager)));
        Off(Make("Ads/RewardedVideo", assets, typeof(RewardedAdsManager)));
        TOD_Sky sky = Make("Sky Dome", assets, typeof(TOD_Sky)).GetComponent<TOD_Sky>();
        // The sky's light source is a Light on a child of the sky object.
        sky.Components.LightSource = Make("Sky Dome/Light", assets, typeof(Light)).GetComponent<Light>();
        Make("Weather", assets, typeof(WeatherTs)).GetComponent<WeatherTs>().RoadMaterials = road;
        return sky;
    }

    /// <summary>
    /// Places one traffic car at (600,0,-800), the middle of the Berlin–Prague highway, with a
    /// trailer 10 units further along z, linked through TSSimpleCar2.
    /// </summary>
    static void BuildTraffic(Transform traffic)
    {
        GameObject car = Box(At(Make("PlayerTraffic", traffic, typeof(TSSimpleCar2)), new Vector3(600, 0, -800)), new Vector3(0, 0.9f, 0), new Vector3(2, 1.6f, 4.5f), false);
        Mesh("Chassis", car.transform, Mat("CarPaint"));
        // The sensor trigger is centred 4 ahead with a length of 8, so it covers z 0 to 8 in front
        // of the car.
        Box(Make("Player Sensor", car.transform), new Vector3(0, 1, 4), new Vector3(3, 2, 8), true);
        GameObject trailer = At(Make("TrafficTrailer", traffic), new Vector3(600, 0, -790));
        Mesh("Chassis", trailer.transform, Mat("TrafficTrailerPaint"));
        Mesh("Chassis/Box", trailer.transform, Mat("TrafficTrailerBox"));
        TSSimpleCar2 ts = car.GetComponent<TSSimpleCar2>();
        ts.hasTrailer = true;
        ts.trailer = trailer;
    }

    /// <summary>
    /// The main camera object carries Init, whose StartEngine and ConnectTrailer methods the
    /// BuildUi buttons call.
    /// </summary>
    static Init BuildTruck(Transform truck, TOD_Sky sky)
    {
        GameObject cam = Make("Camera", truck, typeof(Camera), typeof(AudioListener), typeof(VehicleCameraController), typeof(Init));
        cam.tag = "MainCamera";
        cam.GetComponent<VehicleCameraController>().enabled = false;
        Make("Camera/TrafficSpawner", truck);
        // The arrow starts inactive, and its model is created under it by path.
        Off(Make("Arrow", truck, typeof(LookatTarget), typeof(FollowTarget)));
        Mesh("Arrow/Model", truck, Mat("Arrow"));
        Init init = cam.GetComponent<Init>();
        init.setMobileButtons = false;
        init.RememberPosition = true;
        init.sky = sky;
        return init;
    }

    /// <summary>
    /// Builds the HUD, the mobile controls, the pause button and the hidden pop-up panels, then
    /// wires their buttons to the components created on them. Panels are created first so that
    /// later labels and buttons can be placed under them by path.
    /// </summary>
    static void BuildUi(Transform ui, Init init, Transform assets)
    {
        Transform dash = Ui("DashBoard", ui, typeof(RCC_DashboardInputs), typeof(DashboardButtons)).transform;
        Transform controls = Ui("Controls", ui, typeof(RCC_MobileButtons), typeof(Animation)).transform;
        GameObject pause = Ui("Pause", ui, typeof(Image), typeof(Button), typeof(MenuEnable), typeof(Animation));
        Ui("NavMask/Masked", ui, typeof(RawImage), typeof(Animation));
        // Off hides the button, and the later Label at StartEngine/Text still finds it because
        // Transform.Find also returns inactive children.
        Off(Btn("StartEngine", ui, init.StartEngine).gameObject);
        Ui("Transition", ui, typeof(Image)).GetComponent<Image>().color = new Color(0, 0, 0, 1);
        Off(Label("debug", ui).gameObject);
        RescueTruck rescue = Off(Ui("RescueMenu", ui, typeof(RescueTruck))).GetComponent<RescueTruck>();
        RepairAndGas repair = Off(Ui("RepairGas", ui, typeof(RepairAndGas))).GetComponent<RepairAndGas>();
        Off(Ui("Autopark", ui));
        JobFunctions jobDone = Off(Ui("JobDone", ui, typeof(JobFunctions))).GetComponent<JobFunctions>();
        Off(Ui("LoadingMap", ui, typeof(Image)));
        Transform panel = Off(Ui("SettingsPanel", ui, typeof(Image), typeof(OnSettingsEnable))).transform;
        // This is looked up by path under Assets, so BuildAssets must have run first.
        RewardedAdsManager rewarded = assets.Find("Ads/RewardedVideo").GetComponent<RewardedAdsManager>();
        Label("StartEngine/Text", ui, "Start Engine");
        Label("LoadingMap/Text", ui, "Loading...");

        RCC_DashboardInputs inputs = dash.GetComponent<RCC_DashboardInputs>();
        DashboardButtons service = dash.GetComponent<DashboardButtons>();
        Ui("Fuel", dash, typeof(Animation));
        inputs.FuelGuage = Ui("Fuel/Radial", dash, typeof(Image)).GetComponent<Image>();
        // The Image is created together with its Message parent, and then that parent is hidden,
        // so the whole message starts off.
        Off(Ui("Fuel/Message/Image", dash, typeof(Image)).transform.parent.gameObject);
        Label("Fuel/Message/Image/Text", dash);
        Off(Ui("Fuel/FuelRunOut", dash, typeof(Image)));
        Label("Fuel/FuelRunOut/Text", dash, "Out of fuel");
        // The fuel service is not rewarded and costs 1000; the Watch Video button instead shows
        // the rewarded ad tagged GasService.
        Btn("Fuel/FuelRunOut/Service", dash, () => service.GasService(false, 1000));
        Label("Fuel/FuelRunOut/Service/Text", dash, "Call fuel service");
        Btn("Fuel/FuelRunOut/Video", dash, () => Rewarded(rewarded, "GasService"));
        Label("Fuel/FuelRunOut/Video/Text", dash, "Watch Video");
        // The damage button only opens the repair panel; the repairs themselves happen in that
        // panel's buttons.
        Btn("TruckDamage", dash, Show(repair.gameObject, true)).gameObject.AddComponent<Animation>();
        Ui("TruckDamage/Radial", dash, typeof(Image));
        Ui("Nav", dash, typeof(Animation));
        Label("Nav/Text/KmLeft", dash);
        Off(Ui("NavPercentage", dash, typeof(Image), typeof(Animation)));
        Ui("BottomBg", dash, typeof(Image), typeof(Animation));
        Label("BottomBg/CurrentJob", dash);
        inputs.Hour = Label("BottomBg/Clock", dash);
        Ui("RPM", dash, typeof(Image), typeof(Animation));
        // The needles are passed as GameObjects, while the speed, unit and gear labels start as 0,
        // KMH and N.
        inputs.RPMNeedle = Ui("RPM/Needle", dash, typeof(Image));
        inputs.KmhNeedle = Ui("RPM/SpeedNeedle", dash, typeof(Image));
        inputs.KMHLabel = Label("RPM/Speed", dash, "0");
        inputs.SpeedType = Label("RPM/Unit", dash, "KMH");
        inputs.GearLabel = Label("RPM/Gear", dash, "N");
        // The camera and headlight buttons get no listeners here; Tow opens the rescue menu.
        Btn("Change Camera Button", dash).gameObject.AddComponent<Animation>();
        Btn("Headlights Button", dash).gameObject.AddComponent<Animation>();
        Btn("Tow Button", dash, rescue.ShowUI).gameObject.AddComponent<Animation>();

        // The three controller sets, in order, are Buttons, Tilt and the steering wheel; only the
        // wheel set stays active.
        controls.GetComponent<RCC_MobileButtons>().controllerSets = new[] { Off(Ui("Buttons", controls)), Off(Ui("Tilt", controls)), Ui("SteeeringWheel", controls) };
        // The path must spell SteeeringWheel exactly as above, or Add would create a new sibling
        // instead of nesting the wheel in the active set.
        Ui("SteeeringWheel/Steering Wheel", controls, typeof(Image), typeof(SteeringWheel));
        Off(Btn("ConnectTrailer", controls, init.ConnectTrailer).gameObject);

        // The pause object holds MenuEnable, which gets the menu song and the inactive menu map;
        // clicking pause opens the settings panel.
        MenuEnable menu = pause.GetComponent<MenuEnable>();
        menu.song = new AudioClip { name = "MenuSong", length = 120 };
        menu.MenuNav = assets.Find("MenuNavigation").gameObject;
        pause.GetComponent<Button>().onClick.AddListener(Show(panel.gameObject, true));

        Ui("RescueMenu/Window", ui, typeof(Image));
        Label("RescueMenu/Window/Text", ui);
        // The rescue, repair and gas actions pass false. The rescue Video button calls
        // RescueTruck.Video directly, while the repair Watch button goes through the rewarded ad
        // tagged Repair.
        Btn("RescueMenu/Window/Yes", ui, () => rescue.Rescue(false));
        Label("RescueMenu/Window/Yes/Text", ui);
        Btn("RescueMenu/Window/Video", ui, rescue.Video);
        Label("RescueMenu/Window/Video/Text", ui);
        Btn("RescueMenu/Window/No", ui, rescue.HideUI);
        Label("RescueMenu/Window/No/Text", ui, "Cancel");

        Ui("RepairGas/Bg", ui, typeof(Image));
        Btn("RepairGas/Bg/Repair", ui, () => repair.Repair(false));
        Label("RepairGas/Bg/Repair/Text", ui, "Repair");
        Btn("RepairGas/Bg/Gas", ui, () => repair.Gas(false));
        Label("RepairGas/Bg/Gas/Text", ui, "Fill up");
        Btn("RepairGas/Bg/Watch", ui, () => Rewarded(rewarded, "Repair"));
        Label("RepairGas/Bg/Watch/Text", ui, "Watch Video");
        Btn("RepairGas/Bg/Close", ui, Show(repair.gameObject, false));

        Ui("Autopark/Bg", ui, typeof(Image));
        // ParkSpot hides this object by the path UI/Autopark, so the root and panel names must
        // stay. The button and the slider both finish through JobFunctions.AutoPark, with true and
        // false respectively.
        Label("Autopark/Bg/Wrong", ui, "Park in the marked spot");
        Btn("Autopark/Bg/Button", ui, () => jobDone.AutoPark(true));
        Label("Autopark/Bg/Button/Text", ui, "Auto Park");
        Btn("Autopark/Bg/Slider", ui, () => jobDone.AutoPark(false));
        Label("Autopark/Bg/Slider/Text", ui, "Deliver");

        Transform done = jobDone.transform;
        Ui("Panel", done, typeof(Image));
        foreach (string line in new[] { "Reward", "Park", "Damage", "Total", "RewardXP", "ParkXP", "DamageXP", "TotalXP" })
            Label("Panel/Content/" + line, done);
        Ui("Panel/Top/Logo/Ring", done, typeof(Image));
        Ui("Panel/Top/Logo/Mask/Logo", done, typeof(RawImage));
        Label("Panel/Top/XP", done);
        Label("Panel/Top/Lvl", done);
        Label("Panel/Top/Dist/Text", done);
        Label("Panel/Top/Time/Text", done);
        // Listeners run in the order they were added, so menu.Disabled runs before
        // jobDone.Continue.
        Btn("Panel/Continue", done, menu.Disabled, jobDone.Continue);
        Label("Panel/Continue/Text", done, "Continue");

        BuildSettingsPanel(panel, assets);
    }

    /// <summary>
    /// Builds four tab pages with only the first one visible, a header that switches among them,
    /// the settings and controls toggles, the garage list and the hidden store.
    /// </summary>
    static void BuildSettingsPanel(Transform panel, Transform assets)
    {
        // The tab order is relied on below: pages and buttons 0 to 3 map to the nav, settings,
        // controls and garage fields.
        string[] tabs = { "Navigation", "Settings", "Controls", "Garage" };
        MenuChange menu = Ui("Header", panel, typeof(Image), typeof(MenuChange)).GetComponent<MenuChange>();
        var pages = new GameObject[tabs.Length];
        for (int i = 0; i < tabs.Length; i++)
            pages[i] = Ui(tabs[i], panel, typeof(Image));
        for (int i = 1; i < tabs.Length; i++)
            Off(pages[i]);
        GameObject iap = Off(Ui("Iap", panel, typeof(Image), typeof(Purchaser)));
        // Garage/Garage nests the list under the Garage page made in the loop above.
        TruckList garage = Ui("Garage/Garage", panel, typeof(TruckList)).GetComponent<TruckList>();
        OnSettingsEnable settings = panel.GetComponent<OnSettingsEnable>();
        settings.nav = pages[0];
        settings.settings = pages[1];
        settings.controls = pages[2];
        settings.garage = pages[3];

        var buttons = new GameObject[tabs.Length];
        for (int i = 0; i < tabs.Length; i++)
        {
            string tab = tabs[i];
            // tab is declared inside the loop, so each button's lambda sees its own name.
            Button button = Btn("Header/" + tab, panel, () => menu.OnMenuChanged(tab));
            // Each header button also sets the state of every page, showing only the page whose
            // name matches its tab: clicking Settings turns Settings on and Navigation, Controls
            // and Garage off.
            foreach (GameObject page in pages)
                button.onClick.AddListener(Show(page, page.name == tab));
            Ui("Header/" + tab + "/Image", panel, typeof(Image)).GetComponent<Image>().sprite = new Sprite { name = tab };
            buttons[i] = button.gameObject;
        }
        // The Garage button also calls garage.SetList, after its page-switch listeners.
        buttons[3].GetComponent<Button>().onClick.AddListener(garage.SetList);
        menu.nav = buttons[0];
        menu.settings = buttons[1];
        menu.controls = buttons[2];
        menu.garage = buttons[3];
        menu.navSelected = new Sprite { name = "NavigationSelected" };
        menu.settingsSelected = new Sprite { name = "SettingsSelected" };
        menu.controlsSelected = new Sprite { name = "ControlsSelected" };
        menu.garageSelected = new Sprite { name = "GarageSelected" };
        // RemoveAds only shows the store; purchases are made from the store's own buttons.
        Btn("Header/RemoveAds", panel, Show(iap, true));
        Btn("Header/Close", panel, Show(panel.gameObject, false));

        BuildNavigation(pages[0].transform, assets, iap);

        Transform s = pages[1].transform;
        // Each Group makes its toggles behave like radio buttons; the string is the key each
        // SettingMenuButtons stores.
        Group(Setting<Toggle>("Resolution/50", s, "Res50"), Setting<Toggle>("Resolution/75", s, "Res75"), Setting<Toggle>("Resolution/100", s, "Res100"));
        Group(Setting<Toggle>("Graphics/Low", s, "QualityLow"), Setting<Toggle>("Graphics/Medium", s, "QualityMedium"), Setting<Toggle>("Graphics/High", s, "QualityHigh"));
        Group(Setting<Toggle>("Shadows/On", s, "ShadowOn"), Setting<Toggle>("Shadows/Off", s, "ShadowOff"));
        Setting<Slider>("Sound/Slider", s, "Sound");
        Group(Setting<Toggle>("PostEffects/On", s, "PostOn"), Setting<Toggle>("PostEffects/Off", s, "PostOff"));
        // Time is the only Button setting; its click calls OnClicked directly.
        Setting<Button>("Time/Button", s, "Time");

        Transform c = pages[2].transform;
        Group(Setting<Toggle>("Controllers/Button", c, "ControllerButton"), Setting<Toggle>("Controllers/Tilt", c, "ControllerTilt"), Setting<Toggle>("Controllers/Steering", c, "ControllerSteer"));
        Setting<Slider>("Sensitivity/Slider", c, "Sensitivity");

        // The levels are 1 and 3, and the names match the trailer prefabs registered in
        // BuildResources.
        garage.Trailers = new[]
        {
            new TruckList.Truck { Name = "CurtainSide", Level = 1, Image = new Sprite { name = "CurtainSide" } },
            new TruckList.Truck { Name = "Tanker", Level = 3, Image = new Sprite { name = "Tanker" } }
        };
        foreach (TruckList.Truck trailer in garage.Trailers)
        {
            // Each trailer entry gets an image, a level label and a hidden Bought marker.
            Ui("List/" + trailer.Name + "/Image", garage.transform, typeof(Image)).GetComponent<Image>().sprite = trailer.Image;
            Label("List/" + trailer.Name + "/Lvl", garage.transform);
            Off(Ui("List/" + trailer.Name + "/Bought", garage.transform, typeof(Image)));
        }

        Purchaser store = iap.GetComponent<Purchaser>();
        Transform bg = Ui("Bg", iap.transform, typeof(Image)).transform;
        Label("LoadingStore", bg, "Loading store...");
        // The actions are in Products order: remove_ads, 100_coins, 220_coins, 450_coins.
        UnityAction[] buys = { store.RemoveAds, store.Coins100, store.Coins220, store.Coins450 };
        for (int i = 0; i < Products.Length; i++)
        {
            Btn(Products[i], bg, buys[i]);
            Label(Products[i] + "/Price", bg);
            Off(Ui(Products[i] + "/hasReceipt", bg, typeof(Image)));
        }
        GameObject message = Off(Ui("Message", bg, typeof(Image)));
        Label("Message/Text", bg, "Thank you for your purchase");
        Btn("Message/Ok", bg, Show(message, false));
        GameObject error = Off(Ui("Error", bg, typeof(Image)));
        Label("Error/Text", bg);
        // Close hides both the error and the store; Try hides the error and calls
        // store.InitializePurchasing(true).
        Btn("Error/Close", bg, Show(error, false), Show(iap, false));
        Btn("Error/Try", bg, Show(error, false), () => store.InitializePurchasing(true));
        Btn("Error/CloseError", bg, Show(error, false));
        Btn("Close", bg, Show(iap, false));
    }

    /// <summary>
    /// Builds the Navigation page: a hidden job list with its confirm dialog, a hidden job
    /// template, the profile panel with the current-job view, and the orbit map.
    /// </summary>
    static void BuildNavigation(Transform nav, Transform assets, GameObject iap)
    {
        JobList list = nav.gameObject.AddComponent<JobList>();
        GameObject jobs = Off(Ui("Jobs", nav, typeof(Image)));
        GameObject panel = Ui("Panel", nav);
        Off(Ui("Company", nav));
        Label("Company/Name", nav, "Company");
        Label("Jobs/Header/Title", nav, "Jobs");
        Btn("Jobs/Header/Refresh", nav, list.RefreshList);
        Off(Ui("Jobs/Header/Block", nav, typeof(Image)));
        Label("Jobs/Header/Block/Text", nav, "3");
        Ui("Jobs/ScrollView/Viewport/Content", nav);
        // The Get Job and Yes buttons get no listeners here.
        Btn("Jobs/GetJob/Button", nav);
        Label("Jobs/GetJob/Button/Text", nav, "Get Job");
        GameObject warn = Off(Ui("Jobs/Warn", nav, typeof(Image)));
        Label("Jobs/Warn/Sure/Text", nav, "Do you want to take this job?");
        Btn("Jobs/Warn/Sure/Yes", nav);
        Btn("Jobs/Warn/Sure/No", nav, Show(warn, false));
        Label("Jobs/Warn/NotOk/Text", nav);
        Btn("Jobs/Warn/NotOk/Ok", nav, Show(warn, false));
        Off(Label("Jobs/GoToCity", nav, "Go to a city to see its jobs").gameObject);
        // Back clears the selection, hides the job list and shows the profile panel again, in that
        // order.
        Btn("Jobs/Back", nav, list.CancelSelection, Show(jobs, false), Show(panel, true));

        // The sample job is an inactive template handed to JobList, and its labels are created
        // with paths relative to the template.
        GameObject job = Off(Ui("Jobs/SampleJob", nav, typeof(Image), typeof(Button)));
        foreach (string text in new[] { "Header/Text", "Reward/Value", "Distance/Value", "Load/Value", "Rating", "Lvl/Text" })
            Label(text, job.transform);
        Off(Ui("IsOk/Ok", job.transform, typeof(Image)));
        Ui("IsOk/NotOk", job.transform, typeof(Image));
        Ui("Trailer", job.transform, typeof(Image));
        list.sampleJob = job;

        Label("Panel/Header/Name", nav);
        Label("Panel/Profile/Panel/Balance", nav);
        Label("Panel/Profile/Panel/Experience", nav);
        Ui("Panel/Profile/Panel/Logo/Ring", nav, typeof(Image));
        Ui("Panel/Profile/Panel/Logo/Mask/Logo", nav, typeof(RawImage));
        Btn("Panel/Profile/Panel/Store", nav, Show(iap, true));
        Label("Panel/NoJob/Text", nav, "You have no job");
        Btn("Panel/NoJob/FindJob", nav, list.SetList);
        Label("Panel/NoJob/FindJob/Text", nav, "Find a Job");
        Transform current = Off(Ui("Panel/CurrentJob", nav)).transform;
        Ui("Perc", current, typeof(Slider));
        Label("Perc/Fill Area/Fill/Km", current);
        Ui("Trailer", current, typeof(Image));
        // This loop creates Warn through Warn/Sure/Text, and the Find below depends on it; without
        // it Find would return null and .gameObject would throw.
        foreach (string text in new[] { "Path", "Reward/Value", "Km/Value", "CargoDamage/Value", "KMP/Value", "Warn/Sure/Text" })
            Label(text, current);
        GameObject cancel = Off(current.Find("Warn").gameObject);
        // Confirming hides the dialog and then calls CancelJob; the Cancel Job button opens the
        // dialog.
        Btn("Warn/Sure/Yes", current, Show(cancel, false), list.CancelJob);
        Btn("Warn/Sure/No", current, Show(cancel, false));
        Btn("Cancel", current, Show(cancel, true));
        Label("Cancel/Text", current, "Cancel Job");

        // OrbitMap gets the NavCam transform built in BuildAssets.
        Ui("Nav/RawImage", nav, typeof(RawImage), typeof(OrbitMap)).GetComponent<OrbitMap>().NavCam = assets.Find("MenuNavigation/NavCam");
    }

    /// <summary>
    /// The type must be set before ShowAd is called; the callers pass GasService or Repair.
    /// </summary>
    static void Rewarded(RewardedAdsManager ads, string type)
    {
        ads.type = type;
        ads.ShowAd();
    }

    /// <summary>
    /// Adds the control T plus SettingMenuButtons, stores the key, and routes the control's change
    /// or click to OnClicked; any control that is not a Toggle or a Slider is treated as a Button.
    /// </summary>
    static T Setting<T>(string path, Transform parent, string button) where T : Component
    {
        GameObject go = Ui(path, parent, typeof(T), typeof(SettingMenuButtons));
        SettingMenuButtons setting = go.GetComponent<SettingMenuButtons>();
        setting.Button = button;
        // OnClicked runs on every value change, including when Group switches an on toggle off.
        if (go.GetComponent<Toggle>())
            go.GetComponent<Toggle>().onValueChanged.AddListener(on => setting.OnClicked());
        else if (go.GetComponent<Slider>())
            go.GetComponent<Slider>().onValueChanged.AddListener(value => setting.OnClicked());
        else
            go.GetComponent<Button>().onClick.AddListener(setting.OnClicked);
        return go.GetComponent<T>();
    }

    /// <summary>
    /// When a toggle turns on, every other toggle in the group is set off; turning one off changes
    /// nothing else, so a group can end up with none on.
    /// </summary>
    static void Group(params Toggle[] toggles)
    {
        foreach (Toggle toggle in toggles)
        {
            // self holds this iteration's toggle for the lambda, so that toggle is left out of the
            // switch-off.
            Toggle self = toggle;
            self.onValueChanged.AddListener(on =>
            {
                foreach (Toggle other in toggles)
                {
                    if (on && other != self)
                        other.isOn = false;
                }
            });
        }
    }

    /// <summary>
    /// Creates the spline object, then one CurvySplineSegment child per point, named CP00, CP01 and
    /// so on, and sets each child's world position.
    /// </summary>
    static CurvySpline Spline(string path, Transform parent, params Vector3[] points)
    {
        GameObject spline = Make(path, parent, typeof(CurvySpline));
        for (int i = 0; i < points.Length; i++)
            Make("CP" + i.ToString("00"), spline.transform, typeof(CurvySplineSegment)).transform.position = points[i];
        return spline.GetComponent<CurvySpline>();
    }

    /// <summary>
    /// Raises every point by 3 on y, e.g. (0,0,-200) becomes (0,3,-200), and returns a new array.
    /// </summary>
    static Vector3[] Lift(params Vector3[] points)
    {
        return Array.ConvertAll(points, p => p + new Vector3(0, 3, 0));
    }

    /// <summary>
    /// Enum.Parse is case-sensitive here and throws ArgumentException for names that are not
    /// Custom.Cities members.
    /// </summary>
    static Custom.Cities City(string name)
    {
        return (Custom.Cities)Enum.Parse(typeof(Custom.Cities), name);
    }

    /// <summary>
    /// Roots start inactive; Build activates them at the end.
    /// </summary>
    static GameObject Root(string name, bool rect)
    {
        GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Prefabs get no parent and are registered with EngineHost under path, while the GameObject
    /// itself is named by name.
    /// </summary>
    static Transform Prefab(string path, string name, bool rect)
    {
        GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        EngineHost.Register(path, go);
        return go.transform;
    }

    /// <summary>
    /// Walks all but the last path segment, reusing a child found by that name or creating an empty
    /// one, then always creates the last segment as a new object. For example, Add("A/B/C") under a
    /// parent that already has A creates B under A and C under B.
    /// </summary>
    static GameObject Add(string path, Transform parent, bool rect, Type[] components)
    {
        string[] names = path.Split('/');
        // Intermediate objects get the same Transform kind as the leaf and no components.
        for (int i = 0; i < names.Length - 1; i++)
            parent = parent.Find(names[i]) ?? Add(names[i], parent, rect, new Type[0]).transform;
        // The leaf is never looked up, so calling with the same path twice makes two siblings with
        // that name.
        GameObject go = rect ? new GameObject(names[names.Length - 1], typeof(RectTransform)) : new GameObject(names[names.Length - 1]);
        // worldPositionStays false keeps the new object's local position at zero, so it starts at
        // its parent's origin.
        go.transform.SetParent(parent, false);
        foreach (Type type in components)
            go.AddComponent(type);
        return go;
    }

    static GameObject Make(string path, Transform parent, params Type[] components)
    {
        return Add(path, parent, false, components);
    }

    static GameObject Ui(string path, Transform parent, params Type[] components)
    {
        return Add(path, parent, true, components);
    }

    static Text Label(string path, Transform parent, string text = "")
    {
        Text label = Ui(path, parent, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Adds Image then Button, and registers each call in the given order.
    /// </summary>
    static Button Btn(string path, Transform parent, params UnityAction[] calls)
    {
        Button button = Ui(path, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        foreach (UnityAction call in calls)
            button.onClick.AddListener(call);
        return button;
    }

    static GameObject Mesh(string path, Transform parent, Material material)
    {
        GameObject go = Make(path, parent, typeof(MeshRenderer));
        go.GetComponent<MeshRenderer>().sharedMaterial = material;
        return go;
    }

    /// <summary>
    /// Each call returns a new Standard material, so materials with equal names do not share an
    /// instance.
    /// </summary>
    static Material Mat(string name)
    {
        return new Material(Shader.Find("Standard")) { name = name };
    }

    /// <summary>
    /// Adds a new BoxCollider on every call and returns the GameObject for chaining.
    /// </summary>
    static GameObject Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    /// <summary>
    /// Sets the world position and replaces any rotation with a pure yaw about y; yaw defaults to
    /// 0.
    /// </summary>
    static GameObject At(GameObject go, Vector3 position, float yaw = 0)
    {
        go.transform.position = position;
        go.transform.rotation = Quaternion.Euler(0, yaw, 0);
        return go;
    }

    static GameObject Off(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Returns a deferred action; the object changes only when the listener fires.
    /// </summary>
    static UnityAction Show(GameObject go, bool active)
    {
        return () => go.SetActive(active);
    }
}
