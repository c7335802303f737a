using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts each test on a fresh engine: the PlayScene built and run by the host's frames, as the example runs it.
static class Play
{
    public static void Empty()
    {
        EngineHost.Reset();
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    }

    public static void Boot(float seconds = 0.1f)
    {
        Empty();
        PlayScene.Build();
        EngineHost.Run(seconds);
    }

    // A saved Berlin-Prague job with the CurtainSide trailer.
    public static void Job(float reward = 5000)
    {
        Prefs.Job.JobID = 1;
        Prefs.Job.Name = "CurtainSide";
        Prefs.Job.From = "Berlin";
        Prefs.Job.To = "Prague";
        Prefs.Job.Km = 350;
        Prefs.Job.Reward = reward;
    }

    public static T Get<T>(string path)
    {
        return GameObject.Find(path).GetComponent<T>();
    }

    public static string Text(string path)
    {
        return Get<Text>(path).text;
    }

    public static void Click(string path)
    {
        Get<Button>(path).onClick.Invoke();
    }
}
