// Stand-in for the analytics plugin's singleton (GoogleAnalytics.Instance.LogScreen). Not the plugin:
// each screen name is logged and kept for a test to read.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalytics
{
    public static GoogleAnalytics Instance { get; } = new GoogleAnalytics();
    public readonly List<string> Screens = new List<string>();

    static GoogleAnalytics() { Engine.ResetHooks += () => Instance.Screens.Clear(); }

    public void LogScreen(string title)
    {
        Screens.Add(title);
        Debug.Log("Analytics screen: " + title);
    }
}
