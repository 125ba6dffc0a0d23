using System;
using System.IO;
using UnityEngine;

/// <summary>Each test starts from a clean engine, with its own save folder, the servers and the scene builders of the start.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    private IDisposable _servers;

    protected GameTest()
    {
        _servers = Startup.Boot(DataPath);
    }

    /// <summary>
    /// Starts the game on its first scene, as the app does, closes the start popup once its close
    /// button shows (it stops time until then), and runs the given seconds.
    /// </summary>
    protected void StartGame(float seconds = 1)
    {
        Engine.LoadFirstScene("Map");
        Engine.Run(3.6f);
        Tap("PumpItUpPopup/Content/CloseButton", seconds);
    }

    /// <summary>Quits the app and starts it again on the same saves.</summary>
    protected void RestartGame()
    {
        Engine.Quit();
        _servers.Dispose();
        _servers = Startup.Boot(DataPath);
        StartGame();
    }

    /// <summary>From the map into a level's Game scene, its pre-play panel up.</summary>
    protected void EnterLevel(int level)
    {
        StartGame();
        GameController_CS.Instance.GoToLevel(level);
        Engine.Run(1.5f);
    }

    /// <summary>Into a level and Play, with the randomness fixed by the level.</summary>
    protected void PlayLevel(int level)
    {
        EnterLevel(level);
        UnityEngine.Random.InitState(level);
        InGameLevelController_CS.Instance.Play();
    }

    protected static GameController_CS Game { get { return GameController_CS.Instance; } }

    /// <summary>Taps the named object, as the start's tap command does, and runs the given seconds.</summary>
    protected static void Tap(string name, float seconds) { Commands.Tap(name); Engine.Run(seconds); }

    /// <summary>Today's daily reward already taken, so its panel does not open on its own.</summary>
    protected static void RewardTakenToday()
    {
        PlayerPrefs.SetString("LastDailyReward", DateTime.Now.ToString());
        PlayerPrefs.SetInt("TakenReward" + DateTime.Now.MyDayofWeek(), 1);
    }

    /// <summary>Saved mana below full, its next refill ten minutes away.</summary>
    protected static void SavedMana(int mana)
    {
        PlayerPrefs.SetInt("Mana", mana);
        PlayerPrefs.SetString("NextMana", DateTime.UtcNow.AddMinutes(10).ToString());
    }

    public virtual void Dispose()
    {
        Engine.Reset(DataPath);
        _servers.Dispose();
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }
}
