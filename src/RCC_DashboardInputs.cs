/*
 * Drives a dashboard UI from a car controller found in the scene. Start checks the unit and UI
 * settings, builds a cache of speed strings, then starts LateDisplay, which calls GetValues every
 * 0.07 s to update the speed text, gear letter and needle angles, and calls GetClockAndFuel every
 * 70 ticks. GetValues and GetClockAndFuel share totalConsumption: the first adds to it, and the
 * second drains the fuel image by the sum and resets it. Falling fuel first shows a timed low-fuel
 * message and later stops the engine. GetVehicle or SetLabels can swap the controller in use.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This manages rotations of the needles and text labels on the dashboard.
/// Attach this to the dashboard.
/// </summary>
[AddComponentMenu("BoneCracker Games/Realistic Car Controller/UI/Dashboard Inputs")]
public class RCC_DashboardInputs : MonoBehaviour
{


    // The attached car controller.
    private RCC_CarControllerV3 currentCarController;

    // RPM needle.
    public GameObject RPMNeedle;
    
    //Kmh needle.
    public GameObject KmhNeedle;
    
    /// <summary>
    /// Found in Start and read by GetClockAndFuel for the clock.
    /// </summary>
    TOD_Sky sky;
    // KMH label and speed type (KM/H or MPH) label.
    public Text KMHLabel, SpeedType, GearLabel, Hour;
    public Image FuelGuage;

    // Needle rotations.
    private float RPMNeedleRotation;
    private float KMHNeedleRotation;
    
    private Transform truckTransform;
    private Transform targetTransform;
    private string[] _kmhStrings;

    bool isKmh = true;

    float totalConsumption;
    bool messageShown, isFuelRunOut;
    int ticks;

    WaitForSeconds shortWait = new WaitForSeconds(.07f);
    void Start()
    {
        //Find the car controller in the scene.
        currentCarController = FindObjectOfType<RCC_CarControllerV3>();
        sky = FindObjectOfType<TOD_Sky>();

        // SpeedType is set before the UI check, so it changes even if the dashboard is then
        // disabled.
        if (RCC_Settings.Instance.units != RCC_Settings.Units.KMH) SpeedType.text = "MPH";

        //Disable the dashboard if dashboard is not selected in RCCSettings.
        if (RCC_Settings.Instance.uiType == RCC_Settings.UIType.None)
        {
            gameObject.SetActive(false);
            enabled = false;
            return;
        }

        if (RCC_Settings.Instance.units == RCC_Settings.Units.MPH) isKmh = false;


        // Cached labels let GetValues avoid building a new string each tick for speeds under 200;
        // higher speeds fall back to ToString.
        _kmhStrings = new string[201];
        for (var i = 0; i < 200; i++)
        {
            _kmhStrings[i] = i.ToString();
        }

        StartCoroutine(LateDisplay());
        SetLabels();
    }

    public void SetLabels()
    {
        currentCarController = FindObjectOfType<RCC_CarControllerV3>();
        // The gauge starts from the level stored in Prefs.Fuel.
        FuelGuage.fillAmount = Prefs.Fuel;
    }

    /// <summary>
    /// Ticks every 0.07 s. GetClockAndFuel runs every 70th tick, about 70 × 0.07 = 4.9 s.
    /// </summary>
    IEnumerator LateDisplay()
    {
        while (true)
        {
            GetValues();
            if (ticks == 70)
            {
                GetClockAndFuel();
                ticks = 0;
            }
            ticks++;

            yield return shortWait;
        }
    }

    public void GetVehicle(RCC_CarControllerV3 rcc)
    {
        currentCarController = rcc;
    }

    //Smoothing rotation and text values.
    private void GetValues()
    {
        //Setting current KM/H label.
        if (isKmh) KMHLabel.text = currentCarController.speed > 199 ? ((int)(currentCarController.speed)).ToString() : _kmhStrings[(int)currentCarController.speed];
        else KMHLabel.text = currentCarController.speed * .62f > 199 ? ((int)(currentCarController.speed * .62f)).ToString() : _kmhStrings[(int)(currentCarController.speed * .62f)];

        //Setting gear info.
        if (!currentCarController.changingGear)
        {
            int gear = 0;
            // Maps the zero-based gear index to the number shown after "D"; for example,
            // currentGear 0 hits case 1 and shows "D2", while an index with no case leaves gear at
            // 0 and shows "D0".
            switch (currentCarController.currentGear + 1)
            {
                case 1:
                    gear = 2;
                    break;

                case 2:
                    gear = 5;
                    break;

                case 3:
                    gear = 6;
                    break;

                case 4:
                    gear = 8;
                    break;

                case 5:
                    gear = 10;
                    break;

                case 6:
                    gear = 11;
                    break;

                case 7:
                    gear = 12;
                    break;
            }
            GearLabel.text = currentCarController.direction == 1 ? "D" + gear : "R";
        }
        else
            GearLabel.text = "N";

        //Setting needle rotations.
        RPMNeedleRotation = currentCarController.engineRPM / 70f;
        // The angle is 100 minus engineRPM / 70; for example, 7000 RPM gives 100 and a z angle of
        // 0.
        RPMNeedle.transform.eulerAngles = new Vector3(RPMNeedle.transform.eulerAngles.x, RPMNeedle.transform.eulerAngles.y, -RPMNeedleRotation + 100);

        if (KmhNeedle)
        {
            KMHNeedleRotation = currentCarController.speed * 1.6f;
            // Each unit of speed lowers z by 1.6 degrees; for example, speed 85 gives 136 and puts
            // the needle at z 0.
            KmhNeedle.transform.eulerAngles = new Vector3(KmhNeedle.transform.eulerAngles.x, KmhNeedle.transform.eulerAngles.y, -KMHNeedleRotation + 136);
        }

        // Summed here each tick and subtracted from the gauge in GetClockAndFuel, which then resets it.
        totalConsumption += currentCarController.currentConsumption * 4;
    }
    private void GetClockAndFuel()
    {
        int hoursInt = (int)sky.Cycle.Hour;
        double hourHundredths = (int)((sky.Cycle.Hour - System.Math.Floor(sky.Cycle.Hour)) * 100d);
        // Converts the fractional hour to minutes; for example, Hour 14.5 gives 14, then 50
        // hundredths, then 50 * 60 / 100 = 30, shown as "14:30".
        Hour.text = hoursInt + ":" + (hourHundredths * 60 / 100).ToString("00");
        FuelGuage.fillAmount -= totalConsumption;
        totalConsumption = 0f;
        // messageShown and isFuelRunOut make each alert fire once: below 0.3 the message shows,
        // and below 0.01 the engine is stopped.
        if (!messageShown && FuelGuage.fillAmount < .3f)
            ShowFuelMessage();

        if (!isFuelRunOut && FuelGuage.fillAmount < 0.01f)
            FuelRunOut();
    }

    void FuelRunOut()
    {
        // Hides the low-fuel message, which may still be showing, before the run-out panel
        // appears; both are found by name under the gauge's parent.
        FuelGuage.transform.parent.Find("Message").gameObject.SetActive(false);
        FuelGuage.transform.parent.Find("FuelRunOut").gameObject.SetActive(true);
        if (currentCarController.engineRunning)
            currentCarController.KillOrStartEngine(false);
        isFuelRunOut = true;
    }

    void ShowFuelMessage()
    {
        var message = FuelGuage.transform.parent.Find("Message").transform;

        message.Find("Image/Text").GetComponent<Text>().text = "Low fuel!";
        message.gameObject.SetActive(true);

        // The message hides after 10 seconds, and messageShown keeps it from coming back.
        StartCoroutine(HideFuelMessage());
        messageShown = true;
    }

    IEnumerator HideFuelMessage()
    {
        yield return new WaitForSeconds(10);
        FuelGuage.transform.parent.Find("Message").gameObject.SetActive(false);
    }
}
