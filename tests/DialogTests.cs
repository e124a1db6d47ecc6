/*
 * Drives the running game through its UI to check the audio toggles, dialog panels and their
 * overlay, the rate prompt, the reminders scheduled on pause, and the tutorial. Each test launches
 * through Game, acts by tapping handler methods named as strings, lets game time pass with Wait,
 * and reads state back from singletons such as GameUI.instance and the game handler. Restart on
 * the same Data folder quits and starts again on the saved files, which is how persistence is
 * checked. Scheduled reminders are read from NotificationManager.Pending by their title.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Sound and music, dialogs and rating, notifications, the tutorial.
public class DialogTests : Game
{
    /// <summary>
    /// A getter, so each use reads the audio singleton anew, also after a Restart.
    /// </summary>
    static AudioHandler Audio { get { return AudioHandler.instance; } }

    /// <summary>
    /// Finds a panel by object name among the children of DialogPanels; the tests also use it on
    /// closed, inactive panels.
    /// </summary>
    static GameObject Panel(string name) { return GameUI.instance.DialogPanels.transform.Find(name).gameObject; }

    /// <summary>
    /// Fails the test unless the answer from Program.Press starts with "&gt;", which the tests take
    /// as a press that reached its button.
    /// </summary>
    static void Press(string path) { Assert.StartsWith(">", Program.Press(path)); }

    /// <summary>
    /// Gives null when no pending notification has this title, which the pause tests use to assert
    /// one was not scheduled; SingleOrDefault throws if two share a title.
    /// </summary>
    static PendingNotification Notice(string title) { return NotificationManager.Pending.SingleOrDefault(n => n.Title == title); }

    [Fact]
    public void SoundAndMusicTurnOffAndTheBoosterButtonsSound()
    {
        Launch();
        Tap("GameUI.MenuButtonClick");
        Assert.Equal("On", Audio.textSoundsBtn.text);
        Tap("AudioHandler.TurnSounds");
        Tap("AudioHandler.TurnMusic");
        Assert.Equal(("Off", 0f), (Audio.textSoundsBtn.text, Audio.myAudioSfx.volume));
        Assert.Equal(("Off", 0f), (Audio.textMusicBtn.text, Audio.myAudioMusic.volume));

        Tap("GameUI.ShowBoosterDialog");
        // The effects volume is 0 by now, yet the click clip is still expected as the last one
        // played, so clips keep being chosen while muted.
        Assert.Same(Audio.simpleClickSfx, Audio.myAudioSfx.lastPlayed);
        Host.FindAll<Boosters>().Single().doubleMineralsBtn.onClick.Invoke(); // the ad's own sound comes a frame later
        Assert.Same(Audio.useBoosterSfx, Audio.myAudioSfx.lastPlayed);
        // The doubled price of 2 is checked only after a short wait, since the ad's reward is
        // expected a frame after the press.
        Wait(0.1f);
        Assert.Equal(2, G.DoubleMineralsPrice);
    }

    [Fact]
    public void SoundSettingsAreKeptInPlayerPrefs()
    {
        Launch();
        Tap("AudioHandler.TurnSounds");
        Tap("AudioHandler.TurnMusic");
        // A restart on the same data folder must bring both toggles back off.
        Restart(Data);
        Assert.Equal(("Off", 0f), (Audio.textSoundsBtn.text, Audio.myAudioSfx.volume));
        Assert.Equal(("Off", 0f), (Audio.textMusicBtn.text, Audio.myAudioMusic.volume));
        Tap("AudioHandler.TurnSounds");
        Tap("AudioHandler.TurnMusic");
        // Turning both on again and restarting brings back the defaults: sound volume 1 and music
        // 0.4.
        Restart(Data);
        Assert.Equal(("On", 1f), (Audio.textSoundsBtn.text, Audio.myAudioSfx.volume));
        Assert.Equal(("On", 0.4f), (Audio.textMusicBtn.text, Audio.myAudioMusic.volume));
    }

    [Fact]
    public void EachPanelOpensAndCloses()
    {
        Launch();
        // Each entry names the GameUI method to tap, its argument (only the shop takes one) and
        // the child of DialogPanels that should open.
        var openers = new (string tap, string arg, string panel)[]
        {
            ("ManagerButtonClick", null, "ManagerPanel"), ("UpgradeButtonClick", null, "UpgradePanel"), ("MenuButtonClick", null, "Menu"),
            ("ShowBoosterDialog", null, "Boosters"), ("ShopButtonClick", "start", "Shop"), ("WorldButtonClick", null, "BotPanel"),
            ("FactoryUpgradeClick", null, "FactoryUpgrade"), ("ShowStarsMap", null, "StarsMap"), ("InventoryButtonClick", null, "Inventory"),
            ("OpenRateGame", null, "RateOurGame"), ("OpenDailyBonus", null, "DailyBonus"), ("PrestigeOn", null, "Prestige"),
            ("ShipShopButtonClick", null, "CargoShipUpgrade"),
        };
        Image overlay = GameUI.instance.overlayImage;
        foreach (var o in openers)
        {
            Tap("GameUI." + o.tap, o.arg);
            // 0.3 s passes before the scale and the overlay fade are checked at their end values.
            Wait(0.3f);
            // Single demands exactly one active panel besides the overlay, so a tap that opens two
            // panels or none fails here.
            Assert.Equal(o.panel, GameUI.instance.DialogPanels.transform.Cast<Transform>().Single(t => t.gameObject.activeSelf && t.name != "OverlayImage").name);
            Assert.Equal(1f, Panel(o.panel).transform.localScale.x, 3);
            Assert.True(overlay.gameObject.activeSelf);
            // The overlay dims to half alpha while a panel is open and goes back to 0 after
            // DialogClose.
            Assert.Equal(0.5f, overlay.color.a, 3);

            Tap("GameUI.DialogClose");
            Wait(0.3f);
            Assert.False(Panel(o.panel).activeSelf);
            Assert.False(overlay.gameObject.activeSelf);
            Assert.Equal(0f, overlay.color.a, 3);
        }
    }

    [Fact]
    public void RatingOpensTheStoreOrThanksAndFeedBackOpensItsPage()
    {
        Launch();
        Host.OpenedUrls.Clear();
        Tap("GameUI.OpenRateGame");
        // A press on the star opens the store page for this app's identifier and marks the game as
        // rated.
        Tap("GameUI.RatePressedOnStar");
        Assert.Equal("market://details?id=" + Application.identifier, Host.OpenedUrls.Single());
        Assert.True(G.Rated);

        Tap("GameUI.OpenRateGame");
        // A lower rating shows a thanks message instead, which is gone together with the rate
        // panel after 3 s.
        Tap("GameUI.RatePressedOneTwoThree");
        Assert.True(GameUI.instance.thanksForRate.gameObject.activeSelf);
        Wait(3);
        Assert.False(GameUI.instance.thanksForRate.gameObject.activeSelf);
        Assert.False(Panel("RateOurGame").activeSelf);

        Tap("GameUI.FeedBack");
        Assert.Equal("www.google.com", Host.OpenedUrls.Last());
    }

    [Fact]
    public void NotYetDecidedMovesTheNextAsk()
    {
        Launch();
        // The first ask is at level 4; each "not yet decided" moves it on through 8, 10, 11 and
        // 12, and the last one must survive a restart.
        Assert.Equal(4, G.RateUsLevel);
        foreach (int next in new[] { 8, 10, 11, 12 })
        {
            Tap("GameUI.OpenRateGame");
            Tap("GameUI.RateNotYetDecided");
            Assert.Equal(next, G.RateUsLevel);
        }
        Wait(0.3f);
        Assert.False(Panel("RateOurGame").activeSelf);
        Restart(Data);
        Assert.Equal(12, G.RateUsLevel);
        Assert.False(G.Rated);
    }

    [Fact]
    public void PauseSchedulesTheRemindersAndResumeCancelsThem()
    {
        Launch();
        Tap("GameUI.ShowBoosterDialog");
        Tap("Boosters.DoubleMineralsPrice");
        // Pausing schedules a reminder 48 h ahead and, with the double minerals booster running,
        // one for its end about 14400 s (4 h) ahead; no dry planet notice is expected without a
        // planet manager.
        Program.Command("pause");
        Assert.Equal(TimeSpan.FromHours(48), Notice("We missed you!").Delay);
        Assert.InRange(Notice("Boosters ended").Delay.TotalSeconds, 14390, 14400);
        Assert.Null(Notice("Planet run out of minerals!"));
        // Resuming must cancel every pending notification.
        Program.Command("resume");
        Assert.Empty(NotificationManager.Pending);
    }

    [Fact]
    public void PlanetRunDryIsEstimatedWithThePlanetManager()
    {
        Launch();
        Program.Command("key M");
        // Key M first pays for the planet manager, which the dry planet estimate is checked with.
        Tap("Planets.UnlockManager");
        Assert.True(G.PlanetManager);
        Program.Command("pause");
        // Expected seconds until dry: minerals left divided by the rate, which is bots on the
        // planet × load per bot × prestige points per mining time; the range allows 0.1% either
        // way and one more second below.
        double perSecond = G.BotsInPlanet * G.BotsLoadCap * G.PrestigePoints / G.BotMiningTime;
        double expected = G.CurrentPlanetMinerals / perSecond;
        Assert.InRange(Notice("Planet run out of minerals!").Delay.TotalSeconds, expected * 0.999 - 1, expected * 1.001);
        Assert.Null(Notice("Boosters ended"));
        Program.Command("resume");
        Assert.Empty(NotificationManager.Pending);

        // One mineral left and 12 s of mining empty the planet, so a new planet can be reached.
        G.SetCurrentPlanetMinerals(1);
        Wait(12);
        Tap("Planets.GoToNewPlanet");
        Tap("Planets.UnlockManager"); // a new planet with no bots yet, and no factory managers
        // Pause runs on a worker task with a 10 s limit, so a pause that does not return fails the
        // test rather than blocking it.
        bool paused = Task.Run(() => Program.Command("pause")).Wait(10000);
        if (!paused) G.SetCurrentPlanetMinerals(0); // else the quit after the test would hang as well
        Assert.True(paused);
        Assert.Null(Notice("Planet run out of minerals!"));
    }

    [Fact]
    public void TutorialLeadsANewPlayerOnce()
    {
        Launch();
        GameObject[] hands = GameUI.instance.tutorialHand;
        // The cargo hint belongs to the Tutorial component, not to GameUI's tutorialHand array.
        GameObject cargoHand = Host.FindAll<Tutorial>().Single().cargoHand;
        Assert.True(hands[0].activeSelf);

        // Tapping the dig hides the first hint and shows the cargo hint.
        Tap("Planets.CollectMinerals");
        Wait(0.1f);
        Assert.False(hands[0].activeSelf);
        Assert.True(cargoHand.activeSelf);
        Tap("Cargo.CargoCollectBots");
        Assert.True(cargoHand.activeSelf); // nothing produced yet: the ship refuses

        Wait(8);
        Tap("BusinessHandler[0].BuyButtonClick");
        // After factory 0 is bought, ten seconds of production give the ship bots to carry, so the
        // second call is accepted and hint 7 shows.
        Wait(10);
        Tap("Cargo.CargoCollectBots");
        Wait(0.1f);
        Assert.False(cargoHand.activeSelf);
        Assert.True(hands[7].activeSelf);

        Tap("GameUI.ShopButtonClick", "Chips");
        Wait(0.1f);
        // The first 2x chip is free here; the buy below passes "70" yet leaves super cash at its
        // starting 5.
        Assert.Equal("Free", GameUI.instance.x2ChipPriceText.text);
        Assert.True(hands[8].activeSelf);
        Tap("GameUI.BuyChips2x", "70");
        Assert.Equal(5, G.SuperCashBalance);
        Assert.True(hands[6].activeSelf && hands[9].activeSelf);
        Tap("GameUI.InventoryButtonClick");
        Press("Canvas/DialogPanels/Inventory/chipsContent/ChipUsePrefab/Use");
        Wait(0.1f);
        // Using the chip from the inventory sets the boost to 2 and ends the tutorial.
        Assert.Equal(2, G.TotalBoost);
        Assert.True(G.TutorialWatched);
        // Hint 0, hints 6 and up and the cargo hint must all be hidden; Where keeps the hands by
        // their index.
        Assert.DoesNotContain(hands.Where((h, i) => i == 0 || i >= 6).Append(cargoHand), h => h.activeSelf);

        Restart(Data);
        Wait(1);
        Assert.True(G.TutorialWatched);
        // After a restart the watched flag is kept and the chip price is back to 70.
        Assert.Equal("70", GameUI.instance.x2ChipPriceText.text);
        Assert.DoesNotContain(GameUI.instance.tutorialHand.Append(Host.FindAll<Tutorial>().Single().cargoHand), h => h.activeSelf);
    }
}
