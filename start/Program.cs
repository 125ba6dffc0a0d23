// The start: does Unity's part for the game and no more. It sets the screen (GAME_SCREEN, else
// 1080x1920) and the save folder (GAME_DATA, else ./playerdata), runs the time and promotion server
// replacements on 127.0.0.1, registers the scene builders and the prefabs, loads the Map scene,
// then reads typed commands from standard input, one per line, and prints what the game logs.
using System;
using System.Reflection;
using UnityEngine;

public static class Startup
{
    public static string TimeServerUrl, PromotionServerUrl;

    /// <summary>Readies the engine stand-in, the servers and the scenes; the returned handle stops the servers.</summary>
    public static IDisposable Boot(string dataPath)
    {
        Screen.width = 1080;
        Screen.height = 1920;
        Engine.Reset(dataPath);
        // The player settings' identifier: the prefix of the game's own product ids.
        string bundle = (string)typeof(Bundle01Popup_CS).GetField("bundle01ID", BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue();
        Application.identifier = bundle.Substring(0, bundle.LastIndexOf('.'));
        var timeServer = Servers.TimeServer.Start();
        TimeServerUrl = timeServer.Url + "time";
        var promotionServer = Servers.PromotionServer.Start();
        PromotionServerUrl = promotionServer.Url;
        Assets.Load();
        Engine.RegisterScene("Map", MapScene.Build);
        Engine.RegisterScene("Loading", GameScenes.Loading);
        Engine.RegisterScene("Game", GameScenes.Game);
        Engine.RegisterScene("Endless", GameScenes.Endless);
        Engine.RegisterScene("BossRush", GameScenes.BossRush);
        return new ServersRunning { timeServer, promotionServer };
    }

    private sealed class ServersRunning : System.Collections.Generic.List<IDisposable>, IDisposable
    {
        public void Dispose() { ForEach(server => server.Dispose()); }
    }
}

public static class Program
{
    public static int Main(string[] args)
    {
        using (Startup.Boot(Environment.GetEnvironmentVariable("GAME_DATA") ?? "playerdata"))
        {
            // The device's screen, WIDTHxHEIGHT, else Boot's 1080x1920.
            string[] screen = (Environment.GetEnvironmentVariable("GAME_SCREEN") ?? "").Split('x');
            if (screen.Length == 2)
            {
                Screen.width = int.Parse(screen[0]);
                Screen.height = int.Parse(screen[1]);
            }
            Engine.LoadFirstScene("Map");
            Engine.RunFrames(1);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                if (!Commands.Run(line)) break;
            }
            Engine.Quit();
        }
        return 0;
    }
}
