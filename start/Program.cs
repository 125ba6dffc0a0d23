// The start: does Unity's part for the game and no more. It sets the screen and the save folder
// (GAME_DATA, else ./playerdata) and runs the engine stand-in's frames.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Screen.width = 1080;
        Screen.height = 1920;
        Engine.Reset(Environment.GetEnvironmentVariable("GAME_DATA") ?? "playerdata");
        Engine.RunFrames(60);
        PlayerPrefs.Save();
        Console.WriteLine("Ran " + Time.frameCount + " frames");
        return 0;
    }
}
