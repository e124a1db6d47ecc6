/*
 * Runs the game's AdMob ads: two rewarded ads that load side by side and, when
 * GameHandler.interstitialVersion is set, an interstitial and a bottom banner. The interstitial is
 * tried on UI presses and shown at most once per adsInterval. The SDK event handlers only raise
 * bool flags. The CheckForReward coroutine, started in Start, checks those flags each frame and
 * does the real work: granting the reward, reloading ads, enabling the ad button or moving the
 * bottom panel. Callers choose a reward through PlayRewardedAd, which stores the scenario for the
 * coroutine to read once the earned-reward flag arrives.
 */
using GoogleMobileAds.Api;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AdManager : MonoBehaviour
{
    public string appId = "YOUR_ADMOB_APP_ID";

    [Header("Rewarded Ads")]
    public string adUnitId = "YOUR_REWARDED_AD_UNIT_ID";
    /// <summary>
    /// Used instead of adUnitId whenever PersistData.instance.debug is true; the other Debug fields
    /// follow the same rule.
    /// </summary>
    public string adUnitIdDebug = "ca-app-pub-3940256099942544/5224354917";

    [Header("Interstitial Ads")]
    public string interAdUnit = "NOT USED";
    public string interAdUnitDebug = "ca-app-pub-3940256099942544/1033173712";

    [Header("Banner Ads")]
    public string bannerAdUnit = "NOT USED";
    public string bannerAdUnitDebug = "ca-app-pub-3940256099942544/6300978111";

    /// <summary>
    /// Scenario name set by PlayRewardedAd and matched in CheckForReward after the ad pays out; a
    /// name with no matching branch grants nothing but still clears the flag.
    /// </summary>
    string reward;

    /// <summary>
    /// Business id read only by the "Factory" scenario to choose which handler to upgrade.
    /// </summary>
    int id;

    /// <summary>
    /// Flags are raised by the SDK handlers or ShowRewardedAd and cleared by CheckForReward. Only
    /// one is handled per frame, in the order rewarded, error, loaded, closed, bannerShown, so a
    /// reward and a close that arrive together take two frames.
    /// </summary>
    bool rewarded = false;
    bool loaded = false;
    bool closed = false;
    bool error = false;

    /// <summary>
    /// Raised once when the banner first loads, so the bottom panel is shifted up only once.
    /// </summary>
    bool bannerShown = false;

    public Animator adLoaderAnim;

    /// <summary>
    /// Two rewarded slots, so one can still be shown while the other reloads; ShowRewardedAd
    /// prefers the first.
    /// </summary>
    RewardedAd rewardedAdNr1, rewardedAdNr2;

    InterstitialAd interstitialAd;

    BannerView bannerView;

    /// <summary>
    /// Stays false until adsInterval seconds after Start and is cleared again on every interstitial
    /// shown; ShowInterstitial checks it.
    /// </summary>
    public bool canWatchAd;

    public RectTransform bottomPanel;

    public static AdManager instance;

    private void Awake()
    {
        // Set in Awake so other scripts can reach the manager from their own Start; a second
        // AdManager would overwrite it.
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // The double-gold button stays disabled until a rewarded ad reports loaded in
        // CheckForReward.
        GameUI.instance.getx2GoldAdBtn.interactable = false;
        if (PersistData.instance.debug)
        {
            appId = "ca-app-pub-3940256099942544~3347511713";
        }
        MobileAds.Initialize(appId);
        if (!PersistData.instance.debug)
        {
            // Both slots start loading at once, each as a new RewardedAd with its own handlers
            // attached.
            this.rewardedAdNr1 = CreateAndLoadRewardedAd(adUnitId);
        }
        else
        {
            this.rewardedAdNr1 = CreateAndLoadRewardedAd(adUnitIdDebug);
        }
        if (!PersistData.instance.debug)
        {
            this.rewardedAdNr2 = CreateAndLoadRewardedAd(adUnitId);
        }
        else
        {
            this.rewardedAdNr2 = CreateAndLoadRewardedAd(adUnitIdDebug);
        }

        if (GameHandler.instance.interstitialVersion)
        {
            if (!PersistData.instance.debug)
            {
                RequestInterstitial(interAdUnit);
            }
            else
            {
                RequestInterstitial(interAdUnitDebug);
            }

            if (!PersistData.instance.debug)
            {
                RequestBanner(bannerAdUnit);
            }
            else
            {
                RequestBanner(bannerAdUnitDebug);
            }
            // AdProcess sets canWatchAd after adsInterval seconds, so no interstitial can show
            // right after launch.
            Invoke("AdProcess", GameHandler.instance.adsInterval);
        }

        StartCoroutine(CheckForReward());
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (GameHandler.instance.interstitialVersion)
            {
                // Only presses made while the EventSystem has a selected object try an
                // interstitial; ShowInterstitial still applies its own load and interval checks.
                if(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
                {
                    ShowInterstitial();
                }
            }
        }
    }

    void AdProcess()
    {
        canWatchAd = true;
    }

    /// <summary>
    /// Runs for the life of the component and yields first on each pass, so all granting and UI
    /// work happens inside Unity's frame loop rather than inside the SDK callbacks.
    /// </summary>
    IEnumerator CheckForReward()
    {
        while (true)
        {
            yield return null;
            if (rewarded)
            {
                if (reward == "superCash")
                {
                    GameHandler.instance.AddSuperCash(10);
                    // In debug the reward adds up to 10 + 500 = 510 super cash.
                    if (PersistData.instance.debug)
                    {
                        GameHandler.instance.AddSuperCash(500);
                    }
                    FacebookManager.instance.LogWatchedRewardedAdEvent("SuperCash");
                }
                else if (reward == "doubleIdleGold")
                {
                    // Adds twice GetIdleMoney, so 300 idle gold adds 600, then closes the
                    // idle-gold dialog.
                    GameHandler.instance.AddToMoneyBalance(GameUI.instance.GetIdleMoney() * 2);
                    GameUI.instance.DialogClose();
                    FacebookManager.instance.LogWatchedRewardedAdEvent("DoubleIdleGold");
                }
                else if (reward == "cargoUpgrade")
                {
                    Cargo.instance.UpgradeCargo();
                    GameHandler.instance.AddToMoneyBalance(0);
                    FacebookManager.instance.LogWatchedRewardedAdEvent("CargoUpgradeWithAd");
                }
                else if (reward == "Factory")
                {
                    // Upgrades the first business whose BusinessInfo.Id equals the stored id and
                    // refreshes its level, button and panel text; with no match nothing is bought.
                    foreach (BusinessHandler handler in GameHandler.instance.businessHandlers)
                    {
                        if (handler.BusinessInfo.Id == id)
                        {
                            handler.BuyStore();
                            handler.gameObject.GetComponent<BusinessUI>().UpdateStoreLevel();
                            handler.gameObject.GetComponent<BusinessUI>().UpdateBuyButton();
                            handler.gameObject.GetComponent<BusinessUI>().UpdatePanelText();
                            FacebookManager.instance.LogWatchedRewardedAdEvent("FactoryUpgradeWithAd");
                            break;
                        }
                    }

                }
                else if (reward == "DoubleCargo")
                {
                    GameHandler.instance.AddDoubleCargoTimer(14400); // 14400 = 4 hours
                    GameHandler.instance.SetDoubleCargoSpeed(2);
                    AudioHandler.instance.PlayUseBoostSfx();
                    FacebookManager.instance.LogWatchedRewardedAdEvent("DoubleCargo");
                }
                else if (reward == "DoubleMinerals")
                {
                    // Same 14400-second duration as the cargo boost, with the price multiplier set
                    // to 2.
                    GameHandler.instance.SetDoubleMineralsPrice(2);
                    GameHandler.instance.AddDoubleMineralsTimter(14400);
                    AudioHandler.instance.PlayUseBoostSfx();
                    FacebookManager.instance.LogWatchedRewardedAdEvent("DoubleMinerals");
                }
                else if (reward == "DoubleFactories")
                {
                    GameHandler.instance.SetDoubleFabrics(2);
                    GameHandler.instance.AddDoubleFabricsTimter(14400);
                    AudioHandler.instance.PlayUseBoostSfx();
                    FacebookManager.instance.LogWatchedRewardedAdEvent("DoubleFactory");
                }
                else if (reward == "SkipPlanet")
                {
                    GameHandler.instance.AddSkipPlanets(1);
                    // Below five the counter reads like "3/5"; at five or more it is drawn in
                    // green and the skip button is disabled.
                    if(GameHandler.instance.SkipPlanets < 5)
                    {
                        GameUI.instance.howMuchTakenSkipPlanetTxt.text = GameHandler.instance.SkipPlanets + "/5";
                    }
                    else
                    {
                        GameUI.instance.howMuchTakenSkipPlanetTxt.text = "<color=#00FB41FF>" + GameHandler.instance.SkipPlanets + "/5</color>";
                        GameUI.instance.skipOnePlanetBtn.interactable = false;
                    }
                    AudioHandler.instance.PlayUseBoostSfx();
                    FacebookManager.instance.LogWatchedRewardedAdEvent("SkipPlanet");
                }
                rewarded = false;
            }

            else if (error)
            {
                // error is raised only by ShowRewardedAd when neither slot was loaded. With a
                // connection the player sees the failure message and any unloaded slot is
                // requested again; without one, only the no-internet message shows.
                if (GameHandler.instance.connected)
                {
                    GameUI.instance.ShowAdNotLoaded(LocalizationManager.instace.TranslateDynamicText("Dynamic.AdFailedToLoad"), 1.5f);

                    if (!this.rewardedAdNr1.IsLoaded())
                    {
                        if (!PersistData.instance.debug)
                        {
                            this.rewardedAdNr1 = CreateAndLoadRewardedAd(adUnitId);
                        }
                        else
                        {
                            this.rewardedAdNr1 = CreateAndLoadRewardedAd(adUnitIdDebug);
                        }
                    }
                    if (!this.rewardedAdNr2.IsLoaded())
                    {
                        if (!PersistData.instance.debug)
                        {
                            this.rewardedAdNr2 = CreateAndLoadRewardedAd(adUnitId);
                        }
                        else
                        {
                            this.rewardedAdNr2 = CreateAndLoadRewardedAd(adUnitIdDebug);
                        }
                    }
                }

                else
                {
                    GameUI.instance.ShowAdNotLoaded(LocalizationManager.instace.TranslateDynamicText("Dynamic.NoInternet"), 1.5f);
                }

                error = false;
            }
            else if (loaded)
            {
                // Fires for every slot that finishes loading, reloads included, and each time
                // re-triggers the animation and re-enables the button.
                adLoaderAnim.SetTrigger("Loaded");
                GameUI.instance.getx2GoldAdBtn.interactable = true;

                loaded = false;
            }
            else if (closed)
            {
                // After an ad closes, any slot that no longer reports loaded is replaced by a new
                // RewardedAd with its own load request.
                if (!this.rewardedAdNr1.IsLoaded())
                {
                    if (!PersistData.instance.debug)
                    {
                        this.rewardedAdNr1 = CreateAndLoadRewardedAd(adUnitId);
                    }
                    else
                    {
                        this.rewardedAdNr1 = CreateAndLoadRewardedAd(adUnitIdDebug);
                    }
                }
                if (!this.rewardedAdNr2.IsLoaded())
                {
                    if (!PersistData.instance.debug)
                    {
                        this.rewardedAdNr2 = CreateAndLoadRewardedAd(adUnitId);
                    }
                    else
                    {
                        this.rewardedAdNr2 = CreateAndLoadRewardedAd(adUnitIdDebug);
                    }
                }

                closed = false;
            }
            else if (bannerShown)
            {
                // Raises the bottom panel by the estimated banner height from adHeight so the
                // banner sits below it.
                bottomPanel.anchoredPosition = new Vector2(bottomPanel.anchoredPosition.x, bottomPanel.anchoredPosition.y + adHeight());

                bannerShown = false;
            }
        }
    }

    /// <summary>
    /// Handlers are attached before LoadAd so the load event can't be missed. The call returns at
    /// once, and loading completes later through HandleRewardedAdLoaded.
    /// </summary>
    public RewardedAd CreateAndLoadRewardedAd(string adID)
    {
        RewardedAd rewardedAd = new RewardedAd(adID);

        rewardedAd.OnAdLoaded += HandleRewardedAdLoaded;
        rewardedAd.OnUserEarnedReward += HandleUserEarnedReward;
        rewardedAd.OnAdClosed += HandleRewardedAdClosed;

        AdRequest request = new AdRequest.Builder().Build();
        rewardedAd.LoadAd(request);

        return rewardedAd;
    }

    /// <summary>
    /// Stores the scenario before showing so CheckForReward knows what to grant; the businessId
    /// overload serves the "Factory" scenario.
    /// </summary>
    public void PlayRewardedAd(string scenario)
    {
        this.reward = scenario;

        FacebookManager.instance.LogClickedToWatchAd();

        ShowRewardedAd();
    }

    public void PlayRewardedAd(string scenario, int businessId)
    {
        this.reward = scenario;
        this.id = businessId;

        FacebookManager.instance.LogClickedToWatchAd();

        ShowRewardedAd();
    }

    /// <summary>
    /// Falls back to the second slot; if neither is loaded, nothing is shown and error is raised
    /// for CheckForReward to report.
    /// </summary>
    private void ShowRewardedAd()
    {
        if (this.rewardedAdNr1.IsLoaded())
        {
            this.rewardedAdNr1.Show();
        }
        else if (this.rewardedAdNr2.IsLoaded())
        {
            this.rewardedAdNr2.Show();
        }
        else
        {
            error = true;
        }
    }

    private void RequestInterstitial(string adID)
    {
        // Every request builds a new InterstitialAd and replaces the field.
        this.interstitialAd = new InterstitialAd(adID);
        AdRequest request = new AdRequest.Builder().Build();
        interstitialAd.OnAdClosed += HandleOnAdClosed;
        this.interstitialAd.LoadAd(request);
    }

    public void ShowInterstitial()
    {
        // Needs both a loaded ad and an elapsed interval. Showing clears canWatchAd and schedules
        // AdProcess again, so interstitials are at least adsInterval seconds apart.
        if (this.interstitialAd.IsLoaded() && canWatchAd)
        {
            this.interstitialAd.Show();
            canWatchAd = false;
            Invoke("AdProcess", GameHandler.instance.adsInterval);
        }
    }

    private void RequestBanner(string adID)
    {
        // SmartBanner anchored to the bottom; HandleOnAdLoaded shows it once it has loaded.
        this.bannerView = new BannerView(adID, AdSize.SmartBanner, AdPosition.Bottom);
        bannerView.OnAdLoaded += HandleOnAdLoaded;
        AdRequest request = new AdRequest.Builder().Build();
        this.bannerView.LoadAd(request);
    }

    float adHeight()
    {
        // Converts pixels to density-independent units on a 160 dpi baseline and picks a banner
        // size class by screen height. Example: at dpi 320 the scale is 2; a 1920 px height is 960
        // dp, above 720, so 90 × 2 = 180 px; a 1280 px height is 640 dp, so 50 × 2 = 100 px. If
        // Screen.dpi reports 0, the scale is 0 and the result is 0.
        float scale = Screen.dpi / 160f;
        float dp = Screen.height / scale;
        if (dp > 720f)
        {
            // Leaderboard
            return 90f * scale;
        }
        else if (dp > 400f)
        {
            // Banner
            return 50f * scale;
        }
        else
        {
            // Small Banner
            return 32f * scale;
        }
    }

    int CalculateBannerHeight()
    {
        // Integer variant with the scale rounded. At dpi 480 the scale is 3, and a 1920 px height
        // is above 1200 but not above 2160, so it returns 150. Up to 80 dpi the scale rounds to 0
        // and the result is 0.
        if(Screen.height <= 400 * Mathf.RoundToInt(Screen.dpi / 160f))
        {
            return 32 * Mathf.RoundToInt(Screen.dpi / 160f);
        }
        else if(Screen.height <= 720 * Mathf.RoundToInt(Screen.dpi / 160f))
        {
            return 50 * Mathf.RoundToInt(Screen.dpi / 160f);
        }
        else
        {
            return 90 * Mathf.RoundToInt(Screen.dpi / 160f);
        }
    }

    /// <summary>
    /// Destroys the closed interstitial and requests a replacement as a new InterstitialAd, so one
    /// can be ready when the next interval ends.
    /// </summary>
    void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        interstitialAd.Destroy();
        if (!interstitialAd.IsLoaded())
        {
            if (!PersistData.instance.debug)
            {
                RequestInterstitial(interAdUnit);
            }
            else
            {
                RequestInterstitial(interAdUnitDebug);
            }
        }
    }

    void HandleOnAdLoaded(object sender, System.EventArgs e)
    {
        bannerView.Show();
        // Unsubscribes after the first load, so later load events neither show the banner again
        // nor raise bannerShown a second time.
        bannerView.OnAdLoaded -= HandleOnAdLoaded;
        bannerShown = true;
    }

    /// <summary>
    /// These handlers only set flags; CheckForReward reads and clears them on the next frames.
    /// </summary>
    void HandleUserEarnedReward(object sender, Reward args)
    {
        rewarded = true;
    }

    void HandleRewardedAdLoaded(object sender, System.EventArgs args)
    {
        loaded = true;
    }

    void HandleRewardedAdClosed(object sender, System.EventArgs args)
    {
        closed = true;
    }

    void HandleRewardedAdFailedToLoad(object sender, AdErrorEventArgs args)
    {
    }
}
