/*
 * Keeps one factory's widgets in step with its BusinessModel, which the BusinessHandler on the
 * same object supplies. Awake finds the buy texts by path, Start builds the manager entry and
 * fills the texts once, and Update redraws the bot count and cycle bar every frame while the
 * factory is bought. The public Update methods always refresh this factory's own row, but they
 * write to the shared GameUI upgrade panel only while GameHandler.activeFactoryUpgradeWindowID
 * equals this factory's Id, so many factories can share one panel. Hiring a manager spends money
 * through GameHandler and sets ManagerUnlocked on the model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The texts of one factory, its entry in the managers panel, and the shared factory upgrade panel while it is open for this factory.
public class BusinessUI : MonoBehaviour
{
    public GameObject Manager; // the manager prefab (PersistData.ManagerPrefab): NameText, CostText, HireButton

    public GameObject purchasePanel; // "PurchasePanel": shown while the factory is not bought
    public GameObject purchasedPanel; // "PurchasedPanel": shown once it is bought
    public Text levelText;
    public Text botsProducedText;
    public Image progressBar; // the assembling cycle
    public Button upgradeButton; // opens the upgrade panel (BusinessHandler.OpenUpgradePanel)

    /// <summary>
    /// Read from the same GameObject in Awake, so a BusinessHandler must sit beside this component.
    /// </summary>
    private BusinessHandler businessHandler;
    private Button buyButton;
    private Text buyNameText;
    private Text buyCostText;
    private Text purchasedNameText;
    private GameObject managerEntry;

    void Awake()
    {
        businessHandler = GetComponent<BusinessHandler>();
        // These paths must match the prefab's hierarchy: if a child is renamed, Find returns null
        // and GetComponent throws a NullReferenceException.
        buyButton = transform.Find("PurchasePanel/Image/BuyBusinessButton").GetComponent<Button>();
        buyNameText = transform.Find("PurchasePanel/Image/BuyBusinessButton/StoreNameText").GetComponent<Text>();
        buyCostText = transform.Find("PurchasePanel/Image/BuyBusinessButton/StoreCostText").GetComponent<Text>();
        purchasedNameText = transform.Find("PurchasedPanel/StoreNameText").GetComponent<Text>();
    }

    void Start()
    {
        // Without a model, no manager entry is made and the panels keep their prefab state; Update
        // skips the factory as well.
        if (businessHandler.BusinessInfo == null)
        {
            return;
        }

        // The entry is created first so that UpdateStoreLevel's call to UpdateManagerEntry has an
        // entry to show or hide.
        CreateManagerEntry();
        UpdateStoreLevel();
        UpdateBuyButton();
    }

    void Update()
    {
        if (businessHandler.BusinessInfo == null || businessHandler.BusinessInfo.BusinessCount <= 0)
        {
            return;
        }

        // The count is floored so fractional bots never show: 12.7 gives "12" after the translated
        // label.
        botsProducedText.text = LocalizationManager.instace.TranslateDynamicText("Dynamic.Bots", " " + MoneyFormat.Default(Math.Floor(businessHandler.BusinessInfo.BotsProduced)));
        progressBar.fillAmount = businessHandler.CycleProgress;
    }

    private bool PanelIsOpenForThis()
    {
        // Only one factory's upgrade panel can be open, so each factory checks the open Id before
        // writing to the shared GameUI fields.
        return GameHandler.instance.activeFactoryUpgradeWindowID == businessHandler.BusinessInfo.Id;
    }

    public void UpdateStoreLevel() // bought or not, the level, and the level part of the upgrade panel
    {
        BusinessModel info = businessHandler.BusinessInfo;
        // BusinessCount is the factory's level, and any level above 0 means it is bought.
        bool purchased = info.BusinessCount > 0;

        purchasePanel.SetActive(!purchased);
        purchasedPanel.SetActive(purchased);
        levelText.gameObject.SetActive(purchased);
        botsProducedText.gameObject.SetActive(purchased);
        progressBar.gameObject.SetActive(purchased);
        upgradeButton.gameObject.SetActive(purchased);

        purchasedNameText.text = info.Name;
        levelText.text = LocalizationManager.instace.TranslateDynamicText("Dynamic.Level", ": " + info.BusinessCount);

        UpdateManagerEntry();

        if (!PanelIsOpenForThis())
        {
            return;
        }

        // BonusGiverFactory holds the level thresholds, and BonusGivingLevelBots is the index of
        // the next one to reach; an index past the end means all have been reached.
        int[] bonusLevels = BusinessHandler.BonusGiverFactory;
        int index = info.BonusGivingLevelBots;

        GameUI.instance.currentLevel.text = LocalizationManager.instace.TranslateDynamicText("Dynamic.Level", ": " + info.BusinessCount);

        if (index >= bonusLevels.Length)
        {
            GameUI.instance.upgradePanelProgressTxt.text = "Max";
            GameUI.instance.upgradePanelProgressBar.fillAmount = 1;
        }
        else
        {
            GameUI.instance.upgradePanelProgressTxt.text = LocalizationManager.instace.TranslateDynamicText("Dynamic.NextBoost", " " + bonusLevels[index]);
            if (index > 0)
            {
                // The bar measures progress between the previous threshold and the next: with
                // thresholds {25, 50} at index 1 and level 30, it fills (30 - 25) / (50 - 25) =
                // 0.2.
                GameUI.instance.upgradePanelProgressBar.fillAmount = (float)(info.BusinessCount - bonusLevels[index - 1]) / (bonusLevels[index] - bonusLevels[index - 1]);
            }
            else
            {
                // Before the first threshold, progress counts from level 0: level 10 toward 25
                // fills 0.4.
                GameUI.instance.upgradePanelProgressBar.fillAmount = (float)info.BusinessCount / bonusLevels[index];
            }
        }
    }

    public void UpdateBuyButton() // "Buy" or "Locked" on the purchase panel, and the buy part of the upgrade panel
    {
        BusinessModel info = businessHandler.BusinessInfo;

        // The buy texts change only while the factory is unbought; after purchase the purchase
        // panel is hidden by UpdateStoreLevel.
        if (info.BusinessCount == 0)
        {
            if (businessHandler.IsUnlocked())
            {
                buyNameText.text = "Buy \"" + info.Name + "\"";
                buyCostText.text = MoneyFormat.Default(businessHandler.FirstLevelPrice());
                buyButton.interactable = true;
            }
            else
            {
                buyNameText.text = "\"" + info.Name + "\"";
                buyCostText.text = "Locked";
                buyButton.interactable = false;
            }
        }

        if (!PanelIsOpenForThis())
        {
            return;
        }

        // Read before levelIncrement is shown below, so the "Level up x" text matches the
        // multiplier this price was computed for.
        double price = businessHandler.NextFactoryCost;

        // At MaxLevel, the buy, price and reward buttons are all hidden and only "Max" remains.
        if (info.BusinessCount >= businessHandler.MaxLevel)
        {
            GameUI.instance.upgradeBtn.gameObject.SetActive(false);
            GameUI.instance.upgradeBtnTxt.gameObject.SetActive(false);
            GameUI.instance.rewardFactoryBtn.SetActive(false);
            GameUI.instance.expandByTxt.text = "Max";
        }
        else
        {
            GameUI.instance.upgradeBtn.gameObject.SetActive(true);
            GameUI.instance.upgradeBtnTxt.gameObject.SetActive(true);
            GameUI.instance.upgradeBtnTxt.color = Color.white;
            GameUI.instance.rewardFactoryBtn.SetActive(false);

            // In the rewarded version, when FirstLevelPrice is not affordable, the reward button
            // replaces the buy button, the price turns red, and the multiplier drops back to x1
            // with the single-level price shown.
            if (GameHandler.instance.rewardedVersion && !GameHandler.instance.CanBuy(businessHandler.FirstLevelPrice()))
            {
                GameUI.instance.rewardFactoryBtn.SetActive(true);
                GameUI.instance.upgradeBtn.gameObject.SetActive(false);
                GameUI.instance.upgradeBtnTxt.color = new Color32(255, 0, 7, 255);

                // Resetting the multiplier here also makes the x1 button the one lit below.
                GameHandler.instance.xWhatFactory = 1;
                price = businessHandler.FirstLevelPrice();
                businessHandler.levelIncrement = 1;
            }

            GameUI.instance.upgradeBtnTxt.text = MoneyFormat.Default(price);
            GameUI.instance.expandByTxt.text = "Level up x" + businessHandler.levelIncrement;
        }

        // Exactly one multiplier button is shown, the one equal to xWhatFactory; any other value
        // shows none.
        int xWhat = GameHandler.instance.xWhatFactory;
        GameUI.instance.x1FactoryBtn.SetActive(xWhat == 1);
        GameUI.instance.x10FactoryBtn.SetActive(xWhat == 10);
        GameUI.instance.x50FactoryBtn.SetActive(xWhat == 50);
        GameUI.instance.xMaxFactoryBtn.SetActive(xWhat == 999);
    }

    public void UpdatePanelText() // production now, and what the next levels add
    {
        if (!PanelIsOpenForThis())
        {
            return;
        }

        BusinessModel info = businessHandler.BusinessInfo;
        // Clamped to at least 1 second so the per-second rate never divides by zero.
        int timer = Math.Max(1, info.TimerInSeconds);
        // With BaseProfit 2, TotalBundles 5 and DoubleFabrics 2, a cycle makes 20 bots; with a
        // 4-second timer that is 5 per second.
        double botsPerCycle = info.BaseProfit * info.TotalBundles * GameHandler.instance.DoubleFabrics;
        double botsPerSecond = botsPerCycle / timer;

        GameUI.instance.totalProductionTxt.text = MoneyFormat.Default(botsPerSecond) + "/s";
        GameUI.instance.totalBundles.text = MoneyFormat.Default(info.TotalBundles);
        GameUI.instance.robotBundleTxt.text = MoneyFormat.Default(botsPerCycle);
        GameUI.instance.speedTxt.text = timer + "s";

        if (info.BusinessCount >= businessHandler.MaxLevel)
        {
            GameUI.instance.nextTotalProductionTxt.text = "Max";
            GameUI.instance.nextTotalBundles.text = "Max";
            GameUI.instance.nextRobotBundleTxt.text = "Max";
            GameUI.instance.nextSpeedTxt.text = "Max";
            return;
        }

        double nextPrice = businessHandler.NextFactoryCost; // sets levelIncrement by GameHandler.xWhatFactory

        double nextBundles;
        int nextTimer;
        // Fills the bundle count and timer the factory would have after levelIncrement more
        // levels, set by the NextFactoryCost read just above.
        businessHandler.NextLevelsStats(businessHandler.levelIncrement, out nextBundles, out nextTimer);
        // Clamped like the current timer, so the speed difference compares like with like.
        nextTimer = Math.Max(1, nextTimer);

        double nextBotsPerCycle = info.BaseProfit * nextBundles * GameHandler.instance.DoubleFabrics;
        double nextBotsPerSecond = nextBotsPerCycle / nextTimer;

        // The panel shows gains, not totals: 8 bundles at the same 4 s gives 32 per cycle and 8/s,
        // shown as "+3/s" against the 5/s example above.
        GameUI.instance.nextTotalProductionTxt.text = "+" + MoneyFormat.Default(nextBotsPerSecond - botsPerSecond) + "/s";
        GameUI.instance.nextTotalBundles.text = "+" + MoneyFormat.Default(nextBundles - info.TotalBundles);
        GameUI.instance.nextRobotBundleTxt.text = "+" + MoneyFormat.Default(nextBotsPerCycle - botsPerCycle);
        GameUI.instance.nextSpeedTxt.text = "-" + (timer - nextTimer) + "s";
    }

    private double ManagerCost()
    {
        // The first manager whose BusinessId matches gives the price; with no match the cost is 0
        // and CanBuy(0) alone decides the hire.
        foreach (ManagerModel manager in PersistData.instance.GameData.Managers)
        {
            if (manager.BusinessId == businessHandler.BusinessInfo.Id)
            {
                return manager.Cost;
            }
        }
        return 0;
    }

    private void CreateManagerEntry() // this factory's manager in the managers panel, once
    {
        // Makes repeated calls harmless; without a prefab or a ManagerPanel, the factory simply
        // has no entry.
        if (Manager == null || managerEntry != null || PersistData.instance.ManagerPanel == null)
        {
            return;
        }

        managerEntry = Instantiate(Manager);
        managerEntry.name = "Manager " + businessHandler.BusinessInfo.Id;
        // Passing false keeps the prefab's local layout under the panel instead of its world
        // position.
        managerEntry.transform.SetParent(PersistData.instance.ManagerPanel.transform, false);

        managerEntry.transform.Find("NameText").GetComponent<Text>().text = businessHandler.BusinessInfo.Name;
        Button hireButton = managerEntry.transform.Find("HireButton").GetComponent<Button>();
        // RemoveAllListeners drops only listeners added by code, not ones set in the prefab's
        // inspector, so HireManager is added once on top of those.
        hireButton.onClick.RemoveAllListeners();
        hireButton.onClick.AddListener(HireManager);

        UpdateManagerEntry();
    }

    private void UpdateManagerEntry() // shown once the factory is bought; a hired one says so
    {
        if (managerEntry == null)
        {
            return;
        }

        BusinessModel info = businessHandler.BusinessInfo;
        // Managers can be hired only for bought factories, so the entry stays hidden until the
        // first level.
        managerEntry.SetActive(info.BusinessCount > 0);

        Text costText = managerEntry.transform.Find("CostText").GetComponent<Text>();
        Button hireButton = managerEntry.transform.Find("HireButton").GetComponent<Button>();

        if (info.ManagerUnlocked)
        {
            costText.text = "Hired";
            hireButton.interactable = false;
        }
        else
        {
            costText.text = MoneyFormat.Default(ManagerCost());
            hireButton.interactable = true;
        }
    }

    public void HireManager() // the manager entry's HireButton
    {
        BusinessModel info = businessHandler.BusinessInfo;

        // A hired manager or an unbought factory ends the call silently, with no sound and no "not
        // enough" message.
        if (info.ManagerUnlocked || info.BusinessCount <= 0)
        {
            return;
        }

        double cost = ManagerCost();

        // Money is checked and then subtracted by adding the negative cost; the flag is set on the
        // shared model, so any code reading ManagerUnlocked sees the hire at once.
        if (GameHandler.instance.CanBuy(cost))
        {
            GameHandler.instance.AddToMoneyBalance(-cost);
            info.ManagerUnlocked = true;
            AudioHandler.instance.PlayOtherClickSfx();
            UpdateManagerEntry();
        }
        else
        {
            GameUI.instance.ShowNotEnoughGold();
        }
    }
}
