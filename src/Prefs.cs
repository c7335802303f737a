/*
 * Stores settings and progress as static properties, each read and written under its own storage
 * key, with a default for when nothing is saved. Progress, money, truck, job and flag values use
 * ObscuredPrefs. Names, graphics and control options, maps, damage and fuel use plain PlayerPrefs.
 * TruckDamage, Fuel and the bought flags build their key from a truck name, so each truck keeps
 * separate values.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Prefs : MonoBehaviour
{
    public static string Player
    {
        get { return PlayerPrefs.GetString("rp1lsadl", "Guest"); }
        set { PlayerPrefs.SetString("rp1lsadl", value); }
    }

    public static string Company
    {
        get { return PlayerPrefs.GetString("cmasdas34o", "Company"); }
        set { PlayerPrefs.SetString("cmasdas34o", value); }
    }

    public static bool IsTrailerContacted
    {
        get { return ObscuredPrefs.GetBool("acabaacoo", false); }
        set { ObscuredPrefs.SetBool("acabaacoo", value); }
    }

    public static Vector3 LastPosition
    {
        // No default is passed here, so an unsaved position comes back as the library's own
        // default.
        get { return ObscuredPrefs.GetVector3("ens324oner23"); }
        set { ObscuredPrefs.SetVector3("ens324oner23", value); }
    }

    public static Quaternion LastRotation
    {
        get { return ObscuredPrefs.GetQuaternion("en3ss324123"); }
        set { ObscuredPrefs.SetQuaternion("en3ss324123", value); }
    }

    public static Quaternion LastTrailerRotation
    {
        get { return ObscuredPrefs.GetQuaternion("e123n3ss324123"); }
        set { ObscuredPrefs.SetQuaternion("e123n3ss324123", value); }
    }

    public static int Level
    {
        // Starts at 1, which XpToLevelUp turns into 1000 XP needed for the first level.
        get { return ObscuredPrefs.GetInt("sdfk3456kdkf34", 1); }
        set { ObscuredPrefs.SetInt("sdfk3456kdkf34", value); }
    }

    public static int Xp
    {
        get { return ObscuredPrefs.GetInt("ppsapd324x", 0); }
        set { ObscuredPrefs.SetInt("ppsapd324x", value); }
    }

    public static float Money
    {
        get { return ObscuredPrefs.GetFloat("s5sad342kksd", 888888888888); }
        set { ObscuredPrefs.SetFloat("s5sad342kksd", value); }
    }

    public static bool FirstRun
    {
        get { return ObscuredPrefs.GetBool("fsfsaiir32sxsdi", true); }
        set { ObscuredPrefs.SetBool("fsfsaiir32sxsdi", value); }
    }

    public static string CurrentTruck
    {
        get { return ObscuredPrefs.GetString("csad2334lkkdnfnns2", "Renault"); }
        set { ObscuredPrefs.SetString("csad2334lkkdnfnns2", value); }
    }

    /// <summary>
    /// This property shares the name Time with UnityEngine.Time, so inside this class an
    /// unqualified Time means this long value.
    /// </summary>
    public static long Time
    {
        get { return ObscuredPrefs.GetLong("zelidegtasd3", 0); }
        set { ObscuredPrefs.SetLong("zelidegtasd3", value); }
    }

    public static string CurrentCity
    {
        get { return ObscuredPrefs.GetString("knyasad3kkkg", string.Empty); }
        set { ObscuredPrefs.SetString("knyasad3kkkg", value); }
    }

    public static string NavPercentage
    {
        get { return PlayerPrefs.GetString("ncperd3asdk2", string.Empty); }
        set { PlayerPrefs.SetString("ncperd3asdk2", value); }
    }

    public static int CompetedJobs
    {
        get { return ObscuredPrefs.GetInt("ooooocjonasd2", 0); }
        set { ObscuredPrefs.SetInt("ooooocjonasd2", value); }
    }

    public static int DistanceDriven
    {
        get { return ObscuredPrefs.GetInt("oooammasur343x", 0); }
        set { ObscuredPrefs.SetInt("oooammasur343x", value); }
    }

    public static float MoneyEarnt
    {
        get { return ObscuredPrefs.GetFloat("akms34smmsd", 0); }
        set { ObscuredPrefs.SetFloat("akms34smmsd", value); }
    }

    public static float MoneySpent
    {
        get { return ObscuredPrefs.GetFloat("srfask34k2x", 0); }
        set { ObscuredPrefs.SetFloat("srfask34k2x", value); }
    }

    public static string Quality
    {
        get { return PlayerPrefs.GetString("kl33440ddo", "High"); }
        set { PlayerPrefs.SetString("kl33440ddo", value); }
    }

    public static string Shadows
    {
        get { return PlayerPrefs.GetString("ssgold334xv", "On"); }
        set { PlayerPrefs.SetString("ssgold334xv", value); }
    }

    public static bool PostEffects
    {
        // Stored as the text "On" or "Off" rather than a bool; any other stored text reads as
        // false.
        get { return PlayerPrefs.GetString("seklsln34x44", "Off") == "On"; }
        set { PlayerPrefs.SetString("seklsln34x44", value ? "On" : "Off"); }
    }

    public static float Audio
    {
        get { return PlayerPrefs.GetFloat("sssveerrr3xahyj", 1.0f); }
        set { PlayerPrefs.SetFloat("sssveerrr3xahyj", value); }
    } 

    public static float Sensitivity
    {
        get { return PlayerPrefs.GetFloat("hasss3ssmm3112", 0f); }
        set { PlayerPrefs.SetFloat("hasss3ssmm3112", value); }
    }

    public static float Resolution
    {
        get { return PlayerPrefs.GetFloat("xjjsj44jcozbun", 1.5f); }
        set { PlayerPrefs.SetFloat("xjjsj44jcozbun", value); }
    }

    public static int Controller
    {
        get { return PlayerPrefs.GetInt("dirbutgtysx", 2); }
        set { PlayerPrefs.SetInt("dirbutgtysx", value); }
    }

    /// <summary>
    /// This property shares the name Camera with UnityEngine.Camera, so inside this class the name
    /// refers to this int.
    /// </summary>
    public static int Camera
    {
        get { return PlayerPrefs.GetInt("nerdenbbaj3jajj3", 1); }
        set { PlayerPrefs.SetInt("nerdenbbaj3jajj3", value); }
    }

    public static string PreviousMap
    {
        // The default is null rather than empty, so a map never saved reads differently from one
        // saved as empty text.
        get { return PlayerPrefs.GetString("ngdmee43maa3", null); }
        set { PlayerPrefs.SetString("ngdmee43maa3", value); }
    }

    public static string CurrentMap
    {
        get { return PlayerPrefs.GetString("bor3mmzm3ooo32dfg", "1"); }
        set { PlayerPrefs.SetString("bor3mmzm3ooo32dfg", value); }
    }

    public static float TruckDamage
    {
        // The key ends with CurrentTruck, so with CurrentTruck "Renault" this reads that truck's
        // own damage, and 1 for any truck never saved. Changing CurrentTruck switches which value
        // both accessors use.
        get { return PlayerPrefs.GetFloat("sdm33433mrikelm" + CurrentTruck, 1); }
        set { PlayerPrefs.SetFloat("sdm33433mrikelm" + CurrentTruck, value); }
    }

    public static float TrailerDamage
    {
        // No truck name in the key, so one shared value serves whichever trailer is attached.
        get { return PlayerPrefs.GetFloat("tramrkeklm3598", 1); }
        set { PlayerPrefs.SetFloat("tramrkeklm3598", value); }
    }

    public static float Fuel
    {
        get { return PlayerPrefs.GetFloat("f33o495959ldsall3" + CurrentTruck, 1); }
        set { PlayerPrefs.SetFloat("f33o495959ldsall3" + CurrentTruck, value); }
    }

    public static void SetTruckBought(string Name)
    {
        // The name sits between a fixed prefix and suffix, giving one flag per exact name; any
        // spelling difference is a different truck.
        ObscuredPrefs.SetBool("ac3xap34" + Name + "aasd334", true);
    }

    public static bool GetTruckBought(string Name)
    {
        // A name never passed to SetTruckBought reads as not bought.
        return ObscuredPrefs.GetBool("ac3xap34" + Name + "aasd334", false);
    }

    public static int XpToLevelUp
    {
        // Computed on each read rather than stored, so it follows Level as soon as Level is saved.
        get { return TsTools.XpToLevelUp (Level); }
    }

    public static bool member
    {
        get { return ObscuredPrefs.GetBool("asd3dd4rkk3k34kkdlxczxc", true); }
        set { ObscuredPrefs.SetBool("asd3dd4rkk3k34kkdlxczxc", value); }
    }

    /// <summary>
    /// Holds the current job. Most getters pass no default, so unsaved fields return the library's
    /// defaults, while Reward falls back to 1.
    /// </summary>
    public static class Job
    {
        public static string Name
        {
            get { return ObscuredPrefs.GetString("tnasdas"); }
            set { ObscuredPrefs.SetString("tnasdas", value); }
        }

        public static int JobID
        {
            get { return ObscuredPrefs.GetInt("cwerjoasd"); }
            set { ObscuredPrefs.SetInt("cwerjoasd", value); }
        }

        public static string From
        {
            get { return ObscuredPrefs.GetString("jfoeasmd"); }
            set { ObscuredPrefs.SetString("jfoeasmd", value); }
        }

        public static string To
        {
            get { return ObscuredPrefs.GetString("joasdkalsd"); }
            set { ObscuredPrefs.SetString("joasdkalsd", value); }
        }

        public static float Reward
        {
            get { return ObscuredPrefs.GetFloat("rqwddnje", 1); }
            set { ObscuredPrefs.SetFloat("rqwddnje", value); }
        }

        public static int Km
        {
            get { return ObscuredPrefs.GetInt("kaaaackkkkam"); }
            set { ObscuredPrefs.SetInt("kaaaackkkkam", value); }
        }

        public static long Time
        {
            get { return ObscuredPrefs.GetLong("voovtmjb"); }
            set { ObscuredPrefs.SetLong("voovtmjb", value); }
        }
    }
}
