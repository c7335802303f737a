/*
 * Builds and runs the job board for the truck menu: it generates randomized delivery offers from
 * the current city, shows them as cloned UI cards, lets the player select and confirm one, and
 * then shows the active job's route and progress on the map. SetList pulls the trailer catalogue
 * from the garage and calls RefreshList, which fills the jobs list. ShowJob and GetJob read that
 * list by ID, so their buttons only work after a refresh. An accepted job is written to the
 * Prefs.Job fields, and SetCurrentJobMenu reads only those fields. SetCurrentJobMenu also arms
 * Update, which moves the menu tractor along the chosen route spline until it has visibly moved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;
using System;


public class JobList : MonoBehaviour
{
    /// <summary>
    /// Template card that is cloned once per job under the scroll content, then activated; the
    /// template itself is not moved or edited.
    /// </summary>
    public GameObject sampleJob;
    private List<Job> jobs = new List<Job>();
    /// <summary>
    /// Trailer catalogue copied from the garage's TruckList in SetList; it is empty until then, so
    /// RefreshList has nothing to pick from before SetList runs.
    /// </summary>
    private TruckList.Truck[] trailers = new TruckList.Truck[0];
    /// <summary>
    /// Count of RefreshList calls; any value other than zero makes the next refresh show the block
    /// countdown.
    /// </summary>
    private int refreshedTime;
    /// <summary>
    /// Seconds left on the refresh block overlay; SetBlock counts it down and restores it to 3 when
    /// it reaches zero.
    /// </summary>
    private int blockSeconds = 3;
    /// <summary>
    /// Cleared on the first SetList; together with city it stops the list from being rebuilt while
    /// the city is unchanged.
    /// </summary>
    private bool canRefresh = true;
    private string city = string.Empty;

    private SplineController sc;
    /// <summary>
    /// Fraction along the route spline, set in SetCurrentJobMenu and nudged each frame in Update.
    /// </summary>
    private float pos;
    private OrbitMap orbitNav;
    private Transform tractor;
    /// <summary>
    /// Tractor position captured when the tractor is hidden; Update compares against it to detect
    /// the first movement.
    /// </summary>
    private Vector3 tracPos;
    /// <summary>
    /// True when the route object's name starts with the origin city, meaning the spline runs from
    /// origin to destination.
    /// </summary>
    private bool isDirectionCorrect;

    /// <summary>
    /// Set by SetCurrentJobMenu while a job is active; Update clears it once the tractor has moved.
    /// </summary>
    private bool _update;
    Vector3 newTracPos;

    /// <summary>
    /// One offer in the current list; JobID is its 1-based position after the shuffle and is unique
    /// only within one refresh, and Load is shown on the card but not assigned here.
    /// </summary>
    [System.Serializable]
    public class Job
    {
        public string Name;
        public int JobID;
        public int RequiredLevel;
        public string From;
        public string To;
        public float Reward;
        public int Km;
        public string Load;
        public Sprite TrailerSprite;
    }
    /// <summary>
    /// Waits for delay seconds of real time, using realtimeSinceStartup, so a Time.timeScale of
    /// zero does not stall it; the outer loop always runs exactly once.
    /// </summary>
    public static IEnumerator WaitForRealTime(float delay)
    {
        while (true)
        {
            float pauseEndTime = Time.realtimeSinceStartup + delay;
            while (Time.realtimeSinceStartup < pauseEndTime)
            {
                yield return 0;
            }
            break;
        }
    }
    /// <summary>
    /// Counts the block overlay down one second per call by starting itself again until
    /// blockSeconds hits zero, then hides the overlay and resets text and counter to 3.
    /// </summary>
    IEnumerator SetBlock()
    {
        yield return StartCoroutine(WaitForRealTime(1f));
        blockSeconds--;
        transform.Find("Jobs/Header/Block/Text").GetComponent<Text>().text = blockSeconds.ToString();
        if (blockSeconds == 0)
        {
            transform.Find("Jobs/Header/Block").gameObject.SetActive(false);
            transform.Find("Jobs/Header/Block/Text").GetComponent<Text>().text = "3";
            blockSeconds = 3;
        }
        else
            StartCoroutine(SetBlock());
    }
    /// <summary>
    /// Rebuilds the offer cards for the current city; when no city is set it returns before
    /// touching anything.
    /// </summary>
    public void RefreshList()
    {
        if (Prefs.CurrentCity == string.Empty)
            return;
        // Removes the previous cards; Destroy takes effect at the end of the frame, so the new
        // cards coexist with the old ones until then.
        foreach (Transform item in transform.Find("Jobs/ScrollView/Viewport/Content"))
        {
            Destroy(item.gameObject);
        }
        int j = 1;
        int y = -175;
        int lvl = Prefs.Level;
        jobs.Clear();
        string currentCity = Prefs.CurrentCity;
        // Destination table of the current city's SetCity component, shuffled in place below.
        SetCity.Job[] destinations = GameObject.Find("Areas/Cities/" + Prefs.CurrentCity).GetComponent<SetCity>().jobs;
        int k = 0;
        List<int> RandomTrailer = new List<int>();
        int trailerCount = 0;
        // Level kontrol edilen trailerlar arasindan rastgele sayı aliniyor ve taşıma rat'ındaki her trailer için yollanıyor
        foreach (TruckList.Truck trailer in trailers)
        {
            if (lvl >= trailer.Level)
                trailerCount++;
        }
        // Picks one trailer index per job, destinations.Length + 1 picks in total; a repeated
        // index is rerolled up to eleven times and then kept, so duplicates appear once most
        // indices are used.
        for (int i = 0; i <= destinations.Length; i++)
        {
            // The integer Range excludes its maximum, so indices run from 0 to trailerCount - 1,
            // which are positions among the first trailerCount entries of trailers.
            int trailerIndex = UnityEngine.Random.Range(0, trailerCount);
            int tries = 0;
            while (RandomTrailer.Contains(trailerIndex))
            {
                trailerIndex = UnityEngine.Random.Range(0, trailerCount);
                tries++;
                if (tries > 10)
                {
                    tries = 0;
                    break;
                }
            }
            RandomTrailer.Add(trailerIndex);
        }
        // Fisher–Yates shuffle: each pass swaps the last unshuffled element with a random one at
        // or before it, randomizing the order of the offers.
        int n = destinations.Length;
        System.Random rnd = new System.Random();
        while (n > 1)
        {
            n--;
            int m = rnd.Next(n + 1);
            SetCity.Job value = destinations[m];
            destinations[m] = destinations[n];
            destinations[n] = value;
        }
        // Numbering starts at 1, so job IDs begin at 1 and the first trailer pick is not used.
        k = 1;
        foreach (SetCity.Job item in destinations)
        {
            TruckList.Truck currentTrailer = trailers[RandomTrailer[k]];
            // price ayari
            float price = item.Km * UnityEngine.Random.Range(8f, 12.1f);
            // Level ile orantili price ayari
            price += price * (currentTrailer.Level / 50f);
            // Example reward: 300 km at a rate of 10 gives 3000; a level 10 trailer adds 3000 ×
            // 10/50 = 600, for 3600.
            jobs.Add(new Job()
            {
                To = item.City.ToString(),
                From = currentCity,
                JobID = k,
                Km = item.Km,
                RequiredLevel = currentTrailer.Level,
                Reward = price,
                Name = currentTrailer.Name,
                TrailerSprite = currentTrailer.Image
            });
            k++;
        }

        foreach (Job job in jobs)
        {
            GameObject currentJob = UnityEngine.Object.Instantiate(sampleJob, transform.Find("Jobs/ScrollView/Viewport/Content"));
            currentJob.SetActive(true);
            currentJob.name = "Job" + job.JobID;
            // Cards are stacked downward 168 units apart, starting at -175: -175, -343, -511 and
            // so on.
            currentJob.GetComponent<RectTransform>().anchoredPosition = new Vector2(25, y);
            currentJob.transform.Find("Header/Text").GetComponent<Text>().text = "To " + job.To;
            currentJob.transform.Find("Reward/Value").GetComponent<Text>().text = job.Reward.MoneyStr();
            currentJob.transform.Find("Distance/Value").GetComponent<Text>().text = job.Km + " KM";
            currentJob.transform.Find("Load/Value").GetComponent<Text>().text = job.Load;
            // Rating is reward per kilometre, for example 3600 / 300 = 12 per km.
            currentJob.transform.Find("Rating").GetComponent<Text>().text = (job.Reward / job.Km).MoneyStr(true) + " / KM";
            if (lvl >= job.RequiredLevel)
            {
                currentJob.transform.Find("Lvl").gameObject.SetActive(false);
            }
            else
            {
                currentJob.transform.Find("Lvl/Text").GetComponent<Text>().text = "Lvl " + job.RequiredLevel;
            }
            // The OK mark is switched on only when both the level requirement is met and the
            // trailer is owned; otherwise the template's default state is left in place.
            if (lvl >= job.RequiredLevel && Prefs.GetTruckBought(job.Name))
            {
                currentJob.transform.Find("IsOk/Ok").gameObject.SetActive(true);
                currentJob.transform.Find("IsOk/NotOk").gameObject.SetActive(false);
            }
            currentJob.transform.Find("Trailer").GetComponent<Image>().sprite = job.TrailerSprite;
            currentJob.GetComponent<Button>().onClick.RemoveAllListeners();
            // Each foreach iteration has its own job variable, so every button opens its own
            // offer.
            currentJob.GetComponent<Button>().onClick.AddListener(() => ShowJob(job.JobID));
            j++;
            y += -168;
        }

        // j - 1 equals the number of cards, so five jobs give a content height of 850 and the
        // scroll area fits the list.
        transform.Find("Jobs/ScrollView/Viewport/Content").GetComponent<RectTransform>().sizeDelta = new Vector2(1, (j - 1) * 170);
        // Clears any highlight, route and pin left from a selection in the previous list.
        CancelSelection();

        //JOB BLOCK CHECK
        if (refreshedTime != 0)
        {
            // Every refresh after the first shows the block overlay for about three seconds; the
            // coroutine waits before it changes anything, so activating the overlay afterwards is
            // enough.
            StartCoroutine(SetBlock());
            transform.Find("Jobs/Header/Block").gameObject.SetActive(true);
        }
        refreshedTime++;
    }
    /// <summary>
    /// Opens the jobs tab with the scroll reset to the top, and rebuilds the list only on the first
    /// call or when the player's city has changed.
    /// </summary>
    public void SetList()
    {
        transform.Find("Jobs").gameObject.SetActive(true);
        transform.Find("Jobs/ScrollView/Viewport/Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        transform.Find("Company").gameObject.SetActive(false);
        transform.Find("Panel").gameObject.SetActive(false);
        if (canRefresh == false && city == Prefs.CurrentCity)
            return;
        canRefresh = false;

        // The catalogue must be loaded before RefreshList, which indexes into it.
        trailers = transform.parent.Find("Garage/Garage").GetComponent<TruckList>().Trailers;
        if (Prefs.CurrentCity != string.Empty)
        {
            transform.Find("Jobs").transform.Find("GoToCity").gameObject.SetActive(false);
            city = Prefs.CurrentCity;
            RefreshList();
        }
        else
        {
            transform.Find("Jobs").transform.Find("GoToCity").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Selects a job: highlights its card, shows only the route whose name contains both city
    /// names, marks the destination pin, and binds the Get Job button to this ID.
    /// </summary>
    private void ShowJob(int JobID, bool sure = false)
    {
        Job job = GetJobByID(JobID);
        string city1 = job.To;
        string city2 = job.From;
        foreach (Transform item in transform.Find("Jobs/ScrollView/Viewport/Content").transform)
        {
            item.GetComponent<Image>().enabled = false;
        }
        transform.Find("Jobs/ScrollView/Viewport/Content/Job" + JobID).GetComponent<Image>().enabled = true;
        // A route is picked by name containment, so either direction of the city pair matches.
        foreach (Transform nav in GameObject.Find("Assets/MenuNavigation/Navs").transform)
        {
            if (nav.name.Contains(city1) && nav.name.Contains(city2))
            {
                nav.gameObject.SetActive(true);
            }
            else
            {
                nav.gameObject.SetActive(false);
            }
        }
        foreach (Transform item in GameObject.Find("Assets/MenuNavigation/Canvas/Pins").transform)
        {
            item.Find("To").gameObject.SetActive(false);
            item.Find("Image").gameObject.SetActive(true);
        }
        // Every pin is reset first, so only the destination pin shows its To marker.
        GameObject.Find("Assets/MenuNavigation/Canvas/Pins/" + city1 + "/To").SetActive(true);
        GameObject.Find("Assets/MenuNavigation/Canvas/Pins/" + city1 + "/Image").SetActive(false);

        transform.Find("Jobs/GetJob/Button").GetComponent<Button>().interactable = true;
        transform.Find("Jobs/GetJob/Button").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("Jobs/GetJob/Button").GetComponent<Button>().onClick.AddListener(() => GetJob(job.JobID));
    }
    /// <summary>
    /// Clears the selection: disables Get Job, hides every route, resets all pins and removes every
    /// card highlight.
    /// </summary>
    public void CancelSelection()
    {
        transform.Find("Jobs/GetJob/Button").GetComponent<Button>().interactable = false;
        transform.Find("Jobs/GetJob/Button").GetComponent<Button>().onClick.RemoveAllListeners();
        foreach (Transform item in GameObject.Find("Assets/MenuNavigation/Navs").transform)
        {
            item.gameObject.SetActive(false);
        }
        foreach (Transform item in GameObject.Find("Assets/MenuNavigation/Canvas/Pins").transform)
        {
            item.Find("To").gameObject.SetActive(false);
            item.Find("Image").gameObject.SetActive(true);
        }
        foreach (Transform item in transform.Find("Jobs/ScrollView/Viewport/Content").transform)
        {
            item.GetComponent<Image>().enabled = false;
        }
    }

    /// <summary>
    /// Accepts a job in two steps: the first call opens a confirmation panel whose Yes button calls
    /// this again with sure set to true; unmet requirements show a message instead.
    /// </summary>
    private void GetJob(int JobID, bool sure = false)
    {
        Job job = GetJobByID(JobID);
        int level = Prefs.Level;
        bool LevelOK = level >= job.RequiredLevel;
        bool TruckOK = Prefs.GetTruckBought(job.Name);
        if (LevelOK && TruckOK)
        {
            if (sure == false)
            {
                transform.Find("Jobs/Warn").gameObject.SetActive(true);
                transform.Find("Jobs/Warn/Sure").gameObject.SetActive(true);
                transform.Find("Jobs/Warn/NotOk").gameObject.SetActive(false);
                transform.Find("Jobs/Warn/Sure/Yes").GetComponent<Button>().onClick.RemoveAllListeners();
                transform.Find("Jobs/Warn/Sure/Yes").GetComponent<Button>().onClick.AddListener(() => GetJob(job.JobID, true));
            }
            else
            {
                // The active job is described entirely by the Prefs.Job fields; a non-zero JobID
                // is what SetCurrentJobMenu treats as an active job.
                Prefs.Job.JobID = JobID;
                transform.Find("Jobs/Warn").gameObject.SetActive(false);
                transform.Find("Jobs").gameObject.SetActive(false);
                transform.Find("Panel").gameObject.SetActive(true);
                Prefs.Job.Name = job.Name;
                Prefs.Job.From = job.From;
                Prefs.Job.To = job.To;
                Prefs.Job.Km = job.Km;
                Prefs.Job.Reward = job.Reward;
                // The start time is the sky cycle's tick count at acceptance.
                Prefs.Job.Time = FindObjectOfType<TOD_Sky>().Cycle.Ticks;
                Prefs.IsTrailerContacted = false;
                // The trailer is spawned and navigation is set only after the job fields are
                // stored, and the current job menu is drawn from them next.
                Camera.main.GetComponent<Init>().SpawnTrailer();
                Camera.main.GetComponent<Init>().SetNavigation(true, false);
                SetCurrentJobMenu();
            }
        }
        else
        {
            // The message names whichever requirements fail; the combined case is checked first so
            // it is not hidden by the single-reason branches.
            if (LevelOK == false && TruckOK == false)
            {
                transform.Find("Jobs/Warn/NotOk/Text").GetComponent<Text>().text = "You need to be Level " + job.RequiredLevel + " and a trailer suitable for this job";
            }
            else if (LevelOK == false)
            {
                transform.Find("Jobs/Warn/NotOk/Text").GetComponent<Text>().text = "You need to be Level " + job.RequiredLevel + " to get this job";
            }
            else if (TruckOK == false)
            {
                transform.Find("Jobs/Warn/NotOk/Text").GetComponent<Text>().text = "You don't own a trailer suitable for this job, you can buy this trailer from garage";
            }
            transform.Find("Jobs/Warn").gameObject.SetActive(true);
            transform.Find("Jobs/Warn/NotOk").gameObject.SetActive(true);
            transform.Find("Jobs/Warn/Sure").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Abandons the active job: removes the trailer and delivery spot, charges the penalty,
    /// refreshes the balance and dashboard, and returns the menu to the no-job state.
    /// </summary>
    public void CancelJob()
    {
        FindObjectOfType<RCC_CarControllerV3>().transform.Find("Static").gameObject.SetActive(true);
        // Clearing JobID before SetCurrentJobMenu makes that call draw the no-job panel.
        Prefs.Job.JobID = 0;
        Destroy(GameObject.FindWithTag("Trailer"));
        // Penalty is a fifth of the reward; a 3600 reward costs 720, matching the amount shown in
        // the cancel prompt.
        Prefs.Money -= Prefs.Job.Reward / 5f;
        transform.Find("Panel/Profile/Panel/Balance").GetComponent<Text>().text = Prefs.Money.MoneyStr();
        Prefs.IsTrailerContacted = false;
        GameObject.Find("UI/DashBoard").GetComponent<RCC_DashboardInputs>().SetLabels();
        if (GameObject.Find("Truck/Arrow"))
            GameObject.Find("Truck/Arrow").SetActive(false);
        Camera.main.GetComponent<VehicleCameraController>().mouseOrbit.SetTrailer();
        SetCurrentJobMenu();
        // Prefs.Job.To is still intact here because only JobID was cleared, so the destination's
        // parking spot can still be found.
        Destroy(GameObject.Find("Areas/DeliverAreas/" + Prefs.Job.To + "/ParkSpot(Clone)"));
        // Resets trailer damage to 1, which the cargo damage display shows as 0%.
        Prefs.TrailerDamage = 1f;
        Camera.main.GetComponent<Init>().FinishJob();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Caches the menu tractor and its spline controller; SetCurrentJobMenu and Update both depend
    /// on them.
    /// </summary>
    void Awake()
    {
        sc = GameObject.Find("Assets").transform.Find("MenuNavigation/Tractor").GetComponent<SplineController>();
        tractor = GameObject.Find("Assets").transform.Find("MenuNavigation/Tractor").transform;
    }

    /// <summary>
    /// Redraws the map and job panel from Prefs: it centres the map on the current city when there
    /// is no job, and otherwise shows the route, progress and job details and starts the tractor
    /// animation.
    /// </summary>
    public void SetCurrentJobMenu()
    {
        if (tractor == null)
            tractor = GameObject.Find("Assets").transform.Find("MenuNavigation/Tractor").transform;
        // The tractor stays hidden until Update sees it move, which keeps it from showing at its
        // previous spot.
        tractor.gameObject.SetActive(false);
        tracPos = tractor.transform.position;
        orbitNav = transform.Find("Nav/RawImage").GetComponent<OrbitMap>();
        orbitNav.distance = 70;
        orbitNav.m_orbitX = 1039;
        orbitNav.m_orbitY = -1065;
        foreach (Transform item in GameObject.Find("Assets/MenuNavigation/Canvas/Pins").transform)
        {
            item.Find("To").gameObject.SetActive(false);
            item.Find("Image").gameObject.SetActive(true);
            item.Find("Image").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }
        if (Prefs.CurrentCity != string.Empty)
            GameObject.Find("Assets/MenuNavigation/Canvas/Pins/" + Prefs.CurrentCity + "/Image").GetComponent<Image>().color = new Color32(83, 255, 0, 255);
        // JobID 0 means no active job.
        if (Prefs.Job.JobID == 0)
        {
            transform.Find("Panel/NoJob").gameObject.SetActive(true);
            transform.Find("Panel/CurrentJob").gameObject.SetActive(false);
            transform.Find("Panel/CurrentJob/Perc").GetComponent<Slider>().value = 0;
            transform.Find("Panel/CurrentJob/Perc/Fill Area/Fill/Km").gameObject.SetActive(false);
            GameObject.Find("Assets/MenuNavigation").transform.Find("Tractor").gameObject.SetActive(false);
            foreach (Transform item in GameObject.Find("Assets/MenuNavigation/Navs").transform)
            {
                item.gameObject.SetActive(false);
            }
            GameObject.Find("UI/DashBoard/BottomBg/CurrentJob").GetComponent<Text>().text = string.Empty;
            if (Prefs.CurrentCity != string.Empty)
            {
                orbitNav.m_orbitX = GameObject.Find("Assets/MenuNavigation/Canvas/Pins/" + Prefs.CurrentCity).transform.position.x - 17000;
                orbitNav.m_orbitY = GameObject.Find("Assets/MenuNavigation/Canvas/Pins/" + Prefs.CurrentCity).transform.position.z + -332;
                orbitNav.distance = 50;
            }
        }
        else// continue
        {
            string to = Prefs.Job.To;
            string from = Prefs.Job.From;
            CurvySpline sp = null;
            isDirectionCorrect = false;
            // Activates the route whose name holds both cities and uses its spline; if several
            // match, the last one wins.
            foreach (Transform item in GameObject.Find("Assets/MenuNavigation/Navs").transform)
            {
                if (item.name.Contains(to) && item.name.Contains(from))
                {
                    item.gameObject.SetActive(true);
                    sp = item.GetComponent<CurvySpline>();
                    // A name that starts with the origin city means the spline runs origin to
                    // destination, so the tractor faces forward; otherwise it is reversed.
                    if (item.name.StartsWith(from))
                    {
                        isDirectionCorrect = true;
                    }
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }
            GameObject.Find("Assets/MenuNavigation/Canvas/Pins/" + to + "/To").SetActive(true);
            GameObject.Find("Assets/MenuNavigation/Canvas/Pins/" + to + "/Image").SetActive(false);
            sc.Spline = sp;
            Transform toPin = GameObject.Find("Assets/MenuNavigation/Canvas/Pins/" + to).transform;
            Transform fromPin = GameObject.Find("Assets/MenuNavigation/Canvas/Pins/" + from).transform;
            // Centres the map camera on the midpoint between the two city pins.
            orbitNav.m_orbitX = (toPin.position.x + fromPin.position.x) / 2 - 17000;
            orbitNav.m_orbitY = (toPin.position.z + fromPin.position.z) / 2 + -332;
            orbitNav.distance = 50;
            if (isDirectionCorrect == false)
            {
                sc.OrientationAxis = OrientationAxisEnum.Backward;
            }
            else
            {
                sc.OrientationAxis = OrientationAxisEnum.Forward;
            }

            Init init = Camera.main.GetComponent<Init>();
            float totalKM = Prefs.Job.Km;
            float yuzde = init._navYuzde;
            // Example: 300 km at 40% progress gives 300 - 3 × 40 = 180 km left.
            float kalanKM = Mathf.Floor(totalKM - (totalKM / 100) * yuzde);
            transform.Find("Panel/CurrentJob/Perc").GetComponent<Slider>().value = yuzde;
            transform.Find("Panel/CurrentJob/Perc/Fill Area/Fill/Km").GetComponent<Text>().text = kalanKM + " KM";
            // Below 15% the fill bar is too short for the label, so the label is hidden.
            if (yuzde < 15)
            {
                transform.Find("Panel/CurrentJob/Perc/Fill Area/Fill/Km").gameObject.SetActive(false);
            }
            else
            {
                transform.Find("Panel/CurrentJob/Perc/Fill Area/Fill/Km").gameObject.SetActive(true);
            }
            // Converts progress to a spline fraction: at 40%, a forward route gives |0 - 0.4| =
            // 0.4 and a reversed one gives 1 - 0.4 = 0.6.
            pos = (isDirectionCorrect == false ? 1 : 0) - yuzde / 100;
            if (pos < 0)
                pos *= -1;
            _update = true;
            transform.Find("Panel/NoJob").gameObject.SetActive(false);
            transform.Find("Panel/CurrentJob").gameObject.SetActive(true);
            // Finds the sprite of the accepted trailer by name; if no trailer matches, the
            // previous sprite is left in place.
            foreach (TruckList.Truck trailer in transform.parent.Find("Garage/Garage").GetComponent<TruckList>().Trailers)
            {
                if (trailer.Name == Prefs.Job.Name)
                {
                    transform.Find("Panel/CurrentJob/Trailer").GetComponent<Image>().sprite = trailer.Image;
                }
            }
            transform.Find("Panel/CurrentJob/Path").GetComponent<Text>().text = Prefs.Job.From + " to " + Prefs.Job.To;
            transform.Find("Panel/CurrentJob/Reward/Value").GetComponent<Text>().text = Prefs.Job.Reward.MoneyStr();
            transform.Find("Panel/CurrentJob/Km/Value").GetComponent<Text>().text = Prefs.Job.Km + " KM";
            // Damage is stored as a fraction, so 0.85 displays as 15.
            transform.Find("Panel/CurrentJob/CargoDamage/Value").GetComponent<Text>().text = "% " + (100f - Mathf.Floor(Prefs.TrailerDamage * 100f));
            // Reward per km is truncated to a whole number, for example 3600 / 300 gives 12.
            transform.Find("Panel/CurrentJob/KMP/Value").GetComponent<Text>().text = "$ " + (int)(Prefs.Job.Reward / Prefs.Job.Km);
            transform.Find("Panel/CurrentJob/Warn/Sure/Text").GetComponent<Text>().text = "Do you want to Cancel Job " + "\r\n" + "for a penalty of " + (Prefs.Job.Reward / 5).MoneyStr() + "?";
            GameObject.Find("UI/DashBoard/BottomBg/CurrentJob").GetComponent<Text>().text = "To: " + Prefs.Job.To + ", " + Prefs.Job.Reward.MoneyStr();
        }
    }

    /// <summary>
    /// While armed, writes pos to the controller each frame and advances it slightly in the route's
    /// direction; once the tractor leaves its recorded position it is shown and the loop stops.
    /// </summary>
    private void Update()
    {
        if (_update)
        {
            sc.InitialPosition = pos;
            if (isDirectionCorrect)
                pos += 0.00001f;
            else
                pos -= 0.00001f;

            newTracPos = tractor.transform.position;

            if (newTracPos != tracPos)
            {
                tractor.gameObject.SetActive(true);
                _update = false;
            }
        }
    }

    /// <summary>
    /// Linear search of the current list; returns null when no job has the ID, for example after a
    /// refresh renumbers the list.
    /// </summary>
    private Job GetJobByID(int ID)
    {
        foreach (Job item in jobs)
        {
            if (item.JobID == ID)
                return item;
        }
        return null;
    }
}
