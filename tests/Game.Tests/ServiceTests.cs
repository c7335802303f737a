/*
 * Drives the play scene through UI paths and the engine host's simulated frames, then checks saved
 * prefs, time scale, UI state and the host's error list. Each test starts from Boot or Play.Empty,
 * so no earlier test's state carries over. Rescue and repair tests place the truck or set damage
 * and fuel, click a button and compare money before and after. Ad tests advance time in seconds
 * and count ticks that land on frames. Store tests reach the purchase panel through Pause and
 * RemoveAds, then hand Purchaser a fake store through OnInitialized.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// On the PlayScene: rescue, rewarded video, repair and fuel, banner and interstitial ads, the store.
public class ServiceTests
{
    /// <summary>
    /// Both are path prefixes ending in a slash, so appending a child name such as "Text" or
    /// "100_coins" gives a full path.
    /// </summary>
    const string Rescue = "UI/RescueMenu/Window/", Bg = "UI/SettingsPanel/Iap/Bg/";

    // A store that pays, which only a test may hand to Purchaser.
    class PayingStore : IStoreController, IExtensionProvider
    {
        /// <summary>
        /// Set through the object initializer to the Purchaser under test, so each purchase goes
        /// straight back to it with no payment step.
        /// </summary>
        public IStoreListener listener;
        public ProductCollection products { get; set; }
        /// <summary>
        /// Counts InitiatePurchase calls; the receipt test expects it to stay 0.
        /// </summary>
        public int bought;

        /// <summary>
        /// Only remove_ads gets the receipt flag and a price string; the three coin packs use the
        /// one-argument constructor.
        /// </summary>
        public PayingStore(bool receipt) => products = new ProductCollection(new[] { new Product("remove_ads", receipt, true, "€ 2.99"), new Product("100_coins"), new Product("220_coins"), new Product("450_coins") });

        /// <summary>
        /// The purchase completes inside this call, so a test can assert right after the click
        /// without running a frame.
        /// </summary>
        public void InitiatePurchase(Product product)
        {
            bought++;
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }

    /// <summary>
    /// Looked up on every use, so it always reflects the truck currently in the scene.
    /// </summary>
    static Transform Truck => Object.FindObjectOfType<RCC_CarControllerV3>().transform;

    /// <summary>
    /// GameObject.Find skips inactive objects, so both a missing and an inactive object give false
    /// here.
    /// </summary>
    static bool On(string path) => GameObject.Find(path)?.activeInHierarchy == true;

    static void Boot()
    {
        Play.Boot();
        // Set after booting so each cost shows as a plain difference, e.g. paying 500 leaves 9500.
        Prefs.Money = 10000;
    }

    /// <summary>
    /// Transform.Find from the UI root reaches inactive children, which GameObject.Find cannot, so
    /// a panel opens without its own button.
    /// </summary>
    static void Open(string path) => GameObject.Find("UI").transform.Find(path).gameObject.SetActive(true);

    /// <summary>
    /// Positions are compared within 0.01 units, and the message shows both vectors.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);

    static void Drive(float x, float z)
    {
        Truck.position = new Vector3(x, 0, z);
        // One frame of 1/30 s lets the scene react to the new position.
        EngineHost.Frame(1f / 30);
    }

    /// <summary>
    /// Pause, then the header's RemoveAds button, reaches the purchase panel; no extra frames run
    /// here.
    /// </summary>
    static Purchaser OpenStore()
    {
        Boot();
        Play.Click("UI/Pause");
        Play.Click("UI/SettingsPanel/Header/RemoveAds");
        return Play.Get<Purchaser>("UI/SettingsPanel/Iap");
    }

    [Fact]
    public void RescueTakesTheTruckToTheNearestTownFor500()
    {
        Boot();
        Truck.position = new Vector3(1100, 0, -1500);
        Play.Click("UI/DashBoard/Tow Button");
        // The rescue menu stops time while it is open.
        Assert.Equal(0f, Time.timeScale);
        Assert.StartsWith("Road assistance will take your vehicle to Prague for € 500", Play.Text(Rescue + "Text"));
        Assert.Equal("Pay € 500", Play.Text(Rescue + "Yes/Text"));
        // Paying moves the truck from (1100, -1500) to Prague's spawn, takes 500 from 10000 and
        // restores time scale 1 and fixed step 0.02.
        Play.Click(Rescue + "Yes");
        Near(GameObject.Find("Areas/SpawnPoints/Prague/TruckSpawn").transform.position, Truck.position);
        Assert.Equal(9500f, Prefs.Money);
        Assert.Equal(500f, Prefs.MoneySpent);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime);
        Assert.False(On("UI/RescueMenu"));
        // Further frames after closing must log no errors.
        EngineHost.Run(0.1f);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RescueWithATrailerTakesBothToTheNearestRoutePoint()
    {
        Play.Empty();
        // The job and trailer flag are saved before Build, so the scene is built with them.
        Play.Job();
        Prefs.IsTrailerContacted = true;
        PlayScene.Build();
        EngineHost.Run(0.2f);
        Prefs.Money = 10000;
        Transform trailer = GameObject.FindWithTag("Trailer").transform;
        Truck.position = new Vector3(590, 0, -790);
        Play.Click("UI/DashBoard/Tow Button");
        // With a trailer, the message names the road rather than a town.
        Assert.StartsWith("Road assistance will take your vehicle to the road for € 500", Play.Text(Rescue + "Text"));
        // The video path moves the truck without charging, so money stays 10000.
        Play.Click(Rescue + "Video");
        EngineHost.Run(0.1f);
        // From (590, -790) the truck snaps to the route point (600, -800), with the trailer 8.8
        // units behind it and turned the same way.
        Near(new Vector3(600, 0, -800), Truck.position);
        Near(Truck.position + Truck.rotation * new Vector3(0, 0, -8.8f), trailer.position);
        Assert.Equal(Truck.rotation.eulerAngles, trailer.rotation.eulerAngles);
        Assert.False(On("Traffic/PlayerTraffic"));
        Assert.Equal(10000f, Prefs.Money);
        Assert.Equal(1f, Time.timeScale);
        // Near a city's Enter route the truck is turned round.
        Truck.position = new Vector3(1200, 0, -1510);
        Play.Click("UI/DashBoard/Tow Button");
        Play.Click(Rescue + "Yes");
        // Here the truck faces -z, so "behind" is +8.8 on z: the trailer lands at (1200, 0,
        // -1491.2).
        Near(new Vector3(1200, 0, -1500), Truck.position);
        Near(new Vector3(0, 0, -1), Truck.rotation * Vector3.forward);
        Near(Truck.position + new Vector3(0, 0, 8.8f), trailer.position);
        Assert.Equal(9500f, Prefs.Money);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void WatchingAVideoRepairsForFree()
    {
        Boot();
        Prefs.TruckDamage = 0.5f;
        Open("RepairGas");
        Play.Click("UI/RepairGas/Bg/Watch");
        // The reward arrives during later frames, not on the click.
        EngineHost.Run(0.1f);
        // Damage 1 reads as fully repaired, and the radial fill follows it.
        Assert.Equal(1f, Prefs.TruckDamage);
        Assert.Equal(1f, Play.Get<Image>("UI/DashBoard/TruckDamage/Radial").fillAmount);
        Assert.Equal(10000f, Prefs.Money);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void VideoRewardsReachGasAndTheRoadServices()
    {
        Boot();
        var ads = Play.Get<RewardedAdsManager>("Assets/Ads/RewardedVideo");
        Image fuel = Play.Get<Image>("UI/DashBoard/Fuel/Radial");
        Open("RepairGas");
        fuel.fillAmount = 0.2f;
        // type selects the reward the next ShowAd grants.
        ads.type = "Gas";
        ads.ShowAd();
        EngineHost.Run(0.1f);
        Assert.Equal(1f, fuel.fillAmount);
        Prefs.TruckDamage = 0.3f;
        ads.type = "RepairService";
        ads.ShowAd();
        EngineHost.Run(0.1f);
        Assert.Equal(1f, Prefs.TruckDamage);
        Prefs.Fuel = fuel.fillAmount = 0;
        Open("DashBoard/Fuel/FuelRunOut");
        Play.Click("UI/DashBoard/Fuel/FuelRunOut/Video");
        EngineHost.Run(0.1f);
        // The fuel-out video refuels to 1 and hides the panel; money stays 10000 through all three
        // rewards.
        Assert.Equal(1f, Prefs.Fuel);
        Assert.False(On("UI/DashBoard/Fuel/FuelRunOut"));
        Assert.Equal(10000f, Prefs.Money);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AnUnloadedOrFailedVideoDisablesTheWatchButton()
    {
        Play.Empty();
        // Set on the platform before Build, so the scene is built for a Windows player.
        Application.platform = RuntimePlatform.WindowsPlayer;
        PlayScene.Build();
        EngineHost.Run(2f / 30);
        Play.Click("UI/DashBoard/Tow Button");
        Play.Click(Rescue + "Video");
        Assert.Equal("Ad not loaded", Play.Text(Rescue + "Video/Text"));
        // One frame later the text changes to the error and the button stays disabled.
        EngineHost.Frame(1f / 30);
        Assert.Equal("Video Error", Play.Text(Rescue + "Video/Text"));
        Assert.False(Play.Get<Button>(Rescue + "Video").interactable);
        Play.Click(Rescue + "No");
        Open("RepairGas");
        Play.Click("UI/RepairGas/Bg/Watch");
        Assert.Equal("Ad not loaded", Play.Text("UI/RepairGas/Bg/Watch/Text"));
        Assert.False(Play.Get<Button>("UI/RepairGas/Bg/Watch").interactable);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RepairAndFuelFillUpForTheirPrice()
    {
        Boot();
        Prefs.TruckDamage = 0.6f;
        Prefs.Fuel = Play.Get<Image>("UI/DashBoard/Fuel/Radial").fillAmount = 0.5f;
        Play.Click("UI/DashBoard/TruckDamage");
        Assert.True(On("UI/RepairGas"));
        Play.Click("UI/RepairGas/Bg/Repair");
        Assert.Equal(1f, Prefs.TruckDamage);
        Assert.Equal(1f, Play.Get<Image>("UI/DashBoard/TruckDamage/Radial").fillAmount);
        // Repairing 0.6 to 1 costs 400 (10000 to 9600); precision 2 absorbs float rounding.
        Assert.Equal(9600, Prefs.Money, 2);
        Play.Click("UI/RepairGas/Bg/Gas");
        Assert.Equal(1f, Prefs.Fuel);
        Assert.Equal(1f, Play.Get<Image>("UI/DashBoard/Fuel/Radial").fillAmount);
        // Refuelling 0.5 to 1 costs 250 (9600 to 9350), and MoneySpent totals 400 + 250 = 650.
        Assert.Equal(9350, Prefs.Money, 2);
        Assert.Equal(650, Prefs.MoneySpent, 2);
    }

    [Fact]
    public void RoadServicesRestartTheEngineForTheirPrice()
    {
        Boot();
        var car = Object.FindObjectOfType<RCC_CarControllerV3>();
        car.KillOrStartEngine(true);
        // A near-empty gauge over 7.5 s stops the engine.
        Play.Get<Image>("UI/DashBoard/Fuel/Radial").fillAmount = 0.005f;
        EngineHost.Run(7.5f);
        Assert.False(car.engineRunning);
        // The service restarts the engine, refuels to 1 and costs 1000.
        Play.Click("UI/DashBoard/Fuel/FuelRunOut/Service");
        Assert.True(car.engineRunning);
        Assert.False(On("UI/DashBoard/Fuel/FuelRunOut"));
        Assert.Equal(1f, Prefs.Fuel);
        Assert.Equal(9000f, Prefs.Money);
        Prefs.TruckDamage = 0.2f;
        // A 700 repair brings money to 8300 and MoneySpent to 1000 + 700 = 1700.
        Play.Get<DashboardButtons>("UI/DashBoard").RepairService(false, 700);
        Assert.Equal(1f, Prefs.TruckDamage);
        Assert.Equal(8300f, Prefs.Money);
        Assert.Equal(1700f, Prefs.MoneySpent);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BannerComesAfter30TicksStays45AndReturnsEvery77()
    {
        Boot();
        var banner = Play.Get<BannerAd>("Assets/Ads/Banner");
        // Ticks of WaitForSeconds(1) end on the first frame after each second, so the times drift a little.
        EngineHost.Run(29.8f);
        Assert.Null(banner.bannerView);
        // By 31.8 s the banner is created and showing.
        EngineHost.Run(2);
        BannerView first = banner.bannerView;
        Assert.True(first != null && banner.isShowing);
        EngineHost.Run(42);
        Assert.True(banner.isShowing);
        // Between 73.8 s and 77.8 s it hides.
        EngineHost.Run(4);
        Assert.False(banner.isShowing);
        // At 149.8 s the old view is still held; by 156.8 s a new one is shown.
        EngineHost.Run(72);
        Assert.Same(first, banner.bannerView);
        EngineHost.Run(7);
        Assert.NotSame(first, banner.bannerView);
        Assert.True(banner.isShowing);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BannerPausesWithTheMenuAndIsRemovedOnDisable()
    {
        Boot();
        var banner = Play.Get<BannerAd>("Assets/Ads/Banner");
        EngineHost.Run(31);
        Play.Click("UI/Pause");
        // With the menu open, 60 s pass and the banner still shows, well past its usual stay.
        EngineHost.Run(60);
        Assert.True(banner.isShowing);
        Play.Click("UI/SettingsPanel/Header/Close");
        EngineHost.Run(50);
        Assert.False(banner.isShowing);
        // Waits frame by frame for the next cycle's banner to be created and shown.
        while (banner.bannerView == null || !banner.isShowing)
            EngineHost.Frame(1f / 30);
        // Removed before its load answers: the answer must not restart the loop on the inactive banner.
        banner.gameObject.SetActive(false);
        // Lets the pending load answer arrive after deactivation; no errors may follow.
        EngineHost.Run(0.1f);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void EverySecondCountedMapLoadShowsAnInterstitial()
    {
        Boot();
        // Runs of 3.2 s separate the drives between areas.
        EngineHost.Run(3.2f);
        Drive(650, -850);
        Drive(1200, -1600);
        Assert.False(On("UI/LoadingMap"));
        Assert.Equal(1f, Time.timeScale);
        EngineHost.Run(3.2f);
        Drive(-600, -2400);
        Assert.True(On("UI/LoadingMap"));
        // Time scale, fixed step and volume are checked at zero together while the loading screen
        // shows.
        Assert.Equal(0f, Time.timeScale + Time.fixedDeltaTime + AudioListener.volume);
        EngineHost.Run(1.8f);
        Assert.True(On("UI/LoadingMap"));
        // The screen stays at least 1.8 s and is gone by 2.2 s; time then rises back to 1 within 6
        // s.
        EngineHost.Run(0.4f);
        Assert.False(On("UI/LoadingMap"));
        Assert.InRange(Time.timeScale, 0.02f, 0.9f);
        Assert.Equal(1f, AudioListener.volume);
        EngineHost.Run(6);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AnUnpaidPurchaseShowsTheStoreError()
    {
        OpenStore();
        EngineHost.Run(0.1f);
        // After 0.1 s the store has finished loading.
        Assert.False(On(Bg + "LoadingStore"));
        Play.Click(Bg + "100_coins");
        EngineHost.Run(0.1f);
        // The default store declines, so the error offers only CloseError, not Try, and no coins
        // are added.
        Assert.Equal("Error purchasing \r\n\r\n Reason : PaymentDeclined", Play.Text(Bg + "Error/Text"));
        Assert.True(On(Bg + "Error/CloseError"));
        Assert.False(On(Bg + "Error/Try"));
        Assert.Equal(10000f, Prefs.Money);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void APurchaseBeforeTheStoreIsReadyOffersToTryAgain()
    {
        OpenStore();
        // No frames have run, so the store is not ready yet and the error offers Try and Close.
        Play.Click(Bg + "remove_ads");
        Assert.Equal("Error, stroe not initialized", Play.Text(Bg + "Error/Text"));
        Assert.True(On(Bg + "Error/Try") && On(Bg + "Error/Close"));
        Assert.False(On(Bg + "Error/CloseError"));
    }

    [Fact]
    public void APayingStoreRemovesAdsAndAddsCoins()
    {
        Purchaser store = OpenStore();
        EngineHost.Run(0.1f);
        var paying = new PayingStore(false) { listener = store };
        // The fake store replaces the real one; its price string shows on the button.
        store.OnInitialized(paying, paying);
        Assert.Equal("€ 2.99", Play.Text(Bg + "remove_ads/Price"));
        Play.Click(Bg + "remove_ads");
        // Buying remove_ads clears member, marks the receipt and deactivates both ads and the
        // header's RemoveAds button.
        Assert.False(Prefs.member);
        Assert.True(On(Bg + "remove_ads/hasReceipt") && On(Bg + "Message"));
        Assert.False(On("Assets/Ads/Banner") || On("Assets/Ads/Interstitial") || On("UI/SettingsPanel/Header/RemoveAds"));
        Prefs.Money = 0;
        float money = 0;
        foreach (int coins in new[] { 100, 220, 450 })
        {
            Play.Click(Bg + coins + "_coins");
            // Each pack pays coins × 1000: 100000, then 320000, then 770000.
            money += coins * 1000;
            Assert.Equal(money, Prefs.Money);
            Assert.Equal(money.MoneyStr(), Play.Text("UI/SettingsPanel/Navigation/Panel/Profile/Panel/Balance"));
        }
        // MoneyStr under the invariant culture set by Play.Empty formats 770000 as "€ 770,000".
        Assert.Equal("€ 770,000", Play.Text("UI/SettingsPanel/Navigation/Panel/Profile/Panel/Balance"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AStoreReceiptForRemoveAdsEndsMembership()
    {
        Purchaser store = OpenStore();
        EngineHost.Run(0.1f);
        var paying = new PayingStore(true) { listener = store };
        store.OnInitialized(paying, paying);
        // A receipt at initialization alone clears member and hides the header button.
        Assert.False(Prefs.member);
        Assert.True(On(Bg + "remove_ads/hasReceipt"));
        Assert.False(On("UI/SettingsPanel/Header/RemoveAds"));
        Play.Click(Bg + "remove_ads");
        // Clicking an owned remove_ads starts no purchase.
        Assert.Equal(0, paying.bought);
    }
}
