/*
 * Checks the Facebook side of the game: the login prompt on the fifth start, received key and mana
 * gifts, answering a friend's ask, and asking friends for mana while signed out. Received queues
 * each incoming request before the game starts. LoggedInWithRequests then logs in from the prompt
 * and opens the requests panel, where those rows appear.
 */
using System;
using System.Linq;
using ChestSlots;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FacebookTests : GameTest
{

    /// <summary>
    /// The type string goes into Data; these tests pair SendKey, SendMana and AskMana with the key,
    /// mana and asked-mana rows they tap.
    /// </summary>
    private static void Received(string id, string from, string type)
    {
        FB.Inbox.Add(new StandInRequest { Id = id, FromId = from, FromName = "Friend " + from, Data = type });
    }

    /// <summary>Logged in from the first start's prompt, then the requests panel open with its rows.</summary>
    private void LoggedInWithRequests(float seconds = 3)
    {
        RewardTakenToday();
        StartGame(seconds);
        Tap("FacebookLoginPanel/Content/LoginButton", 1);
        Tap("FBRequestsButton", 2);
    }

    [Fact]
    public void TheFifthStartsPromptLogsInClosesAndGivesTheFirstLoginCoins()
    {
        RewardTakenToday();
        // Five recorded starts bring up the prompt; the check after login shows this start counts
        // as the sixth.
        PlayerPrefs.SetInt("FB_Starts", 5);
        StartGame(3);
        var prompt = UnityEngine.Object.FindObjectOfType<FacebookLoginPanel_CS>();
        Assert.True(prompt.IsOpen);
        int coins = Game.GetCoins();
        Tap("FacebookLoginPanel/Content/LoginButton", 1);
        Assert.True(FB.IsLoggedIn);
        Assert.False(prompt.IsOpen);
        Assert.Equal(coins + 1000, Game.GetCoins());
        Assert.Equal(6, PlayerPrefs.GetInt("FB_Starts"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AReceivedKeyOpensAChestBeforeItsTime()
    {
        Received("900", "200", "SendKey");
        LoggedInWithRequests(1);
        // Takes a chest and puts it into bronze slot 0, so the received key has a chest there to
        // open.
        Game.chestManager.TakeChest(1);
        Slots().AssignChestToSlot(Game.chestManager.Levels[1].chest, GameObject.Find("CoinsText").transform);
        Engine.Run(3);
        Tap("MapButton", 1);
        Tap("FBRequestsButton", 2);
        int coins = Game.GetCoins();

        Tap("FB_ReceivedKeyRow(Clone)/Button", 2);
        Assert.True(Slots().IsUnlockChestWithKeyMode);
        Assert.Equal("USE KEY", GameObject.Find("BronzeSlot0/TapToUnlock/Text").GetComponent<Text>().text);
        Tap("BronzeSlot0", 2);
        // Opening the chest with the key pays 100 coins, empties the slot and uses up the request.
        Assert.Equal(coins + 100, Game.GetCoins());
        Assert.Equal(ChestSlotState.Empty, Slots().GetChestSlot(0).state);
        Assert.Empty(FB.Inbox);
        Assert.Empty(Engine.Errors);
    }

    private static ChestSlot_Manager_CS Slots() { return ChestSlot_Manager_CS.Instance; }

    [Fact]
    public void AReceivedManaGiftRefillsTheMana()
    {
        // Starts with one mana and the next refill ten minutes away, so the gift alone must bring
        // the mana to 5.
        SavedMana(1);
        Received("901", "201", "SendMana");
        LoggedInWithRequests();
        Tap("FB_ReceivedManaRow(Clone)/Button", 2);
        Assert.Equal(5, Game.Mana);
        Assert.Empty(FB.Inbox);
        Assert.Null(GameObject.Find("FB_ReceivedManaRow(Clone)"));
    }

    [Fact]
    public void AFriendsAskIsAnsweredWithAGiftAndItsRowGoes()
    {
        FB.Friends["200"] = "Ann";
        Received("902", "200", "AskMana");
        Received("903", "201", "AskKey");
        Received("904", "202", "AskMana");
        LoggedInWithRequests();
        var asks = (RectTransform)GameObject.Find("FriendsAsks").transform;
        // The height is 50 plus 50 per ask row: three asks give 200, and once one is answered it
        // drops to 150.
        Assert.Equal(50 + 3 * 50, asks.sizeDelta.y);

        Tap("FB_AskedManaRow(Clone)/Button", 2);
        // Single throws unless exactly one request went out.
        var sent = FB.Sent.Single();
        Assert.Equal("SendMana", sent.Data);
        Assert.EndsWith("-> 200", sent.Message);
        Assert.Equal(2, FB.Inbox.Count);
        Assert.Equal(50 + 2 * 50, asks.sizeDelta.y);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AskingFriendsForManaSendsTheAskAndSignedOutLogsInFirst()
    {
        FB.Friends["200"] = "Ann";
        SavedMana(3);
        RewardTakenToday();
        StartGame(3);
        Tap("MapButton", 1);
        Tap("BossRushButton", 2);
        Tap("CloseButton", 1);
        // While signed out, this tap opens the login panel instead of sending; after login the
        // boss rush panel is opened again for a second tap.
        Tap("FacebookRefillManaButton", 1);
        Assert.True(UnityEngine.Object.FindObjectOfType<FacebookLoginPanel_CS>().IsOpen);
        Tap("FacebookLoginPanel/Content/LoginButton", 1);
        Tap("BossRushButton", 2);
        Tap("FacebookRefillManaButton", 1);
        Assert.Equal("AskMana", FB.Sent.Single().Data);
    }
}
