// The start: loads the prefs, builds the PlayScene, runs the game for the given seconds, quits and prints the UI's texts.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
        EngineHost.LoadPrefs("game.prefs");
        PlayScene.Build();
        EngineHost.Run(seconds);
        EngineHost.Quit();
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            Console.WriteLine(PathOf(text.transform) + ": " + text.text);
        return EngineHost.Errors.Count == 0 ? 0 : 1;
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
