/*
 * Drives the main menu with simulated taps, swipes and engine time, and checks which MainPanel_CS
 * objects report IsOpen after each step. OpenPanels returns the names of every open panel, so
 * comparing it with a one-name array also proves that no second panel is open. Swipe and SwipeUp
 * press, move and release one touch across two frames and then run the engine so the panels
 * settle. BigPrizeDueInTheStore writes PlayerPrefs before StartGame, so the started game sees the
 * reward state. Other tests cover the audio toggles, reports to Play Games and the interstitial ad
 * timer.
 */
using System.Linq;
using DailyReward;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Any panel whose IsOpen is true adds its name, so two open panels fail an exact comparison
    /// with a single name.
    /// </summary>
    private static string[] OpenPanels() { return Object.FindObjectsOfType<MainPanel_CS>().Where(p => p.IsOpen).Select(p => p.name).ToArray(); }

    /// <summary>A quick finger stroke across the screen, from x0 to x1 at mid height.</summary>
    private static void Swipe(float x0, float x1)
    {
        // The touch moves from x0 to x1 between two frames, so the move counts as one stroke;
        // after the release, a further second of engine time lets the panels finish sliding.
        Input.HostTouch(x0, 900);
        Engine.RunFrames(1);
        Input.HostTouch(x1, 900);
        Engine.RunFrames(1);
        Input.HostRelease();
        Engine.Run(1);
    }

    [Fact]
    public void TheFooterAndTheSwipesOpenOnePanelAtATime()
    {
        // Seven seconds after launch, the map tap leaves each footer check starting from the map.
        StartGame(7);
        Tap("MapButton", 1);
        foreach (var (button, panel) in new[] { ("HomeButton", "HomePanel"), ("StoreButton", "StorePanel"), ("BossRushButton", "BossRushPanel"), ("EndlessButton", "EndlessPanel") })
        {
            Tap(button, 1);
            Assert.Equal(new[] { panel }, OpenPanels());
            // The boss rush tap also brings up NewBossPanel, which is closed so the next footer
            // button can be tapped.
            if (button == "BossRushButton") Tap("NewBossPanel/Content/CloseButton", 1);
        }
        Tap("MapButton", 1);
        Assert.Empty(OpenPanels());
        // The closed panels have come to rest.
        Assert.DoesNotContain(Object.FindObjectsOfType<MainPanel_CS>(), p => p.IsMoving);

        // Right to left moves toward the store, left to right toward home.
        Swipe(800, 300);
        // From the map, one right-to-left stroke opens EndlessPanel, and a second one reaches
        // StorePanel.
        Assert.Equal(new[] { "EndlessPanel" }, OpenPanels());
        Swipe(800, 300);
        Assert.Equal(new[] { "StorePanel" }, OpenPanels());
        // Four left-to-right strokes from the store end on HomePanel.
        for (int i = 0; i < 4; i++) Swipe(300, 800);
        Assert.Equal(new[] { "HomePanel" }, OpenPanels());
        // Engine.Errors gathers logged errors, and the whole run of taps and swipes must log none.
        Assert.Empty(Engine.Errors);
    }

    private static void SwipeUp()
    {
        // The drag runs from y 400 to y 900, upward in screen coordinates, and six seconds let the
        // swiped panel leave.
        Input.HostTouch(540, 400);
        Engine.RunFrames(1);
        Input.HostTouch(540, 900);
        Engine.RunFrames(1);
        Input.HostRelease();
        Engine.Run(6);
    }

    /// <summary>Today's reward taken and the big prize due half a minute after the start, spent in the store.</summary>
    private void BigPrizeDueInTheStore()
    {
        RewardTakenToday();
        PlayerPrefs.SetInt("UnlockedKeys", 7);
        // The week number and a due time 30 seconds ahead put the big prize due during the
        // 40-second store visit that follows.
        PlayerPrefs.SetInt("BigPriceToOpen", System.DateTime.Now.GetWeekOfYear());
        PlayerPrefs.SetString("BigPriceOpenTime", System.DateTime.Now.AddSeconds(30).ToString());
        StartGame(2);
        // Forty seconds in the store pass the due time while another panel is open, and the map
        // tap that follows brings the due panel up.
        Tap("StoreButton", 40);
        Tap("MapButton", 4);
    }

    [Fact]
    public void APanelDueWhileAnotherIsOpenShowsBackOnTheMapAndSwipesAway()
    {
        // No automatic panel at this start: neither the login prompt's nor the bundle's turn.
        PlayerPrefs.SetInt("FB_Starts", 1);
        PlayerPrefs.SetInt(Bundle03Popup_CS.BUNDLE_POPUP_STARTS, 1);
        BigPrizeDueInTheStore();
        // After the return to the map, the due DailyRewardPanel is the only open panel.
        Assert.Equal(new[] { "DailyRewardPanel" }, OpenPanels());
        // Claiming and then swiping up leaves no panel open.
        Tap("ClaimButton", 3);
        SwipeUp();
        Assert.Empty(OpenPanels());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WhenTheStartsAutomaticPanelWasTheBundleTheDuePanelWaitsAndTheOthersStillOpen()
    {
        // Only the login prompt's counter is set, so at this start the due reward panel does not
        // open by itself.
        PlayerPrefs.SetInt("FB_Starts", 1);
        BigPrizeDueInTheStore();
        Assert.Empty(OpenPanels());
        // While the reward waits, other panels still open on tap.
        Tap("ChestPanelButton", 2);
        Assert.Equal(new[] { "ChestPanel" }, OpenPanels());
        Tap("MapButton", 1);
        // The reward panel opens on request, with the big prize popup open as well.
        Tap("DailyRewardButton", 5);
        Assert.Equal(new[] { "DailyRewardPanel" }, OpenPanels());
        Assert.True(Object.FindObjectOfType<DR_BigPricePopup_CS>().IsOpen);
    }

    [Fact]
    public void MusicAndSoundTurnOffAndOnAgain()
    {
        StartGame(7);
        Tap("MapButton", 1);
        // Each tap toggles its setting, and a stored 1 means off: the music source stops and the
        // button shows the musicOff sprite.
        Tap("MusicButton", 0.5f);
        Tap("SFXButton", 0.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("MUSIC"));
        Assert.Equal(1, PlayerPrefs.GetInt("SFX"));
        Assert.False(BGMusicFatine_CS.Instance.GetComponent<AudioSource>().isPlaying);
        Assert.Equal("musicOff", GameObject.Find("MusicButton").GetComponent<UnityEngine.UI.Image>().sprite.name);

        // A second tap of each button brings both values back to 0, and the music plays again.
        Tap("MusicButton", 0.5f);
        Tap("SFXButton", 0.5f);
        Assert.Equal(0, PlayerPrefs.GetInt("MUSIC"));
        Assert.Equal(0, PlayerPrefs.GetInt("SFX"));
        Assert.True(BGMusicFatine_CS.Instance.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void TheGameReportsToTheBoardsAndTheLeaderboardButtonOpensTheirScreens()
    {
        // With LevelBeaten saved as 6 before the start, the start reports the level 6 achievement
        // to PlayGamesPlatform.Reports.
        PlayerPrefs.SetInt("LevelBeaten", 6);
        StartGame(7);
        Assert.Contains(PlayGamesPlatform.Reports, r => r.StartsWith("ACHIEVEMENT_ID_LEVEL_6"));
        Tap("MapButton", 1);
        // Each screen is reached through its own LeaderboardButton tap, and both must appear in
        // Reports.
        Tap("LeaderboardButton", 1);
        Tap("LeaderboardsButton", 1);
        Tap("LeaderboardButton", 1);
        Tap("AchievementsButton", 1);
        Assert.Contains("leaderboard screen", PlayGamesPlatform.Reports);
        Assert.Contains("achievements screen", PlayGamesPlatform.Reports);
    }

    [Fact]
    public void AfterFortySecondsTheNextSceneShowsAnInterstitialUnlessAdsAreBlocked()
    {
        // Forty-five seconds of play pass the forty-second mark, so the next scene load shows one
        // interstitial within three seconds.
        StartGame(45);
        GameController_CS.Instance.GoToLevel(1);
        Engine.Run(3);
        Assert.Equal(1, InterstitialAd.ShownCount);

        // With BLOCK_ADS set and a restart, the same wait and scene load show no interstitial, and
        // no banner is showing.
        PlayerPrefs.SetInt(G_CS.BLOCK_ADS, 1);
        RestartGame();
        Engine.Run(45);
        GameController_CS.Instance.GoToLevel(1);
        Engine.Run(3);
        Assert.Equal(0, InterstitialAd.ShownCount);
        Assert.False(GoogleAds_CS.Instance.bannerShowing());
    }
}
