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
