/*
 * Plain serializable data for a saved game: balances, timestamps, cargo, bot, planet, chip,
 * booster and prestige values, settings, and lists of factories and managers. The classes hold no
 * logic. BusinessHandler takes its own BusinessModel from Businesses and reads and writes its
 * level, bundles, timer and bot count in place. Because [Serializable] formatters store fields,
 * each auto-property is stored under its compiler-generated backing-field name. Renaming a
 * property or changing its type can therefore make older saved data unreadable.
 */
using System;
using System.Collections.Generic;

// Save data written by PersistData with BinaryFormatter; types follow GameHandler's setters.
[Serializable]
public class GameDataModel
{
    public string WorldName { get; set; }
    public string CurrencyName { get; set; }
    public string Language { get; set; }
    public GameSettingModel GameSettings { get; set; }

    public double CurrentBalanceOfMoney { get; set; }
    public double SuperCashBalance { get; set; }
    public double PlayerWorth { get; set; }

    public DateTime TimeStamp { get; set; }
    public DateTime TimeStampGift { get; set; }
    public DateTime TimeStampDailyDelivery { get; set; }
    public DateTime TimeStampPremiumDelivery { get; set; }
    public int DaysLeftDailyDelivery { get; set; }
    public int DaysLeftPremiumDelivery { get; set; }
    public double DailyDeliveryCash { get; set; }
    public double PremiumDeliveryCash { get; set; }

    // Cargo
    public double CargoTransferAmount { get; set; }
    public float CargoTransferAmountMultiplier { get; set; }
    public float CargoSpeed { get; set; }
    public float CargoSpeedMultiplier { get; set; }
    public float CargoLoadSpeed { get; set; }
    public float CargoLoadSpeedMultiplier { get; set; }
    public int CargoLevel { get; set; }
    public int BonusGivingLevelIndexCargo { get; set; }
    public double CargoInitialPrice { get; set; }
    public float CargoCostMultiplier { get; set; }
    public bool CargoManager { get; set; }
    public double CargoManagerPrice { get; set; }
    public int[] BonusGiverCargo { get; set; }

    // Bots
    public double BotsInPlanet { get; set; }
    public int ActiveBots { get; set; }
    public double BotsMovingSpeed { get; set; }
    public float BotsMiningTime { get; set; }
    public double BotsDigSpeedForDisplay { get; set; }
    public int BotsLevel { get; set; }
    public int BotsBonusLevel { get; set; }
    public double BotsInitialPrice { get; set; }
    public float BotsCostMultiplier { get; set; }
    public float BotsAnimationSpeedMultiplier { get; set; }
    public float BotsDiggingSpeedMultiplier { get; set; }
    public double MineBotsVisibleRatio { get; set; }
    public float BotsLoadCap { get; set; }
    public float BotsLoadCapMultiplier { get; set; }

    // Planet
    public double PlanetMineralsMax { get; set; }
    public double PlanetMineralsMaxMultiplier { get; set; }
    public double MineralsLeftInPlanet { get; set; }
    public float PlanetMineralsPrice { get; set; }
    public bool PlanetManager { get; set; }
    public double PlanetManagerCost { get; set; }
    public int PlanetNr { get; set; }
    public int MaxPlanetReached { get; set; }
    public int CurrentPlanetPictureId { get; set; }
    public int[] BonusGiverPlanet { get; set; }

    // Chips and boosters
    public List<ChipsModel> Chips { get; set; }
    public ChipsModel x2Chip { get; set; }
    public ChipsModel x4Chip { get; set; }
    public ChipsModel x10Chip { get; set; }
    public ChipsModel x50Chip { get; set; }
    public int TotalBoost { get; set; }
    public float DoubleMineralsPriceTimer { get; set; }
    public double DoubleMineralsPrice { get; set; }
    public float DoubleFabricsTimer { get; set; }
    public double DoubleFabrics { get; set; }
    public float DoubleCargoSpeedTimer { get; set; }
    public float DoubleCargoSpeed { get; set; }
    public double OfflineX2Booster { get; set; }
    public double IncomeX2Booster { get; set; }
    public bool SkipOnePlanet { get; set; }
    public int SkipPlanets { get; set; }
    public int RewardNr { get; set; }

    // Prestige and the rest
    public bool PrestigeShown { get; set; }
    public double PrestigePoints { get; set; }
    public double PrestigeCost { get; set; }
    public double PrestigeCostMultiplier { get; set; }
    public double PrestigePointMultiplier { get; set; }
    public double PrestigeLevel { get; set; }
    public bool TutorialWatched { get; set; }
    public int RateUsLevel { get; set; }
    public bool Rated { get; set; }
    public bool NotificationsEnabled { get; set; }

    /// <summary>
    /// BusinessHandler.TakeLoadedInfo swaps in the entry whose Id equals its own. With duplicate
    /// Ids the last one wins, and with no match the old object stays.
    /// </summary>
    public List<BusinessModel> Businesses { get; set; }
    public List<ManagerModel> Managers { get; set; }
}

[Serializable]
public class BusinessModel
{
    public int Id { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// Factory level: 0 means not bought, which stops production and locks the next factory.
    /// BusinessHandler caps the level at 250, the last entry of BonusGiverFactory.
    /// </summary>
    public int BusinessCount { get; set; }

    /// <summary>
    /// Count of bonus levels reached, used as the index of the next one in
    /// BusinessHandler.BonusGiverFactory. Reaching level 10 moves it from 0 to 1.
    /// </summary>
    public int BonusGivingLevelBots { get; set; }

    public double BotsProduced { get; set; }

    public float ConveyerSpeed { get; set; }

    /// <summary>
    /// Multiplied by ProfitMultiplier on each level after the first and doubled on each bonus
    /// level. For example, with 1.1, going from level 9 to 10 gives bundles × 1.1 × 2.
    /// </summary>
    public double TotalBundles { get; set; }

    /// <summary>
    /// The level going from n to n+1 costs BaseCost × CostMultiplier^n. For example, base 4 and
    /// multiplier 1.07 give 4 for the first level and 4.28 for the second.
    /// </summary>
    public double BaseCost { get; set; }

    public float CostMultiplier { get; set; }

    /// <summary>
    /// Seconds per production cycle, read as at least 1. Each bonus level sets it to floor(timer ×
    /// (1 − AssemblingTimeMinus)), at least 1: 10 s with 0.25 becomes 7 s.
    /// </summary>
    public int TimerInSeconds { get; set; }

    public float AssemblingTimeMinus { get; set; }

    /// <summary>
    /// Each finished cycle adds BaseProfit × TotalBundles × GameHandler.DoubleFabrics to
    /// BotsProduced. For example, 2 × 1.5 × 1 adds 3.
    /// </summary>
    public double BaseProfit { get; set; }

    public double ProfitMultiplier { get; set; }

    public bool ManagerUnlocked { get; set; }
}

[Serializable]
public class ManagerModel
{
    public int BusinessId { get; set; }

    public int ManagerId { get; set; }

    public double Cost { get; set; }
}

[Serializable]
public class GameSettingModel
{
    public bool Music { get; set; }

    public bool SoundFx { get; set; }

    public bool Notifications { get; set; }
}
