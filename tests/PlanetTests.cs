/*
 * Checks the planet side of the game: digging by tap or by the planet manager, bot and cargo
 * upgrades with their level prices and bonuses, moving to new planets and areas, cargo trips, the
 * debug keys and the clouds. Money starts at 10 and key K is expected to add 10,000, so many
 * balances are 10010 minus a price. Sum gives the expected cost of a run of levels, and the Theory
 * rows give how many levels each multiplier button buys with that money.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The planet, its bots, the cargo ship, the debug keys, the clouds.
public class PlanetTests : Game
{
    static GameUI UI { get { return GameUI.instance; } }

    /// <summary>
    /// Presses a key and runs one frame so the press is handled before the next step.
    /// </summary>
    static void Key(KeyCode key) { Host.PressKey(key); Host.Frame(Program.Step); }

    /// <summary>
    /// Total price of the levels from fromLevel on, each level l costing first × 1.18^l, with 1.18f
    /// a float widened to double; Sum(10, 1, 1) is 11.8.
    /// </summary>
    static double Sum(double first, int fromLevel, int levels)
    {
        double price = 0;
        for (int l = fromLevel; l < fromLevel + levels; l++) price += first * Math.Pow(1.18f, l);
        return price;
    }

    [Fact]
    public void TapSendsTheBotsToDigForMoney()
    {
        Launch();
        Tap("Planets.CollectMinerals");
        // The dig button hides while the bots are out and returns once they are back.
        Assert.False(UI.collectMineralsBtn.gameObject.activeSelf);
        Wait(10.2f); // one dig: 7.4 s at speed 7.4 / 10
        // One dig brings 1 money and takes 1 mineral: 10 becomes 11 and the planet holds 99999.
        Assert.Equal(11, G.CurrentMoneyBalance);
        Assert.Equal(99999, G.CurrentPlanetMinerals);
        Assert.True(UI.collectMineralsBtn.gameObject.activeSelf);
    }

    [Fact]
    public void PlanetManagerDigsOnItsOwn()
    {
        Launch();
        // At 10 money the manager is refused; after key K it costs 500.
        Tap("Planets.UnlockManager");
        Assert.True(UI.noGold.gameObject.activeSelf);
        Assert.False(G.PlanetManager);

        Key(KeyCode.K);
        Tap("Planets.UnlockManager");
        Assert.True(G.PlanetManager);
        Assert.Equal(10010 - 500, G.CurrentMoneyBalance);
        // At the shown rate of 0.1/s, 20.5 s is expected to add 2.
        Assert.Equal("0.1/s", UI.idleSpeedTxt.text);
        Wait(20.5f);
        Assert.Equal(10010 - 500 + 2, G.CurrentMoneyBalance);
    }

    [Fact]
    public void BotUpgradeRaisesLevelAndStatsWithTheBonusOfLevel10()
    {
        Launch();
        Key(KeyCode.K);
        Tap("Planets.OpenBotsUpgradePanel");
        Assert.Equal(GameUI.State.BotPanel, UI.CurrentState);
        Tap("Planets.BotsXWhat", "2");
        // The x10 button shows levels 1 to 10 rounded, about 278.
        Assert.Equal(Math.Round(Sum(10, 1, 10)).ToString(), UI.botsUpgradeBtnTxt.text);
        Tap("Planets.BuyBotsUpgrade");
        Assert.Equal(11, G.BotsLevel);
        // Level 11 reaches the level 10 bonus: load cap 2, bonus index 1 and a mining time of 10 ×
        // 0.98^10 ≈ 8.17 s.
        Assert.Equal(2, G.BotsLoadCap);
        Assert.Equal(1, G.BotsBonusLevelIndex);
        Assert.Equal(10 * Math.Pow(0.98, 10), G.BotMiningTime, 4);
        Assert.Equal(10010 - Sum(10, 1, 10), G.CurrentMoneyBalance, 0.01);
        Assert.Equal("Level: 11", UI.botsCurrentLevel.text);
    }

    [Fact]
    public void CargoUpgradeRaisesLevelAndStatsWithTheBonusOfLevel10()
    {
        Launch();
        Key(KeyCode.K);
        Tap("Cargo.OpenCargoShop");
        Assert.Equal(GameUI.State.CargoShipUpgrade, UI.CurrentState);
        Tap("Cargo.CargoXWhat", "2");
        Tap("Cargo.UpgradeCargoShip");
        Assert.Equal(11, G.CargoLevel);
        Assert.Equal(1, G.BonusGivingIndexCargo);
        // Transfer grows by 1.05 per level and doubles at the level 10 bonus: 100 × 1.05^10 × 2 ≈
        // 325.8.
        Assert.Equal(100 * Math.Pow(1.05, 10) * 2, G.CargoTransferAmount, 3);
        Assert.Equal(10010 - Sum(100, 1, 10), G.CurrentMoneyBalance, 0.01);
        Assert.Equal("Level: 11", UI.cargoCurrentLevel.text);
    }

    [Fact]
    public void CargoUpgradeLandingOnABonusLevelDoublesOnce()
    {
        Launch();
        // Four K presses give 40,010; xMax buys 24 levels for about 34,160, to level 25, since a
        // 25th would bring the total to about 40,430.
        for (int i = 0; i < 4; i++) Key(KeyCode.K);
        Tap("Cargo.OpenCargoShop");
        Tap("Cargo.CargoXWhat", "4");
        Tap("Cargo.UpgradeCargoShip");
        Assert.Equal(25, G.CargoLevel);
        // Two doublings by level 25: 100 × 1.05^24 × 4 ≈ 1,290.
        Assert.Equal(100 * Math.Pow(1.05, 24) * 4, G.CargoTransferAmount, 2);
        Key(KeyCode.K);
        Tap("Cargo.CargoXWhat", "1");
        Tap("Cargo.UpgradeCargoShip");
        // One more level multiplies by 1.05 only: 100 × 1.05^25 × 4 ≈ 1,354.6, shown as 1.35 K.
        Assert.Equal(100 * Math.Pow(1.05, 25) * 4, G.CargoTransferAmount, 2);
        Assert.Equal("1.35 K", UI.loadCapTxt.text);
    }

    // Level prices (first * 1.18^level) for x1, x10, x50 (too dear with 10 K: not enough gold), xMax (what the money buys).
    [Theory]
    [InlineData("Planets.OpenBotsUpgradePanel", "Planets.BotsXWhat", "Planets.BuyBotsUpgrade", 10, 1, 1)]
    [InlineData("Planets.OpenBotsUpgradePanel", "Planets.BotsXWhat", "Planets.BuyBotsUpgrade", 10, 3, 0)]
    [InlineData("Planets.OpenBotsUpgradePanel", "Planets.BotsXWhat", "Planets.BuyBotsUpgrade", 10, 4, 30)]
    [InlineData("Cargo.OpenCargoShop", "Cargo.CargoXWhat", "Cargo.UpgradeCargoShip", 100, 1, 1)]
    [InlineData("Cargo.OpenCargoShop", "Cargo.CargoXWhat", "Cargo.UpgradeCargoShip", 100, 3, 0)]
    [InlineData("Cargo.OpenCargoShop", "Cargo.CargoXWhat", "Cargo.UpgradeCargoShip", 100, 4, 16)]
    public void UpgradesChargeTheLevelPrices(string open, string xWhat, string buy, double first, int button, int levels)
    {
        Launch();
        Key(KeyCode.K);
        Tap(open);
        Tap(xWhat, button.ToString());
        Tap(buy);
        // For bots, xMax buys 30 levels for about 9,340; cargo's first price of 100 allows 16 for
        // about 8,610.
        Assert.Equal(1 + levels, open.StartsWith("Cargo") ? G.CargoLevel : G.BotsLevel);
        Assert.Equal(10010 - Sum(first, 1, levels), G.CurrentMoneyBalance, 0.01);
        Assert.Equal(levels == 0, UI.noGold.gameObject.activeSelf);
    }

    [Fact]
    public void UpgradesStopAtTheMaxLevel()
    {
        Launch();
        // Key M gives 1e50, more than the whole run to level 250 costs.
        Key(KeyCode.M);
        Tap("Planets.OpenBotsUpgradePanel");
        Tap("Planets.BotsXWhat", "4");
        Tap("Planets.BuyBotsUpgrade");
        // The second buy at level 250 must change nothing; for cargo the balance is compared as
        // well.
        Tap("Planets.BuyBotsUpgrade");
        Assert.Equal(250, G.BotsLevel);
        Assert.False(UI.botsUpgradeBtn.gameObject.activeSelf);
        Tap("Cargo.OpenCargoShop");
        Tap("Cargo.CargoXWhat", "4");
        Tap("Cargo.UpgradeCargoShip");
        double money = G.CurrentMoneyBalance;
        Tap("Cargo.UpgradeCargoShip");
        Assert.Equal(250, G.CargoLevel);
        Assert.Equal(money, G.CurrentMoneyBalance);
        Assert.Equal("Max", UI.nextLoadCapTxt.text);
    }

    [Fact]
    public void DryPlanetLeadsToTheNextPlanet()
    {
        Launch();
        Key(KeyCode.K);
        Tap("Planets.UnlockManager");
        // With one mineral left, the planet manager empties the planet within 12 s and the empty
        // planet button appears.
        G.SetCurrentPlanetMinerals(1);
        Wait(12);
        Assert.Equal(0, G.CurrentPlanetMinerals);
        Assert.True(UI.planetEmptyButton.activeSelf);

        Tap("Planets.GoToNewPlanet");
        Wait(1);
        // The new planet is number 2 with 1e6 minerals, no bots and no planet manager, and shows
        // the second planet sprite.
        Assert.Equal(2, G.PlanetNr);
        Assert.Equal(1e6, G.CurrentPlanetMinerals);
        Assert.Equal(0, G.BotsInPlanet);
        Assert.False(G.PlanetManager);
        Assert.False(UI.planetEmpty.activeSelf);
        Assert.Same(Planets.instance.planetSprites[1], Planets.instance.planetsImages[0].sprite);
    }

    [Theory]
    [InlineData(11, "1 aa")]
    [InlineData(21, "10 ad")]
    [InlineData(31, "100 ag")]
    [InlineData(41, "1 ak")]
    public void NewAreaSwitchesThePictures(int planet, string minerals)
    {
        Launch();
        G.SetPlanetNr(planet - 1);
        // Runs planet − 2 times (9 for planet 11), raising the planet level once for each planet
        // passed before the one being left.
        for (int i = 2; i < planet; i++) G.IncreasePlanetLevel(G.PlanetMineralsMaxMultiplier);
        Tap("Planets.GoToNewPlanet");
        Wait(3);
        Planets p = Planets.instance;
        // Integer division picks the area: 11, 21, 31 and 41 read bgArea1 to bgArea4 and
        // cloudsArea1 to cloudsArea4 by reflection.
        Sprite bg = (Sprite)typeof(Planets).GetField("bgArea" + planet / 10).GetValue(p);
        Sprite clouds = (Sprite)typeof(Planets).GetField("cloudsArea" + planet / 10).GetValue(p);
        Assert.Same(bg, p.background.sprite);
        Assert.Same(bg, p.newAreaBg.sprite);
        Assert.Equal(1, p.newAreaBg.color.a);
        Assert.All(p.clouds, c => Assert.Same(clouds, c.sprite));
        Assert.Equal("Resources: " + minerals, UI.mineralsLeftInPlanet.text);
    }

    [Fact]
    public void CargoBringsTheFactoriesBotsToThePlanet()
    {
        Launch();
        Tap("BusinessHandler[0].BuyButtonClick");
        Wait(5);
        Tap("Cargo.CargoCollectBots");
        // The ship button is disabled during the trip and enabled again once it is back.
        Assert.False(Cargo.instance.cargoShip.GetComponent<Button>().enabled);
        Wait(25);
        // 5 s of production make one bot, so the planet goes from 1 bot to 2.
        Assert.Equal(2, G.BotsInPlanet);
        Assert.Equal(2, G.ActiveBots);
        Assert.True(Cargo.instance.bots[1].activeSelf);
        Assert.Equal(0, G.TakenCargo);
        Assert.True(Cargo.instance.cargoShip.GetComponent<Button>().enabled);
    }

    [Fact]
    public void CargoTakesNoMoreThanItsCapacity()
    {
        Launch();
        Tap("BusinessHandler[0].BuyButtonClick");
        G.businessHandlers[0].SetBotsProduced(150);
        Tap("Cargo.CargoCollectBots");
        Wait(25);
        // The ship carries 100 of the 150 bots, so the planet goes from 1 to 101; the factory
        // keeps 50 plus up to 7 made during the 25 s.
        Assert.Equal(101, G.BotsInPlanet);
        Assert.InRange(G.businessHandlers[0].BusinessInfo.BotsProduced, 50, 57);
    }

    [Fact]
    public void CargoRefusesWithNothingProducedOrAnEmptyPlanet()
    {
        Launch();
        // With nothing produced the ship does not leave and its button stays enabled.
        Tap("Cargo.CargoCollectBots");
        Assert.True(Cargo.instance.cargoShip.GetComponent<Button>().enabled);
        Tap("BusinessHandler[0].BuyButtonClick");
        Wait(5);
        // With minerals at 0 the trip is refused as well: one bot on the planet and no cargo
        // taken.
        G.SetCurrentPlanetMinerals(0);
        Tap("Cargo.CargoCollectBots");
        Wait(25);
        Assert.True(Cargo.instance.cargoShip.GetComponent<Button>().enabled);
        Assert.Equal(1, G.BotsInPlanet);
        Assert.Equal(0, G.TakenCargo);
    }

    [Fact]
    public void CargoManagerFliesOnItsOwn()
    {
        Launch();
        Tap("BusinessHandler[0].BuyButtonClick");
        Key(KeyCode.K);
        Tap("Cargo.UnlockCargoManager");
        Assert.True(G.CargoManager);
        // The cargo manager costs 1,000 of the 10,000 left after factory 0 and key K, and disables
        // the manual rally button.
        Assert.Equal(10000 - 1000, G.CurrentMoneyBalance);
        Assert.False(UI.cargoRallyBtn.interactable);
        Wait(40);
        // In 40 s the manager's trips bring at least two bots to the starting one.
        Assert.True(G.BotsInPlanet >= 3);
    }

    [Theory]
    [InlineData(KeyCode.M, 1e50)]
    [InlineData(KeyCode.K, 1e4)]
    [InlineData(KeyCode.L, 1e21)]
    public void DebugKeysAddMoney(KeyCode key, double added)
    {
        Launch();
        Key(key);
        // Each debug key adds its amount to the starting 10.
        Assert.Equal(10 + added, G.CurrentMoneyBalance);
    }

    [Fact]
    public void DebugKeyNAndTheTenthTempTap()
    {
        Launch();
        Key(KeyCode.N);
        Assert.Equal(2, G.PlanetNr);
        // The first nine TEMP taps add nothing; the tenth adds 1e50.
        for (int i = 0; i < 9; i++) Tap("Boosters.TEMP");
        Assert.Equal(10, G.CurrentMoneyBalance);
        Tap("Boosters.TEMP");
        Assert.Equal(10 + 1e50, G.CurrentMoneyBalance);
    }

    [Fact]
    public void PlanetCloudsRotate()
    {
        Launch();
        float z = Planets.instance.clouds[0].transform.eulerAngles.z;
        Wait(10);
        Assert.Equal(z + 2, Planets.instance.clouds[0].transform.eulerAngles.z, 1); // 360 degrees in 1800 s
    }
}
