/*
 * Checks buying factories, upgrading them from the factory panel, their bot production and hired
 * managers, by tapping handler methods and reading each factory's BusinessInfo. Money comes from
 * the starting 10 plus debug keys: K is expected to add 10,000 and M 1e50. The manager test closes
 * the game, moves the saved timestamp back and starts again, so production while away is worked
 * out from the save file.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Factories bought and upgraded from their panels, their production, their managers.
public class FactoryTests : Game
{
    /// <summary>
    /// Factory i from the game handler's list, with index 0 the first one on offer.
    /// </summary>
    static BusinessHandler F(int i) { return G.businessHandlers[i]; }

    /// <summary>
    /// Reads a label on factory i's buy button; part picks StoreCostText or StoreNameText.
    /// </summary>
    static string BuyText(int i, string part) { return F(i).transform.Find("PurchasePanel/Image/BuyBusinessButton/" + part).GetComponent<Text>().text; }

    /// <summary>
    /// Presses a key and runs one frame so the game reads the key before the next step.
    /// </summary>
    static void Key(KeyCode key) { Host.PressKey(key); Host.Frame(Program.Step); }

    [Fact]
    public void BuyingTheFirstFactoryTakesItsPriceAndOffersTheNext()
    {
        Launch();
        // Factory 1 cannot be bought before factory 0, so the balance stays at 10.
        Tap("BusinessHandler[1].BuyButtonClick"); // locked: nothing
        Assert.Equal(10, G.CurrentMoneyBalance);
        Assert.Equal("Locked", BuyText(1, "StoreCostText"));

        // Factory 0 costs exactly the starting 10 and opens factory 1's offer at 110, while
        // factory 2 stays locked.
        Tap("BusinessHandler[0].BuyButtonClick");
        Assert.Equal(0, G.CurrentMoneyBalance);
        Assert.Equal(1, F(0).BusinessInfo.BusinessCount);
        Assert.True(F(0).GetComponent<BusinessUI>().purchasedPanel.activeSelf);
        Assert.Equal("Buy \"" + F(1).BusinessInfo.Name + "\"", BuyText(1, "StoreNameText"));
        Assert.Equal("110", BuyText(1, "StoreCostText"));
        Assert.Equal("Locked", BuyText(2, "StoreCostText"));

        Tap("BusinessHandler[1].BuyButtonClick"); // not enough gold
        Assert.True(GameUI.instance.noGold.gameObject.activeSelf);
        Assert.Equal(0, F(1).BusinessInfo.BusinessCount);
    }

    // Price of a level: 10 * 1.15^level; x50 from level 1 costs ~83 K, more than the 10 K on hand.
    [Theory]
    [InlineData(1, 1)]
    [InlineData(2, 10)]
    [InlineData(3, 0)]
    [InlineData(4, 34)]
    public void UpgradePanelBuysLevelsByXWhatAtTheirPrice(int button, int levels)
    {
        Launch();
        Tap("BusinessHandler[0].BuyButtonClick");
        // Buying factory 0 left 0, so after key K the balance is exactly 10,000.
        Key(KeyCode.K);
        Tap("BusinessHandler[0].OpenUpgradePanel");
        Assert.Equal(GameUI.State.FactoryUpgrade, GameUI.instance.CurrentState);
        // Buttons 1 to 4 select x1, x10, x50 and xMax; the levels value gives what each is
        // expected to buy.
        Tap("BusinessHandler[0].FactoryXWhat", button.ToString());
        Tap("BusinessHandler[0].UpgradeButtonClick");

        double price = 0;
        // Sums levels 1 to levels: for button 1 that is 10 × 1.15 = 11.5, leaving 9,988.5; for
        // xMax, 34 levels cost about 8,800 and a 35th would pass 10,000.
        for (int l = 1; l < 1 + levels; l++) price += 10 * Math.Pow(1.15, l);
        Assert.Equal(1 + levels, F(0).BusinessInfo.BusinessCount);
        Assert.Equal(10000 - price, G.CurrentMoneyBalance, 0.01);
        // With x50 nothing is bought and the not enough gold message shows instead.
        Assert.Equal(levels == 0, GameUI.instance.noGold.gameObject.activeSelf);
        Assert.Equal("Level: " + (1 + levels), GameUI.instance.currentLevel.text);
    }

    [Fact]
    public void BonusLevelsDoubleBundlesAndShortenTheCycleUpToTheMaxLevel()
    {
        Launch();
        Tap("BusinessHandler[0].BuyButtonClick");
        Key(KeyCode.M);
        Tap("BusinessHandler[0].OpenUpgradePanel");
        Tap("BusinessHandler[0].FactoryXWhat", "2");
        Tap("BusinessHandler[0].UpgradeButtonClick"); // level 11: bonus of level 10
        BusinessModel info = F(0).BusinessInfo;
        Assert.Equal(1, info.BonusGivingLevelBots);
        // Bundles grow by 1.1 each level and double at the level 10 bonus: 2 × 1.1^10 ≈ 5.19.
        Assert.Equal(2 * Math.Pow(1.1, 10), info.TotalBundles, 6);
        Assert.Equal(3, info.TimerInSeconds);

        Tap("BusinessHandler[0].FactoryXWhat", "4");
        Tap("BusinessHandler[0].UpgradeButtonClick");
        // xMax with 1e50 stops at level 250 with bonus index 7; the button hides and another tap
        // must not charge.
        Assert.Equal(250, info.BusinessCount);
        Assert.Equal(7, info.BonusGivingLevelBots);
        Assert.Equal("Max", GameUI.instance.expandByTxt.text);
        Assert.False(GameUI.instance.upgradeBtn.gameObject.activeSelf);
        double money = G.CurrentMoneyBalance;
        Tap("BusinessHandler[0].UpgradeButtonClick");
        Assert.Equal(250, info.BusinessCount);
        Assert.Equal(money, G.CurrentMoneyBalance);
    }

    // Factory 1 makes 1 bot every 4 s; twice as many under "double factories" (a rewarded ad).
    [Fact]
    public void BoughtFactoryMakesBotsTwiceAsManyUnderDoubleFactories()
    {
        Launch();
        Tap("BusinessHandler[0].BuyButtonClick");
        // At one bot per 4 s, 9 s gives bots at 4 s and 8 s.
        Wait(9);
        Assert.Equal(2, F(0).BusinessInfo.BotsProduced);
        Assert.Equal("Bots: 2", F(0).GetComponent<BusinessUI>().botsProducedText.text);

        Tap("Boosters.DoubleFabricsRobots");
        Assert.Equal(2, G.DoubleFabrics);
        Wait(8);
        // The next 8 s at twice the rate add 4 bots: 2 + 4 = 6.
        Assert.Equal(6, F(0).BusinessInfo.BotsProduced);
    }

    [Fact]
    public void HiredManagerKeepsItsFactoryProducingWhileAway()
    {
        Launch();
        Tap("BusinessHandler[0].BuyButtonClick");
        Tap("BusinessUI[0].HireManager"); // 200 needed
        Assert.True(GameUI.instance.noGold.gameObject.activeSelf);
        Assert.False(F(0).BusinessInfo.ManagerUnlocked);

        Key(KeyCode.K);
        Tap("BusinessHandler[1].BuyButtonClick");
        Tap("GameUI.ManagerButtonClick");
        Tap("BusinessUI[0].HireManager");
        Assert.True(F(0).BusinessInfo.ManagerUnlocked);
        // 10,000 from key K minus 110 for factory 1 and 200 for the manager.
        Assert.Equal(10000 - 110 - 200, G.CurrentMoneyBalance, 0.01);
        Assert.Equal("Hired", PersistData.instance.ManagerPanel.transform.Find("Manager 1/CostText").GetComponent<Text>().text);
        double managed = F(0).BusinessInfo.BotsProduced, unmanaged = F(1).BusinessInfo.BotsProduced;

        // After quitting, the save file is rewritten with its timestamp 100 s earlier, so the next
        // start sees the game as away for 100 s.
        Host.Quit();
        string file = Path.Combine(Data, "userData", "gameData.dat");
        GameDataModel save;
        var bf = new BinaryFormatter();
        using (FileStream s = File.OpenRead(file)) save = (GameDataModel)bf.Deserialize(s);
        save.TimeStamp = save.TimeStamp.AddSeconds(-100);
        using (FileStream s = File.Create(file)) bf.Serialize(s, save);
        Program.Start(Data);

        // 100 s at one bot per 4 s is 25 for the managed factory, with one more allowed; factory
        // 1, with no manager, is allowed at most one.
        Assert.InRange(F(0).BusinessInfo.BotsProduced - managed, 25, 26);
        Assert.InRange(F(1).BusinessInfo.BotsProduced - unmanaged, 0, 1);
        Assert.True(F(0).BusinessInfo.ManagerUnlocked);
    }
}
