using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// One factory of the list: its level, its price, its production of bots.
public class BusinessHandler : MonoBehaviour
{
    public BusinessModel BusinessInfo; // set by PersistData.LoadBusinesses

    // levels that give a bonus (BusinessInfo.BonusGivingLevelBots = how many of them are reached); the last one is the max level
    public static readonly int[] BonusGiverFactory = new int[] { 10, 25, 50, 100, 150, 200, 250 };

    public int levelIncrement; // how many levels the next upgrade adds (x1, x10, x50, xMax), as GameHandler.cargoShipLevelIncrement

    private float productionTimer;
    private BusinessUI businessUI;

    void Awake()
    {
        businessUI = GetComponent<BusinessUI>();
    }

    void OnEnable()
    {
        PersistData.OnloadDataComplete += TakeLoadedInfo;
    }

    void OnDisable()
    {
        PersistData.OnloadDataComplete -= TakeLoadedInfo;
    }

    void TakeLoadedInfo() // a load on resume brings new data, production while away included: this factory's part of it
    {
        foreach (BusinessModel business in PersistData.instance.GameData.Businesses)
        {
            if (business.Id == BusinessInfo.Id)
            {
                BusinessInfo = business;
            }
        }
    }

    void Update()
    {
        if (BusinessInfo == null || BusinessInfo.BusinessCount <= 0)
        {
            return;
        }

        int timer = Math.Max(1, BusinessInfo.TimerInSeconds);
        productionTimer += Time.deltaTime;

        while (productionTimer >= timer)
        {
            productionTimer -= timer;
            AddBotsProduced(BusinessInfo.BaseProfit * BusinessInfo.TotalBundles * GameHandler.instance.DoubleFabrics);
        }
    }

    public int MaxLevel
    {
        get
        {
            return BonusGiverFactory[BonusGiverFactory.Length - 1];
        }
    }

    public float CycleProgress // 0..1 of the current assembling cycle
    {
        get
        {
            if (BusinessInfo == null || BusinessInfo.BusinessCount <= 0)
            {
                return 0;
            }
            return productionTimer / Math.Max(1, BusinessInfo.TimerInSeconds);
        }
    }

    public double LevelPrice(int level)
    {
        return BusinessInfo.BaseCost * Math.Pow(BusinessInfo.CostMultiplier, level);
    }

    public double FirstLevelPrice()
    {
        return LevelPrice(BusinessInfo.BusinessCount);
    }

    public double NextFactoryCost // price of the next levelIncrement levels, by GameHandler.xWhatFactory (1, 10, 50, 999 = xMax)
    {
        get
        {
            int xWhat = GameHandler.instance.xWhatFactory;
            double totalPrice = 0.0;
            levelIncrement = 0;

            while (levelIncrement < xWhat && BusinessInfo.BusinessCount + levelIncrement < MaxLevel)
            {
                double price = LevelPrice(BusinessInfo.BusinessCount + levelIncrement);

                if (xWhat == 999 && totalPrice + price > GameHandler.instance.CurrentMoneyBalance)
                {
                    break; // xMax: as many levels as the money buys
                }

                totalPrice += price;
                levelIncrement++;
            }

            if (levelIncrement == 0)
            {
                totalPrice = FirstLevelPrice();
                levelIncrement = 1;
            }

            return totalPrice;
        }
    }

    public bool IsUnlocked() // bought, or the first one, or the one after a bought one
    {
        if (BusinessInfo.BusinessCount > 0)
        {
            return true;
        }

        BusinessHandler[] all = GameHandler.instance.businessHandlers;
        if (all == null)
        {
            return false;
        }

        int index = Array.IndexOf(all, this);
        return index == 0 || (index > 0 && all[index - 1].BusinessInfo.BusinessCount > 0);
    }

    public void BuyButtonClick() // purchase panel: buys the first level
    {
        AudioHandler.instance.PlayOtherClickSfx();

        if (BusinessInfo.BusinessCount > 0 || !IsUnlocked())
        {
            return;
        }

        double price = FirstLevelPrice();

        if (GameHandler.instance.CanBuy(price))
        {
            levelIncrement = 1;
            BuyStore();
            GameHandler.instance.AddToMoneyBalance(-price);
            businessUI.UpdateBuyButton();
            businessUI.UpdatePanelText();
        }
        else
        {
            GameUI.instance.ShowNotEnoughGold();
        }
    }

    public void OpenUpgradePanel() // the factory's upgrade button
    {
        if (BusinessInfo.BusinessCount <= 0)
        {
            return;
        }

        GameHandler.instance.activeFactoryUpgradeWindowID = BusinessInfo.Id;

        // the panel is shared by every factory: its buttons act on the factory that opened it
        GameUI.instance.upgradeBtn.onClick.RemoveAllListeners();
        GameUI.instance.upgradeBtn.onClick.AddListener(UpgradeButtonClick);

        Button rewardButton = GameUI.instance.rewardFactoryBtn.GetComponent<Button>();
        rewardButton.onClick.RemoveAllListeners();
        rewardButton.onClick.AddListener(WatchAdForUpgrade);

        WireXWhatButton(GameUI.instance.expandBtn, 1);
        WireXWhatButton(GameUI.instance.expandBtn10, 2);
        WireXWhatButton(GameUI.instance.expandBtn50, 3);
        WireXWhatButton(GameUI.instance.expandBtnMax, 4);

        businessUI.UpdateStoreLevel();
        businessUI.UpdateBuyButton();
        businessUI.UpdatePanelText();

        GameUI.instance.FactoryUpgradeClick();
    }

    private void WireXWhatButton(Button button, int i)
    {
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => FactoryXWhat(i));
    }

    public void FactoryXWhat(int i) // x1, x10, x50, xMax of the open upgrade panel
    {
        AudioHandler.instance.PlayxChangeSfx();

        if (i == 1)
        {
            GameHandler.instance.xWhatFactory = 1;
        }
        else if (i == 2)
        {
            GameHandler.instance.xWhatFactory = 10;
        }
        else if (i == 3)
        {
            GameHandler.instance.xWhatFactory = 50;
        }
        else if (i == 4)
        {
            GameHandler.instance.xWhatFactory = 999;
        }

        BusinessUI panelOwner = ActiveFactory().businessUI;
        panelOwner.UpdateBuyButton();
        panelOwner.UpdatePanelText();
    }

    private BusinessHandler ActiveFactory() // the factory whose upgrade panel is open
    {
        if (GameHandler.instance.businessHandlers != null)
        {
            foreach (BusinessHandler bh in GameHandler.instance.businessHandlers)
            {
                if (bh.BusinessInfo.Id == GameHandler.instance.activeFactoryUpgradeWindowID)
                {
                    return bh;
                }
            }
        }
        return this;
    }

    public void UpgradeButtonClick() // upgrade panel: buys levelIncrement levels
    {
        AudioHandler.instance.PlayOtherClickSfx();

        if (!IsUnlocked())
        {
            return;
        }

        double price = NextFactoryCost;

        if (BusinessInfo.BusinessCount + levelIncrement > MaxLevel)
        {
            Debug.Log("Max LEVEL");
        }
        else if (GameHandler.instance.CanBuy(price))
        {
            BuyStore();
            GameHandler.instance.AddToMoneyBalance(-price);
        }
        else
        {
            GameUI.instance.ShowNotEnoughGold();
        }

        businessUI.UpdateStoreLevel();
        businessUI.UpdateBuyButton();
        businessUI.UpdatePanelText();
    }

    public void WatchAdForUpgrade() // the factory's ad button: one level for a rewarded ad
    {
        if (!IsUnlocked() || BusinessInfo.BusinessCount >= MaxLevel)
        {
            return;
        }

        levelIncrement = 1;
        AdManager.instance.PlayRewardedAd("Factory", BusinessInfo.Id);
    }

    public void BuyStore() // adds levelIncrement levels (at least 1) without charging
    {
        bool firstLevel = BusinessInfo.BusinessCount == 0;
        int levels = Math.Max(1, levelIncrement);

        for (int i = 0; i < levels && BusinessInfo.BusinessCount < MaxLevel; i++)
        {
            int level = BusinessInfo.BusinessCount;
            int bonusIndex = BusinessInfo.BonusGivingLevelBots;
            double bundles = BusinessInfo.TotalBundles;
            int timer = BusinessInfo.TimerInSeconds;

            LevelUp(ref level, ref bonusIndex, ref bundles, ref timer);

            BusinessInfo.BusinessCount = level;
            BusinessInfo.BonusGivingLevelBots = bonusIndex;
            BusinessInfo.TotalBundles = bundles;
            BusinessInfo.TimerInSeconds = timer;
        }

        if (firstLevel && BusinessInfo.BusinessCount > 0)
        {
            productionTimer = 0;
            UnlockNextBusiness();
        }

        businessUI.UpdateStoreLevel();
    }

    public void NextLevelsStats(int levels, out double bundles, out int timer) // what the next levels would give
    {
        int level = BusinessInfo.BusinessCount;
        int bonusIndex = BusinessInfo.BonusGivingLevelBots;
        bundles = BusinessInfo.TotalBundles;
        timer = BusinessInfo.TimerInSeconds;

        for (int i = 0; i < levels && level < MaxLevel; i++)
        {
            LevelUp(ref level, ref bonusIndex, ref bundles, ref timer);
        }
    }

    // one level: every level after the first multiplies the bundles by ProfitMultiplier;
    // a bonus level doubles them and takes AssemblingTimeMinus (a share) off the assembling time, in whole seconds, 1 s at least
    private void LevelUp(ref int level, ref int bonusIndex, ref double bundles, ref int timer)
    {
        if (level > 0)
        {
            bundles = bundles * BusinessInfo.ProfitMultiplier;
        }

        level++;

        if (bonusIndex < BonusGiverFactory.Length && level >= BonusGiverFactory[bonusIndex])
        {
            bonusIndex++;
            bundles = bundles * 2;
            timer = Math.Max(1, (int)Math.Floor(timer * (1 - (double)BusinessInfo.AssemblingTimeMinus) + 0.0001));
        }
    }

    private void UnlockNextBusiness()
    {
        BusinessHandler[] all = GameHandler.instance.businessHandlers;
        if (all == null)
        {
            return;
        }

        int index = Array.IndexOf(all, this);
        if (index >= 0 && index + 1 < all.Length)
        {
            all[index + 1].GetComponent<BusinessUI>().UpdateBuyButton();
        }
    }

    public void SetBotsProduced(double amount)
    {
        BusinessInfo.BotsProduced = amount;
    }

    public void AddBotsProduced(double amount)
    {
        BusinessInfo.BotsProduced = BusinessInfo.BotsProduced + amount;
    }
}
