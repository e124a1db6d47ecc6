/*
 * Tests that drive the game through its test host: they launch it, tap named handlers, press keys
 * or UI paths, advance frames, and then check state on G and the text shown in the UI. Some tests
 * first serve an edited copy of the balance file over local HTTP and point Scenes.BalanceUrl at
 * it, so ServeBalance must run before Launch. The python process it starts is kept in a field and
 * killed in Dispose. The save test rewrites the binary save between the pause and resume commands
 * to fake time away.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The start, the balance from the server, save and load (away with the planet manager), prestige, reset.
public class StartTests : Game
{
    /// <summary>
    /// Null unless ServeBalance ran, so Dispose only stops a server this test started.
    /// </summary>
    Process server;

    /// <summary>
    /// Advances one frame after the press so the key has been handled before the next assertion
    /// runs.
    /// </summary>
    static void Key(KeyCode key) { Host.PressKey(key); Host.Frame(Program.Step); }

    static bool PanelOpen(string name) { return GameUI.instance.DialogPanels.transform.Find(name).gameObject.activeSelf; }

    /// <summary>
    /// Reads the text of one child under business i's purchase panel, where part names the child,
    /// such as "StoreCostText".
    /// </summary>
    static string BuyText(int i, string part) { return G.businessHandlers[i].transform.Find("PurchasePanel/Image/BuyBusinessButton/" + part).GetComponent<Text>().text; }

    // Serves the local balance file, its lines changed by `edit`, from python's http.server on loopback; the game is pointed at it.
    void ServeBalance(Func<string[], string[]> edit)
    {
        string dir = Path.Combine(Data, "server");
        Directory.CreateDirectory(dir);
        string[] lines = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "scv_miner_balance.txt")).Split('\n');
        File.WriteAllText(Path.Combine(dir, "balance.csv"), string.Join("\n", edit(lines)));
        // Binding to port 0 lets the OS pick a free port. The listener is stopped right away so
        // python can bind that same port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        server = Process.Start(new ProcessStartInfo("python3", "-m http.server " + port + " --bind 127.0.0.1 --directory " + dir) { RedirectStandardError = true, RedirectStandardOutput = true });
        // Polls up to 100 times, 50 ms apart (about 5 s), until the server accepts a connection.
        // If it never does, the loop just ends and the test goes on.
        for (int i = 0; i < 100; i++)
        {
            try { using (new TcpClient("127.0.0.1", port)) break; } catch (SocketException) { Thread.Sleep(50); }
        }
        // Launch reads this URL, so it has to be set before the game starts.
        Scenes.BalanceUrl = "http://127.0.0.1:" + port + "/balance.csv";
    }

    public override void Dispose()
    {
        // Waits for the exit after Kill, so the process is gone before base cleanup runs.
        if (server != null) { server.Kill(); server.WaitForExit(); }
        base.Dispose();
    }

    [Fact]
    public void NewGameOpensFromTheLocalBalance()
    {
        Launch();
        Assert.False(BalanceReader.connected);
        Assert.Equal(1, Host.CurrentScene);
        Assert.Equal(25, G.businessHandlers.Length);
        Assert.Equal("Buy \"Business 1\"", BuyText(0, "StoreNameText"));
        Assert.Equal("10", BuyText(0, "StoreCostText"));
        // Only business 0 is buyable at the start, and indices 1 to 24 all show "Locked".
        Assert.All(Enumerable.Range(1, 24), i => Assert.Equal("Locked", BuyText(i, "StoreCostText")));
        Assert.Equal(10, G.CurrentMoneyBalance);
        Assert.Equal(5, G.SuperCashBalance);
        Assert.Equal(100000, G.CurrentPlanetMinerals);
        Assert.Equal(1, G.BotsInPlanet);
        Assert.Single(Planets.instance.bots, b => b.gameObject.activeSelf);
        Assert.Equal("10", GameUI.instance.currentMineralsText.text);
        Assert.Equal("Resources: 100 K", GameUI.instance.mineralsLeftInPlanet.text);
    }

    // Same field count: the server's values are taken (start money 77, prestige cost 5000); one more field: refused, local values.
    [Theory]
    [InlineData(false, true, 77, 5000)]
    [InlineData(true, false, 10, 100000)]
    public void ServerBalanceTakenOnlyWithTheSameFieldCount(bool extraField, bool taken, double money, double prestigeCost)
    {
        // The edits go by line index in the resource file, which was split on '\n', so they rely
        // on that file's line layout.
        ServeBalance(l =>
        {
            l[12] = "100000;10;77";
            l[14] = "5000;2;10";
            if (extraField) l[16] += ";1";
            return l;
        });
        Launch();
        Assert.Equal(taken, BalanceReader.connected);
        Assert.Equal(1, Host.CurrentScene);
        Assert.Equal(money, G.CurrentMoneyBalance);
        Assert.Equal(prestigeCost, G.PrestigeCost);
    }

    [Fact]
    public void PauseSavesResumeLoadsWithWhatTheManagersEarnedAndQuitKeepsIt()
    {
        Launch();
        Key(KeyCode.K);
        Tap("Planets.UnlockManager");
        Tap("BusinessHandler[0].BuyButtonClick");
        Tap("BusinessUI[0].HireManager");
        Assert.True(G.PlanetManager);
        BusinessModel factory = G.businessHandlers[0].BusinessInfo;
        double bots = factory.BotsProduced, minerals = G.CurrentPlanetMinerals;

        Program.Command("pause");
        string file = Path.Combine(Data, "userData", "gameData.dat");
        var bf = new BinaryFormatter();
        GameDataModel save;
        // Pause is what wrote this file, so it must come before the read.
        using (FileStream s = File.OpenRead(file)) save = (GameDataModel)bf.Deserialize(s);
        save.TimeStamp = save.TimeStamp.AddSeconds(-100); // the player was away 100 s
        using (FileStream s = File.Create(file)) bf.Serialize(s, save);
        Program.Command("resume");

        Assert.True(PanelOpen("WelcomeBackPanel"));
        // The 100 s moved back, shown as 1 minute 40 seconds.
        Assert.Equal("00:01:40", GameUI.instance.offlineTime.text);
        double idle = GameUI.instance.GetIdleMoney(), before = G.CurrentMoneyBalance;
        Assert.InRange(idle, 10, 10.2); // 0.1 a second: 1 bot, load 1, 10 s a dig
        Assert.InRange(minerals - G.CurrentPlanetMinerals, 10, 10.2);
        // 100 s / 4 s = 25 bots. The range allows for frames run during resume.
        Assert.InRange(G.businessHandlers[0].BusinessInfo.BotsProduced - bots, 25, 25.5); // 1 bot each 4 s
        Program.Press("Canvas/DialogPanels/WelcomeBackPanel/collectBtn");
        Program.Press("Canvas/DialogPanels/WelcomeBackPanel/collectBtn"); // tapped again while the panel closes
        // Money rises by the idle amount only once despite the two taps. The extra 1 covers income
        // earned during those frames.
        Assert.InRange(G.CurrentMoneyBalance - before, idle, idle + 1);

        double money = G.CurrentMoneyBalance;
        // Reusing the same Data directory makes the restart load the save that quit wrote.
        Restart(Data);
        Assert.Equal(money, G.CurrentMoneyBalance);
        Assert.True(G.PlanetManager);
        Assert.False(PanelOpen("WelcomeBackPanel")); // back at once: no welcome
    }

    const string PrestigePath = "Canvas/DialogPanels/Prestige/getPrestigeBtn";

    [Fact]
    public void PrestigeOffersOnceAndRestartsWithRaisedPoints()
    {
        ServeBalance(l => l);
        Launch();
        Assert.True(BalanceReader.connected);
        Assert.False(GameUI.instance.prestigeBtn.activeSelf);
        Tap("GameUI.PrestigeOn");
        // Press returns text starting with "no button" when the path has no active button, so
        // prestige cannot be taken yet.
        Assert.StartsWith("no button", Program.Press(PrestigePath)); // below the prestige cost
        Assert.Equal(1, G.PrestigeLevel);
        Tap("GameUI.DialogClose");

        Key(KeyCode.M);
        Wait(1);
        Assert.Equal(GameUI.State.Prestige, GameUI.instance.CurrentState);
        Assert.True(PanelOpen("Prestige"));
        Assert.True(GameUI.instance.getPrestigeBtn.interactable);

        GameUI old = GameUI.instance;
        Program.Press(PrestigePath);
        Wait(1);
        // A different GameUI instance shows that the scene was reloaded and not just reset in
        // place.
        Assert.NotSame(old, GameUI.instance);
        Assert.Equal(1, Host.CurrentScene);
        Assert.Equal(2, G.PrestigePoints);
        Assert.Equal(2, G.PrestigeLevel);
        // Prestige restarts with 0 money, unlike a new game or a reset, which both start at 10.
        Assert.Equal(0, G.CurrentMoneyBalance);
        Assert.Equal(100000, G.CurrentPlanetMinerals);
        Assert.Equal("2x", GameUI.instance.currentPrestigePointsTxt.text);
        Assert.Equal(GameUI.State.Main, GameUI.instance.CurrentState); // offered once only
    }

    [Fact]
    public void ResetDeletesTheSaveAndStartsANewGame()
    {
        Launch();
        Key(KeyCode.K);
        Tap("BusinessHandler[0].BuyButtonClick");
        Tap("Planets.UnlockManager");
        // Runs after a purchase and a manager unlock so the checks below show both were cleared.
        Tap("PersistData.ResetGame");
        Wait(1);
        Assert.Equal(1, Host.CurrentScene);
        Assert.Equal(10, G.CurrentMoneyBalance);
        Assert.False(G.PlanetManager);
        Assert.Equal(0, G.businessHandlers[0].BusinessInfo.BusinessCount);
        Assert.Equal("Buy \"Business 1\"", BuyText(0, "StoreNameText"));
    }
}
