/*
 * Checks mana and paid goods. It covers spending and timed refills, refills missed while away,
 * mana from videos, extra mana slots, store items, bundles, the store's coin video and the magnet
 * video. A purchase tapped without StandInStore.PayNextPurchase first gives nothing, and
 * RestartGame checks what survives on the same saves.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ManaStoreTests : GameTest
{
    /// <summary>
    /// The in-app manager's purchase records, read here for unlocked extra mana and bought items.
    /// </summary>
    private static PurchasedManager_CS Purchases { get { return InAppManager_CS.Instance.PurchasedManager; } }
    private static string Label(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

    /// <summary>The map after the day's reward, with the given panel open from the footer.</summary>
    private void OnTheMap(string footerButton)
    {
        // Runs seven seconds after the start, longer than most tests, before going to the map.
        StartGame(7);
        Tap("MapButton", 1);
        Tap(footerButton, 2);
    }

    [Fact]
    public void ARunSpendsAManaThatComesBackAfterItsTwentyMinutes()
    {
        OnTheMap("EndlessButton");
        Tap("PlayButton", 4);
        InGameLevelController_CS.Instance.Play();
        // Starting a run takes one of the five mana and sets the next refill 20 minutes out.
        Assert.Equal(4, Game.Mana);
        Assert.Equal(20, Math.Round(Game.NextManaCountdown.TotalMinutes));

        // Adds 21 minutes, one past the refill time, so the restart brings the mana back to 5.
        PlayerPrefs.SetInt("DebugMinutes", 21);
        RestartGame();
        Assert.Equal(5, Game.Mana);
        // Once the mana is refilled, no later refill time is pending.
        Assert.False(PlayerPrefs.HasKey("NextMana") && DateTime.Parse(PlayerPrefs.GetString("NextMana")) > DateTime.MinValue);
    }

    [Fact]
    public void MissedRefillsAreAddedUpToTheCapAndExtraSlotsShortenTheWait()
    {
        PlayerPrefs.SetInt("Mana", 1);
        PlayerPrefs.SetString("NextMana", DateTime.UtcNow.AddMinutes(-45).ToString());
        StartGame();
        // At -45, -25 and -5 minutes a mana came; the next is 15 minutes away.
        Assert.Equal(4, Game.Mana);
        // Three refills on top of 1 make 4, still below the cap of 5, so a countdown still runs.
        Assert.Equal(15, Math.Round(Game.NextManaCountdown.TotalMinutes));

        PlayerPrefs.SetInt(G_CS.EXTRA_MANA_BOUGHT + "_0", 1);
        PlayerPrefs.SetInt("Mana", 1);
        PlayerPrefs.SetString("NextMana", DateTime.UtcNow.AddMinutes(-500).ToString());
        RestartGame();
        // One extra slot raises the cap to 6; 500 minutes of refills stop there, and the label
        // shows no countdown.
        Assert.Equal(6, Game.Mana);
        Assert.Equal("NEXT\n--:--", Label("NextMana"));
    }

    [Fact]
    public void RefillsThatCameWhileAwayFillTheOpenPanelsIcons()
    {
        SavedMana(2);
        OnTheMap("EndlessButton");
        // 36 minutes on: the refills due at 10 and 30 minutes come at the next connection.
        Commands.Run("key Menu");
        // Two 18-minute steps make 36 minutes in all; the pause and resume then bring in the
        // refills that are due.
        Tap("Add18Minutes", 0);
        Tap("Add18Minutes", 0);
        Commands.Run("pause");
        Commands.Run("resume");
        Engine.Run(3);
        Assert.Equal(4, Game.Mana);
        var icons = GameObject.Find("EndlessPanel/Content/ManaBox/RegularMana").GetComponentsInChildren<ManaIcon_CS>();
        // Four icons are full, one for each mana.
        Assert.Equal(4, icons.Count(icon => icon.transform.Find("Full").GetComponent<Image>().fillAmount == 1));
    }

    [Fact]
    public void AVideoGivesTwoManaButNotPastTheCap()
    {
        SavedMana(2);
        OnTheMap("BossRushButton");
        Tap("CloseButton", 1);
        // The first video takes the mana from 2 to 4; the second only reaches the cap of 5 and
        // turns the button off.
        Tap("Add2ManaButton", 2);
        Assert.Equal(4, Game.Mana);
        Commands.Tap("Add2ManaButton");
        Engine.RunFrames(2);
        Assert.Equal(5, Game.Mana);
        Assert.False(GameObject.Find("Add2ManaButton").GetComponent<Button>().interactable);
    }

    [Fact]
    public void AnExtraManaSlotIsUnlockedOnlyByAPaidPurchaseAndFillsTheMana()
    {
        SavedMana(2);
        OnTheMap("BossRushButton");
        Tap("CloseButton", 1);
        Tap("ManaBox", 1);
        // Unpaid, the buy unlocks nothing and the mana stays at 2.
        Tap("ExtraManaPopup/Content/BuyButton", 1);
        Assert.Equal(0, Purchases.UnlockedExtraMana);
        Assert.Equal(2, Game.Mana);

        StandInStore.PayNextPurchase();
        Tap("ManaBox", 1);
        Tap("ExtraManaPopup/Content/BuyButton", 1);
        Assert.Equal(1, Purchases.UnlockedExtraMana);
        // Paid, one slot is unlocked and the mana fills to the new cap of 6, which is still there
        // after the restart.
        Assert.Equal(6, Game.Mana);
        RestartGame();
        Assert.Equal(1, Game.UnlockedExtraMana);
    }

    [Fact]
    public void AStoreItemIsGivenOnlyWhenPaidAndThenShowsBought()
    {
        OnTheMap("StoreButton");
        int coins = Game.GetCoins();
        Tap("Coins0", 1);
        Tap("Magnet", 1);
        // Unpaid taps give neither coins nor the magnet.
        Assert.Equal(coins, Game.GetCoins());
        Assert.False(Purchases.IsMagnetBought);
        Assert.Equal(0, PlayerPrefs.GetInt(G_CS.BLOCK_ADS));

        StandInStore.PayNextPurchase();
        Tap("Coins0", 1);
        Assert.Equal(coins + InAppManager_CS.Instance.coinsForIndex(0), Game.GetCoins());
        StandInStore.PayNextPurchase();
        Tap("Magnet", 3);
        Assert.True(Purchases.IsMagnetBought);
        Assert.Equal("BOUGHT", Label("Magnet/Price"));
        Assert.False(GameObject.Find("Magnet").GetComponent<Button>().interactable);
        // Buying the magnet with payment also sets the block-ads flag.
        Assert.Equal(1, PlayerPrefs.GetInt(G_CS.BLOCK_ADS));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void APaidBundleGivesItsGoodsAndStaysBoughtAfterARestart()
    {
        // Today's reward taken and not the login prompt's turn, so the start's automatic panel is
        // the bundle's.
        PlayerPrefs.SetInt("FB_Starts", 1);
        RewardTakenToday();
        StandInStore.PayNextPurchase();
        StartGame(3);
        int coins = Game.GetCoins();
        Tap("Bundle03Popup/Content/BuyButton", 2);
        // The bundle gives 100000 coins and three extra mana slots.
        Assert.Equal(coins + 100000, Game.GetCoins());
        Assert.Equal(3, Purchases.UnlockedExtraMana);

        RestartGame();
        Assert.True(Purchases.IsBundle03Bought);
        Assert.Equal(3, Purchases.UnlockedExtraMana);
    }

    [Fact]
    public void TheStoreVideoPaysByLevelsBeaten()
    {
        PlayerPrefs.SetInt("LevelBeaten", 3);
        OnTheMap("StoreButton");
        int coins = Game.GetCoins();
        Tap("StorePanel/Content/VideoButton", 1);
        // The video pays 200 plus 300 per beaten level, so 3 levels pay 1100.
        Assert.Equal(coins + 200 + 300 * 3, Game.GetCoins());

        // A tap while another video still shows starts none; the next tap does.
        UnityEngine.Advertisements.Advertisement.Show(null, null);
        Tap("StorePanel/Content/VideoButton", 1);
        Tap("StorePanel/Content/VideoButton", 1);
        Assert.Equal(coins + 2 * (200 + 300 * 3), Game.GetCoins());
    }

    [Fact]
    public void OwningTheFirstBundleBeforeItsPopupEverShowedOffersTheSecond()
    {
        // A restored purchase: the bundle is owned and the start's automatic panel is a bundle's.
        PlayerPrefs.SetInt("FB_Starts", 1);
        RewardTakenToday();
        PlayerPrefs.SetInt(G_CS.BUNDLE03_BOUGHT, 1);
        StartGame(3);
        // Owning bundle 03 skips its popup, and bundle 04's popup shows instead.
        Assert.Null(UnityEngine.Object.FindObjectOfType<Bundle03Popup_CS>());
        Assert.True(UnityEngine.Object.FindObjectOfType<Bundle04Popup_CS>().IsOpen);
    }

    [Fact]
    public void AMagnetVideoEquipsTheMagnetForFiveMinutesAndTheNextMatchStartsWithIt()
    {
        EnterLevel(1);
        Tap("MagnetVideoButton", 1);
        // The magnet's end time is stored as a DateTime binary value in a string, five minutes
        // after the server time.
        var magnetUntil = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(G_CS.MAGNET_TIME)));
        Assert.Equal(5, Math.Round((magnetUntil - Game.serverDate.TodayUTC).TotalMinutes));
        Assert.False(GameObject.Find("MagnetVideoButton").GetComponent<Button>().interactable);
        // The button counts down in minutes and seconds and reads 04 or 05 at this point.
        Assert.Matches("^0[45]:[0-9][0-9]$", GameObject.Find("MagnetVideoButton").GetComponentInChildren<Text>().text);

        // Back to the map and into the level again: the magnet is on when play starts.
        Tap("MapButton", 3);
        Game.GoToLevel(1);
        Engine.Run(2);
        InGameLevelController_CS.Instance.Play();
        Engine.Run(1);
        // Within the five minutes, the magnet effect is active as soon as play starts.
        Assert.True(Player_CS.Instance.magnetEffect.activeSelf);
        Assert.Empty(Engine.Errors);
    }
}
