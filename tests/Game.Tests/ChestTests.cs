/*
 * Drives chest building and chest slots through taps, simulated flights and direct calls on the
 * chest and slot managers. A level's chest fills in parts from caught chests and shows on the map
 * once complete; tapping it there moves it into a timed slot, and opening the slot pays its coins.
 * Time is moved on with the debug time panel followed by a pause and resume broadcast. Slots,
 * purchases and old chest keys kept in PlayerPrefs are checked across restarts.
 */
using System;
using ChestSlots;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ChestTests : GameTest
{
    /// <summary>
    /// Both read the current instance on every access, so after RestartGame they reach the new
    /// game's managers.
    /// </summary>
    private static ChestManager_CS Chests { get { return GameController_CS.Instance.chestManager; } }
    private static ChestSlot_Manager_CS Slots { get { return ChestSlot_Manager_CS.Instance; } }

    /// <summary>Level 1's chest completed, back on the map, and tapped into the first bronze slot.</summary>
    private void ChestInASlot()
    {
        StartGame();
        // One catch adds 4 parts to a bronze chest, which completes it, so the map shows level 1's
        // chest ready to tap.
        Chests.TakeChest(1);
        GameController_CS.Instance.LoadMap();
        Engine.Run(2);
        Tap("ChestMap(Clone)", 3);
    }

    private static void AddServerHours(int hours)
    {
        // AddHours is called once per hour. The pause and resume pair then lets the game take up
        // the new time before the slot texts are read.
        var debug = Object.FindObjectOfType<DebugTimePanel>();
        for (int i = 0; i < hours; i++) debug.AddHours();
        Engine.Broadcast("OnApplicationPause", true);
        Engine.Broadcast("OnApplicationPause", false);
        Engine.Run(2);
    }

    [Fact]
    public void TheChestCaughtAfterTheBossFillsTheLevelsChestThatGoesIntoASlot()
    {
        PlayLevel(1);
        Pilot.Fly(120, guarded: true, until: () => Object.FindObjectOfType<PowerupChest_CS>() != null);
        Pilot.Catch(Object.FindObjectOfType<PowerupChest_CS>(), 20);
        Assert.Equal(4, Chests.Levels[1].parts);
        Engine.Run(5);
        Object.FindObjectOfType<PanelEndController_CS>().ToMap();
        Engine.Run(2);
        Assert.Equal("OPEN", GameObject.Find("timer").GetComponent<Text>().text);

        Tap("ChestMap(Clone)", 3);
        // Bronze gets one hour in the slot. The level's next chest is silver with none of its 2
        // catches made, since silver takes 2 parts per catch toward 4.
        Assert.Equal("H01 M00", GameObject.Find("BronzeSlot0").transform.Find("Time").GetComponent<Text>().text);
        Assert.Equal("SILVER 0/2", GameObject.Find("timer").GetComponent<Text>().text);

        RestartGame();
        var slot = Slots.GetChestSlot(0);
        Assert.Equal(ChestSlotState.Full, slot.state);
        Assert.Equal(100, slot.chest.amount);
        Assert.Equal(ChestType.Silver, Chests.Levels[1].chest.type);
        Assert.Equal(0, Chests.Levels[1].parts);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AChestWaitedOutOpensForItsCoins()
    {
        ChestInASlot();
        Tap("BronzeSlot0", 1);
        Assert.True(Object.FindObjectOfType<TreasureVideoController_CS>().IsOpen);
        Tap("CloseButton", 1);

        AddServerHours(2);
        Assert.Equal("OPEN", GameObject.Find("BronzeSlot0").transform.Find("Time").GetComponent<Text>().text);
        int coins = GameController_CS.Instance.GetCoins();
        Tap("BronzeSlot0", 1);
        Assert.Equal(coins + 100, GameController_CS.Instance.GetCoins());
        Assert.Equal(ChestSlotState.Empty, Slots.GetChestSlot(0).state);
        Assert.Equal(1, PlayerPrefs.GetInt("Social_BronzeOpened"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithoutConnectionAFullSlotSaysSoAndDoesNotOpen()
    {
        ChestInASlot();
        AddServerHours(2);
        // The time server is out of reach.
        B.Set(GameController_CS.Instance.serverDate, "_timeServerUrl", "http://127.0.0.1:9/time");
        Engine.Broadcast("OnApplicationPause", true);
        Engine.Broadcast("OnApplicationPause", false);
        Engine.Run(2);
        // Two hours have passed, yet the slot shows NO CONN instead of OPEN; a tap pays nothing
        // and the chest stays.
        Assert.Equal("NO CONN", GameObject.Find("BronzeSlot0").transform.Find("Time").GetComponent<Text>().text);
        int coins = GameController_CS.Instance.GetCoins();
        Tap("BronzeSlot0", 1);
        Assert.Equal(coins, GameController_CS.Instance.GetCoins());
        Assert.Equal(ChestSlotState.Full, Slots.GetChestSlot(0).state);
    }

    [Fact]
    public void ASecondSlotManagerGoesAndLeavesTheSavedSlotsAsTheyAre()
    {
        ChestInASlot();
        string saved = PlayerPrefs.GetString("ChestSlots.data");
        // A copy of the manager is made; one frame later only one manager is left and the saved
        // slot string is unchanged.
        Object.Instantiate(Slots.gameObject);
        Engine.Run(1);
        Assert.Single(Object.FindObjectsOfType<ChestSlot_Manager_CS>());
        Assert.Equal(saved, PlayerPrefs.GetString("ChestSlots.data"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AVideoHalvesTheTimeLeftAndUnderAMinuteClearsIt()
    {
        ChestInASlot();
        var openTime = Slots.GetChestSlot(0).openTime;
        var now = GameController_CS.Instance.serverDate.TodayUTC;
        Tap("BronzeSlot0", 1);
        Tap("VideoButton", 1);
        // The open time must move earlier by the minutes left, halved and rounded up. With 59
        // minutes left it moves 30, leaving 29.
        Assert.Equal(Math.Ceiling((openTime - now).TotalMinutes / 2), (openTime - Slots.GetChestSlot(0).openTime).TotalMinutes, 0);
        Assert.True(Object.FindObjectOfType<TreasureVideoController_CS>().IsOpen);

        // A skipped video changes nothing.
        openTime = Slots.GetChestSlot(0).openTime;
        UnityEngine.Advertisements.Advertisement.NextResult = UnityEngine.Advertisements.ShowResult.Skipped;
        Tap("VideoButton", 1);
        Assert.Equal(openTime, Slots.GetChestSlot(0).openTime);

        UnityEngine.Advertisements.Advertisement.NextResult = UnityEngine.Advertisements.ShowResult.Finished;
        Tap("BronzeSlot0", 1);
        // Halving from about 30 minutes left gives roughly 15, 7, 3, 1 and then under a minute.
        // Six taps therefore reach the case where the time is cleared to DateTime.MinValue and the
        // panel closes.
        for (int video = 0; video < 6; video++) Tap("VideoButton", 1);
        Assert.Equal(DateTime.MinValue, Slots.GetChestSlot(0).openTime);
        Assert.False(Object.FindObjectOfType<TreasureVideoController_CS>().IsOpen);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ALockedSlotIsBoughtOnlyWhenPaid()
    {
        StartGame();
        Tap("MapButton", 1);
        Tap("ChestPanelButton", 1);
        Tap("BronzeSlot3", 1);
        Tap("BuyButton", 1);
        // Without a paid purchase, BuyButton leaves slot 3 NotAvalaible. PayNextPurchase lets the
        // next purchase through, and the bought state outlives a restart.
        Assert.Equal(ChestSlotState.NotAvalaible, Slots.GetChestSlot(3).state);

        UnityEngine.Purchasing.StandInStore.PayNextPurchase();
        Tap("BronzeSlot3", 1);
        Tap("BuyButton", 1);
        Assert.Equal(ChestSlotState.Empty, Slots.GetChestSlot(3).state);
        RestartGame();
        Assert.Equal(ChestSlotState.Empty, Slots.GetChestSlot(3).state);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithNoFreeSlotOfItsTypeTheChestStaysOnTheMap()
    {
        StartGame();
        // Marking slots 8 to 11 full leaves a gold chest without a slot, so AssignChestToSlot
        // refuses it and the no-slot text names the type.
        foreach (int id in new[] { 8, 9, 10, 11 }) Slots.GetChestSlot(id).state = ChestSlotState.Full;
        var chest = new Chest { type = ChestType.Gold, amount = 300 };
        Assert.False(Slots.AssignChestToSlot(chest, GameObject.Find("CoinsText").transform));
        Engine.Run(1);
        Assert.Equal("NO Gold SLOTS\nAVAILABLE!", GameObject.Find("noSlotDescription").GetComponent<Text>().text);
    }

    [Fact]
    public void EachTierTakesItsPartsAndAdvancesBronzeSilverGoldWithItsMultiplier()
    {
        StartGame();
        var level = Chests.Levels[3];
        int[] partsPerCatch = { 4, 2, 1 };
        float[] multiplier = Assets.Config.chestTypeMoltiplicator;
        // The catches needed per tier are 4 / 4 = 1 for bronze, 4 / 2 = 2 for silver and 4 / 1 = 4
        // for gold. AssignLevelChest is false until parts reach 4, and the amount is 100 times the
        // level (3) times that tier's multiplier.
        for (int tier = 0; tier < 3; tier++)
        {
            Assert.Equal((ChestType)tier, level.chest.type);
            Assert.False(Chests.AssignLevelChest(3));
            for (int catches = 0; level.parts < 4; catches++)
            {
                Chests.TakeChest(3);
                Assert.Equal(partsPerCatch[tier] * (catches + 1), level.parts);
            }
            Assert.Equal((int)(100 * 3 * multiplier[tier]), level.chest.amount);
            Assert.True(Chests.AssignLevelChest(3));
        }
        // After gold the chests start again from bronze, worth twice as much.
        Assert.Equal(ChestType.Bronze, level.chest.type);
        Assert.Equal(1, level.restarts);
        Assert.Equal(600, level.chest.amount);
    }

    [Fact]
    public void OldChestSavesMoveOnceAndAPartlyBuiltChestStillCompletes()
    {
        // Old keys: level 1 has 2 bronze parts and one restart, and level 2 has bronze and silver
        // values plus a silver open time.
        PlayerPrefs.SetInt("TreasureBronzeLevel1", 2);
        PlayerPrefs.SetInt("chestRestart1", 1);
        PlayerPrefs.SetInt("TreasureBronzeLevel2", 5);
        PlayerPrefs.SetInt("TreasureSilverLevel2", 4);
        PlayerPrefs.SetString("treasureSilverTimeString2", new DateTime(2030, 1, 1).ToBinary().ToString());
        StartGame();
        var level = Chests.Levels[1];
        Assert.Equal(ChestType.Bronze, level.chest.type);
        Assert.Equal(2, level.parts);
        Assert.Equal(750 * 2, level.chest.amount);
        // Level 1 is fully moved to the new form, while level 2 keeps its silver chest and old
        // open time and stays flagged as the old system.
        Assert.False(level.oldSystem);
        Assert.Equal(ChestType.Silver, Chests.Levels[2].chest.type);
        Assert.True(Chests.Levels[2].oldSystem);
        Assert.Equal(new DateTime(2030, 1, 1), Chests.Levels[2].openTimeOldSystem);

        // The caught chest completes the migrated one, which then goes into a slot from the map.
        Chests.TakeChest(1);
        Assert.Equal(4, level.parts);
        GameController_CS.Instance.LoadMap();
        Engine.Run(2);
        Assert.Equal("OPEN", GameObject.Find("Level1").transform.Find("ChestMap(Clone)/timer").GetComponent<Text>().text);

        // Resetting the old key before the restart shows the move is not done again: the 4 parts
        // stay.
        PlayerPrefs.SetInt("TreasureBronzeLevel1", 0);
        RestartGame();
        Assert.Equal(4, Chests.Levels[1].parts);
        Assert.Empty(Engine.Errors);
    }
}
