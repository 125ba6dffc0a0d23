/*
 * Plays level 1 and checks how it ends and the parts inside it. It covers a win with its saves,
 * coin videos and next level unlocked, a loss, and the continue panel after a death at the boss.
 * It also covers the debug level field, pause with its countdown, the griffin meter and button,
 * and the timing of meteors, blasts, the ring attack and reward chests. Most tests start with
 * PlayLevel or EnterLevel and run the engine for set seconds or frames before each check.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// GameObject.Find gives null for a name it cannot find, so this throws NullReferenceException
    /// instead of returning null.
    /// </summary>
    private static Text Find(string name) { return GameObject.Find(name).GetComponent<Text>(); }

    [Fact]
    public void AWonLevelSavesItsScoreAndCoinsAndOpensTheNextLevel()
    {
        PlayLevel(1);
        // Piloted for at most 120 seconds until the end panel starts to show, then one second more
        // before its texts are read.
        Pilot.Fly(120, guarded: true, until: () => GameObject.Find("PanelEnd").GetComponent<CanvasGroup>().alpha > 0);
        Engine.Run(1);

        Assert.Equal("LEVEL 1\nCOMPLETED", Find("Title").text);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelBeaten"));
        int score = PlayerPrefs.GetInt("BestScore1");
        Assert.True(score > 0);
        Assert.Equal(score.ToString(), Find("Score").text);
        Assert.Equal(PlayerPrefs.GetInt("coins").ToString(), Find("CoinsText").text);
        // A win raises the saved difficulty above 0.05.
        Assert.True(PlayerPrefs.GetFloat("DifficultyIncrease") > 0.05f);

        // The end panel's video doubles the coins of the level, twice at most.
        int levelCoins = int.Parse(Find("Coins").text), coins = PlayerPrefs.GetInt("coins");
        var end = Object.FindObjectOfType<PanelEndController_CS>();
        // Each video doubles what the level now pays: with 40 level coins the first video adds 40
        // and the second adds 80, 120 in all, which is the 3 times levelCoins asserted below.
        for (int video = 0; video < 2; video++)
        {
            end.VideoCoinsMultiplier();
            Engine.Run(1);
        }
        Assert.Equal(coins + levelCoins + 2 * levelCoins, PlayerPrefs.GetInt("coins"));
        // Once two videos are used, the button turns off.
        Assert.False(end.videoButton.interactable);

        end.ToMap();
        Engine.Run(2);
        // Beating level 1 opens level 2 and leaves level 3 locked.
        Assert.True(GameObject.Find("LevelButton2").GetComponent<Button>().interactable);
        Assert.False(GameObject.Find("LevelButton3").GetComponent<Button>().interactable);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ALostLevelEndsOnTheEndPanelAndKeepsTheBestScore()
    {
        // The best and the difficulty are set high, so the checks can show a loss keeps the best
        // and lowers the difficulty.
        PlayerPrefs.SetInt("BestScore1", 99999);
        PlayerPrefs.SetFloat("DifficultyIncrease", 0.5f);
        PlayLevel(1);
        // There is no piloting here; it waits up to 45 seconds for the hero to die on its own.
        for (int s = 0; s < 45 && Player_CS.Instance.IsPlayerAlive; s++) Engine.Run(1);
        Assert.False(Player_CS.Instance.IsPlayerAlive);
        // Right after the death, time runs at 0.4 rather than stopping.
        Assert.Equal(0.4f, Time.timeScale);
        Engine.Run(3);

        Assert.Equal(1, GameObject.Find("PanelEnd").GetComponent<CanvasGroup>().alpha);
        Assert.Equal(99999, PlayerPrefs.GetInt("BestScore1"));
        Assert.Equal(0, PlayerPrefs.GetInt("LevelBeaten"));
        Assert.True(PlayerPrefs.GetFloat("DifficultyIncrease") < 0.5f);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>Level 1 played to its boss, the hero dies and the continue panel opens.</summary>
    private ContinuePanel_CS DeadAtTheBoss()
    {
        PlayLevel(1);
        // Flies for up to 60 seconds until the boss is active, then runs 40 frames more before the
        // death.
        Pilot.Fly(60, guarded: true, until: () => InGameLevelController_CS.Instance.IsBossActive);
        Assert.True(InGameLevelController_CS.Instance.IsBossActive);
        Engine.RunFrames(40);
        // The shield goes off, the Death message follows, and three seconds later the continue
        // panel is expected open.
        Player_CS.Instance.ActivateShield(false);
        Player_CS.Instance.SendMessage("Death");
        Engine.Run(3);
        var panel = Object.FindObjectOfType<ContinuePanel_CS>();
        Assert.True(panel.IsOpen);
        return panel;
    }

    [Fact]
    public void ADeathBeforeTheBossContinuesAfterAVideoWithAShield()
    {
        var panel = DeadAtTheBoss();
        // This test queues no ad result, and the video lets the hero continue shielded and
        // unpaused.
        panel.OnVideoButtonClick();
        Engine.Run(5);

        Assert.False(panel.IsOpen);
        Assert.True(Player_CS.Instance.IsPlayerAlive);
        Assert.True(Player_CS.Instance.IsShieldActive);
        Assert.False(GameController_CS.Instance.IsPaused);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ASkippedContinueVideoClosesThePanelAndEndsTheLevelOnce()
    {
        PlayerPrefs.SetFloat("DifficultyIncrease", 0.5f);
        var panel = DeadAtTheBoss();
        UnityEngine.Advertisements.Advertisement.NextResult = UnityEngine.Advertisements.ShowResult.Skipped;
        panel.OnVideoButtonClick();
        Engine.Run(3);

        Assert.False(panel.IsOpen);
        Assert.Equal(1, GameObject.Find("PanelEnd").GetComponent<CanvasGroup>().alpha);
        // One death lowers the difficulty by a thirtieth, once.
        Assert.Equal(0.5f * 29 / 30, PlayerPrefs.GetFloat("DifficultyIncrease"), 4);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ALevelTypedIntoTheDebugFieldIsTheOneEnteredNext()
    {
        EnterLevel(1);
        // Types 3 into the debug field; SetLevelButton stores it, and the tap on LevelButton1 then
        // enters level 3.
        Commands.Run("type LevelField 3");
        Tap("SetLevelButton", 0);
        Tap("MapButton", 2);
        Tap("LevelButton1", 2);
        Assert.Equal(3, InGameLevelController_CS.Instance.ActualLevel);
    }

    [Fact]
    public void PauseStopsTimeAndTheCountdownResumesIt()
    {
        PlayLevel(1);
        Engine.Run(1);
        GameObject.Find("PauseButton").GetComponent<PauseButton_CS>().OnClick();
        Engine.Run(1);
        Assert.True(GameController_CS.Instance.IsPaused);
        Assert.Equal(0, Time.timeScale);

        Object.FindObjectOfType<PausePanel_CS>().OnReturnClick();
        Engine.Run(1.5f);
        // The countdown shows 2 at 1.5 seconds and time is still paused at 2; three seconds later
        // play resumes at full speed.
        Assert.Equal("2", GameObject.Find("PauseTimer").GetComponent<Text>().text);
        Engine.Run(0.5f);
        Assert.True(GameController_CS.Instance.IsPaused);
        Engine.Run(3);
        Assert.False(GameController_CS.Instance.IsPaused);
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AFullGriffinMeterCallsTheGriffinAcrossTheScreen()
    {
        // The bought flag is what lets a full meter show the button; the next test leaves it
        // unset.
        PlayerPrefs.SetInt(G_CS.GRIFFIN_BOUGHT, 1);
        PlayLevel(1);
        var griffin = GriffonManager_CS.Instance;
        Assert.Null(GameObject.Find("GriffonInvokeButton"));

        // MaxLevel steps of 1 fill the meter.
        for (int kill = 0; kill < griffin.MaxLevel; kill++) griffin.IncreaseLevel(1);
        Engine.RunFrames(1);
        var button = GameObject.Find("GriffonInvokeButton");
        Assert.NotNull(button);

        button.GetComponent<GriffonInvokeButton_CS>().OnClick();
        Engine.RunFrames(10);
        var sweep = GameObject.Find("Griffon(Clone)");
        // Clicking spawns the griffin on its own layer, empties the meter and hides the button.
        Assert.Equal(LayerMask.NameToLayer("Griffon"), sweep.layer);
        Assert.Equal(0, GameObject.Find("GriffonMeter").GetComponent<Image>().fillAmount);
        Assert.False(button.activeSelf);
    }

    [Fact]
    public void WithoutTheGriffinEquippedAFullMeterShowsNoButton()
    {
        PlayLevel(1);
        for (int kill = 0; kill < GriffonManager_CS.Instance.MaxLevel; kill++) GriffonManager_CS.Instance.IncreaseLevel(1);
        Engine.RunFrames(1);
        Assert.Equal(1, GameObject.Find("GriffonMeter").GetComponent<Image>().fillAmount);
        Assert.Null(GameObject.Find("GriffonInvokeButton"));
    }

    [Fact]
    public void AFallingMeteorStopsPulsingAtItsFallingSize()
    {
        EnterLevel(1);
        var meteor = Object.Instantiate(Game.Data.meteors[0], new Vector3(2, 4, 0), Quaternion.identity);
        // Just past its start delay, the meteor falls and its sprite holds a 0.7 scale.
        Engine.Run(Meteor_CS.TIME_TO_START + 0.3f);
        Assert.True(meteor.body.velocity.y < 0);
        Assert.Equal(Vector3.one * 0.7f, meteor.sprite.transform.localScale);
    }

    [Fact]
    public void TwoBlastsInOneFrameKillAnEnemyOnceAndFadeAsTheyGrow()
    {
        EnterLevel(1);
        var enemy = Object.Instantiate(Game.Data.enemies[0], new Vector3(2, 2, 0), Quaternion.identity);
        Engine.RunFrames(2);
        // Two explosions are placed on the enemy in the same frame.
        var blasts = Enumerable.Range(0, 2).Select(i => Object.Instantiate(Game.Data.bombs[0].explosion, enemy.transform.position, Quaternion.identity)).ToList();
        blasts.ForEach(b => b.SetActive(true));
        Engine.Run(0.25f);
        // A quarter second in, each blast is partly faded.
        Assert.All(blasts, b => Assert.InRange(b.GetComponent<SpriteRenderer>().color.a, 0.1f, 0.9f));
        Engine.Run(0.5f);
        // The score counts the enemy once, and by now both blasts are destroyed, which Unity's
        // null comparison reports.
        Assert.Equal("score " + enemy.score, GameObject.Find("scoreText").GetComponent<Text>().text);
        Assert.DoesNotContain(blasts, b => b != null);
    }

    [Fact]
    public void TheRingAttackStoppedMidSpreadSpreadsItsWholeRingWhenStartedAgain()
    {
        EnterLevel(1);
        var attack = Object.Instantiate(Game.Data.bossAttaks[1]);
        attack.Initialize(Game.Data.bosses[0].enemyBullets[0], new GameObject("Bullets").transform);
        bool done = false;
        attack.Shoot(() => done = true);
        Engine.Run(1.2f);
        // Stopped 1.2 seconds in, in the middle of its spread, then shot again.
        attack.StopShooting();
        // Its end comes about 6.4 s on, once every bullet of the new ring has spread, not after
        // the count left from the stopped one.
        attack.Shoot(() => done = true);
        // Not done by 6.25 seconds but done by 6.75, which is the time the whole new ring takes.
        Engine.Run(6.25f);
        Assert.False(done);
        Engine.Run(0.5f);
        Assert.True(done);
    }

    [Fact]
    public void RewardChestsAreOffTheScreenOnceTheyStopFlying()
    {
        EnterLevel(1);
        // Seeded so that the 40 chests fly the same way on each run.
        Random.InitState(3);
        var chests = Enumerable.Range(0, 40).Select(i => Object.Instantiate(InGameLevelController_CS.Instance.chest)).ToList();
        Engine.Run(12.5f);
        // Destroyed chests are skipped; by 12.5 seconds none of the rest is still flying.
        Assert.DoesNotContain(chests, c => c != null && c.IsFlying);
        Engine.Run(6);
        foreach (var chest in chests.Where(c => c != null))
        {
            var view = Camera.main.WorldToViewportPoint(chest.transform.position);
            // Viewport coordinates outside 0 to 1 mean the chest is off screen.
            Assert.True(view.x < 0 || view.x > 1 || view.y < 0 || view.y > 1, "a chest stays at " + view);
        }
    }
}
