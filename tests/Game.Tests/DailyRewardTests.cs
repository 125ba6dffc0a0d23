/*
 * Drives the daily rewards through a running game. Each test moves the server date with the
 * "DebugDay" offset, seeds PlayerPrefs with earlier claims, and starts the game through GameTest.
 * It then taps the panel's buttons and checks the saved day flags, the controller's key count, and
 * the coins or power-up time granted. Expected rewards are read from the same DailyRewardsJson
 * asset the game loads, so the tests follow the data rather than fixed amounts.
 */
using System;
using System.Linq;
using DailyReward;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class DailyRewardTests : GameTest
{
    private static DailyRewardController_CS Controller { get { return Object.FindObjectOfType<DailyRewardController_CS>(); } }

    /// <summary>Moves the server date with the debug offset to the given weekday (Monday 0) of this or next week.</summary>
    private static DateTime ServerDay(int weekday)
    {
        // The offset is always 0 to 6, never backwards. For Thursday (3): on a Monday, (3 - 0 + 7)
        // % 7 = 3 days ahead; on a Friday, (3 - 4 + 7) % 7 = 6, which is next week's Thursday.
        int days = (weekday - DateTime.Now.MyDayofWeek() + 7) % 7;
        PlayerPrefs.SetInt("DebugDay", days);
        return DateTime.Now.AddDays(days);
    }

    private static DR_Item Reward(DateTime day)
    {
        // First throws if the data has no BigPrize.Day entry for that month and day.
        return JsonUtility.FromJson<DR_Data>(Assets.DailyRewardsJson.text).dailyRewards
            .First(i => i.month == day.Month && i.day == day.Day && i.bigPrize == BigPrize.Day);
    }

    private static void AssertGranted(DR_Item item, int coinsBefore)
    {
        // Item types 1 to 3 index the magnet, griffin and shield time keys. Only the key's
        // presence is checked, not its value.
        if (item.type == DR_Reward_Type.Coin) Assert.Equal(coinsBefore + item.amount, GameController_CS.Instance.GetCoins());
        else Assert.True(PlayerPrefs.HasKey(new[] { G_CS.MAGNET_TIME, G_CS.GRIFFIN_TIME, G_CS.SHIELD_TIME }[(int)item.type - 1]));
    }

    [Fact]
    public void TodaysRewardIsTakenWhenTheMapOpensAndOnlyOnce()
    {
        var today = ServerDay(3);
        StartGame(6);
        Assert.Equal(1, PlayerPrefs.GetInt("TakenReward3"));
        Assert.Equal(1, Controller.UnlockedKeys);
        Assert.Equal(today.Date, DateTime.Parse(PlayerPrefs.GetString("LastDailyReward")).Date);
        // Zero coins before: a fresh save folder is expected to hold no coins.
        AssertGranted(Reward(today), 0);
        Assert.True(GameObject.Find("Key0").GetComponent<UnityEngine.UI.Image>().enabled);

        // The panel opened again, and a restart, claim nothing more.
        int coins = GameController_CS.Instance.GetCoins();
        Tap("MapButton", 1);
        Tap("DailyRewardButton", 6);
        RestartGame();
        Engine.Run(5);
        Assert.Equal(1, Controller.UnlockedKeys);
        Assert.Equal(coins, GameController_CS.Instance.GetCoins());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AMissedDayOfTheWeekIsRecoveredByAVideo()
    {
        var today = ServerDay(2);
        StartGame(6);
        // Today is Wednesday, so the missed Monday is saved as DailyRewardTaken.Video, the state
        // its video button recovers.
        Assert.Equal((int)DailyRewardTaken.Video, PlayerPrefs.GetInt("TakenReward0"));
        int coins = GameController_CS.Instance.GetCoins();

        Tap("Day0/VideoButton", 6);
        Assert.Equal(1, PlayerPrefs.GetInt("TakenReward0"));
        Assert.Equal(2, Controller.UnlockedKeys);
        // Two days before Wednesday is Monday, day 0, whose reward the video granted.
        AssertGranted(Reward(today.AddDays(-2)), coins);
        Assert.False(GameObject.Find("Day0").transform.Find("VideoButton").gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ADecemberDayMissedInTheWeekOfNewYearIsRecoveredAsThatDay()
    {
        // The next 1 January that is not a Monday, so its week began in December.
        var newYear = new DateTime(DateTime.Now.Year + 1, 1, 1);
        while (newYear.MyDayofWeek() == 0) newYear = newYear.AddYears(1);
        // Day count from today's date to that 1 January. Its week's Monday falls in December, so
        // day 0 is a December day.
        PlayerPrefs.SetInt("DebugDay", (int)(newYear - DateTime.Now.Date).TotalDays);
        StartGame(6);
        Assert.Equal((int)DailyRewardTaken.Video, PlayerPrefs.GetInt("TakenReward0"));

        Tap("Day0/VideoButton", 6);
        Assert.Equal(1, PlayerPrefs.GetInt("TakenReward0"));
        // After recovering the December day, the last-reward date must still be 1 January.
        Assert.Equal(newYear, DateTime.Parse(PlayerPrefs.GetString("LastDailyReward")).Date);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheSeventhKeyStartsTheBigPrizeThatAVideoHalvesAndThatOpensWhenDue()
    {
        // Saturday, so that half a day later is still the same week.
        var today = ServerDay(5);
        // Monday to Friday taken, six keys, and yesterday as the last reward, so the Saturday
        // claim is the seventh key.
        for (int day = 0; day < 5; day++) PlayerPrefs.SetInt("TakenReward" + day, 1);
        PlayerPrefs.SetInt("UnlockedKeys", 6);
        PlayerPrefs.SetString("LastDailyReward", today.AddDays(-1).ToString());
        StartGame(7);
        Assert.Equal(7, Controller.UnlockedKeys);
        // The big prize is keyed to the week number of the day it started.
        Assert.Equal(today.GetWeekOfYear(), PlayerPrefs.GetInt("BigPriceToOpen"));
        Assert.Equal("24H 00M", GameObject.Find("BigPrize").transform.Find("timer").GetComponent<UnityEngine.UI.Text>().text);

        // Two minutes on the map, then the video halves what is left; the saved time agrees.
        Engine.Run(120);
        Tap("BigPrize", 1);
        Tap("VideoButton", 1);
        var openTime = DateTime.Parse(PlayerPrefs.GetString("BigPriceOpenTime"));
        var now = GameController_CS.Instance.serverDate.TodayUTC.ToLocalTime();
        // 24 hours less the 2 minutes run is 23 h 58 min, and halving gives 11 h 59 min, that is
        // 12 * 60 - 1 minutes, within 0.1 minute.
        Assert.InRange((openTime - now).TotalMinutes, 12 * 60 - 1 - 0.1, 12 * 60 - 1 + 0.1);

        // Half a day later (and the minutes this run ran ahead of the wall clock, where the
        // restarted run's clock begins).
        PlayerPrefs.SetInt("DebugHours", 12);
        PlayerPrefs.SetInt("DebugMinutes", 5);
        RestartGame();
        // Once the start popup is closed, the rewards are this start's automatic panel, the big
        // prize's popup over them.
        int coins = GameController_CS.Instance.GetCoins();
        Tap("ClaimButton", 0.5f);
        var prize = JsonUtility.FromJson<DR_Data>(Assets.DailyRewardsJson.text).dailyRewards
            .First(i => i.bigPrize == BigPrize.Reward && new DateTime(today.Year, i.month, i.day).GetWeekOfYear() == today.GetWeekOfYear());
        AssertGranted(prize, coins);
        Engine.Run(2);
        Assert.False(PlayerPrefs.HasKey("BigPriceToOpen"));
        Assert.Contains("ACHIEVEMENT_ID_BIG_PRIZE 100", GooglePlayGames.PlayGamesPlatform.Reports);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ANewWeekStartsWithNoKeysAndNoDaysTaken()
    {
        var today = ServerDay(1);
        PlayerPrefs.SetInt("TakenReward0", 1);
        PlayerPrefs.SetInt("TakenReward1", 1);
        PlayerPrefs.SetInt("TakenReward4", 1);
        PlayerPrefs.SetInt("UnlockedKeys", 5);
        // A last reward seven days back is a past week. So keys start again at today's one, Monday
        // becomes recoverable, and Tuesday keeps only today's fresh claim.
        PlayerPrefs.SetString("LastDailyReward", today.AddDays(-7).ToString());
        StartGame(6);
        Assert.Equal(1, Controller.UnlockedKeys);
        Assert.Equal((int)DailyRewardTaken.Video, PlayerPrefs.GetInt("TakenReward0"));
        Assert.Equal(1, PlayerPrefs.GetInt("TakenReward1"));
        Assert.False(PlayerPrefs.HasKey("TakenReward4"));
    }
}
