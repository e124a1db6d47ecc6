/*
 * Drives the main screen and every pop-up panel from one singleton component that reads and writes
 * shared game state on GameHandler.instance. A panel opens when CurrentState is set and ShowDialog
 * runs: it activates the child of DialogPanels whose name matches the state and scales it in with
 * DOTween, and setting State.Main scales the open panel out and hides them all. A per-frame
 * coroutine counts down the four chip boosters and, while the shop is open, the daily-delivery
 * clock. UpdateUI, hooked to balance and load events, refreshes money, prestige and planet
 * readouts, and chip purchases stack into GameHandler's chip list.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other components can reach the UI from their Start or later; a second
    /// instance in the scene would overwrite it.
    /// </summary>
    public static GameUI instance;

    [Header("General Stuff")]
    public Text idleSpeedTxt;
    public Text currentMineralsText;
    public Text superCashText;
    public GameObject idleSpeedGo;
    public Text offlineTime;
    public Text offlineMoney;
    public Image overlayImage;
    private Color overlayColor;
    public RectTransform shopContent;
    public RectTransform noGold;
    public RectTransform adNotLoaded;
    public RectTransform boosterAdded;
    public RectTransform thanksForRate;
    public Button getCashAdBtn;
    public Button getx2GoldAdBtn;
    public GameObject rewardCargoBtn;
    public GameObject rewardFactoryBtn;
    public GameObject goldFactoryBtn;
    public Text instantCash12hTxt;
    public Text instantCash3dTxt;
    public RectTransform notEnoughCash;
    public RectTransform boosterReviewPanel;
    /// <summary>
    /// Offer panels indexed by the int passed to OpenSpecialOffer; CloseSpecialOffer animates
    /// whichever of them is active.
    /// </summary>
    public RectTransform[] specialOffers;
    /// <summary>
    /// Shop sections that are switched off by index: 0 and 1 by the stored offer flags, 3 and 4 by
    /// the x2 boosters, and all of them when no connection is seen. Entries 5 and 8 also serve as
    /// scroll anchors in ShopButtonClick.
    /// </summary>
    public GameObject[] turnOffline;
    public GameObject cantConnectToShop;
    public GameObject offlineIdleHave;
    public GameObject idleHave;
    public Text priceGrandOffer;
    public Text priceStarterOffer;
    public Text price300;
    public Text price850;
    public Text price1700;
    public Text price3600;
    public Text price9500;
    public Text price20000;
    public Text price2xIncome;
    public Text price2xOffline;
    public Text priceDailyDelivery;
    public Text pricePremiumDelivery;
    public GameObject cashHolderDaily;
    public GameObject cashHolderPremium;
    public Text cashTxtDaily;
    public Text cashTxtPremium;
    public GameObject deliveredButton;
    public Text takeDailyBtnTxt;
    public Text takePremiumBtnTxt;
    public Button takeDailyBtn;
    public Button takePremiumBtn;
    public GameObject ChipUsePrefab;
    /// <summary>
    /// Chip icons in the order x2, x4, x10, then index 3 for any other multiplier, as chosen in
    /// UpdateChipUI.
    /// </summary>
    public Sprite[] chipsImages;
    public GameObject chipsContent;
    public GameObject noActiveBoostsPanel;
    public GameObject activeBoostsPanel;
    public Text totalBoostTxt;
    public GameObject activeBoostersContent;
    public GameObject activeBoosterPrefab;
    public Button skipOnePlanetBtn;
    public Text howMuchTakenSkipPlanetTxt;
    public GameObject boosterX2;
    public GameObject boosterX4;
    public GameObject boosterX10;
    public GameObject boosterX50;
    /// <summary>
    /// Rows of the booster review panel: 0 to 3 are the x2, x4, x10 and x50 chips, 4 the summed
    /// chip boost, 5 and 6 the two permanent doublers, 7 the total income multiplier, and 8 is
    /// shown with any chip.
    /// </summary>
    public GameObject[] textsOfBoosters;
    /// <summary>
    /// Separators placed before booster rows; UpdateBoosterOverviewUI hides the one in front of the
    /// first visible row so the list does not open with a separator.
    /// </summary>
    public GameObject[] signText;
    /// <summary>
    /// Remaining-time labels; 0 to 3 are rewritten each frame by BoostersHandler for the four
    /// chips, while 4 and 5 are only toggled for the permanent doublers.
    /// </summary>
    public Text[] textsOfTimes;
    public Text boosterX2TimeTxt;
    public Text boosterx4TimeTxt;
    public Text boosterX10TimeTxt;
    public Text boosterX50TimeTxt;
    public GameObject grandOfferIcon;
    public GameObject starterOfferIcon;
    public RectTransform LanguagePanel;

    /// <summary>
    /// The panel that is open or about to open; its enum name must equal the GameObject name of a
    /// child of DialogPanels for ShowDialog to find it.
    /// </summary>
    public State CurrentState;
    /// <summary>
    /// Parent whose direct children are the dialog panels; ShowDialog and OnHideEnd walk these
    /// children, not deeper descendants.
    /// </summary>
    public GameObject DialogPanels;

    [Header("Prestige")]
    public GameObject prestigeBtn;
    public Text currentPrestigePointsTxt;
    public Text nextPrestigePointsTxt;
    public Text totalWorthTxt;
    public Text getPrestigeBtnText;
    public Button getPrestigeBtn;
    public RectTransform youSureAboutPrestige;

    [Header("Tutorial")]
    public GameObject[] tutorialHand;
    public Text x2ChipPriceText;

    [Header("Factory Upgrade Panels Componenets")]
    public Text totalProductionTxt;
    public Text totalBundles;
    public Text speedTxt;
    public Text robotBundleTxt;
    public Text nextTotalProductionTxt;
    public Text nextTotalBundles;
    public Text nextSpeedTxt;
    public Text nextRobotBundleTxt;
    public Button expandBtn;
    public Button expandBtn10;
    public Button expandBtn50;
    public Button expandBtnMax;
    public Button upgradeBtn;
    public Text upgradeBtnTxt;
    public Text expandByTxt;
    public Text upgradePanelProgressTxt;
    public Image upgradePanelProgressBar;
    public Text currentLevel;
    public GameObject x1FactoryBtn;
    public GameObject x10FactoryBtn;
    public GameObject x50FactoryBtn;
    public GameObject xMaxFactoryBtn;

    [Header("Cargo Ship Upgrades")]
    public Text totalTransferTxt;
    public Text loadCapTxt;
    public Text cargoSpeedTxt;
    public Text loadingSpeedTxt;
    public Text nextTotalTransferTxt;
    public Text nextLoadCapTxt;
    public Text nextCargoSpeedTxt;
    public Text nextLoadingSpeedTxt;
    public Button cargoUpgradeBtn;
    public Text cargoUpgradeBtnTxt;
    public Text cargoBuyxWhatTxt;
    public GameObject x1CargoBtn;
    public GameObject x10CargoBtn;
    public GameObject x50CargoBtn;
    public GameObject xMaxCargoBtn;
    public Text cargoUpgradePanelProgressTxt;
    public Image cargoUpgradePanelProgressBar;
    public Text cargoCurrentLevel;
    public Button cargoRallyBtn;
    public Button unlockCargoManager;
    public Image cargoManagerImage;
    public Text cargoManagercostTxt;
    public Image cargoUpgradeArrow;
    public Text cargoLevelInIcon;

    [Header("Planet Stuff")]
    public GameObject planetEmpty;
    public GameObject planetEmptyButton;
    public Button collectMineralsBtn;
    public Button planetManagerBtn;
    public Image planetManagerImage;
    public Text planetManagercostTxt;
    public Text mineralsLeftInPlanet;
    public Text botsInPlanetText;

    [Header("Robots Stuff")]
    public Text botsTotalMiningTxt;
    public Text botsloadCapTxt;
    public Text botsSpeedTxt;
    public Text botsDiggingSpeedTxt;

    public Text nextbotsTotalMiningTxt;
    public Text nextbotsloadCapTxt;
    public Text nextbotsSpeedTxt;
    public Text nextbotsDiggingSpeedTxt;
    public Button botsUpgradeBtn;
    public Text botsUpgradeBtnTxt;
    public Text botsBuyxWhatTxt;
    public GameObject x1Btn;
    public GameObject x10Btn;
    public GameObject x50Btn;
    public GameObject xMaxBtn;
    public Text botsUpgradePanelProgressTxt;
    public Image botsUpgradePanelProgressBar;
    public Text botsCurrentLevel;
    public Text botsLevelInIcon;
    public Image botsUpgradeArrow;

    /// <summary>
    /// Kept as a field so the sequence built by the most recent ShowAdNotLoaded call stays
    /// reachable after the method returns.
    /// </summary>
    public Sequence seqAds;
    /// <summary>
    /// Offline earnings waiting to be credited; set by WelcomeBack and paid out and zeroed by
    /// CloseWelcomeBack.
    /// </summary>
    private double idleMoney;
    /// <summary>
    /// Guards UpdateUI from starting a second WaitForPrestige coroutine while one is already
    /// waiting.
    /// </summary>
    private bool waitingPrestige;
    /// <summary>
    /// Each value except Main names a panel under DialogPanels; ShowDialog matches on ToString, so
    /// renaming a value requires renaming its GameObject too.
    /// </summary>
    public enum State
    {
        Main,
        ManagerPanel,
        UpgradePanel,
        WelcomeBackPanel,
        Menu,
        Boosters,
        Shop,
        BotPanel,
        NotEnough,
        FactoryUpgrade,
        StarsMap,
        Inventory,
        RateOurGame,
        DailyBonus,
        Prestige,
        CargoShipUpgrade
    }

    private void Awake()
    {
        // The overlay colour is read before anything can fade the image, since ShowDialog later
        // animates its alpha.
        overlayColor = overlayImage.color;

        // Assigned in Awake rather than Start so every other script's Start can already call
        // GameUI.instance.
        instance = this;
    }
    /// <summary>
    /// Needs GameHandler.instance to exist and hold loaded values, because the manager costs and
    /// super-cash label are read only once here.
    /// </summary>
    void Start()
    {
        cargoManagercostTxt.text = MoneyFormat.Default(GameHandler.instance.CargoManagerCost);
        planetManagercostTxt.text = MoneyFormat.Default(GameHandler.instance.PlanetManagerCost);
        superCashText.text = MoneyFormat.Default(GameHandler.instance.SuperCashBalance);
        // The booster loop runs for the whole life of this component; it never ends by itself.
        StartCoroutine(BoostersHandler());
        UpdateUI();
        // The shop toggles are delayed so that connection and purchase state set elsewhere have
        // time to arrive first.
        StartCoroutine(DelayedOff());
    }

    /// <summary>
    /// Runs once: after 0.5 s it hides shop entries already covered by boosters or stored offer
    /// flags, and after 4.5 s more (5 s from start) hides every shop section if GameHandler still
    /// reports no connection.
    /// </summary>
    IEnumerator DelayedOff()
    {
        yield return new WaitForSeconds(0.5f);

        // When the income doubler is at 2, both shop entries 3 and 4 are hidden and both owned
        // markers are shown; the offline doubler alone hides only entry 4.
        if (GameHandler.instance.IncomeX2Booster == 2)
        {
            turnOffline[3].SetActive(false);
            turnOffline[4].SetActive(false);
            idleHave.SetActive(true);
            offlineIdleHave.SetActive(true);
        }

        if (GameHandler.instance.OfflineX2Booster == 2)
        {
            turnOffline[4].SetActive(false);
            offlineIdleHave.SetActive(true);
        }

        // A stored "GO_2" flag of 1 hides the starter offer icon and its shop entry; otherwise the
        // icon appears only after the tutorial has been watched. The "GO_1" block below does the
        // same for the grand offer.
        if (PlayerPrefs.GetInt("GO_2") == 1)
        {
            starterOfferIcon.SetActive(false);
            turnOffline[1].SetActive(false);
        }
        else if (GameHandler.instance.TutorialWatched)
        {
            starterOfferIcon.SetActive(true);
        }
        if (PlayerPrefs.GetInt("GO_1") == 1)
        {
            grandOfferIcon.SetActive(false);
            turnOffline[0].SetActive(false);
        }
        else if (GameHandler.instance.TutorialWatched)
        {
            grandOfferIcon.SetActive(true);
        }
        yield return new WaitForSeconds(4.5f);

        // Checked once, 5 s after Start; if the connection arrives later this method does not show
        // the sections again.
        if (!GameHandler.instance.connected)
        {
            foreach (GameObject go in turnOffline)
            {
                go.SetActive(false);
            }
            cantConnectToShop.SetActive(true);
        }
    }

    /// <summary>
    /// Every frame, each chip timer above zero loses Time.deltaTime, its label is reformatted, and
    /// an expired chip withdraws its boost; while the shop is open the delivery buttons are
    /// refreshed as well.
    /// </summary>
    IEnumerator BoostersHandler()
    {
        while (true)
        {
            // Yielding null resumes the loop once per frame, so deltaTime is the real time that
            // has passed since the last tick.
            yield return null;

            if (GameHandler.instance.x2Chip.time > 0)
            {
                GameHandler.instance.x2Chip.time -= Time.deltaTime;
                System.TimeSpan t = System.TimeSpan.FromSeconds(GameHandler.instance.x2Chip.time);
                string answer;
                // More than one day shows a day count: 90000 s gives t.Days 1 and "01 day", 200000
                // s gives 2 and "02 days". A timer of a day or less shows hh:mm:ss, so 3725 s
                // becomes "01:02:05".
                if (GameHandler.instance.x2Chip.time > 86400f)
                {
                    if (t.Days > 1)
                    {
                        answer = string.Format("{0:D2}", t.Days) + " days";
                    }
                    else
                    {
                        answer = string.Format("{0:D2}", t.Days) + " day";
                    }
                }
                else
                {
                    answer = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
                }
                textsOfTimes[0].text = answer;
                boosterX2TimeTxt.text = answer;
                // Expiry triggers at 0.1 s or less, not exactly 0, since a frame's deltaTime can
                // step past zero. The timer is clamped to 0, the chip's 2 is taken back from the
                // total boost, and boosted is cleared so that a later use adds the boost again.
                if (GameHandler.instance.x2Chip.time <= 0.1f)
                {
                    boosterX2.SetActive(false);
                    GameHandler.instance.x2Chip.time = 0;
                    GameHandler.instance.AddTotalBoost(-2);
                    GameHandler.instance.x2Chip.boosted = false;
                    UpdateChipUI();
                    UpdateBoosterOverviewUI();
                }
            }
            // Same countdown, format and expiry steps as the x2 chip, for the x4 chip with label
            // slot 1 and a boost of 4.
            if (GameHandler.instance.x4Chip.time > 0)
            {
                GameHandler.instance.x4Chip.time -= Time.deltaTime;
                System.TimeSpan t = System.TimeSpan.FromSeconds(GameHandler.instance.x4Chip.time);
                string answer;
                if (GameHandler.instance.x4Chip.time > 86400f)
                {
                    if (t.Days > 1)
                    {
                        answer = string.Format("{0:D2}", t.Days) + " days";
                    }
                    else
                    {
                        answer = string.Format("{0:D2}", t.Days) + " day";
                    }
                }
                else
                {
                    answer = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
                }
                textsOfTimes[1].text = answer;
                boosterx4TimeTxt.text = answer;
                if (GameHandler.instance.x4Chip.time <= 0.1f)
                {
                    boosterX4.SetActive(false);
                    GameHandler.instance.x4Chip.time = 0;
                    GameHandler.instance.AddTotalBoost(-4);
                    GameHandler.instance.x4Chip.boosted = false;
                    UpdateChipUI();
                    UpdateBoosterOverviewUI();
                }
            }
            // Same steps for the x10 chip, label slot 2, boost 10.
            if (GameHandler.instance.x10Chip.time > 0)
            {
                GameHandler.instance.x10Chip.time -= Time.deltaTime;
                System.TimeSpan t = System.TimeSpan.FromSeconds(GameHandler.instance.x10Chip.time);
                string answer;
                if (GameHandler.instance.x10Chip.time > 86400f)
                {
                    if (t.Days > 1)
                    {
                        answer = string.Format("{0:D2}", t.Days) + " days";
                    }
                    else
                    {
                        answer = string.Format("{0:D2}", t.Days) + " day";
                    }
                }
                else
                {
                    answer = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
                }

                textsOfTimes[2].text = answer;
                boosterX10TimeTxt.text = answer;
                if (GameHandler.instance.x10Chip.time <= 0.1f)
                {
                    boosterX10.SetActive(false);
                    GameHandler.instance.x10Chip.time = 0;
                    GameHandler.instance.AddTotalBoost(-10);
                    GameHandler.instance.x10Chip.boosted = false;
                    UpdateChipUI();
                    UpdateBoosterOverviewUI();
                }
            }
            // Same steps for the x50 chip, label slot 3, boost 50.
            if (GameHandler.instance.x50Chip.time > 0)
            {
                GameHandler.instance.x50Chip.time -= Time.deltaTime;
                System.TimeSpan t = System.TimeSpan.FromSeconds(GameHandler.instance.x50Chip.time);
                string answer;
                if (GameHandler.instance.x50Chip.time > 86400f)
                {
                    if (t.Days > 1)
                    {
                        answer = string.Format("{0:D2}", t.Days) + " days";
                    }
                    else
                    {
                        answer = string.Format("{0:D2}", t.Days) + " day";
                    }
                }
                else
                {
                    answer = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
                }
                textsOfTimes[3].text = answer;
                boosterX50TimeTxt.text = answer;
                if (GameHandler.instance.x50Chip.time <= 0.1f)
                {
                    boosterX50.SetActive(false);
                    GameHandler.instance.x50Chip.time = 0;
                    GameHandler.instance.AddTotalBoost(-50);
                    GameHandler.instance.x50Chip.boosted = false;
                    UpdateChipUI();
                    UpdateBoosterOverviewUI();
                }
            }
            if (CurrentState == State.Shop)
            {
                // Seconds left until local midnight: at 22:30:15 it is 86400 − (79200 + 1800 + 15)
                // = 5385, shown as "01:29:45".
                System.TimeSpan t = System.TimeSpan.FromSeconds((24 * 60 * 60) - ((System.DateTime.Now.Hour * 3600) + (System.DateTime.Now.Minute * 60) + System.DateTime.Now.Second));
                // No pending daily cash means the button is disabled and shows the countdown; the
                // interactable checks write the property only when it actually changes.
                if (GameHandler.instance.DailyDeliveryCash == 0)
                {
                    takeDailyBtnTxt.text = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
                    if (takeDailyBtn.interactable)
                    {
                        takeDailyBtn.interactable = false;
                    }
                    // Only the day of the year is compared, so Purchaser.CheckDailyDelivery is
                    // asked again on every frame that the shop is open and the stored stamp's day
                    // differs from today.
                    if (GameHandler.instance.TimeStampDailyDelivery.DayOfYear != System.DateTime.Now.DayOfYear)
                    {
                        Purchaser.instance.CheckDailyDelivery();
                    }
                }
                else
                {
                    if (!takeDailyBtn.interactable)
                    {
                        takeDailyBtn.interactable = true;
                    }
                    takeDailyBtnTxt.text = "Take";
                }
                // The premium delivery follows the same rules as the daily one, with its own cash
                // and time stamp.
                if (GameHandler.instance.PremiumDeliveryCash == 0)
                {
                    takePremiumBtnTxt.text = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
                    if (takePremiumBtn.interactable)
                    {
                        takePremiumBtn.interactable = false;
                    }
                    if (GameHandler.instance.TimeStampPremiumDelivery.DayOfYear != System.DateTime.Now.DayOfYear)
                    {
                        Purchaser.instance.CheckDailyDelivery();
                    }
                }
                else
                {
                    if (!takePremiumBtn.interactable)
                    {
                        takePremiumBtn.interactable = true;
                    }
                    takePremiumBtnTxt.text = "Take";
                }
            }

        }
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps these static events from calling
    /// UpdateUI on a disabled or destroyed component.
    /// </summary>
    void OnEnable()
    {
        GameHandler.OnUpdateBalance += UpdateUI;
        PersistData.OnloadDataComplete += UpdateUI;
    }
    void OnDisable()
    {
        GameHandler.OnUpdateBalance -= UpdateUI;
        PersistData.OnloadDataComplete -= UpdateUI;
    }

    /// <summary>
    /// Returns to the main state, closing any open panel, before opening the URL.
    /// </summary>
    public void FeedBack()
    {
        CurrentState = State.Main;
        ShowDialog();
        Application.OpenURL("www.google.com");
    }

    /// <summary>
    /// Standard pop-in used for panels throughout: scale to 1.1 over 0.2 s, then settle to 1 over
    /// 0.05 s.
    /// </summary>
    public void OpenSpecialOffer(int nr)
    {
        AudioHandler.instance.PlayClickSfx();
        specialOffers[nr].gameObject.SetActive(true);

        Sequence seq = DOTween.Sequence();

        seq.Insert(0, specialOffers[nr].DOScale(1.1f, 0.2f));
        seq.Append(specialOffers[nr].DOScale(1f, 0.05f));
        seq.OnComplete(() =>
        {
            OnShowEnd();
        });
        seq.Play();
    }
    /// <summary>
    /// The offer icons come back only while their stored flag is 0 and the tutorial is done,
    /// matching the rule used in DelayedOff.
    /// </summary>
    public void CloseSpecialOffer()
    {
        AudioHandler.instance.PlayClickSfx();
        if (PlayerPrefs.GetInt("GO_2") == 0 && GameHandler.instance.TutorialWatched)
        {
            starterOfferIcon.SetActive(true);
        }
        if (PlayerPrefs.GetInt("GO_1") == 0 && GameHandler.instance.TutorialWatched)
        {
            grandOfferIcon.SetActive(true);
        }
        // Each active offer gets its own close sequence; the callback of any of them deactivates
        // every offer.
        foreach (RectTransform transf in specialOffers)
        {
            if (transf.gameObject.activeSelf)
            {
                Sequence seq = DOTween.Sequence();
                seq.Append(transf.DOScale(1.1f, 0.05f));
                // Pop-out pattern: a quick 0.05 s swell to 1.1, then from 0.05 s a 0.2 s shrink to
                // 0, so the panel is hidden at 0.25 s.
                seq.Insert(0.05f, transf.DOScale(0, 0.2f));
                seq.OnComplete(() =>
                {
                    EndOfferClose();
                });
                seq.Play();
            }
        }
    }
    private void EndOfferClose()
    {
        foreach (RectTransform trans in specialOffers)
        {
            trans.gameObject.SetActive(false);
        }
    }
    public void DialogClose()
    {
        CurrentState = State.Main;
        ShowDialog();
    }
    public void ManagerButtonClick()
    {
        CurrentState = State.ManagerPanel;
        ShowDialog();
    }
    public void OpenDailyBonus()
    {
        CurrentState = State.DailyBonus;
        ShowDialog();
    }

    public void OpenRateGame()
    {
        CurrentState = State.RateOurGame;
        ShowDialog();
    }
    /// <summary>
    /// Opens as a standalone pop-up outside the DialogPanels state system, so CurrentState and the
    /// overlay are left unchanged.
    /// </summary>
    public void OpenNotEnoughCash()
    {
        AudioHandler.instance.PlayNoCashSfx();
        notEnoughCash.gameObject.SetActive(true);

        Sequence seq = DOTween.Sequence();
        seq.Insert(0, notEnoughCash.DOScale(1.1f, 0.2f));
        seq.Append(notEnoughCash.DOScale(1f, 0.05f));
        seq.Play();
    }
    /// <summary>
    /// The rows are rebuilt before the panel opens, so it reflects current timers and multipliers.
    /// </summary>
    public void OpenBoosterReview()
    {
        UpdateBoosterOverviewUI();
        AudioHandler.instance.PlayClickSfx();
        boosterReviewPanel.gameObject.SetActive(true);

        Sequence seq = DOTween.Sequence();
        seq.Insert(0, boosterReviewPanel.DOScale(1.1f, 0.2f));
        seq.Append(boosterReviewPanel.DOScale(1f, 0.05f));
        seq.Play();
    }

    /// <summary>
    /// Rebuilds the booster review list from scratch: everything is hidden, all separators shown,
    /// then each active boost switches on its rows, and the income line is always shown last.
    /// </summary>
    public void UpdateBoosterOverviewUI()
    {
        foreach (GameObject boosterText in textsOfBoosters)
        {
            boosterText.SetActive(false);
        }
        foreach (Text timeText in textsOfTimes)
        {
            timeText.gameObject.SetActive(false);
        }
        foreach (GameObject sign in signText)
        {
            sign.SetActive(true);
        }
        // Records whether any chip is active, so a permanent doubler row drops its leading
        // separator only when it would be the first row.
        bool signal = false;
        if (GameHandler.instance.x2Chip.time > 0)
        {
            textsOfBoosters[0].SetActive(true);
            textsOfBoosters[4].SetActive(true);
            textsOfBoosters[8].SetActive(true);
            textsOfTimes[0].gameObject.SetActive(true);
            signal = true;
        }
        if (GameHandler.instance.x4Chip.time > 0)
        {
            textsOfBoosters[1].SetActive(true);
            // The separator before a row is hidden only if every earlier chip is inactive; with
            // only the x10 chip active, signText[1] is hidden and the list starts at the x10 row.
            if (GameHandler.instance.x2Chip.time <= 0)
            {
                signText[0].SetActive(false);
            }
            textsOfBoosters[4].SetActive(true);
            textsOfBoosters[8].SetActive(true);
            textsOfTimes[1].gameObject.SetActive(true);
            signal = true;
        }
        if (GameHandler.instance.x10Chip.time > 0)
        {
            textsOfBoosters[2].SetActive(true);
            if (GameHandler.instance.x2Chip.time <= 0 && GameHandler.instance.x4Chip.time <= 0)
            {
                signText[1].SetActive(false);
            }
            textsOfBoosters[4].SetActive(true);
            textsOfBoosters[8].SetActive(true);
            textsOfTimes[2].gameObject.SetActive(true);
            signal = true;
        }
        if (GameHandler.instance.x50Chip.time > 0)
        {
            textsOfBoosters[3].SetActive(true);
            if (GameHandler.instance.x2Chip.time <= 0 && GameHandler.instance.x4Chip.time <= 0 && GameHandler.instance.x10Chip.time <= 0)
            {
                signText[2].SetActive(false);
            }
            textsOfBoosters[4].SetActive(true);
            textsOfBoosters[8].SetActive(true);
            textsOfTimes[3].gameObject.SetActive(true);
            signal = true;
        }
        // Both doublers are treated as on when their value is exactly 2 and as multipliers of 1
        // otherwise, which the income line below relies on.
        if (GameHandler.instance.DoubleMineralsPrice == 2)
        {
            textsOfBoosters[5].SetActive(true);
            textsOfTimes[4].gameObject.SetActive(true);
            if (!signal)
            {
                signText[3].SetActive(false);
            }
        }
        if (GameHandler.instance.IncomeX2Booster == 2)
        {
            textsOfBoosters[6].SetActive(true);
            textsOfTimes[5].gameObject.SetActive(true);
            if (!signal)
            {
                signText[4].SetActive(false);
            }
        }
        // The summed chip line is only filled in when at least one chip turned row 4 on.
        if (textsOfBoosters[4].activeSelf)
        {
            textsOfBoosters[4].GetComponent<Text>().text = LocalizationManager.instace.TranslateDynamicText("Dynamic.ChipBoost") + " " + GameHandler.instance.TotalBoost + "x";
        }
        textsOfBoosters[7].SetActive(true);
        // A zero chip total would wipe out the product, so it is left out. With chips summing to 6
        // and both doublers at 2 the line reads 24x; with no chips it reads 2 × 2 = 4x.
        if (GameHandler.instance.TotalBoost != 0)
        {
            textsOfBoosters[7].GetComponent<Text>().text = LocalizationManager.instace.TranslateDynamicText("Dynamic.Income") + " " + ((GameHandler.instance.TotalBoost) * GameHandler.instance.DoubleMineralsPrice * GameHandler.instance.IncomeX2Booster) + "x";
        }
        else
        {
            textsOfBoosters[7].GetComponent<Text>().text = LocalizationManager.instace.TranslateDynamicText("Dynamic.Income") + " " + ((GameHandler.instance.DoubleMineralsPrice * GameHandler.instance.IncomeX2Booster)) + "x";
        }
    }

    /// <summary>
    /// Same pop-out timing as the other panels; the panel is deactivated only after the shrink
    /// completes.
    /// </summary>
    public void CloseBoosterReview()
    {
        AudioHandler.instance.PlayClickSfx();
        Sequence seq = DOTween.Sequence();

        seq.Append(boosterReviewPanel.DOScale(1.1f, 0.05f));
        seq.Insert(0.05f, boosterReviewPanel.DOScale(0, 0.2f));
        seq.OnComplete(() =>
        {
            boosterReviewPanel.gameObject.SetActive(false);
        });
        seq.Play();

    }
    /// <summary>
    /// Confirmation pop-up shown over the prestige panel, independent of CurrentState.
    /// </summary>
    public void OpenyouSureAboutPrestige()
    {
        AudioHandler.instance.PlayClickSfx();
        youSureAboutPrestige.gameObject.SetActive(true);

        Sequence seq = DOTween.Sequence();
        seq.Insert(0, youSureAboutPrestige.DOScale(1.1f, 0.2f));
        seq.Append(youSureAboutPrestige.DOScale(1f, 0.05f));
        seq.Play();
    }

    public void CloseyouSureAboutPrestige()
    {
        AudioHandler.instance.PlayClickSfx();
        Sequence seq = DOTween.Sequence();

        seq.Append(youSureAboutPrestige.DOScale(1.1f, 0.05f));
        seq.Insert(0.05f, youSureAboutPrestige.DOScale(0, 0.2f));
        seq.OnComplete(() =>
        {
            youSureAboutPrestige.gameObject.SetActive(false);
        });
        seq.Play();
    }

    public void OpenLanguagePanel()
    {
        AudioHandler.instance.PlayClickSfx();
        LanguagePanel.gameObject.SetActive(true);

        Sequence seq = DOTween.Sequence();
        seq.Insert(0, LanguagePanel.DOScale(1.1f, 0.2f));
        seq.Append(LanguagePanel.DOScale(1f, 0.05f));
        seq.Play();
    }

    public void CloseLanguagePanel()
    {
        AudioHandler.instance.PlayClickSfx();
        Sequence seq = DOTween.Sequence();

        seq.Append(LanguagePanel.DOScale(1.1f, 0.05f));
        seq.Insert(0.05f, LanguagePanel.DOScale(0, 0.2f));
        seq.OnComplete(() =>
        {
            LanguagePanel.gameObject.SetActive(false);
        });
        seq.Play();
    }

    public void CloseNotEnoughCash()
    {
        AudioHandler.instance.PlayClickSfx();
        notEnoughCash.gameObject.SetActive(true);

        Sequence seq = DOTween.Sequence();
        seq.Append(notEnoughCash.DOScale(1.1f, 0.05f));
        seq.Insert(0.05f, notEnoughCash.DOScale(0, 0.2f));
        seq.OnComplete(() =>
        {
            notEnoughCash.gameObject.SetActive(false);
        });
        seq.Play();
    }
    /// <summary>
    /// Shows message for about time + 0.5 s: pop in over 0.25 s, hold for time by tweening the
    /// scale to its current value, swell, then shrink starting at time + 0.30 s. For time = 2 the
    /// panel disappears at 2.5 s.
    /// </summary>
    public void ShowAdNotLoaded(string message, float time)
    {
        AudioHandler.instance.PlayNoCashSfx();
        // Scale is reset to 1 first, so a call made while a previous toast is still shrinking
        // starts from full size.
        adNotLoaded.localScale = new Vector3(1, 1, 1);
        adNotLoaded.gameObject.SetActive(true);
        adNotLoaded.gameObject.GetComponentInChildren<Text>().text = message;
        seqAds = DOTween.Sequence();
        seqAds.Insert(0, adNotLoaded.DOScale(1.1f, 0.2f));
        seqAds.Append(adNotLoaded.DOScale(1f, 0.05f));
        seqAds.Append(adNotLoaded.DOScale(1f, time));

        seqAds.Append(adNotLoaded.DOScale(1.1f, 0.05f));
        seqAds.Insert(time + 0.30f, adNotLoaded.DOScale(0, 0.2f));
        seqAds.OnComplete(() =>
        {
            adNotLoaded.gameObject.SetActive(false);
        });
        seqAds.Play();
    }

    /// <summary>
    /// Toast with a fixed 2 s hold: pop in, hold, then shrink from 2.30 s to 2.5 s and deactivate.
    /// </summary>
    public void BoosterAdded()
    {
        AudioHandler.instance.PlayAddToInventorySfx();
        boosterAdded.gameObject.SetActive(true);

        Sequence seq = DOTween.Sequence();
        seq.Insert(0, boosterAdded.DOScale(1.1f, 0.2f));
        seq.Append(boosterAdded.DOScale(1f, 0.05f));
        seq.Append(boosterAdded.DOScale(1f, 2f));

        seq.Append(boosterAdded.DOScale(1.1f, 0.05f));
        seq.Insert(2.30f, boosterAdded.DOScale(0, 0.2f));
        seq.OnComplete(() =>
        {
            boosterAdded.gameObject.SetActive(false);
        });
        seq.Play();
    }

    /// <summary>
    /// Same toast timing as BoosterAdded, used for a gold shortfall with its own sound.
    /// </summary>
    public void ShowNotEnoughGold()
    {
        AudioHandler.instance.PlayNoCashSfx();
        noGold.gameObject.SetActive(true);

        Sequence seq = DOTween.Sequence();
        seq.Insert(0, noGold.DOScale(1.1f, 0.2f));
        seq.Append(noGold.DOScale(1f, 0.05f));
        seq.Append(noGold.DOScale(1f, 2f));

        seq.Append(noGold.DOScale(1.1f, 0.05f));
        seq.Insert(2.30f, noGold.DOScale(0, 0.2f));
        seq.OnComplete(() =>
        {
            noGold.gameObject.SetActive(false);
        });
        seq.Play();
    }

    public void UpgradeButtonClick()
    {
        CurrentState = State.UpgradePanel;
        ShowDialog();
    }

    public void MenuButtonClick()
    {
        CurrentState = State.Menu;
        ShowDialog();
    }
    public void PrestigeOn()
    {
        CurrentState = State.Prestige;
        ShowDialog();
    }
    /// <summary>
    /// go picks where the shop opens: "cash" and "delivery" align to the y of shop entries 5 and 8,
    /// "start" to the top, "Chips" and "gold" to fixed offsets. Any other value leaves the scroll
    /// position as it is.
    /// </summary>
    public void ShopButtonClick(string go)
    {
        // Instant-cash prices are recomputed each time the shop opens, for 12 hours (43200 s) and
        // 3 days (259200 s) of earnings.
        instantCash12hTxt.text = MoneyFormat.Default(GameHandler.instance.InstantCash(43200));
        instantCash3dTxt.text = MoneyFormat.Default(GameHandler.instance.InstantCash(259200));

        if (go == "cash")
        {
            // The content is moved by the negated anchor y minus 400, so an entry at y = −1200
            // gives a content y of 800.
            shopContent.anchoredPosition = new Vector2(shopContent.anchoredPosition.x, (turnOffline[5].GetComponent<RectTransform>().anchoredPosition.y * -1) - 400);
        }
        else if (go == "start")
        {
            shopContent.anchoredPosition = new Vector2(shopContent.anchoredPosition.x, 0);
        }
        else if (go == "Chips")
        {
            // During the tutorial step the x2 chip price label reads "Free", and BuyChips2x
            // restores "70" once that free purchase has been made.
            if (tutorialHand[7].activeSelf)
            {
                x2ChipPriceText.text = LocalizationManager.instace.TranslateDynamicText("Dynamic.Free");
                tutorialHand[7].SetActive(false);
            }
            shopContent.anchoredPosition = new Vector2(shopContent.anchoredPosition.x, 2590);
        }
        else if (go == "gold")
        {
            shopContent.anchoredPosition = new Vector2(shopContent.anchoredPosition.x, 3000);
        }
        else if (go == "delivery")
        {
            deliveredButton.SetActive(false);
            shopContent.anchoredPosition = new Vector2(shopContent.anchoredPosition.x, (turnOffline[8].GetComponent<RectTransform>().anchoredPosition.y * -1) - 400);
        }
        CurrentState = State.Shop;
        ShowDialog();
    }

    public void ShipShopButtonClick()
    {
        CurrentState = State.CargoShipUpgrade;
        ShowDialog();
    }
    /// <summary>
    /// Up to 5 planet skips are allowed; below that the button stays usable and shows e.g. "3/5",
    /// and at 5 or more it is disabled and the count is wrapped in a rich-text colour tag.
    /// </summary>
    public void ShowBoosterDialog()
    {
        CurrentState = State.Boosters;
        if (GameHandler.instance.SkipPlanets < 5)
        {
            skipOnePlanetBtn.interactable = true;
            howMuchTakenSkipPlanetTxt.text = GameHandler.instance.SkipPlanets + "/5";
        }
        else
        {
            skipOnePlanetBtn.interactable = false;
            howMuchTakenSkipPlanetTxt.text = "<color=#00FB41FF>" + GameHandler.instance.SkipPlanets + "/5</color>";
        }
        ShowDialog();
    }
    public void WorldButtonClick()
    {
        CurrentState = State.BotPanel;
        ShowDialog();
    }

    /// <summary>
    /// UpdateChipUI runs before the dialog opens, so the inventory shows freshly rebuilt chip
    /// entries.
    /// </summary>
    public void InventoryButtonClick()
    {
        CurrentState = State.Inventory;
        if (tutorialHand[6].activeSelf)
        {
            tutorialHand[6].SetActive(false);
        }
        UpdateChipUI();
        ShowDialog();
    }
    /// <summary>
    /// Recomputes the active-booster display, registers the boost of any chip whose timer runs but
    /// is not yet counted, and rebuilds the inventory list of owned chips.
    /// </summary>
    void UpdateChipUI()
    {
        // All four timers at zero or below means no active boosts; each chip icon is hidden and
        // the empty panel shown.
        if (GameHandler.instance.x2Chip.time <= 0 && GameHandler.instance.x4Chip.time <= 0 && GameHandler.instance.x10Chip.time <= 0 && GameHandler.instance.x50Chip.time <= 0)
        {
            boosterX2.SetActive(false);
            boosterX4.SetActive(false);
            boosterX10.SetActive(false);
            boosterX50.SetActive(false);
            noActiveBoostsPanel.SetActive(true);
            activeBoostsPanel.SetActive(false);
        }
        else
        {
            noActiveBoostsPanel.SetActive(false);
            activeBoostsPanel.SetActive(true);
            if (GameHandler.instance.x2Chip.time > 0)
            {
                // The boosted flag makes this idempotent: a running chip adds its multiplier to
                // the total only once however often UpdateChipUI is called, and BoostersHandler
                // subtracts it once on expiry.
                if (!GameHandler.instance.x2Chip.boosted)
                {
                    GameHandler.instance.AddTotalBoost(2);
                    GameHandler.instance.x2Chip.boosted = true;
                }
                boosterX2.SetActive(true);
            }
            if (GameHandler.instance.x4Chip.time > 0)
            {
                if (!GameHandler.instance.x4Chip.boosted)
                {
                    GameHandler.instance.AddTotalBoost(4);
                    GameHandler.instance.x4Chip.boosted = true;
                }
                boosterX4.SetActive(true);
            }
            if (GameHandler.instance.x10Chip.time > 0)
            {
                if (!GameHandler.instance.x10Chip.boosted)
                {
                    GameHandler.instance.AddTotalBoost(10);
                    GameHandler.instance.x10Chip.boosted = true;
                }
                boosterX10.SetActive(true);
            }
            if (GameHandler.instance.x50Chip.time > 0)
            {
                if (!GameHandler.instance.x50Chip.boosted)
                {
                    GameHandler.instance.AddTotalBoost(50);
                    GameHandler.instance.x50Chip.boosted = true;
                }
                boosterX50.SetActive(true);
            }
        }
        // Same total as the review panel: the chip sum times both doublers, with the chip sum left
        // out when it is 0.
        if (GameHandler.instance.TotalBoost > 0)
        {
            totalBoostTxt.text = "= " + (GameHandler.instance.TotalBoost * GameHandler.instance.IncomeX2Booster * GameHandler.instance.DoubleMineralsPrice) + "x";
        }
        else
        {
            totalBoostTxt.text = "= " + (GameHandler.instance.IncomeX2Booster * GameHandler.instance.DoubleMineralsPrice) + "x";
        }

        // Old entries are identified by the "Chip" tag and destroyed before new ones are created.
        // Destroy takes effect at the end of the frame, so the old and new entries coexist until
        // then.
        if (chipsContent.GetComponentsInChildren<Transform>() != null)
        {
            foreach (Transform trans in chipsContent.GetComponentsInChildren<Transform>())
            {

                if (trans.CompareTag("Chip"))
                {
                    Destroy(trans.gameObject);
                }

            }
        }
        if (GameHandler.instance.Chips != null)
        {
            // One entry per ChipsModel stack. The duration shows minutes below an hour and whole
            // hours otherwise, so 1800 s gives "30M", 3600 s "1H" and 43200 s "12H".
            foreach (ChipsModel cm in GameHandler.instance.Chips)
            {

                GameObject chipUse = Instantiate(ChipUsePrefab);
                System.TimeSpan t = System.TimeSpan.FromSeconds(cm.time);
                string duration = string.Empty;
                if (cm.time < 3600)
                {
                    duration = t.Minutes + "M";
                }
                else
                {
                    duration = t.Hours + "H";
                }

                chipUse.transform.Find("bar").GetComponentInChildren<Text>().text = duration;
                chipUse.transform.Find("boosterIC").GetComponentInChildren<Text>().text = cm.xWhat + "x";
                // The multiplier chooses the icon; any value other than 2, 4 or 10 uses the fourth
                // sprite.
                if (cm.xWhat == 2)
                {
                    chipUse.transform.Find("boosterIC").GetComponent<Image>().sprite = chipsImages[0];
                }
                else if (cm.xWhat == 4)
                {
                    chipUse.transform.Find("boosterIC").GetComponent<Image>().sprite = chipsImages[1];
                }
                else if (cm.xWhat == 10)
                {
                    chipUse.transform.Find("boosterIC").GetComponent<Image>().sprite = chipsImages[2];
                }
                else
                {
                    chipUse.transform.Find("boosterIC").GetComponent<Image>().sprite = chipsImages[3];
                }

                chipUse.transform.Find("Use").transform.Find("left").GetComponent<Text>().text = LocalizationManager.instace.TranslateDynamicText("Dynamic.Left") + ":" + cm.amount;
                chipUse.transform.Find("Use").transform.Find("Text").GetComponent<Text>().text = LocalizationManager.instace.TranslateDynamicText("Dynamic.Use");

                // Both the entry and its Use child call UseTheChip with the captured ChipsModel.
                // The listeners belong to this instance, so destroying it on the next rebuild
                // drops them.
                chipUse.transform.Find("Use").GetComponent<Button>().onClick.AddListener(() => UseTheChip(cm));
                chipUse.GetComponent<Button>().onClick.AddListener(() => UseTheChip(cm));
                // Parenting with worldPositionStays false keeps the prefab's local layout inside
                // the content container.
                chipUse.transform.SetParent(chipsContent.transform, false);
            }
        }
        UpdatePlanetUI();
    }
    /// <summary>
    /// Takes one chip from its stack, removing the stack from GameHandler when it was the last,
    /// then adds the chip's duration to the running timer with the same multiplier. A 3600 s x4
    /// chip used with 2000 s left sets the x4 timer to 5600 s.
    /// </summary>
    private void UseTheChip(ChipsModel chipm)
    {
        if (tutorialHand[9].activeSelf)
        {
            tutorialHand[9].SetActive(false);
        }
        AudioHandler.instance.PlayUseBoostSfx();
        if (chipm.amount > 1)
        {
            chipm.amount--;
        }
        else
        {
            GameHandler.instance.RemoveChipsFromList(chipm);
        }
        // The match is on xWhat only, so a chip of any duration extends its multiplier's single
        // shared timer, and anything not 2, 4 or 10 goes to the x50 timer.
        if (chipm.xWhat == GameHandler.instance.x2Chip.xWhat)
        {
            GameHandler.instance.x2Chip.time += chipm.time;
        }
        else if (chipm.xWhat == GameHandler.instance.x4Chip.xWhat)
        {
            GameHandler.instance.x4Chip.time += chipm.time;
        }
        else if (chipm.xWhat == GameHandler.instance.x10Chip.xWhat)
        {
            GameHandler.instance.x10Chip.time += chipm.time;
        }
        else
        {
            GameHandler.instance.x50Chip.time += chipm.time;
        }
        // Rebuilding here lets UpdateChipUI add the boost for a timer that has just started and
        // refresh the remaining count.
        UpdateChipUI();
    }

    public void FactoryUpgradeClick()
    {
        CurrentState = State.FactoryUpgrade;
        ShowDialog();
    }

    public void ShowStarsMap()
    {
        CurrentState = State.StarsMap;
        ShowDialog();
    }


    /// <summary>
    /// Formats the offline duration: over one day and under two days shows "01 day", over two days
    /// shows the day count, exactly 2592000 s (30 days) adds " (max)", and shorter spans show
    /// hh:mm:ss.
    /// </summary>
    public void WelcomeBack(double diffInSeconds, double idleMoney)
    {
        System.TimeSpan t = System.TimeSpan.FromSeconds(diffInSeconds);

        string answer = string.Empty;
        if (diffInSeconds > 86400f && diffInSeconds < 172800)
        {
            answer = string.Format("{0:D2}", t.Days) + " day";
        }
        else if (diffInSeconds > 172800)
        {
            if (diffInSeconds == 2592000)
            {
                answer = string.Format("{0:D2}", t.Days) + " days (max)";
            }
            else
            {
                answer = string.Format("{0:D2}", t.Days) + " days";
            }
        }
        else
        {
            answer = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
        }

        // The earnings are held here rather than credited immediately; the player receives them
        // when the panel is closed through CloseWelcomeBack.
        this.idleMoney = idleMoney;
        offlineTime.text = answer;
        offlineMoney.text = MoneyFormat.Default(idleMoney);
        CurrentState = State.WelcomeBackPanel;
        ShowDialog();
    }
    /// <summary>
    /// Credits the pending amount and zeroes it before closing, so a repeated call adds nothing.
    /// </summary>
    public void CloseWelcomeBack()
    {
        GameHandler.instance.AddToMoneyBalance(idleMoney);
        idleMoney = 0;
        DialogClose();
    }
    public double GetIdleMoney()
    {
        return idleMoney;
    }
    /// <summary>
    /// Coroutine for an emptied planet: after one frame it hides the collect button, turns the
    /// mineral count red and shows the empty marker, and after 1 s it pops in the empty-planet
    /// button.
    /// </summary>
    public IEnumerator ShowEmptyPlanet()
    {
        yield return null;
        collectMineralsBtn.gameObject.SetActive(false);
        instance.mineralsLeftInPlanet.color = Color.red;
        planetEmpty.SetActive(true);
        yield return new WaitForSeconds(1f);
        planetEmptyButton.SetActive(true);

        Sequence seq = DOTween.Sequence();
        seq.Insert(0, planetEmptyButton.GetComponent<RectTransform>().DOScale(1.1f, 0.2f));
        seq.Append(planetEmptyButton.GetComponent<RectTransform>().DOScale(1f, 0.05f));

        seq.Play();

        // Clears the Planets flag so the planet logic can trigger this sequence again.
        Planets.instance.happenedOnce = false;
    }
    /// <summary>
    /// Shrinks the empty-planet button out over 0.25 s, then deactivates it.
    /// </summary>
    public void PlanetEmptyButtonFade()
    {
        Sequence seq = DOTween.Sequence();

        seq.Append(planetEmptyButton.GetComponent<RectTransform>().DOScale(1.1f, 0.05f));
        seq.Insert(0.05f, planetEmptyButton.GetComponent<RectTransform>().DOScale(0, 0.2f));
        seq.OnComplete(() =>
        {
            OnEmptyHideEnd();
        });
        seq.Play();

    }
    private void OnEmptyHideEnd()
    {
        planetEmptyButton.SetActive(false);
    }

    /// <summary>
    /// All dialog switching goes through here. Main closes: every active panel except one named
    /// "OverlayImage" shrinks while the overlay fades to 0, and each close callback hides all
    /// panels. Any other state first hides everything, then activates the child named after the
    /// state, fades the overlay to half alpha and pops the panel in.
    /// </summary>
    private void ShowDialog()
    {
        AudioHandler.instance.PlayClickSfx();
        if (CurrentState == State.Main)
        {
            foreach (Transform transf in DialogPanels.transform)
            {
                // The overlay is skipped so it fades rather than being scaled to 0.
                if (transf.gameObject.activeSelf && transf.name != "OverlayImage")
                {
                    Sequence seq = DOTween.Sequence();
                    seq.Append(transf.DOScale(1.1f, 0.05f));
                    seq.Insert(0.05f, transf.DOScale(0, 0.2f));
                    seq.Insert(0.05f, overlayImage.DOFade(0, 0.2f));
                    seq.OnComplete(() =>
                    {
                        OnHideEnd();
                    });
                    seq.Play();
                }
            }
        }
        else
        {
            // Everything is switched off first, so opening a panel from another one replaces it
            // without a close animation.
            foreach (Transform transf in DialogPanels.transform)
            {
                transf.gameObject.SetActive(false);
            }
            overlayImage.transform.gameObject.SetActive(false);
            foreach (Transform transf in DialogPanels.transform)
            {
                // When no child has a matching name, every panel and the overlay stay hidden.
                if (transf.name == CurrentState.ToString())
                {
                    transf.gameObject.SetActive(true);
                    overlayImage.transform.gameObject.SetActive(true);
                    Sequence seq = DOTween.Sequence();
                    seq.Append(overlayImage.DOFade(0.5f, 0.2f));
                    seq.Insert(0, transf.DOScale(1.1f, 0.2f));
                    seq.Append(transf.DOScale(1f, 0.05f));
                    seq.OnComplete(() =>
                    {
                        OnShowEnd();
                    });
                    seq.Play();
                }

            }
        }
    }

    private void OnShowEnd()
    {
    }
    /// <summary>
    /// Also the point where the overlay is deactivated after its fade, so it stops covering the
    /// screen once a panel is closed.
    /// </summary>
    private void OnHideEnd()
    {
        foreach (Transform transf in DialogPanels.transform)
        {
            transf.gameObject.SetActive(false);
        }
        overlayImage.transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Called on balance changes, after data loads and from Start; it redraws balance-dependent
    /// widgets and may start the prestige prompt.
    /// </summary>
    public void UpdateUI()
    {
        // Both bonus arrays must exist, since their last element is used as the level cap for the
        // upgrade arrows.
        if (GameHandler.instance.BonusGiverCargo != null && GameHandler.instance.BonusGiverPlanet != null)
        {
            // The arrow shows when the balance covers the first-level price and the level is below
            // the final array entry; at the cap it stays hidden whatever the balance.
            if (GameHandler.instance.CurrentMoneyBalance >= GameHandler.instance.FirstLevelPriceCargo() && GameHandler.instance.CargoLevel < GameHandler.instance.BonusGiverCargo[GameHandler.instance.BonusGiverCargo.Length - 1])
            {
                cargoUpgradeArrow.gameObject.SetActive(true);
            }
            else
            {
                cargoUpgradeArrow.gameObject.SetActive(false);
            }
            if (GameHandler.instance.CurrentMoneyBalance >= GameHandler.instance.FirstLevelPriceBots() && GameHandler.instance.BotsLevel < GameHandler.instance.BonusGiverPlanet[GameHandler.instance.BonusGiverPlanet.Length - 1])
            {
                botsUpgradeArrow.gameObject.SetActive(true);
            }
            else
            {
                botsUpgradeArrow.gameObject.SetActive(false);
            }
        }
        currentMineralsText.text = MoneyFormat.Default(System.Math.Round(GameHandler.instance.CurrentMoneyBalance));

        UpdatePlanetUI();

        // Only in the rewarded version, and only while the cargo panel is open: an affordable next
        // upgrade shows the normal button, otherwise it is hidden, the label is recoloured, and
        // the reward button appears if the level is below the cap.
        if (CurrentState == State.CargoShipUpgrade && GameHandler.instance.rewardedVersion)
        {
            if (GameHandler.instance.CanBuy(GameHandler.instance.NextCargoCost))
            {
                rewardCargoBtn.SetActive(false);
                cargoUpgradeBtn.gameObject.SetActive(true);
                cargoUpgradeBtnTxt.color = Color.white;
            }
            else
            {
                if (GameHandler.instance.CargoLevel < GameHandler.instance.BonusGiverCargo[GameHandler.instance.BonusGiverCargo.Length - 1])
                {
                    rewardCargoBtn.SetActive(true);
                }
                cargoUpgradeBtn.gameObject.SetActive(false);
                cargoUpgradeBtnTxt.color = new Color32(255, 0, 7, 255);
            }
        }
        botsLevelInIcon.text = "Lvl: " + GameHandler.instance.BotsLevel;
        cargoLevelInIcon.text = "Lvl: " + GameHandler.instance.CargoLevel;

        // Cost grows geometrically with prestige level: base 1e6, multiplier 10 and level 3 give
        // 1e6 × 10² = 1e8. Level 1 uses the base cost unchanged.
        double showPrestigeCost = (GameHandler.instance.PrestigeCost * System.Math.Pow(GameHandler.instance.PrestigeCostMultiplier, GameHandler.instance.PrestigeLevel - 1));
        // Before the prestige panel has ever been shown, the button appears only once worth
        // reaches the cost, and then WaitForPrestige opens the panel once; after that the button
        // is always visible.
        if (!GameHandler.instance.PrestigeShown)
        {
            if (showPrestigeCost > GameHandler.instance.PlayerWorth)
            {
                prestigeBtn.SetActive(false);
            }
            else
            {
                prestigeBtn.SetActive(true);
                if (!waitingPrestige)
                {
                    StartCoroutine(WaitForPrestige());
                }
            }
        }
        else
        {
            prestigeBtn.SetActive(true);
        }

        // The claim button is enabled at PlayerWorth ≥ cost; both branches show the same text and
        // differ only in the colour tag.
        if (showPrestigeCost > GameHandler.instance.PlayerWorth)
        {
            getPrestigeBtn.interactable = false;
            getPrestigeBtnText.text = "<color=#FF0007FF>" + LocalizationManager.instace.TranslateDynamicText("Dynamic.RevNeeded") + " " + MoneyFormat.NoSpaceATAll(showPrestigeCost) + "</color>";
        }
        else
        {
            getPrestigeBtn.interactable = true;
            getPrestigeBtnText.text = "<color=#00FB41FF>" + LocalizationManager.instace.TranslateDynamicText("Dynamic.RevNeeded") + " " + MoneyFormat.NoSpaceATAll(showPrestigeCost) + "</color>";
        }

        currentPrestigePointsTxt.text = MoneyFormat.NoSpaceAfter(GameHandler.instance.PrestigePoints) + "x";
        // The next-level point multiplier is PrestigePointMultiplier raised to the current level,
        // e.g. 2 at level 3 gives 8x.
        nextPrestigePointsTxt.text = MoneyFormat.NoSpaceAfter(System.Math.Pow(GameHandler.instance.PrestigePointMultiplier, GameHandler.instance.PrestigeLevel)) + "x";
        totalWorthTxt.text = LocalizationManager.instace.TranslateDynamicText("Dynamic.TotalRev") + MoneyFormat.Default(GameHandler.instance.PlayerWorth);
    }
    /// <summary>
    /// Polls every frame until no dialog is open, then waits 0.25 s and opens the prestige panel,
    /// recording that it has been shown. waitingPrestige is not cleared here, so UpdateUI starts
    /// this coroutine at most once.
    /// </summary>
    IEnumerator WaitForPrestige()
    {
        while (true)
        {
            waitingPrestige = true;
            yield return null;
            if (CurrentState == State.Main)
            {
                yield return new WaitForSeconds(0.25f);
                CurrentState = State.Prestige;
                GameHandler.instance.SetPrestigeShown(true);
                ShowDialog();
                break;
            }
        }
    }

    /// <summary>
    /// Idle income per second is bots × prestige points × load capacity × mineral price × chip
    /// total × mineral doubler ÷ mining time, and without a planet manager it is 0/s. 10 bots, 1
    /// point, capacity 5, price 2, chip total 6, doubler 1 and time 4 give 150/s.
    /// </summary>
    public void UpdatePlanetUI()
    {
        mineralsLeftInPlanet.text = LocalizationManager.instace.TranslateDynamicText("Dynamic.Resources") + ": " + MoneyFormat.Default(System.Math.Round(GameHandler.instance.CurrentPlanetMinerals));
        botsInPlanetText.text = LocalizationManager.instace.TranslateDynamicText("Dynamic.Bots") + " " + MoneyFormat.Default(System.Math.Round(GameHandler.instance.BotsInPlanet));
        if (GameHandler.instance.PlanetManager)
        {
            // A zero chip total is left out of the product instead of multiplying by 0, matching
            // the other income displays.
            if (GameHandler.instance.TotalBoost > 0)
            {
                idleSpeedTxt.text = MoneyFormat.Default(GameHandler.instance.BotsInPlanet * GameHandler.instance.PrestigePoints * GameHandler.instance.BotsLoadCap * ((GameHandler.instance.PlanetMineralsPrice * (GameHandler.instance.TotalBoost * GameHandler.instance.DoubleMineralsPrice))) / GameHandler.instance.BotMiningTime) + "/s";
            }
            else
            {
                idleSpeedTxt.text = MoneyFormat.Default(GameHandler.instance.BotsInPlanet * GameHandler.instance.PrestigePoints * (GameHandler.instance.DoubleMineralsPrice) * GameHandler.instance.BotsLoadCap * GameHandler.instance.PlanetMineralsPrice / GameHandler.instance.BotMiningTime) + "/s";
            }
        }
        else
        {
            idleSpeedTxt.text = "0/s";
        }
    }

    /// <summary>
    /// A price of 500 buys 12 hours (43200 s) of instant cash and 2000 buys 3 days (259200 s). The
    /// check uses the price argument, and the price is deducted after the cash is added.
    /// </summary>
    public void BuyInstantCash(int price)
    {
        if (GameHandler.instance.SuperCashBalance >= price)
        {
            if (price == 500)
            {
                GameHandler.instance.AddToMoneyBalance(GameHandler.instance.InstantCash(43200));
            }
            else if (price == 2000)
            {
                GameHandler.instance.AddToMoneyBalance(GameHandler.instance.InstantCash(259200));
            }
            GameHandler.instance.AddSuperCash(-price);
        }
        else
        {
            OpenNotEnoughCash();
        }
    }

    /// <summary>
    /// Prices 70 and 400 map to one-hour and 12-hour x2 chips. A stack with the same duration and
    /// multiplier gets its amount raised, otherwise a new stack of 1 is added.
    /// </summary>
    public void BuyChips2x(int price)
    {
        // While tutorial step 8 is active the purchase goes through regardless of balance.
        if (GameHandler.instance.SuperCashBalance >= price || tutorialHand[8].activeSelf)
        {
            if (price == 70)
            {
                bool alreadyInList = false;
                if (GameHandler.instance.Chips != null)
                {
                    foreach (ChipsModel cmi in GameHandler.instance.Chips)
                    {
                        if (cmi.time == 3600 && cmi.xWhat == 2)
                        {
                            cmi.amount++;
                            alreadyInList = true;
                        }
                    }
                }
                if (!alreadyInList)
                {
                    GameHandler.instance.AddChipsToList(new ChipsModel { xWhat = 2, time = 3600, amount = 1 });
                }
            }
            else if (price == 400)
            {
                bool alreadyInList = false;
                if (GameHandler.instance.Chips != null)
                {
                    foreach (ChipsModel cmi in GameHandler.instance.Chips)
                    {
                        if (cmi.time == 43200 && cmi.xWhat == 2)
                        {
                            cmi.amount++;
                            alreadyInList = true;
                        }
                    }
                }
                if (!alreadyInList)
                {
                    GameHandler.instance.AddChipsToList(new ChipsModel { xWhat = 2, time = 43200, amount = 1 });
                }
            }
            // In the tutorial nothing is charged; instead the hand moves on to steps 6 and 9 and
            // the price label returns from "Free" to "70".
            if (!tutorialHand[8].activeSelf)
            {
                GameHandler.instance.AddSuperCash(-price);
            }
            else
            {
                tutorialHand[8].SetActive(false);
                tutorialHand[6].SetActive(true);
                tutorialHand[9].SetActive(true);
                x2ChipPriceText.text = "70";
            }
            BoosterAdded();
        }
        else
        {
            OpenNotEnoughCash();
        }
    }

    /// <summary>
    /// Same stacking as BuyChips2x for the x4 chip: 150 buys one hour, 900 buys 12 hours.
    /// </summary>
    public void BuyChips4x(int price)
    {
        if (GameHandler.instance.SuperCashBalance >= price)
        {
            if (price == 150)
            {
                bool alreadyInList = false;
                if (GameHandler.instance.Chips != null)
                {
                    foreach (ChipsModel cmi in GameHandler.instance.Chips)
                    {
                        if (cmi.time == 3600 && cmi.xWhat == 4)
                        {
                            cmi.amount++;
                            alreadyInList = true;
                        }
                    }
                }
                if (!alreadyInList)
                {
                    GameHandler.instance.AddChipsToList(new ChipsModel { xWhat = 4, time = 3600, amount = 1 });
                }
            }
            else if (price == 900)
            {
                bool alreadyInList = false;
                if (GameHandler.instance.Chips != null)
                {
                    foreach (ChipsModel cmi in GameHandler.instance.Chips)
                    {
                        if (cmi.time == 43200 && cmi.xWhat == 4)
                        {
                            cmi.amount++;
                            alreadyInList = true;
                        }
                    }
                }
                if (!alreadyInList)
                {
                    GameHandler.instance.AddChipsToList(new ChipsModel { xWhat = 4, time = 43200, amount = 1 });
                }
            }
            GameHandler.instance.AddSuperCash(-price);
            BoosterAdded();
        }
        else
        {
            OpenNotEnoughCash();
        }
    }

    /// <summary>
    /// Same stacking for the x10 chip: 300 buys one hour, 1800 buys 12 hours.
    /// </summary>
    public void BuyChips10x(int price)
    {
        if (GameHandler.instance.SuperCashBalance >= price)
        {
            if (price == 300)
            {
                bool alreadyInList = false;
                if (GameHandler.instance.Chips != null)
                {
                    foreach (ChipsModel cmi in GameHandler.instance.Chips)
                    {
                        if (cmi.time == 3600 && cmi.xWhat == 10)
                        {
                            cmi.amount++;
                            alreadyInList = true;
                        }
                    }
                }
                if (!alreadyInList)
                {
                    GameHandler.instance.AddChipsToList(new ChipsModel { xWhat = 10, time = 3600, amount = 1 });
                }
            }
            else if (price == 1800)
            {
                bool alreadyInList = false;
                if (GameHandler.instance.Chips != null)
                {
                    foreach (ChipsModel cmi in GameHandler.instance.Chips)
                    {
                        if (cmi.time == 43200 && cmi.xWhat == 10)
                        {
                            cmi.amount++;
                            alreadyInList = true;
                        }
                    }
                }
                if (!alreadyInList)
                {
                    GameHandler.instance.AddChipsToList(new ChipsModel { xWhat = 10, time = 43200, amount = 1 });
                }
            }
            GameHandler.instance.AddSuperCash(-price);
            BoosterAdded();
        }
        else
        {
            OpenNotEnoughCash();
        }
    }

    /// <summary>
    /// The x50 chip comes only as a one-hour chip, so the price is used for the balance check and
    /// the charge, not to choose a duration.
    /// </summary>
    public void BuyChips50x(int price)
    {
        if (GameHandler.instance.SuperCashBalance >= price)
        {
            bool alreadyInList = false;
            if (GameHandler.instance.Chips != null)
            {
                foreach (ChipsModel cmi in GameHandler.instance.Chips)
                {
                    if (cmi.time == 3600 && cmi.xWhat == 50)
                    {
                        cmi.amount++;
                        alreadyInList = true;
                    }
                }
            }
            if (!alreadyInList)
            {
                GameHandler.instance.AddChipsToList(new ChipsModel { xWhat = 50, time = 3600, amount = 1 });
            }
            GameHandler.instance.AddSuperCash(-price);
            BoosterAdded();
        }
        else
        {
            OpenNotEnoughCash();
        }
    }

    /// <summary>
    /// Marks the game as rated before leaving for the store page built from the application
    /// identifier, then returns to the main state.
    /// </summary>
    public void RatePressedOnStar()
    {
        GameHandler.instance.SetRatedBool(true);
        Application.OpenURL("market://details?id=" + Application.identifier);
        DialogClose();
    }

    /// <summary>
    /// Also marks the game as rated, but stays in the app: the thank-you toast runs its 2.5 s
    /// animation and its callback closes the dialog.
    /// </summary>
    public void RatePressedOneTwoThree()
    {

        GameHandler.instance.SetRatedBool(true);
        AudioHandler.instance.PlayClickSfx();

        thanksForRate.gameObject.SetActive(true);
        Sequence seq = DOTween.Sequence();
        seq.Insert(0, thanksForRate.DOScale(1.1f, 0.2f));
        seq.Append(thanksForRate.DOScale(1f, 0.05f));
        seq.Append(thanksForRate.DOScale(1f, 2f));
        seq.Append(thanksForRate.DOScale(1.1f, 0.05f));
        seq.Insert(2.3f, thanksForRate.DOScale(0, 0.2f));
        seq.OnComplete(() =>
        {
            thanksForRate.gameObject.SetActive(false);
            DialogClose();
        });

        seq.Play();
    }

    /// <summary>
    /// Moves the rate-prompt level on: 4 jumps to 8, 8 to 10, and any other level goes up by 1, for
    /// example 5 becomes 6.
    /// </summary>
    public void RateNotYetDecided()
    {
        if (GameHandler.instance.RateUsLevel == 4)
        {
            GameHandler.instance.SetRateUsLevel(8);
        }
        else if (GameHandler.instance.RateUsLevel == 8)
        {
            GameHandler.instance.SetRateUsLevel(10);
        }
        else
        {
            GameHandler.instance.SetRateUsLevel(GameHandler.instance.RateUsLevel + 1);
        }
        DialogClose();
    }
    /// <summary>
    /// Pays out the pending daily super cash, zeroes it so BoostersHandler shows the countdown
    /// again, and hides the cash holder when no delivery days remain.
    /// </summary>
    public void AddSuperCashDaily()
    {
        GameHandler.instance.AddSuperCash(GameHandler.instance.DailyDeliveryCash);
        GameHandler.instance.SetDailyDeliveryCash(0);
        cashTxtDaily.text = "0";
        if (GameHandler.instance.DaysLeftDailyDelivery <= 0)
        {
            cashHolderDaily.SetActive(false);
        }
    }

    /// <summary>
    /// Same payout for the premium delivery, using its own cash and remaining days.
    /// </summary>
    public void AddSuperCashPremium()
    {
        GameHandler.instance.AddSuperCash(GameHandler.instance.PremiumDeliveryCash);
        GameHandler.instance.SetPremiumDeliveryCash(0);
        cashTxtPremium.text = "0";
        if (GameHandler.instance.DaysLeftPremiumDelivery <= 0)
        {
            cashHolderPremium.SetActive(false);
        }
    }

}
