/*
 * Drives Endless runs from the map through play to their end and checks what they save: the last
 * score, an unbeaten or beaten best and its leaderboard report, the loop count, the last level's
 * mini boss score, and a time connection that fails. Each test first calls EnterEndless and then
 * Play on the level controller, which the first test shows costs one mana.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EndlessTests : GameTest
{
    /// <summary>
    /// This is a plain cast, so it throws InvalidCastException when the running level controller is
    /// not the Endless one; use it only after EnterEndless.
    /// </summary>
    private static EndlessLevelController_CS Level { get { return (EndlessLevelController_CS)InGameLevelController_CS.Instance; } }

    /// <summary>From the map's endless panel into the Endless scene, its pre-play panel up.</summary>
    private void EnterEndless()
    {
        StartGame();
        Tap("MapButton", 1);
        Tap("EndlessButton", 1);
        Tap("PlayButton", 4);
    }

    [Fact]
    public void ARunPastItsFirstBossEndsWithItsScoresSaved()
    {
        // The best is preset higher than this run can reach, so the checks below show the last
        // score is saved while the best stays.
        PlayerPrefs.SetInt("EndlessBest", 99999);
        EnterEndless();
        Random.InitState(1);
        Level.Play();
        Assert.Equal(GameController_CS.START_MANA - 1, Game.Mana);
        // Flies for at most 120 seconds; if level 2 was never reached, the next assertion fails.
        Pilot.Fly(120, guarded: true, until: () => Level.ActualLevel == 2);
        Assert.Equal(2, Level.ActualLevel);

        // The shield goes off, the Death message follows, and the tap on the continue panel's
        // close button then ends the run.
        Player_CS.Instance.ActivateShield(false);
        Player_CS.Instance.SendMessage("Death");
        Engine.Run(4);
        Tap("ContinuePanel/Content/CloseButton", 3);
        int score = int.Parse(GameObject.Find("EndlessScore").GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(score > 0);
        Assert.Equal(score, Game.EndlessLast);
        Assert.Equal(99999, Game.EndlessBest);
        Assert.Equal("LAST SCORE: " + score, GameObject.Find("lastScoreText").GetComponent<UnityEngine.UI.Text>().text);

        Tap("MapButton", 3);
        Tap("EndlessButton", 1);
        Assert.Equal("BEST SCORE: 99999", GameObject.Find("bestScoreText").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void APassedBestIsSavedAndReported()
    {
        EnterEndless();
        Level.Play();
        Level.AddScore(500);
        Assert.Equal("500", GameObject.Find("EndlessBest").GetComponent<UnityEngine.UI.Text>().text);
        Level.Death();
        Assert.Equal(500, Game.EndlessBest);
        Assert.Contains("LEADERBOARD_ID_ENDLESS 500", GooglePlayGames.PlayGamesPlatform.Reports);
    }

    [Fact]
    public void EveryLoopThroughTheLastLevelCountsAndWrapsToTheFirst()
    {
        PlayerPrefs.SetInt("EndlessCompletedTimes", 1);
        EnterEndless();
        Level.Play();
        float difficulty = Level.GetDifficulty();
        // Jumps to the last level, which is the world count times six (18 with 3 worlds), so
        // ChangeLevel wraps to level 1.
        B.Set(Level, "actualLevel", Assets.Config.worlds.Length * 6);
        Level.ChangeLevel();
        Engine.Run(8);
        Assert.Equal(1, Level.ActualLevel);
        Assert.Equal(2, Game.EndlessCompletedTimes);
        // One wrap counts one more completed loop, taking it from 1 to 2, and raises the
        // difficulty by exactly 2.
        Assert.Equal(difficulty + 2, Level.GetDifficulty());
    }

    [Fact]
    public void TheMiniBossOfTheLastLevelTakesItsScore()
    {
        PlayerPrefs.SetInt("EndlessCompletedTimes", 1);
        EnterEndless();
        B.Set(Level, "actualLevel", Assets.Config.worlds.Length * 6);
        Level.Play();
        Level.ShootBigEnemy();
        Engine.Run(1);
        // A quarter of the last boss's score, and once more with 50 for the loop already done.
        int quarter = Game.Data.bosses[Game.Data.bosses.Length - 1].score / 4;
        // With a last boss score of 400, quarter is 100 and the mini boss must carry 100 + 100 +
        // 50 = 250.
        Assert.Equal(quarter + quarter + 50, Object.FindObjectOfType<BigEnemy_CS>().score);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ALostConnectionDuringARunIsHarmless()
    {
        EnterEndless();
        Level.Play();
        // The time check now points at an address on this machine, so the check after the pause
        // and resume cannot connect.
        B.Set(Game.serverDate, "_timeServerUrl", "http://127.0.0.1:9/time");
        Engine.Broadcast("OnApplicationPause", true);
        Engine.Broadcast("OnApplicationPause", false);
        Engine.Run(2);
        Assert.False(Game.serverDate.Connected);
        Assert.Empty(Engine.Errors);
    }
}
