/*
 * Buys heroes, companions and bullet levels through the UI or the managers, then checks the coin
 * cost and that each purchase survives RestartGame. The local Tap runs the engine for 0.6 seconds
 * after each tap, so the next button is in place. Heroes and Companions read the managers from
 * GameController_CS.Instance on every use, so reads after a restart go through the current
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UpgradeTests : GameTest
{
    private static HeroesManager_CS Heroes { get { return GameController_CS.Instance.heroManager; } }
    private static CompanionsManager_CS Companions { get { return GameController_CS.Instance.companionsManager; } }
    private static void Tap(string name) { Commands.Tap(name); Engine.Run(0.6f); }

    [Fact]
    public void AHeroUnlockedUpgradedAndChosenWithCoinsIsKeptAfterARestart()
    {
        PlayerPrefs.SetInt("coins", 5000);
        StartGame();
        int coins = GameController_CS.Instance.GetCoins();
        Tap("HomeButton");
        Tap("HeroesButton");
        Tap("Hero1");
        Tap("UpgradeButton");
        Tap("UpgradeButton");
        Tap("SelectButton");
        // Two UpgradeButton taps and the selection cost 1150 coins in all, leaving the hero
        // unlocked at upgrade level 1.
        Assert.Equal(coins - 1000 - 150, GameController_CS.Instance.GetCoins());

        RestartGame();
        var hero = Heroes.heroesDictionary[1];
        Assert.True(hero.unlocked);
        Assert.Equal(1, hero.upgradeLevel);
        Assert.Equal(1, Heroes.selectedHeroID);
        // Each level adds one step of (maxPower - minPower) / upgradeLevels, so level 1 gives
        // minPower plus one step.
        Assert.Equal(hero.minPower + (hero.maxPower - hero.minPower) / Assets.Config.upgradeLevels, GameController_CS.Instance.PowerMultiplier, 4);
        Assert.Equal(coins - 1150, GameController_CS.Instance.GetCoins());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AHeroUpgradeCostsMoreEachLevelAndStopsAtTheCap()
    {
        PlayerPrefs.SetInt("coins", 100000000);
        StartGame();
        int levels = Assets.Config.upgradeLevels;
        for (int level = 0; level < levels; level++)
        {
            // The price is 100 times the next level, 100, 200, 300 and so on, up to the cap set by
            // upgradeLevels.
            Assert.Equal(100 * (level + 1), Heroes.GetHeroUpgradePrice(0));
            Assert.True(Heroes.UpgradeHero(0));
        }
        int coins = GameController_CS.Instance.GetCoins();
        // At the cap, UpgradeHero returns false and takes no coins.
        Assert.False(Heroes.UpgradeHero(0));
        Assert.Equal(coins, GameController_CS.Instance.GetCoins());
    }

    [Fact]
    public void WithTooFewCoinsNothingIsBought()
    {
        StartGame();
        // SetCoins adds the difference, which leaves exactly 99 coins, below the 100 that the
        // cheapest hero upgrade costs.
        GameController_CS.Instance.SetCoins(99 - GameController_CS.Instance.GetCoins());
        Assert.False(Heroes.UnlockHero(1));
        Assert.False(Heroes.UpgradeHero(0));
        Tap("HomeButton");
        Tap("BulletsButton");
        Assert.False(GameObject.Find("UpgradeButton").GetComponent<Button>().interactable);
        Assert.Equal(99, GameController_CS.Instance.GetCoins());
        Assert.Equal(0, GameController_CS.Instance.Bullet);
    }

    [Fact]
    public void ACompanionUnlockedUpgradedAndPutLeftIsKeptAfterARestart()
    {
        PlayerPrefs.SetInt("coins", 5000);
        StartGame();
        int coins = GameController_CS.Instance.GetCoins();
        Tap("HomeButton");
        Tap("LeftCompanionButton");
        Tap("UpgradeButton");
        Tap("UpgradeButton");
        Tap("SelectButton");
        // The companion costs 500 and 100 coins, is saved in the left slot, and the right slot
        // stays at -1.
        Assert.Equal(coins - 500 - 100, GameController_CS.Instance.GetCoins());

        RestartGame();
        Assert.Equal(0, Companions.LeftCompanionID);
        Assert.True(Companions.Companions[0].unlocked);
        Assert.Equal(1, Companions.Companions[0].upgradeLevel);
        Assert.Equal(-1, Companions.RightCompanionID);
    }

    [Fact]
    public void BulletLevelsAreBoughtAtTheirPriceAndKept()
    {
        PlayerPrefs.SetInt("coins", 10000);
        StartGame();
        int coins = GameController_CS.Instance.GetCoins();
        Tap("HomeButton");
        Tap("BulletsButton");
        for (int i = 0; i < 5; i++) Tap("UpgradeButton");
        // (L + 1) * (150 + 50 * ((L + 1) / 5)) for L = 0 to 4.
        Assert.Equal(coins - 150 - 300 - 450 - 600 - 1000, GameController_CS.Instance.GetCoins());

        RestartGame();
        Assert.Equal(5, GameController_CS.Instance.Bullet);
        // The bullet level is stored under upgradesStart and is read back after the restart.
        Assert.Equal(5, PlayerPrefs.GetInt("upgradesStart"));
    }

    [Fact]
    public void OldSavesOfTheFirstHeroAndTheDragonsMoveToTheNewData()
    {
        // The old keys fairy_level and dragon_2_level are moved at start into the Heros.data and
        // Companions.dat saves, and the dragon becomes companion 1 in the right slot at level 3.
        PlayerPrefs.SetInt("fairy_level", 2);
        PlayerPrefs.SetInt("dragon_2_level", 3);
        StartGame();
        Assert.Equal(21, Heroes.heroesDictionary[0].upgradeLevel);
        Assert.Equal(1, Companions.RightCompanionID);
        Assert.Equal(3, Companions.Companions[1].upgradeLevel);
        Assert.True(PlayerPrefs.HasKey("Heros.data"));
        Assert.True(PlayerPrefs.HasKey("Companions.dat"));
        Assert.Empty(Engine.Errors);
    }
}
