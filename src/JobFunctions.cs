/*
 * Closes out a delivery. AutoPark pays the reward, the park bonus and the damage penalty, updates
 * money, XP, level and statistics, reports leaderboards and one-time achievements, then starts
 * TimeStop. TimeStop mutes the scene's audio, plays the pause-menu song, slows time almost to a
 * stop and sets startAnimate. Update then uses real time to animate the XP ring from the pre-job
 * values, through any level-ups, to the new totals. ShowParkUi switches the autopark window
 * between its three states, and Continue removes the trailer, refreshes the camera and dashboard,
 * and hides this panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System;

public class JobFunctions : MonoBehaviour {

    Image ring;
    Text xpText;
    /// <summary>
    /// These hold the final XP and the XP per level after the job; the last phase of Update
    /// animates toward xp / xp2lvl.
    /// </summary>
    float xp;
    float xp2lvl;
    /// <summary>
    /// Frame time is taken from real time because TimeStop drops Time.timeScale to 0.02, which
    /// would make Time.deltaTime nearly zero.
    /// </summary>
    float lastRealTime;
    float realDeltaTime;

    [HideInInspector]
    public bool startAnimate;

    /// <summary>
    /// Counts the level-ups still to animate; Update takes one off each time the ring fills.
    /// </summary>
    int lvlRaised;
    int xpToLevelUp;
    /// <summary>
    /// The displayed level and XP counter start at the pre-job values and are advanced by Update.
    /// </summary>
    int lvlBefore;
    int xpBefore;
    
    /// <summary>
    /// Keeps the profile picture from being assigned again on later jobs.
    /// </summary>
    bool isProfileImgSet;

    /// <summary>
    /// Called when a job ends; when isAutoPark is true, the 100 park money and the 100 park XP are
    /// both dropped.
    /// </summary>
    public void AutoPark(bool isAutoPark) {

        if (!isProfileImgSet && Social.localUser.authenticated && Social.localUser.image != null) {
            transform.Find("Panel/Top/Logo/Mask/Logo").GetComponent<RawImage>().texture = Social.localUser.image;
            isProfileImgSet = true;
        }

        ring = transform.Find("Panel/Top/Logo/Ring").GetComponent<Image>();
        // The ring is set from the pre-job XP, before Prefs is updated below, so the animation
        // starts from the old progress.
        ring.fillAmount = (float)Prefs.Xp / Prefs.XpToLevelUp;

        Camera.main.GetComponent<Init>().FinishJob();

        Destroy(GameObject.Find("Areas/DeliverAreas/" + Prefs.Job.To + "/ParkSpot(Clone)"));

        Prefs.IsTrailerContacted = false;
        Prefs.Job.JobID = 0;

        xpText = transform.Find("Panel/Top/XP").GetComponent<Text>();
        GameObject.Find("UI").transform.Find("Autopark").gameObject.SetActive(false);
        GameObject jobDone = GameObject.Find("UI").transform.Find("JobDone").gameObject;

        float reward = Prefs.Job.Reward;

        float park = 100f;
        float damage = 0f;
        // For example, a reward of 600 gives 100 reward XP, and parking done by the player adds
        // 100 money and 100 XP.
        float rewardXP = reward / 6;
        float parkXP = 100;
        float damageXP = 0;

        if (isAutoPark) {
            parkXP = 0;
            park = 0;
        }

        // The penalty applies only when TrailerDamage is below 1. At 0.5 with a reward of 600,
        // damage = -(0.5 × 120) = -60 money and -20 XP, so the job pays 640 and yields 180 XP.
        if (Prefs.TrailerDamage < 1f) {
            damage -= (1f - Prefs.TrailerDamage) * (reward / 5);
            damageXP = damage / 3;
        }

        jobDone.transform.Find("Panel/Content/Reward").GetComponent<Text>().text = TsTools.MoneyStr(reward);
        jobDone.transform.Find("Panel/Content/Park").GetComponent<Text>().text = park == 0 ? "-" : TsTools.MoneyStr(park);
        jobDone.transform.Find("Panel/Content/Damage").GetComponent<Text>().text = TsTools.MoneyStr(damage);
        jobDone.transform.Find("Panel/Content/Total").GetComponent<Text>().text = TsTools.MoneyStr(reward + park + damage);

        jobDone.transform.Find("Panel/Content/RewardXP").GetComponent<Text>().text = TsTools.NumberStr(rewardXP) + " XP";
        jobDone.transform.Find("Panel/Content/ParkXP").GetComponent<Text>().text = parkXP == 0 ? "-" : TsTools.NumberStr(parkXP) + " XP";
        jobDone.transform.Find("Panel/Content/DamageXP").GetComponent<Text>().text = TsTools.NumberStr(damageXP) + " XP";
        jobDone.transform.Find("Panel/Content/TotalXP").GetComponent<Text>().text = TsTools.NumberStr(rewardXP + parkXP + damageXP) + " XP";

        // Random.Range with int arguments excludes the upper bound, so the shown distance runs
        // from Km-10 to Km+9.
        int dist = Prefs.Job.Km + UnityEngine.Random.Range(-10, 10);
        jobDone.transform.Find("Panel/Top/Dist/Text").GetComponent<Text>().text = dist + " KM";

        // The difference between the sky cycle's ticks and the job's start time is read as
        // TimeSpan ticks of 100 ns each.
        long time = FindObjectOfType<TOD_Sky>().Cycle.Ticks - Prefs.Job.Time;

        TimeSpan ts = new TimeSpan(time);

        jobDone.transform.Find("Panel/Top/Time/Text").GetComponent<Text>().text =
            ts.Days + "d " + ts.Hours + "h " + ts.Minutes + "m";

        GameObject.Find("UI/DashBoard/BottomBg/CurrentJob").GetComponent<Text>().text = string.Empty;

        Prefs.Money = Prefs.Money + reward + park + damage;

        lvlBefore = Prefs.Level;
        xpBefore = Prefs.Xp;
        xpToLevelUp = Prefs.XpToLevelUp;

        jobDone.transform.Find("Panel/Top/Lvl").GetComponent<Text>().text = "Lvl " + lvlBefore;
        xpText.text = xpBefore +  " / " + xpToLevelUp;

        // The cast truncates toward zero, so fractional XP is dropped.
        int addXp = (int)(rewardXP + parkXP + damageXP);

        // This is integer division. With 900 old XP, 180 gained and 1000 per level, 1080 / 1000 =
        // 1 level is gained and 80 XP is left. Every level gained here uses the pre-job
        // XpToLevelUp.
        if ((xpBefore + addXp) / xpToLevelUp >= 1) {
            lvlRaised = Mathf.FloorToInt((xpBefore + addXp) / xpToLevelUp);
            Prefs.Level = lvlBefore + lvlRaised;
            Prefs.Xp = (xpBefore + addXp) % xpToLevelUp;
        } else {
            Prefs.Xp = xpBefore + addXp;
        }

        xp = Prefs.Xp;
        xp2lvl = Prefs.XpToLevelUp;

        Prefs.CompetedJobs++;
        Prefs.DistanceDriven += dist;
        Prefs.MoneyEarnt += reward + park + damage;
        // Resets the trailer condition to 1, the value at which no damage penalty applies.
        Prefs.TrailerDamage = 1;

        jobDone.SetActive(true);

        FindObjectOfType<RCC_CarControllerV3>().transform.Find("Static").gameObject.SetActive(true);

        Resources.UnloadUnusedAssets();

        if (Social.localUser.authenticated) {

            // Leaderboard scores are sent after every job, and the callbacks ignore the result.
            Social.ReportScore(Prefs.CompetedJobs, "LEADERBOARD_TOP_COURIER_ID", delegate (bool success) { });
            Social.ReportScore(Prefs.DistanceDriven, "LEADERBOARD_MOST_DRIVEN_ID", delegate (bool success) { });

            // Each achievement is reported once. Its PlayerPrefs flag is set only inside a
            // successful callback, so a failed report is tried again after a later job.
            if (Prefs.CompetedJobs >= 1 && PlayerPrefs.GetInt("ondsad3k3kk3xylcn") == 0) {
                Social.ReportProgress("ACHIEVEMENT_FIRST_JOB_ID", 100.0, delegate (bool success) {
                    if (success)
                        PlayerPrefs.SetInt("ondsad3k3kk3xylcn", 1);
                });
            }

            if (Prefs.CompetedJobs >= 20 && PlayerPrefs.GetInt("ask3xx45abdkl") == 0) {
                Social.ReportProgress("ACHIEVEMENT_20_JOBS_ID", 100.0, delegate (bool success) {
                    if (success)
                        PlayerPrefs.SetInt("ask3xx45abdkl", 1);
                });
            }

            if (Prefs.CompetedJobs >= 50 && PlayerPrefs.GetInt("asds323fftgyaner") == 0) {
                Social.ReportProgress("ACHIEVEMENT_50_JOBS_ID", 100.0, delegate (bool success) {
                    if (success)
                        PlayerPrefs.SetInt("asds323fftgyaner", 1);
                });
            }

            if (Prefs.DistanceDriven >= 1000 && PlayerPrefs.GetInt("r2rkzasd23kbardak") == 0) {
                Social.ReportProgress("ACHIEVEMENT_1000_KM_ID", 100.0, delegate (bool success) {
                    if (success)
                        PlayerPrefs.SetInt("r2rkzasd23kbardak", 1);
                });
            }

            if (Prefs.DistanceDriven >= 5000 && PlayerPrefs.GetInt("asd223l23llosmn2saetr") == 0) {
                Social.ReportProgress("ACHIEVEMENT_5000_KM_ID", 100.0, delegate (bool success) {
                    if (success)
                        PlayerPrefs.SetInt("asd223l23llosmn2saetr", 1);
                });
            }

            if (Prefs.DistanceDriven >= 10000 && PlayerPrefs.GetInt("asd23asmtnssmmskx34") == 0) {
                Social.ReportProgress("ACHIEVEMENT_10000_KM_ID", 100.0, delegate (bool success) {
                    if (success)
                        PlayerPrefs.SetInt("asd23asmtnssmmskx34", 1);
                });
            }

            if (Prefs.Level >= 3 && PlayerPrefs.GetInt("23mmasdm23bergksadse") == 0) {
                Social.ReportProgress("ACHIEVEMENT_LVL_3_ID", 100.0, delegate (bool success) {
                    if (success)
                        PlayerPrefs.SetInt("23mmasdm23bergksadse", 1);
                });
            }

            if (Prefs.Level >= 7 && PlayerPrefs.GetInt("eldifsadm3m4mdsfm") == 0) {
                Social.ReportProgress("ACHIEVEMENT_LVL_7_ID", 100.0, delegate (bool success) {
                    if (success)
                        PlayerPrefs.SetInt("eldifsadm3m4mdsfm", 1);
                });
            }

            if (Prefs.Level >= 12 && PlayerPrefs.GetInt("oyna52ma34bilader") == 0) {
                Social.ReportProgress("ACHIEVEMENT_LVL_12_ID", 100.0, delegate (bool success) {
                    if (success)
                        PlayerPrefs.SetInt("oyna52ma34bilader", 1);
                });
            }

            if (Prefs.MoneyEarnt >= 200000 && PlayerPrefs.GetInt("isi423cnebak") == 0) {
                Social.ReportProgress("ACHIEVEMENT_200000_ID", 100.0, delegate (bool success) {
                    if (success)
                        PlayerPrefs.SetInt("isi423cnebak", 1);
                });
            }

            if (Prefs.MoneyEarnt >= 500000 && PlayerPrefs.GetInt("hadihadi233") == 0) {
                Social.ReportProgress("ACHIEVEMENT_500000_ID", 100.0, delegate (bool success) {
                    if (success)
                        PlayerPrefs.SetInt("hadihadi233", 1);
                });
            }
        }
        // Runs after all the Prefs updates, so the slowdown and the animation work on the final
        // values.
        StartCoroutine(TimeStop());
    }
    
    /// <summary>
    /// Does nothing until TimeStop sets startAnimate. The lastRealTime bookkeeping still runs every
    /// frame, so the first animated frame gets a short delta.
    /// </summary>
    private void Update() {

        realDeltaTime = Time.realtimeSinceStartup - lastRealTime;
        lastRealTime = Time.realtimeSinceStartup;

        if (startAnimate) {

            if (lvlRaised != 0) {

                // Lerp approaches 1 without ever reaching it, which is why the checks below use
                // thresholds of 0.93 and 0.99.
                ring.fillAmount = Mathf.Lerp(ring.fillAmount, 1, realDeltaTime * 3);

                // Near full, the counter snaps to the level cap, so the number finishes together
                // with the ring instead of trailing behind it.
                if (ring.fillAmount >= 0.93f) {
                    xpBefore = xpToLevelUp;
                } else {
                    xpBefore = (int)Mathf.Lerp(xpBefore, xpToLevelUp, realDeltaTime * 4);
                }

                xpText.text = xpBefore + " / " + xpToLevelUp;

                // Finishing one level bumps the displayed level, fetches the next level's cap, and
                // restarts both ring and counter from zero.
                if (ring.fillAmount >= 0.99f) {
                    lvlBefore++;
                    xpToLevelUp = TsTools.XpToLevelUp(lvlBefore);
                    transform.Find("Panel/Top/Lvl").GetComponent<Text>().text = "Lvl " + lvlBefore;
                    ring.fillAmount = 0;
                    xpBefore = 0;
                    lvlRaised -= 1;
                }
            } else {
                // In the last phase, the ring and counter ease toward the final values; once the
                // ring is within 0.01 of xp / xp2lvl, the exact text is written and the animation
                // stops.
                ring.fillAmount = Mathf.Lerp(ring.fillAmount, xp / xp2lvl, realDeltaTime);
                xpBefore = (int)Mathf.Lerp(xpBefore, xp, realDeltaTime / 1.5f);
                xpText.text = xpBefore + " / " + xp2lvl;
                if (ring.fillAmount >= (xp / xp2lvl) - 0.01f) {
                    xpText.text = xp + " / " + xp2lvl;
                    startAnimate = false;
                }
            }
        }
    }

    /// <summary>
    /// Waits 0.35 s before the slowdown. The new AudioSource is added after the muting loop, so
    /// only the song stays audible.
    /// </summary>
    public IEnumerator TimeStop() {

        yield return new WaitForSeconds(0.35f);

        AudioSource[] audios = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];

        foreach (AudioSource a in audios) {
            a.mute = true;
        }

        // Removes an AudioSource left over from an earlier job, so this object holds only the
        // newly added one.
        if (gameObject.GetComponent<AudioSource>()) {
            Destroy(gameObject.GetComponent<AudioSource>());
        }

        AudioSource audio = gameObject.AddComponent<AudioSource>();
        audio.clip = GameObject.Find("UI/Pause").GetComponent<MenuEnable>().song;
        audio.volume = 0.5f;
        audio.loop = true;
        audio.Play();

        // The value 0.0004 is 0.02 × 0.02, so the physics step is scaled by the same factor as
        // time from a 0.02 step.
        Time.timeScale = 0.02f;
        Time.fixedDeltaTime = 0.0004f;

        // Set last, so Update starts animating only once time has been slowed.
        startAnimate = true;
    }

    /// <summary>
    /// "slider" and "wrong" each show their own child, and any other value shows the button;
    /// afterwards exactly one of the three is active.
    /// </summary>
    public void ShowParkUi(string item) {

        GameObject window = GameObject.Find("UI").transform.Find("Autopark").gameObject;
        window.SetActive(true);

        if (item == "slider") {
            window.transform.Find("Bg/Wrong").gameObject.SetActive(false);
            window.transform.Find("Bg/Button").gameObject.SetActive(false);
            window.transform.Find("Bg/Slider").gameObject.SetActive(true);
        } else if (item == "wrong") {
            window.transform.Find("Bg/Wrong").gameObject.SetActive(true);
            window.transform.Find("Bg/Button").gameObject.SetActive(false);
            window.transform.Find("Bg/Slider").gameObject.SetActive(false);
        } else {
            window.transform.Find("Bg/Wrong").gameObject.SetActive(false);
            window.transform.Find("Bg/Button").gameObject.SetActive(true);
            window.transform.Find("Bg/Slider").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Dismisses the job-done panel; the interstitial ad is shown only when Prefs.member is true.
    /// </summary>
    public void Continue() {
       
        // Removes the delivered trailer, then refreshes the camera orbit and the dashboard labels.
        Destroy(GameObject.FindWithTag("Trailer"));
        Camera.main.GetComponent<VehicleCameraController>().mouseOrbit.SetTrailer();
        GameObject.Find("UI/DashBoard").GetComponent<RCC_DashboardInputs>().SetLabels();

        Resources.UnloadUnusedAssets();

        gameObject.SetActive(false);

        if (Prefs.member) {
            GameObject.Find("Assets/Ads").transform.Find("Interstitial").GetComponent<InterstitialAdManager>().ShowAd(false);
        }
    }
}
