/*
 * Drives the boss rush through taps and simulated play, starting from PlayerPrefs that the tests
 * seed before the game starts. SavedBoss writes this week's boss state, EnterFight taps from the
 * map through the boss rush panel into the fight, and Die ends a run. The checks cover the mana a
 * fight costs, HP kept across runs and restarts, rewards paid once, meteors near the end, and rank
 * changes from week to week.
 */
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BossRushTests : GameTest
{
    /// <summary>
    /// Read afresh from the UTC clock on each use, so a value written to LastActiveBossWeek matches
    /// the week the game sees when it starts.
    /// </summary>
    private static int Week { get { return DateTime.UtcNow.GetWeekOfYear(); } }

    /// <summary>This week's boss, already met, at the given HP.</summary>
    private static void SavedBoss(long hp, int rank = 0)
    {
        // With the maximum at 46000, a tenth is 4600, so SavedBoss(4000) is already under it.
        // SavedBoss(46000 - 2400) leaves the boss 2400 below full.
        PlayerPrefs.SetInt("LastActiveBossWeek", Week);
        PlayerPrefs.SetString("MaxBossHPLong", "46000");
        PlayerPrefs.SetString("BossRushHPLong", hp.ToString());
        PlayerPrefs.SetInt("BossRushRank", rank);
    }

    /// <summary>From the map's boss rush panel into the fight scene.</summary>
    private void EnterFight()
    {
        StartGame();
        Tap("MapButton", 1);
        Tap("BossRushButton", 2);
        Tap("FightButton", 3);
    }

    private static void Die()
    {
        Player_CS.Instance.ActivateShield(false);
        Player_CS.Instance.SendMessage("Death");
        Engine.Run(2);
    }

    [Fact]
    public void AFightSpendsAManaAndLowersTheBossHPForTheNextStart()
    {
        EnterFight();
        long max = Game.MaxBossRushHPLong;
        // Seeded after the fight scene is loaded and before Play, so the fight's random draws
        // repeat from run to run.
        UnityEngine.Random.InitState(1);
        Tap("PlayButton", 0);
        Assert.Equal(GameController_CS.START_MANA - 1, Game.Mana);
        Pilot.Fly(15, guarded: true);
        Die();
        long hp = Game.BossRushHPLong;
        Assert.True(hp < max);
        // The lowered HP is held in Game and is also written as a string under BossRushHPLong.
        Assert.Equal(hp.ToString(), PlayerPrefs.GetString("BossRushHPLong"));

        // A retry spends another mana, and the boss alert shows again.
        Tap("FightButton", 2);
        Tap("PlayButton", 1.5f);
        Assert.Equal(GameController_CS.START_MANA - 2, Game.Mana);
        Assert.True(GameObject.Find("BossAlert").GetComponent<CanvasGroup>().alpha > 0.9f);

        // The saved HP stays over a restart; the retry may have taken some more off before it.
        RestartGame();
        Assert.InRange(Game.BossRushHPLong, 1, hp);
        Assert.Equal(max, Game.MaxBossRushHPLong);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithoutManaTheFightButtonDoesNothing()
    {
        PlayerPrefs.SetInt("Mana", 0);
        // NextMana is set twenty minutes ahead so that no refill is due when the game starts; the
        // fight button then finds no mana and the Map scene stays active.
        PlayerPrefs.SetString("NextMana", DateTime.UtcNow.AddMinutes(20).ToString());
        EnterFight();
        Assert.Equal("Map", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(0, Game.Mana);
    }

    [Fact]
    public void AReachedRewardStepIsPaidOnce()
    {
        SavedBoss(46000 - 2400);
        StartGame();
        Tap("MapButton", 1);
        int coins = Game.GetCoins();
        Tap("BossRushButton", 4);
        Tap("ClaimButton", 1);
        Assert.Equal(coins + Game.GetBossRushRewardPrice(1), Game.GetCoins());
        Assert.Equal(1, PlayerPrefs.GetInt("RewardClaimed"));

        coins = Game.GetCoins();
        RestartGame();
        Tap("MapButton", 1);
        Tap("BossRushButton", 4);
        Assert.False(Object.FindObjectOfType<ClaimPanel_CS>().IsOpen);
        Assert.Equal(coins, Game.GetCoins());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void NoMeteorsFallOnceTheBossIsDownToATenth()
    {
        SavedBoss(4000);
        PlayerPrefs.SetInt("RewardClaimed", 6);
        EnterFight();
        Tap("PlayButton", 0);
        bool meteor = false;
        // The OR keeps any meteor seen at one of the 30 checks, so the assertion fails if one
        // appeared at all.
        for (int i = 0; i < 30; i++)
        {
            Pilot.Fly(0.5f, guarded: true);
            meteor |= Object.FindObjectOfType<Meteor_CS>() != null;
        }
        Assert.False(meteor);
    }

    [Fact]
    public void ADefeatedBossCountsForTheWeekAndTheNextBossComesAtAHigherRank()
    {
        // HP 1 leaves the boss one point from defeat, and Fly stops early once BossDefeated turns
        // true.
        SavedBoss(1);
        PlayerPrefs.SetInt("RewardClaimed", 6);
        EnterFight();
        Tap("PlayButton", 0);
        Pilot.Fly(30, guarded: true, until: () => Game.BossDefeated);
        Assert.True(Game.BossDefeated);
        Assert.Equal(1, Game.DefeatedBossesInWeek);

        // The panel's MAP stays off while the rewards bar fills and until the rank badge has shown.
        var map = GameObject.Find("BossRushPanel/Content/MapButton").GetComponent<UnityEngine.UI.Button>();
        // After 5 more the MAP button is still off, and after 7 more it is on; the second wait
        // covers the rank badge.
        Engine.Run(5);
        Assert.False(map.interactable);
        Engine.Run(7);
        Assert.True(map.interactable);
        Tap("MapButton", 3);
        Assert.Equal(1, Game.BossRushRank);
        Assert.False(Game.BossDefeated);
        Assert.Equal(Game.MaxBossRushHPLong, Game.BossRushHPLong);
        Assert.Equal(0, PlayerPrefs.GetInt("RewardClaimed"));
        Assert.Contains("ACHIEVEMENT_ID_BOSS_RUSH_RANK_2 100", GooglePlayGames.PlayGamesPlatform.Reports);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AWeekWithoutADefeatLowersTheRankButNotBelowZero()
    {
        // Each case writes last week again before its start. Rank 2 drops to 1 with a new boss,
        // rank 0 stays at 0, and one defeat last week keeps rank 2 while the weekly count returns
        // to 0.
        PlayerPrefs.SetInt("LastActiveBossWeek", Week - 1);
        PlayerPrefs.SetInt("BossRushRank", 2);
        StartGame();
        Assert.Equal(1, Game.BossRushRank);
        Assert.True(Game.IsNewBoss);

        PlayerPrefs.SetInt("LastActiveBossWeek", Week - 1);
        PlayerPrefs.SetInt("BossRushRank", 0);
        RestartGame();
        Assert.Equal(0, Game.BossRushRank);

        PlayerPrefs.SetInt("LastActiveBossWeek", Week - 1);
        PlayerPrefs.SetInt("BossRushRank", 2);
        PlayerPrefs.SetInt("DefeatedBossesInWeek", 1);
        RestartGame();
        Assert.Equal(2, Game.BossRushRank);
        Assert.Equal(0, Game.DefeatedBossesInWeek);
    }
}
