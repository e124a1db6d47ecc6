/*
 * Saves and restores the game state of a Unity idle game, and credits what happened while the app
 * was away. On pause or disable, the live values held by GameHandler are copied into one
 * GameDataModel and written with BinaryFormatter to a file under the persistent data path. When
 * notifications are enabled, local notifications are also scheduled, including one from a
 * per-second forecast of when the planet runs out. On enable or resume, the file is read back, or
 * defaults are built from BalanceReader lines, and balance values are reapplied. Booster timers
 * are then aged by the elapsed time, and offline production and income are simulated second by
 * second. Finally, business rows are spawned and every value is pushed back into GameHandler
 * before OnloadDataComplete fires.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Assets.SimpleAndroidNotifications;
using Assets.SimpleAndroidNotifications.Enums;
using System;
using System.Globalization;


public class PersistData : MonoBehaviour {

    private string GameFilePath;
    /// <summary>
    /// Name of the save file inside GameFilePath. It is set in the Inspector, and Save, Load and
    /// ResetGame all join it to GameFilePath with a slash.
    /// </summary>
    [SerializeField]
    private string GameFileName;
    /// <summary>
    /// Set when OnApplicationPause reports a pause and cleared on the following focus gain. Each
    /// pause therefore runs the save path once and each return runs the load path once, even when
    /// both callbacks fire.
    /// </summary>
    private bool gamePaused = false;
    /// <summary>
    /// Static handle to the last PersistData that ran Awake; OnDisable and OnEnable call Save and
    /// Load through it.
    /// </summary>
    public static PersistData instance = null;
    /// <summary>
    /// The single model that gets serialized. Load replaces it with a new object each time, so
    /// anything still holding an older GameData does not see later loads.
    /// </summary>
    public GameDataModel GameData;

    public GameObject BusinessPrefab;
    public GameObject BusinessPanel;
    public GameObject ManagerPanel;
    public GameObject ManagerPrefab;

    public GameObject UpgradePanel;
    public GameObject UpgradePrefab;

    private GameObject newBusiness;

    /// <summary>
    /// Static so it survives the scene reload started by ResetGame. While true, the next Save
    /// writes nothing and clears the flag, which keeps the just-deleted save file from being
    /// written again when the old scene shuts down.
    /// </summary>
    static bool gameIsReseted = false;

    public bool debug = false;

    /// <summary>
    /// Income gathered by OfflineMoney across its recursive calls for skipped planets. OnEnable and
    /// OnDisable set it back to 0, so one absence is not carried into the next.
    /// </summary>
    private double money = 0;
    /// <summary>
    /// Average bots made per second over the idle period, computed by GetBots. It is kept across
    /// recursive OfflineMoney calls so production is simulated only once per absence.
    /// </summary>
    private double fabricsOneSec;
    /// <summary>
    /// True while OfflineMoney recurses after a skipped planet. It tells the next call to reuse
    /// fabricsOneSec instead of calling GetBots again, which would add the whole idle production to
    /// every business a second time.
    /// </summary>
    private bool planetWasSkippedByBooster = false;

    public delegate void LoadDataComplete();
    /// <summary>
    /// Raised at the very end of Load, after the business rows exist and GameHandler holds the
    /// loaded values.
    /// </summary>
    public static event LoadDataComplete OnloadDataComplete;

    /// <summary>
    /// Runs before the first OnEnable, so GameFilePath and instance are set before OnEnable calls
    /// Load through instance.
    /// </summary>
    private void Awake()
    {
        UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep; // screen turn off disabled
        Debug.Log(Application.persistentDataPath);
        // Saves go in a userData folder under Unity's persistent data path; Save creates the
        // folder when it is missing.
        GameFilePath = Application.persistentDataPath + "/userData";
        instance = this;
    }

    /// <summary>
    /// Resume half of the pause pair. Only a focus gain that follows a recorded pause reloads, so
    /// ordinary focus changes without a pause leave the live state alone.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus)
    {
        if (gamePaused && focusStatus == true)
        {
            gamePaused = false;
            OnEnable();
        }
    }
    /// <summary>
    /// Pause half of the pair: the first pause report saves and schedules notifications through
    /// OnDisable, and later reports are ignored until focus returns.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (gamePaused == false && pauseStatus == true)
        {
            gamePaused = true;
            OnDisable();
        }
    }

    /// <summary>
    /// Saves, then, if notifications are on, schedules up to three local notifications: one when
    /// the longest booster ends, one after 48 hours, and, with a planet manager, one when the
    /// current planet is forecast to run dry. The forecast runs one loop pass per simulated second,
    /// starting from the values just saved.
    /// </summary>
    private void OnDisable ()
    {
        instance.Save();
        money = 0;
        if (GameData.NotificationsEnabled == true) { 
            // Remaining seconds of each chip and of each doubling booster; the largest of them is
            // when the last booster ends.
            float[] boosterArray = new float[] { GameData.x2Chip.time, GameData.x4Chip.time, GameData.x10Chip.time, GameData.x50Chip.time, GameData.DoubleCargoSpeedTimer, GameData.DoubleMineralsPriceTimer, GameData.DoubleFabricsTimer };

            float maxNr = boosterArray.Max();
            // The booster notification is sent only when the longest booster still has more than a
            // minute left.
            if (maxNr > 60)
            {
                NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(maxNr), "Boosters ended", "All of your boosters have ended, come back to game and start them again!", new Color(0, 0.6f, 1), NotificationIcon.Message);
            }
            //48h notification
            NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(172800), "We missed you!", "You haven't been to the game for 48 hours.", new Color(0, 0.6f, 1), NotificationIcon.Message);
            //planet done notification
            if (GameData.PlanetManager == true)
            {
                double mineralsLeftInPlanet = GameData.MineralsLeftInPlanet;
                // Minerals one bot takes from the planet each second. With load cap 1, prestige
                // points 1 and mining time 10 this is 0.1, so one bot alone would empty a 100000
                // mineral planet in 1000000 seconds.
                double mineralsMinedInSecond = GameData.BotsLoadCap * GameData.PrestigePoints / GameData.BotsMiningTime;

                double timeOfCargoWork = 0;

                double loadingBusinesses = 0;
                double fabricsPerSecond = 0;
                double fabricsFromBoost = 0;

                double botsInCargo = 0;

                double botsDeliveredPerSecond = 0;

                // Sums the bot output of businesses that have a manager, as profit times bundles
                // over cycle time (for example 2 × 1 / 4 = 0.5 per second). It also counts the
                // businesses that own units and hold fewer bots than one cargo load.
                foreach (BusinessModel business in GameData.Businesses)
                {
                    if (business.ManagerUnlocked == true)
                    {
                        fabricsPerSecond += ((business.BaseProfit * business.TotalBundles) / (business.TimerInSeconds));
                    }
                    if ((business.BusinessCount > 0) && (business.BotsProduced < GameData.CargoTransferAmount))
                    {
                        loadingBusinesses++;
                    }
                }
                // Seconds for one cargo round trip: loading and unloading time, plus fixed legs
                // divided by cargo speed, plus extra legs per loading business. With transfer 100,
                // load speed 50, speed 1.5 and one loading business, it is 4 + 1.75 + 2.4 + 1.4 +
                // 5.5 = 15.05.
                timeOfCargoWork = ((GameData.CargoTransferAmount / GameData.CargoLoadSpeed) * 2) + (4.305f / GameData.CargoSpeed * (loadingBusinesses - 1)) + 2.625f / GameData.CargoSpeed + 3.6f / GameData.CargoSpeed + 2.1f / GameData.CargoSpeed + 8.25f / GameData.CargoSpeed + ((0.8f * (loadingBusinesses - 1)) * 1.5f / GameData.CargoSpeed);
                // Bots the cargo can bring per second; the example above gives 100 / 15.05, about
                // 6.64.
                botsDeliveredPerSecond = GameData.CargoTransferAmount / timeOfCargoWork;
                // The first simulated second uses the doubling factors as saved. From then on,
                // each factor becomes 2 or 1 depending on its counted-down timer.
                fabricsFromBoost = GameData.DoubleFabrics;
                double boosterTime = GameData.DoubleFabricsTimer;
                double boosterCargoSpeed = GameData.DoubleCargoSpeed;
                double boosterCargoTimer = GameData.DoubleCargoSpeedTimer;
                double botsInThisPlanet = GameData.BotsInPlanet;
                double daysInFuture = 0;
                int planetSkips = GameData.SkipPlanets;
                double planetMineralsMax = GameData.PlanetMineralsMax;
                if (botsInThisPlanet == 0 && fabricsPerSecond == 0)
                {
                    return; // nothing mines this planet, it never runs out
                }
                // Each pass is one second. daysInFuture counts the seconds until this planet, and
                // every planet skip after it, has run out; that count becomes the notification
                // delay.
                while (mineralsLeftInPlanet>0)
                {
                    if ((mineralsLeftInPlanet - (mineralsMinedInSecond*botsInThisPlanet)) >0)
                    {
                        // Bots landing this second are the smaller of production and cargo
                        // capacity, each with its doubler. For example, 0.5 made against 6.64
                        // carried gives 0.5.
                        if (fabricsPerSecond* fabricsFromBoost > botsDeliveredPerSecond* boosterCargoSpeed)
                        {
                            botsInCargo = (botsDeliveredPerSecond * boosterCargoSpeed);
                        }
                        else
                        {
                            botsInCargo = (fabricsPerSecond * fabricsFromBoost);
                        }                        
                        mineralsLeftInPlanet -= (mineralsMinedInSecond*botsInThisPlanet);
                        botsInThisPlanet += botsInCargo;
                        daysInFuture++;
                        boosterTime -= 1;
                        boosterCargoTimer -= 1;
                        // Both booster timers fall by one each second; once a timer is no longer
                        // above 0, its factor is 1 for the following seconds.
                        if (boosterTime > 0)
                        {
                            fabricsFromBoost = 2;
                        }
                        else
                        {
                            fabricsFromBoost = 1;
                        }
                        if (boosterCargoTimer > 0)
                        {
                            boosterCargoSpeed = 2;
                        }
                        else
                        {
                            boosterCargoSpeed = 1;
                        }

                    }
                    else
                    {
                        // The planet cannot cover a full second of mining, so it counts as empty.
                        // With skips left, it is refilled at the next size (100000 becomes 1000000
                        // with a multiplier of 10) and counting goes on; otherwise the loop ends.
                        mineralsLeftInPlanet = 0;
                        if (planetSkips > 0)
                        {
                            planetSkips--;
                            planetMineralsMax *= GameData.PlanetMineralsMaxMultiplier;
                            mineralsLeftInPlanet = planetMineralsMax;
                        }
                    }
                }
                Debug.Log("TIME : " + daysInFuture);
                // The delay is the number of seconds counted; it is 0 when the planet cannot cover
                // even the first second and no skips remain.
                NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(daysInFuture), "Planet run out of minerals!", "Click here and switch the planet!", new Color(0, 0.6f, 1), NotificationIcon.Message);

            }
        }
    }
    /// <summary>
    /// Reloads the whole state from the save file, clears the offline income total, and cancels the
    /// notifications that were scheduled when the app went away.
    /// </summary>
    private void OnEnable()
    {
        instance.Load();
        money = 0;
        NotificationManager.CancelAll();
    }

    /// <summary>
    /// Copies the live values into GameData and overwrites the save file with them. The one call
    /// that follows a ResetGame delete is skipped through gameIsReseted.
    /// </summary>
    public void Save()
    {
        if (gameIsReseted == true)
        {
            gameIsReseted = false;
            return;
        }
        else
            {

            CollectDataToSave();

            if (!Directory.Exists(GameFilePath))
            {
                Directory.CreateDirectory(GameFilePath);
            }

            // The whole GameDataModel graph is written in binary, and Load casts the result back
            // to GameDataModel, so every type reachable from it must stay serializable.
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Create(GameFilePath + "/" + GameFileName);
            bf.Serialize(file, GameData);
            file.Close();

        }
    }

    /// <summary>
    /// Pulls every persisted value from GameHandler.instance, stamps the save time that the next
    /// Load uses to measure offline time, and rebuilds the business list from the scene's handlers.
    /// </summary>
    private void CollectDataToSave()
    {
        //GameData per script collect
        GameData.TimeStamp = DateTime.Now;
        GameData.Language = GameHandler.instance.Language;
        GameData.TimeStampGift = GameHandler.instance.TimeStampGift;
        GameData.TimeStampDailyDelivery = GameHandler.instance.TimeStampDailyDelivery;
        GameData.TimeStampPremiumDelivery = GameHandler.instance.TimeStampPremiumDelivery;
        GameData.DaysLeftPremiumDelivery = GameHandler.instance.DaysLeftPremiumDelivery;
        GameData.DaysLeftDailyDelivery = GameHandler.instance.DaysLeftDailyDelivery;
        GameData.PremiumDeliveryCash = GameHandler.instance.PremiumDeliveryCash;
        GameData.DailyDeliveryCash = GameHandler.instance.DailyDeliveryCash;
        GameData.BotsInPlanet = GameHandler.instance.BotsInPlanet;
        GameData.SuperCashBalance = GameHandler.instance.SuperCashBalance;
        GameData.CurrentBalanceOfMoney = GameHandler.instance.CurrentMoneyBalance;
        GameData.CargoTransferAmount = GameHandler.instance.CargoTransferAmount;
        GameData.CargoSpeed = GameHandler.instance.CargoSpeed;
        GameData.CargoLoadSpeed = GameHandler.instance.CargoLoadSpeed;
        GameData.CargoLevel = GameHandler.instance.CargoLevel;
        GameData.BonusGivingLevelIndexCargo = GameHandler.instance.BonusGivingIndexCargo;
        GameData.CargoInitialPrice = GameHandler.instance.CargoInitialPrice;
        GameData.CargoCostMultiplier = GameHandler.instance.CargoCostMultiplier;
        GameData.CargoManager = GameHandler.instance.CargoManager;
        GameData.CargoManagerPrice = GameHandler.instance.CargoManagerCost;
        GameData.CargoTransferAmountMultiplier = GameHandler.instance.CargoTransferAmountMultiplier;
        GameData.CargoSpeedMultiplier = GameHandler.instance.CargoSpeedMultiplier;
        GameData.CargoLoadSpeedMultiplier = GameHandler.instance.CargoLoadSpeedMultiplier;
        GameData.BonusGiverCargo = GameHandler.instance.BonusGiverCargo;

        GameData.BotsMovingSpeed =  GameHandler.instance.BotsMovingSpeed;
        GameData.BotsMiningTime =  GameHandler.instance.BotMiningTime;
        GameData.BotsDigSpeedForDisplay = GameHandler.instance.BotsDigSpeedForDisplay;
        GameData.BotsLevel = GameHandler.instance.BotsLevel;
        GameData.BotsBonusLevel = GameHandler.instance.BotsBonusLevelIndex;
        GameData.BotsInitialPrice = GameHandler.instance.BotsInitialPrice;
        GameData.BotsCostMultiplier = GameHandler.instance.BotsCostMultiplier;
        GameData.BotsAnimationSpeedMultiplier = GameHandler.instance.BotsAnimationSpeedMultiplier;
        GameData.BotsDiggingSpeedMultiplier = GameHandler.instance.BotsMiningTimeMultiplier;
        GameData.MineBotsVisibleRatio = GameHandler.instance.MineBotsVisibleRatio;
        GameData.BotsLoadCap = GameHandler.instance.BotsLoadCap;
        GameData.BotsLoadCapMultiplier = GameHandler.instance.BotsLoadCapMultiplier;

        GameData.PlanetMineralsMax = GameHandler.instance.PlanetMineralsMax;
        GameData.PlanetMineralsMaxMultiplier = GameHandler.instance.PlanetMineralsMaxMultiplier;
        GameData.MineralsLeftInPlanet = GameHandler.instance.CurrentPlanetMinerals;
        GameData.PlanetMineralsPrice = GameHandler.instance.PlanetMineralsPrice;
        GameData.PlanetManager = GameHandler.instance.PlanetManager;
        GameData.PlanetManagerCost = GameHandler.instance.PlanetManagerCost;
        GameData.PlanetNr = GameHandler.instance.PlanetNr;
        GameData.CurrentPlanetPictureId = GameHandler.instance.CurrentPlanetPictureId;
        GameData.BonusGiverPlanet = GameHandler.instance.BonusGiverPlanet;
        GameData.Chips = GameHandler.instance.Chips;
        GameData.x2Chip = GameHandler.instance.x2Chip;
        GameData.x4Chip = GameHandler.instance.x4Chip;
        GameData.x10Chip = GameHandler.instance.x10Chip;
        GameData.x50Chip = GameHandler.instance.x50Chip;
        GameData.DoubleMineralsPriceTimer = GameHandler.instance.DoubleMineralsPriceTimer;
        GameData.DoubleMineralsPrice = GameHandler.instance.DoubleMineralsPrice;
        GameData.DoubleFabricsTimer = GameHandler.instance.DoubleFabricsTimer;
        GameData.DoubleFabrics = GameHandler.instance.DoubleFabrics;
        GameData.DoubleCargoSpeedTimer = GameHandler.instance.DoubleCargoSpeedTimer;
        GameData.DoubleCargoSpeed = GameHandler.instance.DoubleCargoSpeed;
        GameData.TutorialWatched = GameHandler.instance.TutorialWatched;
        GameData.OfflineX2Booster = GameHandler.instance.OfflineX2Booster;
        GameData.IncomeX2Booster = GameHandler.instance.IncomeX2Booster;
        GameData.RewardNr = GameHandler.instance.RewardNr;
        GameData.TotalBoost = GameHandler.instance.TotalBoost;
        GameData.SkipOnePlanet = GameHandler.instance.SkipOnePlanet;
        GameData.SkipPlanets = GameHandler.instance.SkipPlanets;
        GameData.RateUsLevel = GameHandler.instance.RateUsLevel;
        GameData.MaxPlanetReached = GameHandler.instance.MaxPlanetReached;
        GameData.ActiveBots = GameHandler.instance.ActiveBots;
        GameData.PlayerWorth = GameHandler.instance.PlayerWorth;
        GameData.PrestigeShown = GameHandler.instance.PrestigeShown;
        GameData.PrestigePoints = GameHandler.instance.PrestigePoints;
        GameData.PrestigeCost = GameHandler.instance.PrestigeCost;
        GameData.PrestigeCostMultiplier = GameHandler.instance.PrestigeCostMultiplier;
        GameData.PrestigePointMultiplier = GameHandler.instance.PrestigePointMultiplier;
        GameData.PrestigeLevel = GameHandler.instance.PrestigeLevel;
        GameData.Rated = GameHandler.instance.Rated;
        GameData.NotificationsEnabled = GameHandler.instance.NotificationsEnabled;

        // The new list holds the scene's BusinessInfo objects, in businessHandlers order, for each
        // handler whose Id is in the saved list. A handler with an unknown Id is dropped, and an
        // Id listed twice in the old list adds that handler twice.
        List<BusinessModel> tempBusinesses = new List<BusinessModel>();

        //Business data model from scene to save
        foreach (var business in GameHandler.instance.businessHandlers)
        {
            foreach (var item in GameData.Businesses.Where(t => t.Id == business.BusinessInfo.Id))
            {
                tempBusinesses.Add(business.BusinessInfo);
            }
        }
        GameData.Businesses = tempBusinesses;

    }

    /// <summary>
    /// Builds GameData from the save file, or from defaults when there is no file or the saved
    /// WorldName is empty. It then reapplies balance values, replaces zero values that later math
    /// divides or multiplies by, credits offline time, spawns business rows, pushes everything to
    /// GameHandler and raises OnloadDataComplete. Offline credit must come after the balance
    /// values, and UpdateGameData after offline credit, so it hands GameHandler the final numbers.
    /// </summary>
    public void Load()
    {
        GameData = new GameDataModel();
        if (File.Exists(GameFilePath + "/" + GameFileName))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(GameFilePath + "/" + GameFileName, FileMode.Open);
            GameDataModel saveData = (GameDataModel)bf.Deserialize(file);
            file.Close();

            // A save with no WorldName is treated as empty and replaced by defaults;
            // CreateDefaultGameData sets WorldName to Default, so its own saves pass this check.
            if (string.IsNullOrEmpty(saveData.WorldName))
            {
                CreateDefaultGameData();
            }
            else
            {
                 GameData = saveData;
            }
        }
        else
        {
           CreateDefaultGameData();
        }

        // Falls back to English when the save holds no language.
        if (string.IsNullOrEmpty(GameData.Language))
        {
            GameData.Language = "English";
        }

        // Balance values use a comma as the decimal separator, so with this format "1,5" parses as
        // 1.5.
        NumberFormatInfo nfi = new NumberFormatInfo();
        nfi.NumberDecimalSeparator = ",";

        // Balance values are applied only when BalanceReader has lines. The prestige, cargo and
        // bot tuning below is overwritten only while connected, while levels, balances and other
        // progress values in the save stay as they are.
        if (BalanceReader.balanceLines!=null)
        {
            if (BalanceReader.connected == true)
            {
                //Prestige
                string line15 = BalanceReader.balanceLines[14];
                string[] prestigeParse = System.Text.RegularExpressions.Regex.Split(line15, ";");
                GameData.PrestigeCost = double.Parse(prestigeParse[0], nfi);
                GameData.PrestigePointMultiplier = double.Parse(prestigeParse[1], nfi);
                GameData.PrestigeCostMultiplier = double.Parse(prestigeParse[2], nfi);
                // A level or point total of 0 is raised to 1. PrestigePoints is a factor in every
                // minerals-per-second figure, so 0 would stop all mining.
                if (GameData.PrestigeLevel == 0)
                {
                    GameData.PrestigeLevel = 1;
                }
                if (GameData.PrestigePoints == 0)
                {
                    GameData.PrestigePoints = 1;
                }

                //Cargo Data
                string line7 = BalanceReader.balanceLines[6];
                // Only the price and multiplier fields (0, 1, 3, 5, 7) are taken from the cargo
                // line. The saved transfer amount, speed and load speed are kept, as are the bots'
                // mining time and the planet manager cost below.
                string[] cargoParse = System.Text.RegularExpressions.Regex.Split(line7, ";");

                GameData.CargoInitialPrice = double.Parse(cargoParse[0], nfi);
                GameData.CargoCostMultiplier = float.Parse(cargoParse[1], nfi);
                GameData.CargoTransferAmountMultiplier = float.Parse(cargoParse[3], nfi);
                GameData.CargoSpeedMultiplier = float.Parse(cargoParse[5], nfi);
                GameData.CargoLoadSpeedMultiplier = float.Parse(cargoParse[7], nfi);

                //Bots Data
                string line10 = BalanceReader.balanceLines[9];
                string[] botsParse = System.Text.RegularExpressions.Regex.Split(line10, ";");

                GameData.BotsInitialPrice = double.Parse(botsParse[0], nfi);
                GameData.BotsCostMultiplier = float.Parse(botsParse[1], nfi);
                GameData.BotsDiggingSpeedMultiplier = float.Parse(botsParse[3], nfi);
                GameData.MineBotsVisibleRatio = double.Parse(botsParse[5], nfi);
                GameData.BotsLoadCapMultiplier = float.Parse(botsParse[6], nfi);

            }

            //GODADS

            if (GameHandler.instance.interstitialVersion == true)
            {
                string line17 = BalanceReader.balanceLines[16];
                string[] godadsParse = System.Text.RegularExpressions.Regex.Split(line17, ";");
                GameHandler.instance.adsInterval = float.Parse(godadsParse[0], nfi);
            }

            //Business and Managers Data 

            string line2 = BalanceReader.balanceLines[1];
            string[] businessParse = System.Text.RegularExpressions.Regex.Split(line2, ";");
            string line4 = BalanceReader.balanceLines[3];
            string[] newBusinessParse = System.Text.RegularExpressions.Regex.Split(line4, ";");

            if (GameData.Businesses.Count < 25)
            {
                for (int i = 15; i < 25; i++)
                {
                    GameData.Businesses.Add(new BusinessModel
                    {
                        Id = i + 1,
                        Name = "Fabric " + (i + 1),
                        BusinessCount = 0,
                        BonusGivingLevelBots = 0,
                        BotsProduced = 0,
                        ConveyerSpeed = 0,
                        TotalBundles = 1,
                        BaseCost = (GameData.Businesses[i - 1].BaseCost * double.Parse(newBusinessParse[0], nfi)),
                        CostMultiplier = float.Parse(businessParse[2], nfi),
                        TimerInSeconds = int.Parse(businessParse[3]),
                        AssemblingTimeMinus = float.Parse(businessParse[4], nfi),
                        BaseProfit = GameData.Businesses[i - 1].BaseProfit * double.Parse(newBusinessParse[1], nfi),
                        ProfitMultiplier = double.Parse(businessParse[6], nfi),
                    });
                    GameData.Managers.Add(new ManagerModel
                    {
                        BusinessId = i+1,
                        ManagerId = i+1,
                        Cost = GameData.Managers[i - 1].Cost * double.Parse(newBusinessParse[2], nfi)
                    });
                }
            }


            if (BalanceReader.connected==true)
            {
                for (int i = 0; i < 25; i++)
                {
                    if (i > 0)
                    {
                        GameData.Businesses[i].BaseCost = GameData.Businesses[i - 1].BaseCost * double.Parse(newBusinessParse[0], nfi);
                        GameData.Businesses[i].CostMultiplier = float.Parse(businessParse[2], nfi);
                        GameData.Businesses[i].AssemblingTimeMinus = float.Parse(businessParse[4], nfi);
                        GameData.Businesses[i].ProfitMultiplier = double.Parse(businessParse[6], nfi);
                    }
                    else
                    {
                        GameData.Businesses[i].BaseCost = double.Parse(businessParse[1], nfi);
                        GameData.Businesses[i].CostMultiplier = float.Parse(businessParse[2], nfi);
                        GameData.Businesses[i].AssemblingTimeMinus = float.Parse(businessParse[4], nfi);
                        GameData.Businesses[i].ProfitMultiplier = double.Parse(businessParse[6], nfi);
                    }

                }
            }

        }



        // A save with no recorded maximum takes the current planet number.
        if (GameData.MaxPlanetReached==0)
        {
            GameData.MaxPlanetReached = GameData.PlanetNr;
        }


        // The offline doubler is a factor in GetMoney, so 0 is raised to 1.
        if (GameData.OfflineX2Booster==0)
        {
            GameData.OfflineX2Booster = 1;
        }
        // TotalBoost is rebuilt as the sum of the chips marked boosted.
        int whatTotalBoostIs = 0;
        if (GameData.x50Chip.boosted == true)
        {
            whatTotalBoostIs += 50;
        }
        if (GameData.x10Chip.boosted == true)
        {
            whatTotalBoostIs += 10;
        }
        if (GameData.x4Chip.boosted == true)
        {
            whatTotalBoostIs += 4;
        }
        if (GameData.x2Chip.boosted == true)
        {
            whatTotalBoostIs += 2;
        }
        // Subtracting the difference sets TotalBoost to that sum, so with x50 and x2 boosted it
        // becomes 52 whatever was saved.
        GameData.TotalBoost -= (GameData.TotalBoost - whatTotalBoostIs);


        // IDLE TIME

        double timeDifferenceNotModif = (DateTime.Now - GameData.TimeStamp).TotalSeconds;
        // Offline time is capped at 2592000 seconds. OfflineMoney and GetBots loop once per second
        // over it, so the cap also bounds that work.
        double timeDifference;

        if (timeDifferenceNotModif > 2592000)
        {
            timeDifference = 2592000;    ///30days in seconds for offline earnings
        }
        else
        {
            timeDifference = timeDifferenceNotModif;

        }

        // Without a planet manager, the offline loop never ticks the chips or the mineral price
        // timer, so they are aged here by the whole gap at once. With one, OfflineMoney ticks them
        // second by second instead.
        if (!GameData.PlanetManager)
        {
            CheckTimersOfBoosters((float)timeDifference);
        }
        // The cargo speed timer is split the same way: the offline loop ticks it only when a cargo
        // manager exists.
        if (!GameData.CargoManager)
        {
            CheckTimeOfCargoBooster((float)timeDifference);
        }
        // Gaps under 10 seconds earn nothing offline. The same value is passed twice: the first
        // copy shrinks on each planet skip, while the second stays the full gap for the
        // welcome-back display.
        if (timeDifference >= 10)
        {
            OfflineMoney(timeDifference, timeDifference);
        }


        // Rows are spawned only after offline production has updated BotsProduced, and GameHandler
        // then receives the final values.
        LoadBusinesses();
        UpdateGameData();

        if (OnloadDataComplete != null)
        {
            OnloadDataComplete();
        }
    }

    /// <summary>
    /// Takes the elapsed seconds off the cargo speed doubler's timer, stopping at 0; it leaves
    /// DoubleCargoSpeed itself unchanged.
    /// </summary>
    private void CheckTimeOfCargoBooster(float diffInSeconds)
    {
        if (diffInSeconds > GameData.DoubleCargoSpeedTimer)
        {
            GameData.DoubleCargoSpeedTimer = 0;
        }
        else
        {
            GameData.DoubleCargoSpeedTimer = GameData.DoubleCargoSpeedTimer - diffInSeconds;
        }
    }

        /// <summary>
        /// Ages each chip and the mineral price timer by the elapsed seconds. A chip whose time is
        /// exceeded drops to 0 and, if active, its multiplier comes off TotalBoost. For example, an
        /// active x10 chip with 300 seconds left ends after a 500 second gap, and TotalBoost falls
        /// by 10.
        /// </summary>
        private void CheckTimersOfBoosters (float diffInSeconds)
        {
            if (diffInSeconds > GameData.x50Chip.time)
            {
                GameData.x50Chip.time = 0;
                if (GameData.x50Chip.boosted == true)
                {
                    GameData.x50Chip.boosted = false;
                    GameData.TotalBoost -= 50;
                }
            }
            else
            {
                GameData.x50Chip.time = GameData.x50Chip.time - diffInSeconds;
            }
            if (diffInSeconds > GameData.x10Chip.time)
            {
                GameData.x10Chip.time = 0;
                if (GameData.x10Chip.boosted == true)
                {
                    GameData.x10Chip.boosted = false;
                    GameData.TotalBoost -= 10;
                }
            }
            else
            {
                GameData.x10Chip.time = GameData.x10Chip.time - diffInSeconds;
            }
            if (diffInSeconds > GameData.x4Chip.time)
            {
                GameData.x4Chip.time = 0;
                if (GameData.x4Chip.boosted == true)
                {
                    GameData.x4Chip.boosted = false;
                    GameData.TotalBoost -= 4;
                }
            }
            else
            {
                GameData.x4Chip.time = GameData.x4Chip.time - diffInSeconds;
            }
            if (diffInSeconds > GameData.x2Chip.time)
            {
                GameData.x2Chip.time = 0;
                if (GameData.x2Chip.boosted == true)
                {
                    GameData.x2Chip.boosted = false;
                    GameData.TotalBoost -= 2;
                }
            }
            else
            {
                GameData.x2Chip.time = GameData.x2Chip.time - diffInSeconds;
            }
            if (diffInSeconds > GameData.DoubleMineralsPriceTimer)
            {
                GameData.DoubleMineralsPriceTimer = 0;
            }
            else
            {
                GameData.DoubleMineralsPriceTimer = GameData.DoubleMineralsPriceTimer - diffInSeconds;
            }
        }


    /// <summary>
    /// Clears PlayerPrefs, saves, deletes the save file and reloads scene 0. After the reload, Load
    /// finds no file and builds defaults.
    /// </summary>
    public void ResetGame()
    {
        PlayerPrefs.DeleteAll();
        Save();
        if (File.Exists(GameFilePath + "/" + GameFileName))
        {
            File.Delete(GameFilePath + "/" + GameFileName);
            // Set after the delete, so the Save that OnDisable runs while the old scene unloads is
            // skipped and the file stays deleted.
            gameIsReseted = true;
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        }
    }

    /// <summary>
    /// Simulates the absence one second at a time and credits its income. Cargo moves bots from
    /// businesses to the planet only with a cargo manager, and minerals earn money only with a
    /// planet manager; with neither, nothing happens. When the planet empties and skips remain, the
    /// next planet is set up and the method calls itself for the unused seconds, adding to the same
    /// money total. The last call in the chain shows or adds that total.
    /// </summary>
    private void OfflineMoney(double idleTime, double idleTimeNotModded)
    {
        // Production is simulated once for the whole gap. GetBots adds every second's output to
        // BotsProduced and returns the total, so dividing by the gap gives a per-second average
        // that recursive calls reuse.
        if (planetWasSkippedByBooster == false)
        {
            fabricsOneSec = (GetBots(idleTime)) / idleTime;  //fab per sec
        }
        // An empty planet earns nothing, and this return happens before any income is shown.
        if (GameData.MineralsLeftInPlanet<=0)
        {
            return;
        }
        double timeOfCargoWork = 0;
        double botsInBusinesses = 0;
        double secondsPassed = 0;
        double secondsMined = 0;

        if (GameData.CargoManager || GameData.PlanetManager)
        {

            int loadingBusinesses = 0;
            double botsDeliveredPerSecond = 0;
            double botsInCargo = 0;
            foreach (BusinessModel bussines in GameData.Businesses)
            {
                botsInBusinesses += bussines.BotsProduced;
                if ((bussines.BusinessCount > 0) && (bussines.BotsProduced < GameData.CargoTransferAmount))
                {
                    loadingBusinesses++;
                }
            }
            // One more stop is counted unless every business is already loading; with 3 of 5
            // loading, the trip is timed for 4.
            if (loadingBusinesses < GameData.Businesses.Count)
            {
                loadingBusinesses++;
            }

            // Same trip formula as the notification forecast in OnDisable.
            timeOfCargoWork = ((GameData.CargoTransferAmount / GameData.CargoLoadSpeed) * 2) + (4.305f / GameData.CargoSpeed * (loadingBusinesses - 1)) + 2.625f / GameData.CargoSpeed + 3.6f / GameData.CargoSpeed + 2.1f / GameData.CargoSpeed + 8.25f / GameData.CargoSpeed + ((0.8f * (loadingBusinesses - 1)) * 1.5f / GameData.CargoSpeed);
            if (GameData.CargoManager)
            {
                // Counts whole cargo trips in the gap using the doubler's value at the start: 3600
                // seconds with 15.05 second trips at speed 1 adds 239.
                GameData.ActiveBots += (int)(idleTime / (timeOfCargoWork / GameData.DoubleCargoSpeed));
            }
            // The per-bot mining rate is fixed for the whole loop, because load cap, prestige
            // points and mining time do not change inside it.
            double mineralsMinedInSecond = GameData.BotsLoadCap * GameData.PrestigePoints / GameData.BotsMiningTime;
            while (secondsPassed < idleTime)
            {
                // Without a cargo manager, botsDeliveredPerSecond stays 0, so no bots reach the
                // planet. The divisor follows DoubleCargoSpeed, so delivery halves once the
                // doubler expires mid-loop.
                if (GameData.CargoManager)
                {
                    botsDeliveredPerSecond = GameData.CargoTransferAmount / (timeOfCargoWork / GameData.DoubleCargoSpeed);
                }

                // Bots landing each second are capped by both the production average and the cargo
                // capacity.
                if (botsDeliveredPerSecond > fabricsOneSec)
                {
                    botsInCargo = fabricsOneSec;
                }
                else
                {
                    botsInCargo = botsDeliveredPerSecond;
                }
                if (GameData.PlanetManager)
                {
                    // A second is mined only if the planet still holds more than the bots take in
                    // it. That second's income comes from GetMoney with the current bot count and
                    // boosts, before the minerals are removed.
                    if (GameData.MineralsLeftInPlanet - (mineralsMinedInSecond * GameData.BotsInPlanet) > 0)
                    {
                        //Change planet minerals left, add money
                        money += GetMoney();
                        GameData.MineralsLeftInPlanet -= mineralsMinedInSecond * GameData.BotsInPlanet;

                        //assing bots to new planet

                        if (GameData.CargoManager)
                        {
                            GameData.BotsInPlanet += botsInCargo;

                            double botsToTake = botsInCargo;
                            // Delivered bots are taken from business stock, starting with the last
                            // business. Taking 5 from a last business holding 3 and one before it
                            // holding 10 leaves 0 and 8.
                            for (int i = (GameData.Businesses.Count - 1); i >= 0; i--)
                            {
                                if (botsToTake >= GameData.Businesses[i].BotsProduced)
                                {
                                    botsToTake -= GameData.Businesses[i].BotsProduced;
                                    GameData.Businesses[i].BotsProduced = 0;
                                }
                                else
                                {
                                    GameData.Businesses[i].BotsProduced -= botsToTake;
                                    botsToTake = 0;
                                }
                                if (botsToTake == 0) { break; }
                            }
                        }
                        secondsMined++;
                    }
                    else
                    {
                        // Once the planet cannot cover a second, it is marked empty. Without skips
                        // the loop keeps running so timers still tick, but no more minerals are
                        // mined, no income is earned and no bots are delivered.
                        GameData.MineralsLeftInPlanet = 0;
                        if (GameData.SkipPlanets > 0) { break; } // the skip's recursion counts the rest of the time
                    }
                }
                else
                {
                    // Without a planet manager there is no income, but cargo still moves bots to
                    // the planet while it has minerals.
                    if (GameData.MineralsLeftInPlanet > 0)
                    {
                        //assing bots to new planet
                        if (GameData.CargoManager)
                        {
                            GameData.BotsInPlanet += botsInCargo;

                            double botsToTake = botsInCargo;
                            for (int i = (GameData.Businesses.Count - 1); i >= 0; i--)
                            {
                                if (botsToTake >= GameData.Businesses[i].BotsProduced)
                                {
                                    botsToTake -= GameData.Businesses[i].BotsProduced;
                                    GameData.Businesses[i].BotsProduced = 0;
                                }
                                else
                                {
                                    GameData.Businesses[i].BotsProduced -= botsToTake;
                                    botsToTake = 0;
                                }
                                if (botsToTake == 0) { break; }
                            }
                        }
                    }
                }

                // This timer drops by one per simulated second only while its doubler is active;
                // reaching 0 turns the factor back to 1 for the rest of the loop.
                if (GameData.CargoManager && GameData.DoubleCargoSpeed == 2)
                {
                    GameData.DoubleCargoSpeedTimer -= 1;
                    if (GameData.DoubleCargoSpeedTimer <= 0)
                    {
                        GameData.DoubleCargoSpeed = 1;
                    }
                }
                if (GameData.PlanetManager)
                {
                    if (GameData.DoubleMineralsPrice == 2)
                    {
                        GameData.DoubleMineralsPriceTimer -= 1;
                        if (GameData.DoubleMineralsPriceTimer <= 0)
                        {
                            GameData.DoubleMineralsPrice = 1;
                        }
                    }

                    // Chip timers tick only while some boost is active, and each chip that runs
                    // out removes its own multiplier from TotalBoost.
                    if (GameData.TotalBoost > 0)
                    {
                        if (GameData.x2Chip.time > 0)
                        {
                            GameData.x2Chip.time -= 1;
                            if (GameData.x2Chip.time <= 0)
                            {
                                GameData.x2Chip.boosted = false;
                                GameData.TotalBoost -= 2;
                            }
                        }
                        if (GameData.x4Chip.time > 0)
                        {
                            GameData.x4Chip.time -= 1;
                            if (GameData.x4Chip.time <= 0)
                            {
                                GameData.x4Chip.boosted = false;
                                GameData.TotalBoost -= 4;
                            }
                        }
                        if (GameData.x10Chip.time > 0)
                        {
                            GameData.x10Chip.time -= 1;
                            if (GameData.x10Chip.time <= 0)
                            {
                                GameData.x10Chip.boosted = false;
                                GameData.TotalBoost -= 10;
                            }
                        }
                        if (GameData.x50Chip.time > 0)
                        {
                            GameData.x50Chip.time -= 1;
                            if (GameData.x50Chip.time <= 0)
                            {
                                GameData.x50Chip.boosted = false;
                                GameData.TotalBoost -= 50;
                            }
                        }
                    }
                }
                secondsPassed++;
            }
        }
        else
        {
            Debug.Log("No managers");
            return;
        }
        if (GameData.MineralsLeftInPlanet <= 0)
        {

            // With a planet manager and a skip left, an emptied planet is replaced. Bots start at
            // 0, the new size is the old maximum times the multiplier, and the unused time is
            // simulated on it.
            if (GameData.SkipPlanets > 0 && GameData.PlanetManager == true)
            {
                GameData.BotsInPlanet = 0;
                GameData.PlanetMineralsMax *= GameData.PlanetMineralsMaxMultiplier;
                GameData.PlanetNr += 1;
                if (GameData.PlanetNr > GameData.MaxPlanetReached)
                {
                    GameData.MaxPlanetReached = GameData.PlanetNr;
                }

                GameData.MineralsLeftInPlanet = GameData.PlanetMineralsMax;
                // Picture ids cycle from 0 to 4, with 4 wrapping to 0.
                if (GameData.CurrentPlanetPictureId + 1 > 4)
                {
                    GameData.CurrentPlanetPictureId = 0;
                }
                else
                {
                    GameData.CurrentPlanetPictureId += 1;
                }

                //recursion for skip
                double newTime = idleTime;
                // Only mined seconds are subtracted, so if 2000 of 3600 seconds were mined, the
                // next planet gets 1600. idleTimeNotModded is passed on unchanged.
                newTime -= secondsMined;
                GameData.SkipPlanets -= 1;
                planetWasSkippedByBooster = true;
                OfflineMoney(newTime, idleTimeNotModded);
            }
            else if (GameData.PlanetManager == true)
            {
                planetWasSkippedByBooster = false;
                // Gaps of a minute or more hand the accumulated total to the welcome-back screen
                // instead of adding it here; shorter gaps add it to the balance directly.
                if (idleTimeNotModded >= 60)
                {
                    GameUI.instance.WelcomeBack(idleTimeNotModded, money);
                }
                else
                {
                    GameData.CurrentBalanceOfMoney += money;
                }
            }

        }
        else
        {
            // Same reporting as above for the case where the planet still has minerals left.
            planetWasSkippedByBooster = false;
            if (GameData.PlanetManager == true)
            {
                if (idleTimeNotModded >= 60)
                {
                    GameUI.instance.WelcomeBack(idleTimeNotModded, money);
                }
                else
                {
                    GameData.CurrentBalanceOfMoney += money;
                }
            }

        }
    }

    /// <summary>
    /// Runs the businesses' production for every second of the gap, adding each second's bots to
    /// that business's BotsProduced and to the returned total; only businesses with a manager
    /// produce. With DoubleFabrics at 2 and 30 seconds on its timer, a business making 0.5 per
    /// second makes 1 per second for 30 seconds and then 0.5, so 100 seconds total 65.
    /// </summary>
    private double GetBots(double idleTime)
    {
        double botsTotal = 0;
        // A fractional gap rounds up in passes, so 2.5 seconds runs the loop 3 times.
        for (double i = 0; idleTime > i; i++)
        {
            foreach (BusinessModel business in GameData.Businesses)
            {
                if (business.ManagerUnlocked == true)
                {
                    double botsMade = (business.BaseProfit * business.TotalBundles * GameData.DoubleFabrics) / business.TimerInSeconds;
                    business.BotsProduced += botsMade;
                    botsTotal += botsMade;
                }
            }
            if (GameData.DoubleFabrics == 2)
            {
                GameData.DoubleFabricsTimer -= 1;
                if (GameData.DoubleFabricsTimer <= 0)
                {
                    GameData.DoubleFabrics = 1;
                }
            }
        }
        return botsTotal;
    }

    /// <summary>
    /// Money earned in one second: minerals per bot-second, times mineral price, times bots on the
    /// planet, times the offline and mineral price doublers. TotalBoost multiplies only when above
    /// 0, so having no active chip gives a factor of 1 rather than 0. For example, 0.1 × 1 × 10
    /// bots gives 1 per second, or 12 with a TotalBoost of 12.
    /// </summary>
    public double GetMoney()
    {
        double mineralsMinedInSecond = GameData.BotsLoadCap * GameData.PrestigePoints / GameData.BotsMiningTime;
        if (GameData.TotalBoost > 0)
        {
            return (mineralsMinedInSecond * GameData.PlanetMineralsPrice * GameData.BotsInPlanet) * GameData.TotalBoost * GameData.OfflineX2Booster * GameData.DoubleMineralsPrice;
        }
        else
        {
            return (mineralsMinedInSecond * GameData.PlanetMineralsPrice * GameData.BotsInPlanet) * GameData.OfflineX2Booster * GameData.DoubleMineralsPrice;
        }
    }
    /// <summary>
    /// Spawns one row under BusinessPanel for each business, but only when the ListPanel-tagged
    /// object has no BusinessHandler yet. Load runs again on every resume, and this check keeps the
    /// rows from being duplicated.
    /// </summary>
    private void LoadBusinesses()
    {
        // Only the first business not yet bought shows its buy price. Every other row, owned or
        // not, gets the quoted name and Locked on its purchase panel.
        bool firstLockedBusinessLoaded = false;
        //create business objects and assign managers
        if (GameObject.FindGameObjectWithTag("ListPanel").GetComponentsInChildren<BusinessHandler>().Length == 0)
        {
            foreach (BusinessModel business in GameData.Businesses)
            {
                newBusiness = Instantiate(BusinessPrefab);
                newBusiness.name = "BusinessPrefab";
                BusinessHandler newBH = newBusiness.GetComponent<BusinessHandler>();
                // The row works on the model object taken from GameData.Businesses;
                // CollectDataToSave later reads BusinessInfo back from these handlers.
                newBH.BusinessInfo = business;

                LoadManagers(newBH);

                var newCost = newBusiness.transform.Find("PurchasePanel/Image/BuyBusinessButton/StoreCostText").GetComponent<UnityEngine.UI.Text>();


                var newName = newBusiness.transform.Find("PurchasedPanel/StoreNameText").GetComponent<UnityEngine.UI.Text>();
                newName.text = business.Name;

                newName = newBusiness.transform.Find("PurchasePanel/Image/BuyBusinessButton/StoreNameText").GetComponent<UnityEngine.UI.Text>();
                //first time
                if (newBH.BusinessInfo.BusinessCount == 0 && firstLockedBusinessLoaded == false)
                {

                    newCost.text = MoneyFormat.Default(business.BaseCost);
                    newName.text = "Buy \"" + business.Name + "\"";
                    firstLockedBusinessLoaded = true;
                }
                else
                {
                    newName.text = "\"" + business.Name + "\"";
                    newCost.text = "Locked";
                }


                // Passing false for worldPositionStays keeps the prefab's local layout under the
                // panel.
                newBusiness.transform.SetParent(BusinessPanel.transform, false);
            }
        }

    }
    //Create managers for every businesses spawned
    private void LoadManagers(BusinessHandler business)
    {
        // Gives the row's BusinessUI the manager prefab when a manager model exists for its
        // business Id; a business with no manager entry gets none.
        foreach (var managers in GameData.Managers.Where(t => t.BusinessId == business.BusinessInfo.Id))
        {
            BusinessUI businessUIComponent = business.GetComponent<BusinessUI>();
            businessUIComponent.Manager = ManagerPrefab;

        }
    }
    /// <summary>
    /// Pushes every GameData value into GameHandler through its setters, the reverse of
    /// CollectDataToSave; the money balance is set last.
    /// </summary>
    public void UpdateGameData()
    {

        GameHandler.instance.SetBotsInPlanets(GameData.BotsInPlanet);
        GameHandler.instance.SetLanguage(GameData.Language);
        GameHandler.instance.SetMaxCargoTransfer(GameData.CargoTransferAmount);
        GameHandler.instance.SetCargoSpeed(GameData.CargoSpeed);
        GameHandler.instance.SetCargoLoadSpeed(GameData.CargoLoadSpeed);
        GameHandler.instance.SetCargoLevel(GameData.CargoLevel);
        GameHandler.instance.SetCargoBonusGivingLevelIndex(GameData.BonusGivingLevelIndexCargo);
        GameHandler.instance.SetCargoCostMultiplier(GameData.CargoCostMultiplier);
        GameHandler.instance.SetCargoInitialPrice(GameData.CargoInitialPrice);
        GameHandler.instance.CargoManagerChange(GameData.CargoManager);
        GameHandler.instance.SetCargoManagerPrice(GameData.CargoManagerPrice);
        GameHandler.instance.SetCargoLoadSpeedMultiplier(GameData.CargoLoadSpeedMultiplier);
        GameHandler.instance.SetCargoSpeedMultiplier(GameData.CargoSpeedMultiplier);
        GameHandler.instance.SetCargoTransferAmountMultiplier(GameData.CargoTransferAmountMultiplier);
        GameHandler.instance.SetCargoBonusArray(GameData.BonusGiverCargo);

        GameHandler.instance.SetPlanetLevel(GameData.PlanetMineralsMax);
        GameHandler.instance.SetPlanetLevelMultiplier(GameData.PlanetMineralsMaxMultiplier);
        GameHandler.instance.SetCurrentPlanetMinerals(GameData.MineralsLeftInPlanet);
        GameHandler.instance.SetPlanetMineralsPrice(GameData.PlanetMineralsPrice);
        GameHandler.instance.PlanetManagerChange(GameData.PlanetManager);
        GameHandler.instance.SetPlanetManagerPrice(GameData.PlanetManagerCost);

        GameHandler.instance.SetMineBotsVisibleRatio(GameData.MineBotsVisibleRatio);
        GameHandler.instance.SetBotsDiggingSpeed(GameData.BotsMiningTime);
        GameHandler.instance.SetBotsDiggingSpeedDisplay(GameData.BotsDigSpeedForDisplay);
        GameHandler.instance.SetBotsMoveSpeed(GameData.BotsMovingSpeed);
        GameHandler.instance.SetBotsBonusLevelIndex(GameData.BotsBonusLevel);
        GameHandler.instance.SetBotsLevel(GameData.BotsLevel);
        GameHandler.instance.SetBotsCostMultiplier(GameData.BotsCostMultiplier);
        GameHandler.instance.SetBotsInitialPrice(GameData.BotsInitialPrice);
        GameHandler.instance.SetBotsAnimationSpeedMultiplier(GameData.BotsAnimationSpeedMultiplier);
        GameHandler.instance.SetBotsLoadCap(GameData.BotsLoadCap);
        GameHandler.instance.SetBotsCapMultiplier(GameData.BotsLoadCapMultiplier);
        GameHandler.instance.SetBotsDiggingSpeedMultiplier(GameData.BotsDiggingSpeedMultiplier);

        GameHandler.instance.SetPlanetNr(GameData.PlanetNr);
        GameHandler.instance.SetCurrentPlanetPictureId(GameData.CurrentPlanetPictureId);
        GameHandler.instance.SetPlanetBonusArray(GameData.BonusGiverPlanet);

        GameHandler.instance.SetSuperCash(GameData.SuperCashBalance);
        GameHandler.instance.SetChipsList(GameData.Chips);
        GameHandler.instance.Setx2Chip(GameData.x2Chip);
        GameHandler.instance.Setx4Chip(GameData.x4Chip);
        GameHandler.instance.Setx10Chip(GameData.x10Chip);
        GameHandler.instance.Setx50Chip(GameData.x50Chip);
        GameHandler.instance.Setx2IncomeBooster(GameData.IncomeX2Booster);
        GameHandler.instance.SetOfflineX2Booster(GameData.OfflineX2Booster);
        GameHandler.instance.SetTotalBoost(GameData.TotalBoost);
        GameHandler.instance.SetSkipPlanetBool(GameData.SkipOnePlanet);
        GameHandler.instance.SetSkipPlanets(GameData.SkipPlanets);

        GameHandler.instance.SetDoubleCargoSpeed(GameData.DoubleCargoSpeed);
        GameHandler.instance.SetDoubleCargoTimer(GameData.DoubleCargoSpeedTimer);
        GameHandler.instance.SetDoubleFabrics(GameData.DoubleFabrics);
        GameHandler.instance.SetDoubleFabricsTimer(GameData.DoubleFabricsTimer);
        GameHandler.instance.SetDoubleMineralsPrice(GameData.DoubleMineralsPrice);
        GameHandler.instance.SetDoubleMineralsTimer(GameData.DoubleMineralsPriceTimer);
        GameHandler.instance.SetTutorialWatched(GameData.TutorialWatched);
        GameHandler.instance.SetTimeStampDailyDelivery(GameData.TimeStampDailyDelivery);
        GameHandler.instance.SetTimeStampGift(GameData.TimeStampGift);
        GameHandler.instance.SetTimeStampPremiumDelivery(GameData.TimeStampPremiumDelivery);
        GameHandler.instance.SetDaysLeftDailyDelivery(GameData.DaysLeftDailyDelivery);
        GameHandler.instance.SetPremiumDeliveryCash(GameData.PremiumDeliveryCash);
        GameHandler.instance.SetDailyDeliveryCash(GameData.DailyDeliveryCash);
        GameHandler.instance.SetDaysLeftPremiumDelivery(GameData.DaysLeftPremiumDelivery);

        GameHandler.instance.SetRewardedNr(GameData.RewardNr);

        GameHandler.instance.SetPrestigeCost(GameData.PrestigeCost);
        GameHandler.instance.SetPrestigePoints(GameData.PrestigePoints);
        GameHandler.instance.SetPrestigeShown(GameData.PrestigeShown);
        GameHandler.instance.SetPrestigeCostMultiplier(GameData.PrestigeCostMultiplier);
        GameHandler.instance.SetPresitgePointsMultipler(GameData.PrestigePointMultiplier);
        GameHandler.instance.SetPrestigeLevel(GameData.PrestigeLevel);


        GameHandler.instance.SetPlayerWorth(GameData.PlayerWorth);
        GameHandler.instance.SetMaxPlanet(GameData.MaxPlanetReached);

        GameHandler.instance.SetRateUsLevel(GameData.RateUsLevel);

        GameHandler.instance.SetActiveBots(GameData.ActiveBots);
        GameHandler.instance.SetRatedBool(GameData.Rated);
        GameHandler.instance.SetNotificationsEnabled(GameData.NotificationsEnabled);
        GameHandler.instance.SetMoneyBalance(GameData.CurrentBalanceOfMoney);
    }


    private void CreateDefaultGameData()
    {

        GameData = new GameDataModel
        {
            WorldName = "Default",
            CurrencyName = "Dollars",
            CurrentBalanceOfMoney = 1,

            //Cargo Prefab
            CargoTransferAmount = 100,
            CargoLoadSpeed = 50,
            CargoSpeed = 1.5f,

            //Bot Prefab
            BotsInPlanet = 1,

            //Planets Prefab    
            PlanetMineralsMax = 100000,
            PlanetMineralsMaxMultiplier = 10,
            MineralsLeftInPlanet = 100000,
            PlanetMineralsPrice = 1,
            PlanetNr = 1,
            CurrentPlanetPictureId = 0,
            //UPGRADEPANEL 
            // Cargo Upgrades
            CargoLevel = 1,
            CargoCostMultiplier = 1.18f,
            CargoInitialPrice = 100,

            BonusGivingLevelIndexCargo = 0,

            //Bot Upgrades
            BotsMiningTime = 10,
            BotsDigSpeedForDisplay = 1,
            BotsMovingSpeed = 2,
            BotsBonusLevel = 0,
            BotsLevel = 1,

            //SuperCash
            SuperCashBalance = 5,

            //Animations
            BotsAnimationSpeedMultiplier = 1,

            // LOAD CAP
            BotsLoadCap = 1,
            BotsLoadCapMultiplier = 0.2f,

            //Managers
            CargoManager = false,
            PlanetManager = false,

            //Bots Upgrades
            BotsCostMultiplier = 1.18f,
            BotsInitialPrice = 10,

            // GOD ADS

            TotalBoost = 0,

            SkipOnePlanet = false,

            DoubleCargoSpeed = 1,
            DoubleCargoSpeedTimer = 0,

            DoubleFabrics = 1,
            DoubleFabricsTimer = 0,

            DoubleMineralsPrice = 1,
            DoubleMineralsPriceTimer = 0,


            IncomeX2Booster = 1,
            OfflineX2Booster = 1,
            RewardNr = 0,
            DaysLeftDailyDelivery = 0,
            DaysLeftPremiumDelivery = 0,

            //stuff
            TutorialWatched = false,
            RateUsLevel = 4,
            MaxPlanetReached = 1,
            PrestigeCost = 100000,
            PrestigePoints = 1,
            NotificationsEnabled = true,
            PrestigeShown = false,

            PlayerWorth = 0,

            BonusGiverCargo = new int[]
            {
                10,
                25,
                50,
                100,
                150,
                200,
                250
            },
            BonusGiverPlanet = new int[]
            {
                10,
                25,
                50,
                100,
                150,
                250
            },

            TimeStampGift = DateTime.Now,
            TimeStampDailyDelivery = DateTime.Now,
            TimeStampPremiumDelivery = DateTime.Now,
            TimeStamp = DateTime.Now,

            x2Chip = new ChipsModel
            {
                xWhat = 2,
                time = 0,
                boosted = false
            },
            x4Chip = new ChipsModel
            {
                xWhat = 4,
                time = 0,
                boosted = false
            },
            x10Chip = new ChipsModel
            {
                xWhat = 10,
                time = 0,
                boosted = false
            },
            x50Chip = new ChipsModel
            {
                xWhat = 50,
                time = 0,
                boosted = false
            },


            //new settings
            GameSettings = new GameSettingModel
            {
                Music = true,
                SoundFx = true,
                Notifications = true
            }
        };
        // Both lists start empty, so the loop below fills them from index 0 and each entry can
        // read the one before it.
        GameData.Businesses = new List<BusinessModel>();
        GameData.Managers = new List<ManagerModel>();
        //Business
        NumberFormatInfo nfi = new NumberFormatInfo();
        nfi.NumberDecimalSeparator = ",";

        string line2 = BalanceReader.balanceLines[1];
        string[] businessParse = System.Text.RegularExpressions.Regex.Split(line2, ";");
        string line4 = BalanceReader.balanceLines[3];
        string[] newBusinessParse = System.Text.RegularExpressions.Regex.Split(line4, ";");

            for (int i = 0; i < 25; i++)
            {
                if (i > 0)
                {
                    GameData.Businesses.Add(new BusinessModel()
                    {
                        Id = i + 1,
                        Name = "Business " + (i + 1),
                        BusinessCount = 0,
                        BonusGivingLevelBots = 0,
                        BotsProduced = 0,
                        ConveyerSpeed = 0,
                        TotalBundles = 1,
                        BaseCost = (GameData.Businesses[i - 1].BaseCost * double.Parse(newBusinessParse[0], nfi)),
                        CostMultiplier = float.Parse(businessParse[2], nfi), 
                        TimerInSeconds = int.Parse(businessParse[3]),
                        AssemblingTimeMinus = float.Parse(businessParse[4], nfi),
                        BaseProfit = GameData.Businesses[i - 1].BaseProfit * double.Parse(newBusinessParse[1], nfi),
                        ProfitMultiplier = double.Parse(businessParse[6], nfi),




                    });
                    GameData.Managers.Add(new ManagerModel
                    {
                        BusinessId = i + 1,
                        ManagerId = i + 1,
                        Cost = GameData.Managers[i - 1].Cost * double.Parse(newBusinessParse[2], nfi)
                    });
                }
                else
                {
                    GameData.Businesses.Add(new BusinessModel()
                    {
                        Id = i + 1,
                        Name = "Business " + (i + 1),
                        BusinessCount = 0,
                        BonusGivingLevelBots = 0,
                        BotsProduced = 0,
                        ConveyerSpeed = 0,
                        TotalBundles = 1,
                        BaseCost = double.Parse(businessParse[1], nfi),
                        CostMultiplier = float.Parse(businessParse[2], nfi), 
                        TimerInSeconds = int.Parse(businessParse[3]),
                        AssemblingTimeMinus = float.Parse(businessParse[4], nfi),
                        BaseProfit = double.Parse(businessParse[5], nfi),
                        ProfitMultiplier = double.Parse(businessParse[6], nfi),


                    });
                    GameData.Managers.Add(new ManagerModel
                    {
                        BusinessId = i + 1,
                        ManagerId = i + 1,
                        Cost = double.Parse(businessParse[7], nfi)
                    });
                }

            }

            //Cargo Data

            string line7 = BalanceReader.balanceLines[6];
            string[] cargoParse = System.Text.RegularExpressions.Regex.Split(line7, ";");

            // The cargo line gives pairs of starting value and per-level multiplier for price,
            // transfer amount, speed and load speed, followed by the manager price in field 8.
            GameData.CargoInitialPrice = double.Parse(cargoParse[0], nfi);
            GameData.CargoCostMultiplier = float.Parse(cargoParse[1], nfi);

            GameData.CargoTransferAmount = double.Parse(cargoParse[2]);
            GameData.CargoTransferAmountMultiplier = float.Parse(cargoParse[3], nfi);

            GameData.CargoSpeed = float.Parse(cargoParse[4],nfi);
            GameData.CargoSpeedMultiplier = float.Parse(cargoParse[5], nfi);

            GameData.CargoLoadSpeed = float.Parse(cargoParse[6], nfi);
            GameData.CargoLoadSpeedMultiplier = float.Parse(cargoParse[7], nfi);

            GameData.CargoManagerPrice = double.Parse(cargoParse[8], nfi);

            //Bots Data
             string line10 = BalanceReader.balanceLines[9];
        // The bot line gives price, cost multiplier, mining time, digging multiplier, planet
        // manager cost, visible ratio and load cap multiplier, in that field order.
        string[] botsParse = System.Text.RegularExpressions.Regex.Split(line10, ";");

            GameData.BotsInitialPrice = double.Parse(botsParse[0], nfi);
            GameData.BotsCostMultiplier = float.Parse(botsParse[1], nfi);

            GameData.BotsMiningTime = float.Parse(botsParse[2], nfi);
            GameData.BotsDiggingSpeedMultiplier = float.Parse(botsParse[3], nfi);

            GameData.PlanetManagerCost = double.Parse(botsParse[4], nfi);

            GameData.MineBotsVisibleRatio = double.Parse(botsParse[5], nfi);

            GameData.BotsLoadCapMultiplier = float.Parse(botsParse[6], nfi);

            // The planet line gives the first planet's size, the growth factor per planet and the
            // starting money.
            string line13 = BalanceReader.balanceLines[12];
            string[] planetParse = System.Text.RegularExpressions.Regex.Split(line13, ";");


        GameData.PlanetMineralsMax = double.Parse(planetParse[0], nfi);
            GameData.PlanetMineralsMaxMultiplier = double.Parse(planetParse[1], nfi);

            GameData.CurrentBalanceOfMoney = double.Parse(planetParse[2], nfi);

            // The first planet starts full.
            GameData.MineralsLeftInPlanet = GameData.PlanetMineralsMax;

    }

}
