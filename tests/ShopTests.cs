/*
 * Checks spending super cash in the shop, chips in the inventory and the boost total, rewarded and
 * interstitial ads and the banner, store purchases and their restore at start, the daily and
 * premium deliveries, and the events logged for analytics. The tests act through taps and presses
 * and through members of the ad, store and analytics classes such as MobileAds.LoadsFail,
 * UnityPurchasing.CompletePurchase and FB.LoggedEvents. Super cash starts at 5, so the balances
 * below are 5 plus rewards minus prices. Dispose puts the ad and store settings back before the
 * checks shared through Game run.
 */
using System;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The shop, the inventory and boosts, rewarded ads, interstitial and banner, in-app purchases,
// deliveries, analytics.
public class ShopTests : Game
{
    /// <summary>
    /// Path of the Use button of a chip entry in the inventory, pressed by path.
    /// </summary>
    const string Use = "Canvas/DialogPanels/Inventory/chipsContent/ChipUsePrefab/Use";

    static GameUI UI { get { return GameUI.instance; } }

    /// <summary>
    /// The chip stack with multiplier x and duration time in seconds, or null when Chips is null or
    /// holds no such stack.
    /// </summary>
    static ChipsModel Chip(int x, float time) { return G.Chips?.SingleOrDefault(c => c.xWhat == x && c.time == time); }

    static void Press(string path) { Assert.StartsWith(">", Program.Press(path)); }

    /// <summary>
    /// Taps and waits 0.1 s, so a reward that arrives a frame after the ad is in place before the
    /// asserts.
    /// </summary>
    static void Watch(string tap, string arg = null) { Tap(tap, arg); Wait(0.1f); }

    /// <summary>
    /// Turns ad load failures off and resets the store before the base class quits and checks
    /// errors, so one test's setting does not reach the next.
    /// </summary>
    public override void Dispose()
    {
        MobileAds.LoadsFail = false;
        UnityPurchasing.ResetStore();
        base.Dispose();
    }

    [Fact]
    public void ShopSellsStackingChipsAndInstantCashForSuperCash()
    {
        Launch();
        G.AddToMoneyBalance(1000);
        Tap("Planets.UnlockManager");
        G.AddSuperCash(1995); // 2000
        Tap("GameUI.ShopButtonClick", "Chips");
        // The Chips tab scrolls the shop to 2590 and the gold tab to 3000.
        Assert.Equal(2590, UI.shopContent.anchoredPosition.y);
        Tap("GameUI.BuyChips2x", "70");
        Tap("GameUI.BuyChips2x", "70");
        Tap("GameUI.BuyChips4x", "900");
        Tap("GameUI.BuyChips10x", "300");
        Tap("GameUI.BuyChips50x", "100");
        Assert.Equal(2, Chip(2, 3600).amount);
        Assert.Equal((1, 1, 1), (Chip(4, 43200).amount, Chip(10, 3600).amount, Chip(50, 3600).amount));
        // Prices 70 + 70 + 900 + 300 + 100 = 1440 out of 2000 leave 560; two 2x chips of the same
        // time stack into one entry of 2.
        Assert.Equal(560, G.SuperCashBalance);
        Assert.Equal("560", UI.superCashText.text);

        double money = G.CurrentMoneyBalance;
        Tap("GameUI.ShopButtonClick", "gold");
        Assert.Equal(3000, UI.shopContent.anchoredPosition.y);
        Assert.Equal(MoneyFormat.Default(G.InstantCash(43200)), UI.instantCash12hTxt.text);
        // Instant cash for 500 pays 43200 s (12 hours) of income, leaving 60.
        Tap("GameUI.BuyInstantCash", "500");
        Assert.Equal(money + G.InstantCash(43200), G.CurrentMoneyBalance);
        Assert.Equal(60, G.SuperCashBalance);

        Tap("GameUI.BuyInstantCash", "2000");
        Tap("GameUI.BuyChips50x", "100");
        // Both buys now cost more than the 60 left: the not enough cash message shows and nothing
        // changes.
        Assert.True(UI.notEnoughCash.gameObject.activeSelf);
        Assert.Equal((60d, 1), (G.SuperCashBalance, Chip(50, 3600).amount));
    }

    [Fact]
    public void UsingAChipMultipliesIncomeUntilItEnds()
    {
        Launch();
        // 5 + 65 is exactly the 70 a 2x chip costs.
        G.AddSuperCash(65);
        Tap("GameUI.ShopButtonClick", "Chips");
        Tap("GameUI.BuyChips2x", "70");
        Tap("GameUI.InventoryButtonClick");
        Assert.True(UI.noActiveBoostsPanel.activeSelf);
        Press(Use);
        Assert.Equal(2, G.TotalBoost);
        Assert.InRange(G.x2Chip.time, 3599, 3600);
        // The only chip is used up, so the list is empty, and its 3600 s run on x2Chip.
        Assert.Null(G.Chips.FirstOrDefault());
        Assert.True(UI.boosterX2.activeSelf && UI.activeBoostsPanel.activeSelf);
        Assert.Equal("= 2x", UI.totalBoostTxt.text);

        double money = G.CurrentMoneyBalance;
        // Income of one dig without the chip, which the x2 chip is expected to double.
        double plain = Math.Round(G.BotsInPlanet * G.PlanetMineralsPrice * G.BotsLoadCap * G.PrestigePoints / G.ActiveBots);
        Tap("Planets.CollectMinerals");
        Wait(12);
        Assert.Equal(money + 2 * plain, G.CurrentMoneyBalance);

        Tap("GameUI.OpenBoosterReview");
        Assert.True(UI.textsOfBoosters[0].activeSelf && UI.textsOfTimes[0].gameObject.activeSelf);
        Assert.Equal("Chip boost: 2x", UI.textsOfBoosters[4].GetComponent<Text>().text);

        // Cutting the remaining time to 1 s ends the chip within the next 1.5 s, dropping the
        // boost to 0.
        G.x2Chip.time = 1;
        Wait(1.5f);
        Assert.Equal(0, G.TotalBoost);
        Assert.False(UI.boosterX2.activeSelf);
        Assert.True(UI.noActiveBoostsPanel.activeSelf);
    }

    [Fact]
    public void BoostTotalKeepsTheChipsStillRunning()
    {
        Launch();
        G.AddChipsToList(new ChipsModel { xWhat = 2, time = 3600, amount = 2 });
        G.AddChipsToList(new ChipsModel { xWhat = 10, time = 60, amount = 1 });
        Tap("GameUI.InventoryButtonClick");
        Press(Use); // x2, one left
        Press(Use); // x2 again: its time adds up
        Press(Use); // x10
        // Boosts add rather than multiply, 2 + 10 = 12, and the second x2 adds its 3600 s to the
        // first.
        Assert.Equal(12, G.TotalBoost);
        Assert.InRange(G.x2Chip.time, 7190, 7200);
        G.x2Chip.time = 1;
        Wait(1.5f);
        // Once x2 ends, only the x10 is left.
        Assert.Equal((10, "= 10x"), (G.TotalBoost, UI.totalBoostTxt.text));
        Assert.True(UI.boosterX10.activeSelf);
    }

    [Fact]
    public void RewardedBoostersRunFourHoursAndEnd()
    {
        Launch();
        Tap("GameUI.ShowBoosterDialog");
        Boosters b = Host.FindAll<Boosters>()[0];
        foreach (string booster in new[] { "DoubleMineralsPrice", "DoubleFabricsRobots", "DoubleCargoSpeed", "AutoSkipOnePlanet" })
        {
            Watch("Boosters." + booster);
        }
        Wait(1);
        Assert.Equal((2d, 2d, 2f, 1), (G.DoubleMineralsPrice, G.DoubleFabrics, G.DoubleCargoSpeed, G.SkipPlanets));
        // Four hours is 14400 s; a few seconds may have passed.
        Assert.InRange(G.DoubleMineralsPriceTimer, 14390, 14400);
        Assert.Equal(new[] { "1/5", "1/5", "1/5", "1/5" }, new[] { b.howMuchTakenDoubleMineralsTxt.text, b.howMuchTakenDoubleFabricsTxt.text, b.howMuchTakenDoubleCargoSpeedTxt.text, UI.howMuchTakenSkipPlanetTxt.text });
        Assert.True(b.doubleMineralsTimeHolder.activeSelf);

        // With their timers at 1 s, the three timed boosters end within 1.5 s and their counts go
        // back to 0/5.
        G.SetDoubleMineralsTimer(1);
        G.SetDoubleFabricsTimer(1);
        G.SetDoubleCargoTimer(1);
        Wait(1.5f);
        Assert.Equal((1d, 1d, 1f), (G.DoubleMineralsPrice, G.DoubleFabrics, G.DoubleCargoSpeed));
        Assert.Equal("0/5", b.howMuchTakenDoubleMineralsTxt.text);
        Assert.False(b.doubleMineralsTimeHolder.activeSelf);
    }

    [Fact]
    public void FiveAdsFillABoosterAndTheSkipCounter()
    {
        Launch();
        Tap("GameUI.ShowBoosterDialog");
        Boosters b = Host.FindAll<Boosters>()[0];
        for (int i = 0; i < 5; i++)
        {
            Watch("Boosters.DoubleMineralsPrice");
            Watch("Boosters.AutoSkipOnePlanet");
        }
        Wait(1);
        // After five ads each counter shows 5/5 in green markup and both buttons stop taking
        // input.
        Assert.Equal("<color=#00FB41FF>5/5</color>", b.howMuchTakenDoubleMineralsTxt.text);
        Assert.Equal("<color=#00FB41FF>5/5</color>", UI.howMuchTakenSkipPlanetTxt.text);
        Assert.False(b.doubleMineralsBtn.interactable || UI.skipOnePlanetBtn.interactable);
    }

    [Fact]
    public void AdRewardsPayTheirGoodsAndAreLogged()
    {
        Launch();
        FB.LoggedEvents.Clear();
        // The super cash ad adds 10 to the starting 5 and logs the click and the watched ad with
        // its type.
        Watch("AdManager.PlayRewardedAd", "superCash");
        Assert.Equal(15, G.SuperCashBalance);
        Assert.Equal(new[] { "ClickedToWatchAd", "WatchedRewardedAd" }, FB.LoggedEvents.Select(e => e.Name));
        Assert.Equal("SuperCash", FB.LoggedEvents[1].Parameters["AdType"]);

        // A welcome back offer of 400 for an hour away; watching the doubling ad pays 800 and
        // returns to the main state.
        UI.WelcomeBack(3600, 400);
        double money = G.CurrentMoneyBalance;
        Watch("AdManager.PlayRewardedAd", "doubleIdleGold");
        Assert.Equal(money + 800, G.CurrentMoneyBalance);
        Assert.Equal(GameUI.State.Main, UI.CurrentState);

        int cargo = G.CargoLevel;
        Tap("Cargo.OpenCargoShop"); // the cargo ad button is in its upgrade panel
        Watch("AdManager.PlayRewardedAd", "cargoUpgrade");
        Assert.Equal(cargo + 1, G.CargoLevel);

        Tap("BusinessHandler[0].BuyButtonClick");
        // The factory ad adds a level: count 1 after buying, 2 after the ad.
        Watch("BusinessHandler[0].WatchAdForUpgrade");
        Assert.Equal(2, G.businessHandlers[0].BusinessInfo.BusinessCount);

        Program.Command("key N");
        // Debug key N moves to planet 2, and the last ComeToPlanet event carries that number.
        Assert.Equal(2, FB.LoggedEvents.Last(e => e.Name == "ComeToPlanet").Parameters["PlanetNr"]);
    }

    [Fact]
    public void NoAdLoadedShowsWhyAndGrantsNothing()
    {
        MobileAds.LoadsFail = true;
        Launch();
        Watch("Boosters.DoubleMineralsPrice");
        Text message = UI.adNotLoaded.GetComponentInChildren<Text>();
        // Without a connection the message names that reason; once connected, a failed load shows
        // the other message and the booster stays at 1.
        Assert.Equal("No internet connection", message.text);
        Assert.True(UI.adNotLoaded.gameObject.activeSelf);
        Wait(3);
        G.connected = true;
        Watch("Boosters.DoubleMineralsPrice");
        Assert.Equal("Ad failed to load. Try again later.", message.text);
        Assert.Equal(1, G.DoubleMineralsPrice);
    }

    [Fact]
    public void BannerLiftsTheBottomPanelAndAnInterstitialFollowsTheInterval()
    {
        Scenes.InterstitialVersion = true;
        InterstitialAd.ShownCount = 0;
        Launch();
        // With the interstitial build the banner holds the bottom panel at 180, also after it
        // loads a new ad.
        Assert.Equal(180, AdManager.instance.bottomPanel.anchoredPosition.y);
        var banner = (BannerView)typeof(AdManager).GetField("bannerView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AdManager.instance);
        banner.LoadAd(new AdRequest.Builder().Build()); // the banner refreshes
        Wait(1);
        Assert.Equal(180, AdManager.instance.bottomPanel.anchoredPosition.y);
        Assert.Equal(60, G.adsInterval);
        // Right after launch the menu shows no interstitial; after the 60 s interval the next menu
        // opening shows one.
        Tap("GameUI.MenuButtonClick");
        Assert.Equal(0, InterstitialAd.ShownCount);
        Wait(60);
        Tap("GameUI.DialogClose");
        Tap("GameUI.MenuButtonClick");
        Assert.Equal(1, InterstitialAd.ShownCount);
    }

    [Fact]
    public void StoreAnswersUnpaidAndACompletedPurchaseGrantsItsGoods()
    {
        Launch();
        // These taps only start purchases the store never completes, so nothing is granted.
        Tap("Purchaser.BuyDollars300");
        Tap("Purchaser.BuyIncomex2Forever");
        Wait(2);
        Assert.Equal((5d, 1d), (G.SuperCashBalance, G.IncomeX2Booster));
        Assert.Equal("$0.99", UI.price300.text);

        // A completed purchase grants at once: 300 super cash, then 800 and 1700 more for 2805,
        // with the two larger packs bringing two 50x chips of 300 s.
        UnityPurchasing.CompletePurchase("dollars_300");
        Assert.Equal(305, G.SuperCashBalance);
        Assert.Null(Chip(50, 300));
        UnityPurchasing.CompletePurchase("dollars_800");
        UnityPurchasing.CompletePurchase("dollars_1700");
        Assert.Equal(2805, G.SuperCashBalance);
        Assert.Equal(2, Chip(50, 300).amount);
    }

    [Fact]
    public void OffersForeverBoostersAndDeliveriesAreGranted()
    {
        Launch();
        UnityPurchasing.CompletePurchase("grand_offer_1");
        // The grand offer adds 5000 super cash and one-hour chips: one 50x, ten 10x and ten 2x,
        // and is marked bought under GO_1.
        Assert.Equal(5005, G.SuperCashBalance);
        Assert.Equal((1, 10, 10), (Chip(50, 3600).amount, Chip(10, 3600).amount, Chip(2, 3600).amount));
        Assert.Equal(1, PlayerPrefs.GetInt("GO_1"));
        UnityPurchasing.CompletePurchase("online_offline_forever");
        Assert.Equal((2d, 2d), (G.IncomeX2Booster, G.OfflineX2Booster));
        UnityPurchasing.CompletePurchase("everyday_100");
        UnityPurchasing.CompletePurchase("everyday_300");
        // Each delivery starts with 6 days left and its daily amount of 100 or 300; the purchases
        // so far add up to three 50x chips of 300 s.
        Assert.Equal((6, 100d, 6, 300d), (G.DaysLeftDailyDelivery, G.DailyDeliveryCash, G.DaysLeftPremiumDelivery, G.PremiumDeliveryCash));
        Assert.Equal(3, Chip(50, 300).amount);
    }

    [Fact]
    public void OwnedProductsAreRestoredAtStart()
    {
        Launch();
        // Receipts only, with no purchase event; the restart must restore the forever boosters and
        // the premium delivery from them.
        UnityPurchasing.GiveReceipt("online_offline_forever");
        UnityPurchasing.GiveReceipt("everyday_300");
        Restart(Data);
        Wait(2);
        Assert.Equal((2d, 2d, 6), (G.IncomeX2Booster, G.OfflineX2Booster, G.DaysLeftPremiumDelivery));
        Assert.True(UI.idleHave.activeSelf);
        // The ninth entry of turnOffline is expected to stop taking input once the offline booster
        // is owned.
        Assert.False(UI.turnOffline[8].GetComponent<Button>().interactable);
    }

    [Fact]
    public void DeliveriesGatherCashByDayAndTheShopTakesIt()
    {
        Launch();
        G.SetDaysLeftDailyDelivery(6);
        // Daily stamped 2 days ago and premium 1 day ago: opening the delivery tab collects 2 ×
        // 100 and 1 × 300, and the days left drop to 4 and 5.
        G.SetTimeStampDailyDelivery(DateTime.Now.AddDays(-2));
        G.SetDaysLeftPremiumDelivery(6);
        G.SetTimeStampPremiumDelivery(DateTime.Now.AddDays(-1));
        Tap("GameUI.ShopButtonClick", "delivery");
        Wait(0.1f);
        Assert.Equal((4, 200d, 5, 300d), (G.DaysLeftDailyDelivery, G.DailyDeliveryCash, G.DaysLeftPremiumDelivery, G.PremiumDeliveryCash));
        Assert.Equal(("200", "Take"), (UI.cashTxtDaily.text, UI.takeDailyBtnTxt.text));
        Tap("GameUI.AddSuperCashDaily");
        Tap("GameUI.AddSuperCashPremium");
        // Taking both adds 200 + 300 to the starting 5.
        Assert.Equal((505d, 0d, 0d), (G.SuperCashBalance, G.DailyDeliveryCash, G.PremiumDeliveryCash));
        TimeSpan left = DateTime.Today.AddDays(1) - DateTime.Now;
        // The button then shows the time left until midnight, within 2 s.
        Assert.InRange(TimeSpan.Parse(UI.takeDailyBtnTxt.text), left - TimeSpan.FromSeconds(2), left + TimeSpan.FromSeconds(2));
        Assert.False(UI.takeDailyBtn.interactable);
    }

    [Fact]
    public void DeliveryDaysAreCountedAcrossAYearsEnd()
    {
        Launch();
        G.SetDaysLeftDailyDelivery(6);
        G.SetTimeStampDailyDelivery(DateTime.Now.AddDays(-364)); // last year, a later day of the year than today
        Restart(Data);
        // A stamp 364 days back spans more than the 6 days left, so all 6 are collected: 600 cash,
        // 0 days left, and the stamp moves to today.
        Assert.Equal((0, 600d), (G.DaysLeftDailyDelivery, G.DailyDeliveryCash));
        Assert.Equal(DateTime.Now.DayOfYear, G.TimeStampDailyDelivery.DayOfYear);
        Tap("GameUI.AddSuperCashDaily");
        // Taking it adds the 600 to the starting 5 and hides the daily cash holder.
        Assert.Equal(605, G.SuperCashBalance);
        Assert.False(UI.cashHolderDaily.activeSelf);
    }
}
