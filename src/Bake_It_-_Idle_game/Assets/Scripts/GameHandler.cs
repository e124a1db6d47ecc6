/*
 * Holds the game's economy and progression state in a single MonoBehaviour: money and super cash,
 * chips, boosters and their timers, delivery and prestige counters, cargo-ship and mining-bot
 * stats, and planet data. Other scripts read each value through a public getter and change it
 * through small Set/Add methods. The money-balance setters are the only methods that raise the
 * static OnUpdateBalance event. Two cost properties add up exponential level prices for the
 * selected buy amount. As a side effect, they leave the number of levels that price covers in a
 * public field for the purchase code to apply. Awake registers the shared instance and starts a
 * connectivity check, and Start fires one balance update, collects the BusinessHandler components
 * and scales the drag threshold to screen density.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Shared state container reached through the static instance field; nearly all properties have
/// private setters, so changes go through the Set/Add methods below.
/// </summary>
public class GameHandler : MonoBehaviour
{
    [Header("VERSIONS")]
    public bool rewardedVersion = false;
    public bool interstitialVersion = false;

    public int activeFactoryUpgradeWindowID;

	[Header("Other")]
	public float adsInterval = 60;

    /// <summary>
    /// Buy-amount selectors. For cargo and bots, 1, 10 and 50 select fixed batch sizes, and any
    /// other value means "as many levels as the current balance covers".
    /// </summary>
    public int xWhatCargo = 1;
    public int xWhatFactory = 1;
    public int xWhatBots = 1;

    /// <summary>
    /// Written every time NextCargoCost or NextBotUpgradeCost is read, and never left below 1. The
    /// value belongs to the last price computed, so read the cost first and then apply this many
    /// levels.
    /// </summary>
    public int cargoShipLevelIncrement;
    public int botslevelIncrement;

    /// <summary>
    /// Raised after the money balance changes so UI listeners can redraw. It is static, so
    /// subscribers need no reference to the instance, and every raise checks for null because an
    /// event with no subscribers is null.
    /// </summary>
    public delegate void UpdateBalance();
    public static event UpdateBalance OnUpdateBalance;
    /// <summary>
    /// Set only by the first Awake to run; any later GameHandler leaves it pointing at the first
    /// one.
    /// </summary>
    public static GameHandler instance = null;
    /// <summary>
    /// Stays false until CheckConnection finishes without a network or HTTP error.
    /// </summary>
    public bool connected = false;

	public double CurrentMoneyBalance { get; private set; }
    public double SuperCashBalance { get; private set; }
	public List<ChipsModel> Chips { get; private set; }

    public ChipsModel x2Chip { get; private set; }
    public ChipsModel x4Chip { get; private set; }
    public ChipsModel x10Chip { get; private set; }
    public ChipsModel x50Chip { get; private set; }
    /// <summary>
    /// Used by InstantCash as an extra multiplier only when it is above zero, so a zero value means
    /// "no chip boost" rather than "no income".
    /// </summary>
    public int TotalBoost { get; private set; }

    public bool SkipOnePlanet { get; private set; }

    public int SkipPlanets { get; private set; }

    public double OfflineX2Booster { get; private set; }
    public double IncomeX2Booster { get; private set; }

    public float DoubleMineralsPriceTimer { get; private set; }
    public float DoubleCargoSpeedTimer { get; private set; }

    public double DoubleMineralsPrice { get; private set; }
    public float DoubleCargoSpeed { get; private set; }

    public float DoubleFabricsTimer { get; private set; }
    public double DoubleFabrics { get; private set; }

    public bool TutorialWatched { get; private set; }

    public bool NotificationsEnabled { get; private set; }

    public int DaysLeftDailyDelivery { get; private set; }
    public int DaysLeftPremiumDelivery { get; private set; }
    public double PremiumDeliveryCash { get; private set; }
    public double DailyDeliveryCash { get; private set; }
    public DateTime TimeStampDailyDelivery { get; private set; }
    public DateTime TimeStampPremiumDelivery { get; private set; }
    public DateTime TimeStampGift { get; private set; }
    public int RewardNr { get; private set; }

    public int RateUsLevel { get; private set; }

    public double PrestigeCost { get; private set; }
    public double PrestigeCostMultiplier { get; private set; }
    public double PrestigePoints { get; private set; }

    public double PrestigePointMultiplier { get; private set; }

    public double PrestigeLevel { get; private set; }

    public double PlayerWorth { get; private set; }
    public bool PrestigeShown { get; private set; }
    public bool Rated { get; private set; }

    public string Language { get; private set; }


    public double CargoTransferAmount { get; private set; }
    public float CargoTransferAmountMultiplier { get; private set; }

    public double TakenCargo { get; private set; }

    public float CargoSpeed { get; private set; }
    public float CargoSpeedMultiplier { get; private set; }

    public float CargoLoadSpeed { get; private set; }
    public float CargoLoadSpeedMultiplier { get; private set; }

    public int CargoLevel { get; private set; }
    public bool CargoManager { get; private set; }
    public double CargoManagerCost { get; private set; }
    public float CargoCostMultiplier { get; private set; }
    public double CargoInitialPrice { get; private set; }

    public int BonusGivingIndexCargo { get; private set; }
    /// <summary>
    /// Its last element is the highest cargo level the batch and max modes of NextCargoCost will
    /// price. It must be set through SetCargoBonusArray, and must be non-empty, before those modes
    /// are read.
    /// </summary>
    public int[] BonusGiverCargo { get; private set; }

    public int MaxPlanetReached { get; private set; }


    public double BotsInPlanet { get; private set; }

    public double PlanetMineralsMax { get; private set; }
    public double PlanetMineralsMaxMultiplier { get; private set; }

    public int CurrentPlanetPictureId { get; private set; }

    public double CurrentPlanetMinerals { get; private set; }
    public float PlanetMineralsPrice { get; private set; }
    public bool PlanetManager { get; private set; }

    public int ActiveBots { get; private set; }

    public float BotsMiningTimeMultiplier { get; private set; }
    public float BotMiningTime { get; private set; }

    public double BotsDigSpeedForDisplay { get; private set; }
    /// <summary>
    /// Unlike its neighbours, this property has a public setter, so it can be changed without
    /// SetBotsCapMultiplier.
    /// </summary>
    public float BotsLoadCapMultiplier { get; set; }
    public float BotsLoadCap { get; private set; }
    public int BotsLevel { get; private set; }

    public int BotsBonusLevelIndex { get; private set; }
    public double BotsMovingSpeed { get; private set; }
    public float BotsCostMultiplier { get; private set; }
    public double BotsInitialPrice { get; private set; }
    public float BotsAnimationSpeedMultiplier { get; private set; }
    public double MineBotsVisibleRatio { get; private set; }

    public int PlanetNr { get; private set; }
    public double PlanetManagerCost { get; private set; }
    /// <summary>
    /// Its last element caps bot levels in the batch and max modes of NextBotUpgradeCost, the same
    /// way BonusGiverCargo caps cargo.
    /// </summary>
    public int[] BonusGiverPlanet { get; private set; }

    public BusinessHandler[] businessHandlers;

    /// <summary>
    /// Level n costs CargoInitialPrice * CargoCostMultiplier^n, and batch modes add consecutive
    /// levels starting at CargoLevel. Example: price 100, multiplier 1.1, level 2, mode 10 gives
    /// 100*1.1^2 + … + 100*1.1^11 and an increment of 10 if the cap allows it.
    /// </summary>
    public double NextCargoCost
    {
        get
        {
            // Single-level mode skips the BonusGiverCargo cap and always reports one level.
            if (xWhatCargo == 1)
            {
                cargoShipLevelIncrement = 1;
                return CargoInitialPrice * Math.Pow(CargoCostMultiplier, CargoLevel);
            }
            if (xWhatCargo == 10)
            {
                var totalPrice = 0.0;
                cargoShipLevelIncrement = 0;
                // Stops after 10 levels or at the last bonus level, whichever comes first.
                // Example: cap 25 at level 20 prices only levels 20 to 24 and sets the increment
                // to 5.
                while (cargoShipLevelIncrement < 10 && cargoShipLevelIncrement + CargoLevel < BonusGiverCargo[BonusGiverCargo.Length - 1])
                {
                    totalPrice += CargoInitialPrice * Math.Pow(CargoCostMultiplier, CargoLevel + cargoShipLevelIncrement);
                    cargoShipLevelIncrement++;
                }
                // When the level is already at or past the cap, the loop adds nothing. The
                // single-level price and an increment of 1 are then returned so the button still
                // shows a cost.
                if (totalPrice == 0)
                {
                    totalPrice = CargoInitialPrice * Math.Pow(CargoCostMultiplier, CargoLevel);
                }
                if(cargoShipLevelIncrement == 0)
                {
                    cargoShipLevelIncrement = 1;
                }

                return totalPrice;
            }
            if(xWhatCargo == 50)
            {
                var totalPrice = 0.0;
                cargoShipLevelIncrement = 0;
                while (cargoShipLevelIncrement < 50 && cargoShipLevelIncrement + CargoLevel < BonusGiverCargo[BonusGiverCargo.Length - 1])
                {
                    totalPrice += CargoInitialPrice * Math.Pow(CargoCostMultiplier, CargoLevel + cargoShipLevelIncrement);
                    cargoShipLevelIncrement++;
                }
                if (totalPrice == 0)
                {
                    totalPrice = CargoInitialPrice * Math.Pow(CargoCostMultiplier, CargoLevel);
                }
                if (cargoShipLevelIncrement == 0)
                {
                    cargoShipLevelIncrement = 1;
                }
                return totalPrice;
            }
            else
            {
                // Max mode adds levels greedily while the running total plus the next level stays
                // within CurrentMoneyBalance. Example: price 10, multiplier 2, level 0, balance 35
                // gives 10 + 20 = 30; adding 40 would exceed 35, so the result is 30 with an
                // increment of 2.
                cargoShipLevelIncrement = 0;
                var totalPrice = 0.0;

                while (totalPrice + CargoInitialPrice * Math.Pow(CargoCostMultiplier, CargoLevel + cargoShipLevelIncrement) <= CurrentMoneyBalance && cargoShipLevelIncrement + CargoLevel < BonusGiverCargo[BonusGiverCargo.Length - 1])
                {
                    totalPrice += CargoInitialPrice * Math.Pow(CargoCostMultiplier, CargoLevel + cargoShipLevelIncrement);
                    ++cargoShipLevelIncrement;
                }

                // If not even one level is affordable, the single-level price comes back with an
                // increment of 1. That price is above the balance, so CanBuy returns false for it.
                if (totalPrice == 0)
                {
                    totalPrice = CargoInitialPrice * Math.Pow(CargoCostMultiplier, CargoLevel);
                }
                if (cargoShipLevelIncrement == 0)
                {
                    cargoShipLevelIncrement = 1;
                }

                return totalPrice;
            }
        }
    }

    /// <summary>
    /// Price of the very next cargo level, using the same formula as mode 1 but leaving
    /// cargoShipLevelIncrement untouched.
    /// </summary>
    public double FirstLevelPriceCargo()
    {
        return CargoInitialPrice * Math.Pow(CargoCostMultiplier, CargoLevel);

    }

    /// <summary>
    /// Price of the very next bot level, leaving botslevelIncrement untouched.
    /// </summary>
    public double FirstLevelPriceBots()
    {
        return BotsInitialPrice * Math.Pow(BotsCostMultiplier, BotsLevel);
    }

    /// <summary>
    /// Works like NextCargoCost but uses BotsInitialPrice, BotsCostMultiplier and BotsLevel, caps
    /// at the last BonusGiverPlanet entry, and writes botslevelIncrement instead.
    /// </summary>
    public double NextBotUpgradeCost
    {
        get
        {
            if (xWhatBots == 1)
            {
                botslevelIncrement = 1;
                return BotsInitialPrice * Math.Pow(BotsCostMultiplier, BotsLevel);
            }
            if (xWhatBots == 10)
            {
                var totalPrice = 0.0;
                botslevelIncrement = 0;
                // Ends at 10 levels or at the last planet bonus level. At or past the cap, the
                // fallback below prices a single level.
                while (botslevelIncrement < 10 && botslevelIncrement + BotsLevel < BonusGiverPlanet[BonusGiverPlanet.Length - 1])
                {
                    totalPrice += BotsInitialPrice * Math.Pow(BotsCostMultiplier, BotsLevel + botslevelIncrement);
                    botslevelIncrement++;
                }
                if (totalPrice == 0)
                {
                    totalPrice =  BotsInitialPrice * Math.Pow(BotsCostMultiplier, BotsLevel);
                }
                if (botslevelIncrement == 0)
                {
                    botslevelIncrement = 1;
                }

                return totalPrice;
            }
            if (xWhatBots == 50)
            {
                var totalPrice = 0.0;
                botslevelIncrement = 0;
                while (botslevelIncrement < 50 && botslevelIncrement + BotsLevel < BonusGiverPlanet[BonusGiverPlanet.Length - 1])
                {
                    totalPrice += BotsInitialPrice * Math.Pow(BotsCostMultiplier, BotsLevel + botslevelIncrement);
                    botslevelIncrement++;
                }
                if (totalPrice == 0)
                {
                    totalPrice = BotsInitialPrice * Math.Pow(BotsCostMultiplier, BotsLevel);
                }
                if (botslevelIncrement == 0)
                {
                    botslevelIncrement = 1;
                }
                return totalPrice;
            }
            else
            {
                botslevelIncrement = 0;
                var totalPrice = 0.0;

                // Greedy max-affordable loop for bots: each next level is added only while the
                // total still fits within CurrentMoneyBalance and the cap is not reached.
                while (totalPrice + BotsInitialPrice * Math.Pow(BotsCostMultiplier, BotsLevel + botslevelIncrement) <= CurrentMoneyBalance && botslevelIncrement + BotsLevel < BonusGiverPlanet[BonusGiverPlanet.Length - 1])
                {
                    totalPrice += BotsInitialPrice * Math.Pow(BotsCostMultiplier, BotsLevel + botslevelIncrement);
                    ++botslevelIncrement;
                }

                // Unaffordable or capped: returns one level's price and an increment of 1,
                // matching the cargo fallback.
                if (totalPrice == 0)
                {
                    totalPrice = BotsInitialPrice * Math.Pow(BotsCostMultiplier, BotsLevel);
                }
                if (botslevelIncrement == 0)
                {
                    botslevelIncrement = 1;
                }
                
                return totalPrice;
            }
        }
    }
	void Awake()
	{
		// Only the first instance claims the static slot. The connection check below still runs on
		// every GameHandler that wakes.
		if (instance == null)
		{
            instance = this;
		}

        StartCoroutine(CheckConnection());
    }

    /// <summary>
    /// Sends one GET request when the object wakes and sets connected from the result; it is not
    /// repeated, so connected keeps that value afterwards.
    /// </summary>
    private IEnumerator CheckConnection()
    {
        UnityWebRequest www = UnityWebRequest.Get("http://google.com");
        yield return www.SendWebRequest();

        // A failure in either the network or the HTTP status leaves connected false and logs the
        // error text.
        if (www.isNetworkError || www.isHttpError)
        {
            connected = false;
            Debug.Log(www.error);
        }
        else
        { 
            connected = true;
            Debug.Log("Connected!");
        }
    }

    void Start () 
	{
		// Fires once at start so subscribers show whatever balance was loaded before this point.
		if(OnUpdateBalance != null)
		{
			OnUpdateBalance();
		}

        // Needs an object tagged ListPanel in the scene, because FindGameObjectWithTag returns
        // null when none is found and the call chained on it would then throw. This overload of
        // GetComponentsInChildren skips inactive children.
        businessHandlers =  GameObject.FindGameObjectWithTag("ListPanel").GetComponentsInChildren<BusinessHandler>();

        // make UI more responsive for high-DPI devices
        var threshold = EventSystem.current.pixelDragThreshold;
        // Scales the drag threshold by density relative to 160 dpi but never lowers it. Example:
        // threshold 5 at 480 dpi becomes 15, while at 160 dpi or below, or when Screen.dpi reports
        // 0, it stays 5.
        EventSystem.current.pixelDragThreshold = Math.Max(
          threshold,
          (int)(threshold * Screen.dpi / 160f));

    }

    /// <summary>
    /// Income for the given time, returned only while PlanetManager is true and 0 otherwise. The
    /// per-bot rate is load cap × prestige points ÷ mining time, then it is multiplied by bots,
    /// mineral price, boosters and time. Example: cap 2, points 1, mining time 4, 10 bots gives 5;
    /// with price 3, all boosters 1 and time 60, the result is 900.
    /// </summary>
    public double InstantCash(double time)
    {
        var total = 0.0;
		if(PlanetManager)
		{
			// BotMiningTime is a divisor here, so it must be non-zero. PrestigePoints is a factor,
			// so a zero value makes all income zero.
			var result = (BotsLoadCap * PrestigePoints) / BotMiningTime * BotsInPlanet;

            // TotalBoost is skipped when it is zero or below so that an empty chip boost does not
            // multiply income down to nothing.
            if(TotalBoost > 0)
            {
                total = result * PlanetMineralsPrice * TotalBoost * OfflineX2Booster * DoubleMineralsPrice * time;
            }
            else
            {
                total = result * PlanetMineralsPrice   * OfflineX2Booster * DoubleMineralsPrice *time;
            }
		}

        return total;
    }

    /// <summary>
    /// Replaces the balance without changing PlayerWorth, so loading or resetting a value does not
    /// count as earnings.
    /// </summary>
    public void SetMoneyBalance(double amount)
	{
		CurrentMoneyBalance = amount;
		if(OnUpdateBalance != null)
		{
			OnUpdateBalance();
		}
	}

	/// <summary>
	/// Positive amounts also raise PlayerWorth, while negative amounts (spending) lower only the
	/// balance. Nothing here stops the balance from going negative; CanBuy is the comparison for
	/// that.
	/// </summary>
	public void AddToMoneyBalance(double amount)
	{
		CurrentMoneyBalance += amount;
        if (amount > 0)
        {
            PlayerWorth += amount;
        }
		if(OnUpdateBalance != null)
		{
			OnUpdateBalance();
		}

	}

    /// <summary>
    /// Unlike AddSuperCash, this does not refresh the super cash text.
    /// </summary>
    public void SetSuperCash(double amount)
    {
        SuperCashBalance = amount;
    }

    /// <summary>
    /// Writes the formatted total straight into the GameUI label instead of raising an event, so
    /// GameUI.instance must already exist when this is called.
    /// </summary>
    public void AddSuperCash(double amount)
    {
        SuperCashBalance += amount;
        GameUI.instance.superCashText.text = MoneyFormat.Default(SuperCashBalance);

    }

    /// <summary>
    /// Stores the given list reference itself, so later AddChipsToList and RemoveChipsFromList
    /// calls change the caller's list too.
    /// </summary>
    public void SetChipsList(List<ChipsModel> ch)
    {
        Chips = ch;
    }

    public void AddChipsToList(ChipsModel ch)
    {
        // Creates the list on first use so chips can be added before any list was loaded.
        if(Chips == null)
        {
            Chips = new List<ChipsModel>();
        }

        Chips.Add(ch);
    }

    /// <summary>
    /// Requires Chips to be non-null, since only AddChipsToList creates it. List.Remove drops the
    /// first equal item and does nothing when the item is absent.
    /// </summary>
    public void RemoveChipsFromList(ChipsModel ch)
    {
        Chips.Remove(ch);
    }

    public void SetLanguage(string lang)
    {
        Language = lang;
    }

    public void Setx2Chip(ChipsModel ch)
    {
        x2Chip = ch;
    }

    public void Setx4Chip(ChipsModel ch)
    {
        x4Chip = ch;
    }

    public void Setx10Chip(ChipsModel ch)
    {
        x10Chip = ch;
    }

    public void Setx50Chip(ChipsModel ch)
    {
        x50Chip = ch;
    }

    public void SetTotalBoost(int amount)
    {
        TotalBoost = amount;
    }

    public void AddTotalBoost(int amount)
    {
        TotalBoost = TotalBoost + amount;
    }

    public void SetTimeStampGift(DateTime dateTime)
    {
        TimeStampGift = dateTime;
    }

    public void SetTimeStampDailyDelivery(DateTime dateTime)
    {
        TimeStampDailyDelivery = dateTime;
    }

    public void SetTimeStampPremiumDelivery(DateTime dateTime)
    {
        TimeStampPremiumDelivery = dateTime;
    }

    public void SetDaysLeftDailyDelivery(int days)
    {
        DaysLeftDailyDelivery = days;
    }

    /// <summary>
    /// Subtracts without a lower bound, so the count can go below zero.
    /// </summary>
    public void RemoveDaysLeftDailyDelivery(int day)
    {
        DaysLeftDailyDelivery -= day;
    }

    public void SetDaysLeftPremiumDelivery(int days)
    {
        DaysLeftPremiumDelivery = days;
    }

    public void RemoveDaysLeftPremiumDelivery(int day)
    {
        DaysLeftPremiumDelivery -= day;
    }

    public void SetDailyDeliveryCash(double am)
    {
        DailyDeliveryCash = am;
    }

    public void AddDailyDeliveryCash(double am)
    {
        DailyDeliveryCash += am;
    }

    public void SetPremiumDeliveryCash(double am)
    {
        PremiumDeliveryCash = am;
    }

    public void AddPremiumDeliveryCash(double am)
    {
        PremiumDeliveryCash += am;
    }

    public void SetRateUsLevel(int lvl)
    {
        RateUsLevel = lvl;
    }

    public void SetPrestigeCost(double amount)
    {
        PrestigeCost = amount;
    }

    public void SetRatedBool(bool r)
    {
        Rated = r;
    }

    public void SetNotificationsEnabled(bool value)
    {
        NotificationsEnabled = value;
    }

    public void SetPrestigeCostMultiplier(double amount)
    {
        PrestigeCostMultiplier = amount;
    }

    /// <summary>
    /// Sets PrestigePointMultiplier; it does not change PrestigePoints itself.
    /// </summary>
    public void SetPresitgePointsMultipler(double amount)
    {
        PrestigePointMultiplier = amount;
    }

    public void SetPrestigeLevel(double a)
    {
        PrestigeLevel = a;
    }

    public void AddPrestigeLevel(double a)
    {
        PrestigeLevel += a;
    }

    public void SetPrestigePoints(double amount)
    {
        PrestigePoints = amount;
    }

    public void AddPrestigePoints(double amount)
    {
        PrestigePoints += amount;
    }

    public void SetPrestigeShown(bool shown)
    {
        PrestigeShown = shown;
    }

    public void SetSkipPlanets(int nr)
    {
        SkipPlanets = nr;
    }

    public void AddSkipPlanets(int nr)
    {
        SkipPlanets += nr;
    }

    public void SetPlayerWorth(double amount)
    {
        PlayerWorth = amount;
    }

    public void AddPlayerWorth(double amount)
    {
        PlayerWorth += amount;
    }

    public void SetRewardedNr(int nr)
    {
        RewardNr = nr;
    }

    public void AddRewardedNr(int add)
    {
        RewardNr = RewardNr + add;
    }

    public void SetSkipPlanetBool(bool value)
    {
        SkipOnePlanet = value;
    }

    public void SetDoubleCargoTimer(float time)
    {
        DoubleCargoSpeedTimer = time;
    }

    public void AddDoubleCargoTimer(float amount)
    {
        DoubleCargoSpeedTimer += amount;
    }

    public void SetDoubleMineralsTimer(float time)
    {
        DoubleMineralsPriceTimer = time;
    }

    public void AddDoubleMineralsTimter(float amount)
    {
        DoubleMineralsPriceTimer += amount;
    }

    public void SetDoubleFabricsTimer(float time)
    {
        DoubleFabricsTimer = time;
    }

    public void AddDoubleFabricsTimter(float amount)
    {
        DoubleFabricsTimer += amount;
    }

    public void SetDoubleCargoSpeed(float speed)
    {
        DoubleCargoSpeed = speed;
    }

    public void SetDoubleFabrics(double amount)
    {
        DoubleFabrics = amount;
    }



    public void SetDoubleMineralsPrice(double amount)
    {
        DoubleMineralsPrice = amount;
    }



    public void SetTutorialWatched(bool value)
    {
        TutorialWatched = value;
    }

    public void SetOfflineX2Booster(double val)
    {
        OfflineX2Booster = val;
    }

    public void Setx2IncomeBooster(double val)
    {
        IncomeX2Booster = val;
    }

    public void SetMaxCargoTransfer(double amount)
    {
        CargoTransferAmount = amount;
    }

    /// <summary>
    /// Takes an int but stores it in the double TakenCargo; AddTakenCargo accepts fractional
    /// amounts.
    /// </summary>
    public void SetTakenCargo(int amount)
    {
        TakenCargo = amount;
    }

    public void CargoManagerChange(bool bll)
    {
        CargoManager = bll;
    }

    public void SetCargoManagerPrice(double amount)
    {
        CargoManagerCost = amount;
    }

    public void SetCargoSpeedMultiplier(float amount)
    {
        CargoSpeedMultiplier = amount;
    }

    public void SetCargoLoadSpeedMultiplier(float amount)
    {
        CargoLoadSpeedMultiplier = amount;
    }

    public void SetCargoTransferAmountMultiplier(float amount)
    {
        CargoTransferAmountMultiplier = amount;
    }

    public void SetCargoLevel(int amount)
    {
        CargoLevel = amount;
    }

    public void AddCargoLevel(int amount)
    {
        CargoLevel = CargoLevel + amount;
    }

    public void SetCargoInitialPrice(double amount)
    {
        CargoInitialPrice = amount;
    }

    public void SetCargoCostMultiplier(float amount)
    {
        CargoCostMultiplier = amount;
    }

    public void AddCargoCostMultiplier(float amount)
    {
        CargoCostMultiplier = CargoCostMultiplier + amount;
    }

    public void SetCargoBonusGivingLevelIndex(int amount)
    {
        BonusGivingIndexCargo = amount;
    }

    public void AddCargoBonusGivingLevelIndex(int amount)
    {
        BonusGivingIndexCargo = BonusGivingIndexCargo + amount;
    }

    public void SetCargoSpeed(float amount)
    {
        CargoSpeed = amount;
    }

    public void AddCargoSpeed(float amount)
    {
        CargoSpeed = CargoSpeed + amount;
    }

    public void SetCargoLoadSpeed(float amount)
    {
        CargoLoadSpeed = amount;
    }

    public void AddCargoLoadSpeed(float amount)
    {
        CargoLoadSpeed = CargoLoadSpeed + amount;
    }

    public void AddTakenCargo(double amount)
    {
        TakenCargo = TakenCargo + amount;
    }

    public void AddCargoTransfer(double amount)
    {
        CargoTransferAmount = CargoTransferAmount + amount;
    }

    public void SetCargoBonusArray(int[] array)
    {
        BonusGiverCargo = array;
    }

    public void SetBotsInPlanets(double amount)
    {
        BotsInPlanet = amount;
    }

    public void AddBotsToPlanet(double amount)
    {
        BotsInPlanet = BotsInPlanet + amount;
    }

    public void SetActiveBots(int nr)
    {
        ActiveBots = nr;
    }

    public void AddActiveBots(int nr)
    {
        ActiveBots = ActiveBots + nr;
    }

    public void SetMaxPlanet(int am)
    {
        MaxPlanetReached = am;
    }

    public void SetPlanetNr(int amount)
    {
        PlanetNr = amount;
    }
    public void AddPlanetNr(int amount)
    {
        PlanetNr = PlanetNr + amount;
    }


    public void SetMineBotsVisibleRatio(double amount)
    {
        MineBotsVisibleRatio = amount;
    }

    public void SetBotsMoveSpeed(double amount)
    {
        BotsMovingSpeed = amount;
    }

    public void SetCurrentPlanetPictureId(int id)
    {
        CurrentPlanetPictureId = id;
    }

    public void AddBotsMoveSpeed(float amount)
    {
        BotsMovingSpeed = BotsMovingSpeed + amount;
    }

    /// <summary>
    /// Despite the name, this sets BotMiningTime, which InstantCash divides by, so a larger value
    /// means slower income.
    /// </summary>
    public void SetBotsDiggingSpeed(float amount)
    {
        BotMiningTime = amount;
    }

    public void AddBotsDiggingSpeed(float amount)
    {
        BotMiningTime = BotMiningTime + amount;
    }

    /// <summary>
    /// Changes only the display copy; BotMiningTime is unaffected.
    /// </summary>
    public void SetBotsDiggingSpeedDisplay(double amount)
    {
        BotsDigSpeedForDisplay = amount;
    }

    public void AddBotsDiggingSpeedDisplay(double amount)
    {
        BotsDigSpeedForDisplay = BotsDigSpeedForDisplay + amount;
    }


    public void SetBotsDiggingSpeedMultiplier(float amount)
    {
        BotsMiningTimeMultiplier = amount;
    }

    public void SetBotsInitialPrice(double amount)
    {
        BotsInitialPrice = amount;
    }

    public void SetBotsCostMultiplier(float amount)
    {
        BotsCostMultiplier = amount;
    }

    public void AddBotsCostMultiplier(float amount)
    {
        BotsCostMultiplier = BotsCostMultiplier + amount;
    }

    public void SetBotsCapMultiplier(float amount)
    {
        BotsLoadCapMultiplier = amount;
    }

    public void SetBotsLoadCap(float amount)
    {
        BotsLoadCap = amount;
    }

    public void AddBotsLoadCap(float amount)
    {
        BotsLoadCap = BotsLoadCap + amount;
    }

    public void SetBotsLevel(int amount)
    {
        BotsLevel = amount;
    }

    public void AddBotsLevel(int amount)
    {
        BotsLevel = BotsLevel + amount;
    }

    public void SetBotsBonusLevelIndex(int amount)
    {
        BotsBonusLevelIndex = amount;
    }

    public void AddBotsBonusLevelIndex(int amount)
    {
        BotsBonusLevelIndex = BotsBonusLevelIndex + amount;
    }

    public void SetPlanetLevel(double amount)
    {
        PlanetMineralsMax = amount;
    }

    /// <summary>
    /// Multiplies rather than adds. Example: a maximum of 1000 increased by 1.5 becomes 1500.
    /// </summary>
    public void IncreasePlanetLevel(double amount)
    {
        PlanetMineralsMax =  PlanetMineralsMax * amount;
    }

    public void SetPlanetLevelMultiplier(double amount)
    {
        PlanetMineralsMaxMultiplier = amount;
    }

    public void PlanetManagerChange(bool bll)
    {
        PlanetManager = bll;
    }

   

    public void SetCurrentPlanetMinerals(double amount)
    {
        CurrentPlanetMinerals = amount;
    }

    /// <summary>
    /// Subtracts without clamping at zero.
    /// </summary>
    public void RemoveMineralsFromPlanet(double amount)
    {
        CurrentPlanetMinerals = CurrentPlanetMinerals - amount;
    }

  
    public void SetBotsAnimationSpeedMultiplier(float amount)
    {
        BotsAnimationSpeedMultiplier = amount;
    }

    public void AddBotsAnimationSpeedMUltiplier(float amount)
    {
        BotsAnimationSpeedMultiplier = BotsAnimationSpeedMultiplier + amount;
    }

    public void SetPlanetManagerPrice(double amount)
    {
        PlanetManagerCost = amount;
    }

    public void SetPlanetMineralsPrice(float amount)
    {
        PlanetMineralsPrice = amount;
    }

    public void AddPlanetMineralsPrice(float amount)
    {
        PlanetMineralsPrice = PlanetMineralsPrice + amount;
    }

    public void SetPlanetBonusArray(int[] array)
    {
        BonusGiverPlanet = array;
    }
    /// <summary>
    /// Returns true when the amount equals the balance exactly. It only compares values and does
    /// not deduct money, so pair it with AddToMoneyBalance using a negative amount.
    /// </summary>
    public bool CanBuy(double amount)
	{
		if(amount > CurrentMoneyBalance)
		{
			return false;
		}

		return true;
	}
}
