/*
 * Runs a planet-mining screen. It turns each bot dig event into money taken from the current
 * planet's minerals, sells bot level upgrades and a per-planet manager that keeps bots digging,
 * and reskins the scene for the area that the planet number falls in. All game state is read and
 * written through GameHandler.instance, and all widgets through GameUI.instance. OnEnable
 * subscribes to the dig and planet-switch events and starts DelayedSwitch, which resyncs animator
 * speed, manager state and pictures. UpdateBotsUpgradeUI computes the pending upgrade values that
 * BuyBotsUpgrade later applies. GoToNewPlanet resets the planet state and starts AreaJustChanged,
 * which crossfades the art whenever a new area begins.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class Planets : MonoBehaviour
{
    public Text playGoldAnimTxt;
    public Cargo cargoObj;
    
    public Animator[] bots;
    public bool happenedOnce;

    /// <summary>
    /// Divided by GameHandler's BotMiningTime to get the bot animator speed; for example, a mining
    /// time of 3.7 gives a speed of 2, and a mining time of 7.4 gives 1.
    /// </summary>
    private float animTime = 7.4f;

    /// <summary>
    /// Upgrade values written by UpdateBotsUpgradeUI and applied by BuyBotsUpgrade. They start at
    /// zero, so a purchase applies whatever the most recent panel refresh computed. This one is an
    /// absolute new mining time, not a delta.
    /// </summary>
    private float addBotsMiningTime;
    private float addBotsMoveSpeed;
    private double addDiggingSpeedDisplay;
    /// <summary>
    /// Only read by BuyBotsUpgrade when a level-up reaches a bonus threshold. The no-threshold
    /// preview branch leaves it unchanged.
    /// </summary>
    private float addBotsLoadCapacity;

    public Animator planetAnim;
    /// <summary>
    /// One sprite array per area, areas 0 to 4 as returned by DetermineArea. SwitchPics indexes the
    /// array for the current area with planetNext.
    /// </summary>
    public Sprite[] planetSprites;
    public Sprite[] planetSprites_1;
    public Sprite[] planetSprites_2;
    public Sprite[] planetSprites_3;
    public Sprite[] planetSprites_4;

    /// <summary>
    /// Index 0 shows the current planet and index 1 shows the upcoming one. AreaJustChanged reskins
    /// index 1 when a new area begins.
    /// </summary>
    public Image[] planetsImages;

    public GameObject planet1;

    public Sprite defaultScv;
    public Sprite area_0_Scv;
    public Sprite area_1_Scv;
    public Sprite area_2_Scv;
    public Sprite area_3_Scv;
    public Sprite area_4_Scv;

    /// <summary>
    /// Set by SwitchPics to the sprite of the current area.
    /// </summary>
    public Sprite current_Scv;

    public Image[] minerals;

    public Sprite mineralsArea0;
    public Sprite mineralsArea1;
    public Sprite mineralsArea2;
    public Sprite mineralsArea3;
    public Sprite mineralsArea4;

    public Image background;

    public Sprite bgArea0;
    public Sprite bgArea1;
    public Sprite bgArea2;
    public Sprite bgArea3;
    public Sprite bgArea4;

    public Image[] clouds;

    public Sprite cloudsArea0;
    public Sprite cloudsArea1;
    public Sprite cloudsArea2;
    public Sprite cloudsArea3;
    public Sprite cloudsArea4;

    public Image[] planetGlow;

    public Sprite glowArea0;
    public Sprite glowArea1;
    public Sprite glowArea2;
    public Sprite glowArea3;
    public Sprite glowArea4;

    public Image emptyPlanet;

    public Sprite emptyArea0;
    public Sprite emptyArea1;
    public Sprite emptyArea2;
    public Sprite emptyArea3;
    public Sprite emptyArea4;

    /// <summary>
    /// Overlay faded from transparent to opaque by AreaJustChanged, before the main background is
    /// swapped underneath it.
    /// </summary>
    public Image newAreaBg;

    /// <summary>
    /// Active only in area 0; SwitchPics hides these shadows in every other area.
    /// </summary>
    public GameObject[] cloudsShadow;
    public Animator[] planetCloudsAnim;

    /// <summary>
    /// Position of the current planet's picture in the area's sprite array. DelayedSwitch restores
    /// it from the saved picture id, and SwitchPics saves it and then advances it to the next
    /// picture.
    /// </summary>
    private int planetNext = 1;

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other scripts reach.
    /// </summary>
    public static Planets instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Regaining focus reruns DelayedSwitch, so animator speed, manager widgets and pictures are
    /// rebuilt from GameHandler.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            StartCoroutine(DelayedSwitch());
        }
        else
        {
            
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
        }
    }

    /// <summary>
    /// Both events are static. The handlers must be removed in OnDisable, or the events keep
    /// calling this component after it is disabled.
    /// </summary>
    void OnEnable()
    {
        BotBehaviour.OnBotsDig += MineralsTransfered;
        PlanetSwitcher.OnPlanetSwitch += SwitchPics;
        StartCoroutine(DelayedSwitch());
    }

    void OnDisable()
    {
        BotBehaviour.OnBotsDig -= MineralsTransfered;
        PlanetSwitcher.OnPlanetSwitch -= SwitchPics;
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so GameHandler is only read 0.1 s after enabling, or later
    /// if the time scale is lowered. Running this repeatedly is harmless: planetNext is reset from
    /// the saved picture id before SwitchPics, so the same picture is shown again.
    /// </summary>
    IEnumerator DelayedSwitch()
    {
        yield return new WaitForSeconds(0.1f);
        GameHandler.instance.SetBotsAnimationSpeedMultiplier(animTime / GameHandler.instance.BotMiningTime);

        foreach(Animator a in bots)
        {
            a.speed = GameHandler.instance.BotsAnimationSpeedMultiplier;
        }

        // An owned manager hides the manual collect and buy-manager buttons. The bots resume
        // continuous digging only if minerals remain.
        if (GameHandler.instance.PlanetManager)
        {
            GameUI.instance.collectMineralsBtn.gameObject.SetActive(false);
            GameUI.instance.planetManagerBtn.gameObject.SetActive(false);
            GameUI.instance.planetManagerImage.gameObject.SetActive(true);

            if (GameHandler.instance.CurrentPlanetMinerals > 0)
            {
                foreach (Animator bot in bots)
                {
                    if (bot.gameObject.activeInHierarchy)
                    {
                        bot.SetBool("Dig", true);
                    }
                }
            }
        }

        // happenedOnce is shared with MineralsTransfered and is cleared only by GoToNewPlanet.
        // Because of it, the empty-planet flow starts once per planet however many times this
        // runs.
        if (GameHandler.instance.CurrentPlanetMinerals <= 0 && !happenedOnce)
        {
            happenedOnce = true;
            StartCoroutine(WaitForEveryone());
        }
        planetNext = GameHandler.instance.CurrentPlanetPictureId;

        SwitchPics();
    }   

    /// <summary>
    /// Validates the level step, charges NextBotUpgradeCost, and applies the values cached by the
    /// last UpdateBotsUpgradeUI. It then resyncs the bot animators and refreshes the panel.
    /// </summary>
    public void BuyBotsUpgrade()
    {
        AudioHandler.instance.PlayOtherClickSfx();
        double nextCost = GameHandler.instance.NextBotUpgradeCost;

        // The last BonusGiverPlanet entry is the level cap, and any step that would pass it is
        // refused. For example, with a cap of 100, level 95 and increment 10, 105 > 100, so
        // nothing is bought.
        if (GameHandler.instance.BotsLevel + GameHandler.instance.botslevelIncrement > GameHandler.instance.BonusGiverPlanet[GameHandler.instance.BonusGiverPlanet.Length-1])
        {
            Debug.Log("Max LEVEL");
            UpdateBotsUpgradeUI();
            return;
        }

        if (GameHandler.instance.CanBuy(nextCost))
        {
            GameHandler.instance.AddBotsLevel(GameHandler.instance.botslevelIncrement);

            // Counts every threshold from the current bonus index that the new level has reached.
            // With thresholds [10,25,50,100], index 1 and level 20→30, only 25 is reached, so the
            // count is 1.
            if (GameHandler.instance.BotsLevel >= GameHandler.instance.BonusGiverPlanet[GameHandler.instance.BotsBonusLevelIndex])
            {
                int timesMultiplyLoadCap = 0;
                for (int i = GameHandler.instance.BotsBonusLevelIndex; i < GameHandler.instance.BonusGiverPlanet.Length; i++)
                {
                    if (GameHandler.instance.BotsLevel >= GameHandler.instance.BonusGiverPlanet[i])
                    {
                        timesMultiplyLoadCap++;

                    }
                }

                if (timesMultiplyLoadCap == 0)
                {
                    timesMultiplyLoadCap = 1;
                }

                GameHandler.instance.AddBotsLoadCap(addBotsLoadCapacity);

                // The index advances only while the result stays below the array length. With
                // length 4, index 3 and count 1, 4 > 4 fails, so the index stays on the last
                // entry. UpdateBotsUpgradeUI then still reads a valid threshold.
                if (GameHandler.instance.BonusGiverPlanet.Length > GameHandler.instance.BotsBonusLevelIndex + timesMultiplyLoadCap)
                {
                    GameHandler.instance.AddBotsBonusLevelIndex(timesMultiplyLoadCap);
                }
            }
            // These values were computed for the current step before the level was added. The
            // mining time is set, not added, and the cost is taken after the stats change.
            GameHandler.instance.SetBotsDiggingSpeed(addBotsMiningTime);
            GameHandler.instance.AddBotsMoveSpeed(addBotsMoveSpeed);
            GameHandler.instance.AddBotsDiggingSpeedDisplay(addDiggingSpeedDisplay);

            GameHandler.instance.AddToMoneyBalance(-nextCost);

            // A shorter mining time gives a faster animator, so the dig animation stays matched to
            // the new mining time.
            GameHandler.instance.SetBotsAnimationSpeedMultiplier(animTime / GameHandler.instance.BotMiningTime);

            foreach (Animator a in bots)
            {
                a.speed = GameHandler.instance.BotsAnimationSpeedMultiplier;
            }
        }
        else
        {
            GameUI.instance.ShowNotEnoughGold();
        }
        // Runs after both success and failure, so the cached values always describe the next
        // possible step.
        UpdateBotsUpgradeUI();
    }

    /// <summary>
    /// Maps buttons 1 to 4 to the multipliers 1, 10, 50 and 999, and shows only the matching
    /// button. Any other value keeps the current mode but still refreshes the panel.
    /// </summary>
    public void BotsXWhat(int i)
    {
        AudioHandler.instance.PlayxChangeSfx();
        if (i == 1)
        {
            GameHandler.instance.xWhatBots = 1;
            GameUI.instance.x10Btn.SetActive(false);
            GameUI.instance.x50Btn.SetActive(false);
            GameUI.instance.xMaxBtn.SetActive(false);
            GameUI.instance.x1Btn.SetActive(true);
        }
        else if (i == 2)
        {
            GameHandler.instance.xWhatBots = 10;
            GameUI.instance.x10Btn.SetActive(true);
            GameUI.instance.x50Btn.SetActive(false);
            GameUI.instance.xMaxBtn.SetActive(false);
            GameUI.instance.x1Btn.SetActive(false);
        }
        else if (i == 3)
        {
            GameHandler.instance.xWhatBots = 50;
            GameUI.instance.x10Btn.SetActive(false);
            GameUI.instance.x50Btn.SetActive(true);
            GameUI.instance.xMaxBtn.SetActive(false);
            GameUI.instance.x1Btn.SetActive(false);
        }
        else if (i == 4)
        {
            GameHandler.instance.xWhatBots = 999;
            GameUI.instance.x10Btn.SetActive(false);
            GameUI.instance.x50Btn.SetActive(false);
            GameUI.instance.xMaxBtn.SetActive(true);
            GameUI.instance.x1Btn.SetActive(false);
        }
        UpdateBotsUpgradeUI();
    }

    /// <summary>
    /// Fills the current-stat texts and the progress bar, then previews the next step and caches
    /// the values BuyBotsUpgrade will apply. The early returns at the cap leave the cached values
    /// from the previous call.
    /// </summary>
    void UpdateBotsUpgradeUI()
    {
        double costToUpgrade = GameHandler.instance.NextBotUpgradeCost;

        int addLevel = GameHandler.instance.botslevelIncrement;

        // Used only for the overshoot check below, so that an increment of 0 still counts as one
        // level.
        if (addLevel == 0)
        {
            addLevel = 1;
        }

        double moveSpeedBots;
        float diggingSpeed;
        float loadCap = GameHandler.instance.BotsLoadCap;
        moveSpeedBots = GameHandler.instance.BotsMovingSpeed;
        // The per-second mining rate is load capacity divided by mining time. With capacity 4 and
        // time 2 that is 2/s, shown as 5/s in the digging-speed text (2/0.4) and 40 in the speed
        // text (5×8).
        diggingSpeed = GameHandler.instance.BotsLoadCap / GameHandler.instance.BotMiningTime;

        GameUI.instance.botsloadCapTxt.text = MoneyFormat.Default(loadCap);
        GameUI.instance.botsDiggingSpeedTxt.text = MoneyFormat.Default(diggingSpeed / 0.4f) + "/s";
        GameUI.instance.botsSpeedTxt.text = MoneyFormat.Default(((diggingSpeed / 0.4f) *8));
        GameUI.instance.botsTotalMiningTxt.text = MoneyFormat.Default(diggingSpeed) + "/s";
        GameUI.instance.botsUpgradeBtnTxt.text = MoneyFormat.Default(Math.Round(costToUpgrade));
        GameUI.instance.botsBuyxWhatTxt.text = "Level up x" + GameHandler.instance.botslevelIncrement;
        GameUI.instance.botsCurrentLevel.text = LocalizationManager.instace.TranslateDynamicText("Dynamic.Level",": " + GameHandler.instance.BotsLevel);
        GameUI.instance.botsUpgradePanelProgressTxt.text = LocalizationManager.instace.TranslateDynamicText("Dynamic.NextBoost", " " + GameHandler.instance.BonusGiverPlanet[GameHandler.instance.BotsBonusLevelIndex]);
        
       
        // Above index 0, the bar shows progress between the previous and the next threshold. With
        // thresholds [10,25], index 1 and level 16, that is (16−10)/(25−10) = 0.4.
        if (GameHandler.instance.BotsBonusLevelIndex > 0)
        {
            GameUI.instance.botsUpgradePanelProgressBar.fillAmount = (float)(GameHandler.instance.BotsLevel - GameHandler.instance.BonusGiverPlanet[GameHandler.instance.BotsBonusLevelIndex - 1]) / (GameHandler.instance.BonusGiverPlanet[GameHandler.instance.BotsBonusLevelIndex] - GameHandler.instance.BonusGiverPlanet[GameHandler.instance.BotsBonusLevelIndex-1]);
        }
        else
        {
            // At index 0 the bar measures from level 0; level 5 against a first threshold of 10
            // fills it halfway.
            GameUI.instance.botsUpgradePanelProgressBar.fillAmount = (float)GameHandler.instance.BotsLevel / GameHandler.instance.BonusGiverPlanet[GameHandler.instance.BotsBonusLevelIndex];
        }

        // At or past the final threshold, the buy button is hidden and every preview shows Max.
        if (GameHandler.instance.BotsLevel >= GameHandler.instance.BonusGiverPlanet[GameHandler.instance.BonusGiverPlanet.Length - 1])
        {
            GameUI.instance.botsUpgradeBtn.gameObject.SetActive(false);
            GameUI.instance.botsUpgradeBtnTxt.gameObject.SetActive(false);
            GameUI.instance.nextbotsloadCapTxt.text = "Max";
            GameUI.instance.nextbotsDiggingSpeedTxt.text = "Max";
            GameUI.instance.nextbotsSpeedTxt.text = "Max";
            GameUI.instance.nextbotsTotalMiningTxt.text = "Max";
            return;
        }
        // The step would overshoot the cap, so no preview values are computed and the cached
        // values are kept.
        if (GameHandler.instance.BotsLevel + addLevel > GameHandler.instance.BonusGiverPlanet[GameHandler.instance.BonusGiverPlanet.Length - 1])
        {
            GameUI.instance.nextbotsloadCapTxt.text = "HIGHER THEN 100";
            GameUI.instance.nextbotsDiggingSpeedTxt.text = "HIGHER THEN 100";
            GameUI.instance.nextbotsSpeedTxt.text = "HIGHER THEN 100";
            GameUI.instance.nextbotsTotalMiningTxt.text = "HIGHER THEN 100";
            return;
        }

        float newBotDiggingTime = GameHandler.instance.BotMiningTime;
        double newBotsMovingSpeed = GameHandler.instance.BotsMovingSpeed;
        double newDispplayDiggingSpeed = GameHandler.instance.BotsDigSpeedForDisplay;

        // Mode 1 applies one multiplier step. The other modes apply botslevelIncrement steps; for
        // example, a mining time of 2 with multiplier 0.98 and increment 10 becomes 2×0.98^10 ≈
        // 1.634.
        if (GameHandler.instance.xWhatBots == 1)
        {
            newBotDiggingTime *= GameHandler.instance.BotsMiningTimeMultiplier;
            newDispplayDiggingSpeed *= 1.01f;
            newBotsMovingSpeed *= 1.01f;
        }
        else if (GameHandler.instance.xWhatBots == 10)
        {
            for(int i = 0; i < GameHandler.instance.botslevelIncrement; i++)
            {
                newBotDiggingTime *= GameHandler.instance.BotsMiningTimeMultiplier;
                newDispplayDiggingSpeed *= 1.01f;
                newBotsMovingSpeed *= 1.01f;
            }
        }
        else if (GameHandler.instance.xWhatBots == 50)
        {
            for (int i = 0; i < GameHandler.instance.botslevelIncrement; i++)
            {
                newBotDiggingTime *= GameHandler.instance.BotsMiningTimeMultiplier;
                newDispplayDiggingSpeed *= 1.01f;
                newBotsMovingSpeed *= 1.01f;
            }
        }
        else
        {
            for (int i = 0; i < GameHandler.instance.botslevelIncrement; i++)
            {
                newBotDiggingTime *= GameHandler.instance.BotsMiningTimeMultiplier;
                newDispplayDiggingSpeed *= 1.01f;
                newBotsMovingSpeed *= 1.01f;
            }
        }
        // Uses the same threshold count as BuyBotsUpgrade, but on the projected level instead of
        // the bought one.
        if (GameHandler.instance.BotsLevel+GameHandler.instance.botslevelIncrement >= GameHandler.instance.BonusGiverPlanet[GameHandler.instance.BotsBonusLevelIndex])
        {
            int timesMultiplyLoadCap = 0;
            for (int i = GameHandler.instance.BotsBonusLevelIndex; i < GameHandler.instance.BonusGiverPlanet.Length; i++)
            {
                if (GameHandler.instance.BotsLevel + GameHandler.instance.botslevelIncrement >= GameHandler.instance.BonusGiverPlanet[i])
                {
                    timesMultiplyLoadCap++;
                    
                }
            }


            if (timesMultiplyLoadCap == 0)
            {
                timesMultiplyLoadCap = 1;
            }
            
            
            addBotsMiningTime = newBotDiggingTime;
            // The rate gain is the new rate minus the current rate. With capacity 4,
            // BotsLoadCapMultiplier 2, count 1, new time 1.634 and current rate 2, that is 8/1.634
            // − 2 ≈ 2.896 per second.
            float finalCalculation = GameHandler.instance.BotsLoadCap* Mathf.Pow(GameHandler.instance.BotsLoadCapMultiplier, timesMultiplyLoadCap) / newBotDiggingTime - diggingSpeed;
            addBotsMoveSpeed = finalCalculation / 0.4f * 8;
            

            addDiggingSpeedDisplay = finalCalculation / 0.4f;

            // The load capacity doubles once per threshold crossed. Capacity 4 gains 4 with one
            // threshold and 12 with two (4×4−4).
            addBotsLoadCapacity = GameHandler.instance.BotsLoadCap * Mathf.Pow(2, timesMultiplyLoadCap) - GameHandler.instance.BotsLoadCap;
            

            GameUI.instance.nextbotsloadCapTxt.text = "+" + (MoneyFormat.Default(addBotsLoadCapacity));
            GameUI.instance.nextbotsDiggingSpeedTxt.text = "+" + (MoneyFormat.Default(addDiggingSpeedDisplay) + "/s");
            // The total rate is printed with up to four decimals instead of MoneyFormat.
            GameUI.instance.nextbotsTotalMiningTxt.text = "+ " + String.Format("{0:0.####}", finalCalculation) + "/s";
            
        }
        else
        {
            // Without a threshold only the mining time improves. With capacity 4, new time 1.634
            // and current rate 2, the gain is 4/1.634 − 2 ≈ 0.448 per second, and the load
            // capacity preview is zero.
            addBotsMiningTime = newBotDiggingTime;
            float finalCalculation = GameHandler.instance.BotsLoadCap / (newBotDiggingTime) - diggingSpeed;
            addBotsMoveSpeed = finalCalculation / 0.4f * 8;
            

            addDiggingSpeedDisplay = finalCalculation / 0.4f;
            GameUI.instance.nextbotsloadCapTxt.text = "+" + (MoneyFormat.Default(0d));
            GameUI.instance.nextbotsDiggingSpeedTxt.text = "+" + (MoneyFormat.Default(addDiggingSpeedDisplay) + "/s");
            GameUI.instance.nextbotsTotalMiningTxt.text = "+ " + String.Format("{0:0.####}", finalCalculation) + "/s";
        }
        GameUI.instance.nextbotsSpeedTxt.text = "+" + (MoneyFormat.Default(addBotsMoveSpeed));
    }

    /// <summary>
    /// The else branch covers both too little money and a manager that is already owned, so both
    /// show the not-enough-gold message. On purchase, every active bot switches to continuous
    /// digging.
    /// </summary>
    public void UnlockManager()
    {
        if (GameHandler.instance.CanBuy(GameHandler.instance.PlanetManagerCost) && GameHandler.instance.PlanetManager == false)
        {
            GameHandler.instance.AddToMoneyBalance(-GameHandler.instance.PlanetManagerCost);
            GameHandler.instance.PlanetManagerChange(true);
            GameUI.instance.collectMineralsBtn.gameObject.SetActive(false);
            GameUI.instance.planetManagerBtn.gameObject.SetActive(false);
            GameUI.instance.planetManagerImage.gameObject.SetActive(true);
            GameUI.instance.UpdatePlanetUI();
            AudioHandler.instance.PlayOtherClickSfx();
            
            foreach(Animator bot in bots)
            {
                if (bot.gameObject.activeInHierarchy)
                {
                    bot.SetBool("Dig", true);
                }
            }
        }
        else
        {
            GameUI.instance.ShowNotEnoughGold();
        }
    }

    /// <summary>
    /// A manual single dig, possible only with bots on the planet. The button stays hidden until
    /// MineralsTransfered shows it again after the haul.
    /// </summary>
    public void CollectMinerals()
    {
        if (GameHandler.instance.BotsInPlanet > 0)
        {
            GameUI.instance.collectMineralsBtn.gameObject.SetActive(false);
            // During the tutorial, a balance under 20 marks the tutorial step as clicked and hides
            // the pointing hand. FindGameObjectWithTag needs an object tagged tutorial in the
            // scene.
            if (!GameHandler.instance.TutorialWatched)
            {
                Tutorial tutorialScr = GameObject.FindGameObjectWithTag("tutorial").GetComponent<Tutorial>();
                if (GameHandler.instance.CurrentMoneyBalance < 20)
                {
                    tutorialScr.clicked = true;
                    GameUI.instance.tutorialHand[0].SetActive(false);
                }
            }
            foreach (Animator bot in bots)
            {
                if (bot.gameObject.activeInHierarchy)
                {
                    
                    bot.SetTrigger("DigOnce");
                }
            }
        }
    }

    /// <summary>
    /// Handles each dig event. One haul is BotsInPlanet × BotsLoadCap × PrestigePoints / ActiveBots
    /// minerals. If the planet holds more than one haul, the haul is sold; otherwise the rest is
    /// sold and digging stops.
    /// </summary>
    void MineralsTransfered()
    {

        // Example: 2 bots on the planet, capacity 5, prestige 1 and 2 active bots give a haul of 5
        // minerals, so the planet must hold more than 5.
        if (GameHandler.instance.CurrentPlanetMinerals > (GameHandler.instance.BotsInPlanet * (GameHandler.instance.BotsLoadCap * GameHandler.instance.PrestigePoints) / GameHandler.instance.ActiveBots))
        {
            double minedMoney = 0;
            // TotalBoost is multiplied in only when it is positive, so a zero boost does not make
            // the income zero.
            if (GameHandler.instance.TotalBoost > 0)
            {
                minedMoney = Math.Round(GameHandler.instance.BotsInPlanet * (GameHandler.instance.PlanetMineralsPrice * GameHandler.instance.TotalBoost * GameHandler.instance.IncomeX2Booster * GameHandler.instance.DoubleMineralsPrice) * (GameHandler.instance.BotsLoadCap * GameHandler.instance.PrestigePoints) / GameHandler.instance.ActiveBots);
                // Removes money divided by the unit price, so the minerals taken match the rounded
                // money. With price 3 and no boosts, a haul of 5 pays 15 and removes 5.
                GameHandler.instance.RemoveMineralsFromPlanet(minedMoney / (GameHandler.instance.PlanetMineralsPrice * GameHandler.instance.TotalBoost * GameHandler.instance.IncomeX2Booster * GameHandler.instance.DoubleMineralsPrice));
                GameHandler.instance.AddToMoneyBalance(minedMoney);
            }
            else
            {
                minedMoney = Math.Round(GameHandler.instance.BotsInPlanet * GameHandler.instance.PlanetMineralsPrice * GameHandler.instance.IncomeX2Booster * GameHandler.instance.DoubleMineralsPrice * (GameHandler.instance.BotsLoadCap * GameHandler.instance.PrestigePoints) / GameHandler.instance.ActiveBots);
                GameHandler.instance.RemoveMineralsFromPlanet(minedMoney / (GameHandler.instance.PlanetMineralsPrice * GameHandler.instance.IncomeX2Booster * GameHandler.instance.DoubleMineralsPrice));
                GameHandler.instance.AddToMoneyBalance(minedMoney);
            }
            playGoldAnimTxt.text = "+" + MoneyFormat.Default(minedMoney);
            playGoldAnimTxt.GetComponent<Animator>().SetTrigger("showGold");


            if (!GameHandler.instance.PlanetManager)
            {
                GameUI.instance.collectMineralsBtn.gameObject.SetActive(true);
            }
        }
        else
        {
            Debug.Log("PLANET IS EMPTY");
            // The last partial haul is sold whole and without rounding. The value must be computed
            // before the minerals are set to zero.
            if (GameHandler.instance.CurrentPlanetMinerals > 0)
            {
                double minedMoney;
                if (GameHandler.instance.TotalBoost > 0)
                {
                    minedMoney = GameHandler.instance.CurrentPlanetMinerals * ((GameHandler.instance.PlanetMineralsPrice * GameHandler.instance.TotalBoost) * GameHandler.instance.DoubleMineralsPrice * GameHandler.instance.IncomeX2Booster);
                }
                else
                {
                    minedMoney = GameHandler.instance.CurrentPlanetMinerals * GameHandler.instance.PlanetMineralsPrice * GameHandler.instance.DoubleMineralsPrice * GameHandler.instance.IncomeX2Booster;
                }
                GameHandler.instance.SetCurrentPlanetMinerals(0);
                GameHandler.instance.AddToMoneyBalance(minedMoney);
                playGoldAnimTxt.text = "+" + MoneyFormat.Default(minedMoney);
                playGoldAnimTxt.GetComponent<Animator>().SetTrigger("showGold");

                // The red minerals label marks an empty planet; GoToNewPlanet sets it back to
                // white.
                GameUI.instance.mineralsLeftInPlanet.color = Color.red;
                if (!happenedOnce)
                {
                    
                    happenedOnce = true;
                    StartCoroutine(WaitForEveryone());
                }
            }
            else
            {

            }
            
            if (!GameHandler.instance.PlanetManager)
            {
                GameUI.instance.collectMineralsBtn.gameObject.SetActive(false);
            }
            // Clearing Dig stops continuous digging, including manager-driven digging.
            foreach (Animator bot in bots)
            {
                if (bot.gameObject.activeSelf)
                {
                    bot.SetBool("Dig", false);
                }
            }
        }
    }

    /// <summary>
    /// Checks once per frame until the cargo is away from the base, then starts the empty-planet
    /// display and stops. It keeps polling for as long as the cargo stays near the base.
    /// </summary>
    IEnumerator WaitForEveryone()
    {
        while(true)
        {
            yield return null;
            if (!cargoObj.cargoIsNearBase)
            {
                Debug.Log("SHOULD HAPPEN ONCE!");
                StartCoroutine(GameUI.instance.ShowEmptyPlanet());
                break;
            }
        }
    }

    void SwitchPlanet()
    {
        planetAnim.SetTrigger("nextPlanet");
    }

    /// <summary>
    /// Debug builds only: pressing N advances to the next planet.
    /// </summary>
    void Update()
    {
        if (Debug.isDebugBuild && Input.GetKeyDown("n"))
        {
            GoToNewPlanet();
        }

    }

    /// <summary>
    /// Runs on PlanetSwitcher.OnPlanetSwitch and from DelayedSwitch. It saves planetNext as the
    /// current picture id, then shows that picture and the following one from the current area's
    /// array. Only area 0 restores cloud shadows and leaves cloud scale unchanged; areas 1 to 3
    /// scale clouds to 1.2 and area 4 to 1.35.
    /// </summary>
    public void SwitchPics()
    {

        GameHandler.instance.SetCurrentPlanetPictureId(planetNext);
        GameUI.instance.planetEmpty.SetActive(false);

        if (DetermineArea() == 0)
        {
            // Wraps at the end of the array. With 5 sprites and planetNext 4, the current image is
            // sprite 4, the next is sprite 0, and planetNext becomes 0.
            if (planetNext + 1 < planetSprites.Length)
            {
                planetsImages[0].sprite = planetSprites[planetNext];
                planetsImages[1].sprite = planetSprites[planetNext + 1];
                planetNext++;
            }
            else
            {
                planetsImages[0].sprite = planetSprites[planetNext];
                planetNext = 0;
                planetsImages[1].sprite = planetSprites[planetNext];
            }

            current_Scv = area_0_Scv;
            background.sprite = bgArea0;
            foreach (Image min in minerals)
            {
                min.sprite = mineralsArea0;
            }
            foreach (Image cld in clouds)
            {
                cld.sprite = cloudsArea0;
            }
            foreach(GameObject go in cloudsShadow)
            {
                go.SetActive(true);
            }
            foreach(Image glow in planetGlow)
            {
                glow.sprite = glowArea0;
            }
            emptyPlanet.sprite = emptyArea0;
        }
        else if (DetermineArea() == 1)
        {
            foreach(Animator anim in planetCloudsAnim)
            {
                anim.SetTrigger("idle");
            }
            if (planetNext+1 < planetSprites_1.Length)
            {
                planetsImages[0].sprite = planetSprites_1[planetNext];
                planetsImages[1].sprite = planetSprites_1[planetNext + 1];
                planetNext++;
            }
            else
            {
                planetsImages[0].sprite = planetSprites_1[planetNext];
                planetNext = 0;
                planetsImages[1].sprite = planetSprites_1[planetNext];
            }

            current_Scv = area_1_Scv;
            background.sprite = bgArea1;
            foreach (Image min in minerals)
            {
                min.sprite = mineralsArea1;
            }
            foreach (Image cld in clouds)
            {
                cld.sprite = cloudsArea1;
                cld.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            }
            foreach (GameObject go in cloudsShadow)
            {
                go.SetActive(false);
            }
            foreach (Image glow in planetGlow)
            {
                glow.sprite = glowArea1;
            }
            emptyPlanet.sprite = emptyArea1;
        }
        else if (DetermineArea() == 2)
        {
            if (planetNext + 1 < planetSprites_2.Length)
            {
                planetsImages[0].sprite = planetSprites_2[planetNext];
                planetsImages[1].sprite = planetSprites_2[planetNext + 1];

                planetNext++;
            }
            else
            {
                planetsImages[0].sprite = planetSprites_2[planetNext];
                planetNext = 0;
                planetsImages[1].sprite = planetSprites_2[planetNext];
            }

            current_Scv = area_2_Scv;
            background.sprite = bgArea2;
            foreach (Image min in minerals)
            {
                min.sprite = mineralsArea2;
            }
            foreach (Image cld in clouds)
            {
                cld.sprite = cloudsArea2;
                cld.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            }
            foreach (GameObject go in cloudsShadow)
            {
                go.SetActive(false);
            }
            foreach (Animator anim in planetCloudsAnim)
            {
                anim.SetTrigger("idle");
            }
            foreach (Image glow in planetGlow)
            {
                glow.sprite = glowArea2;
            }
            emptyPlanet.sprite = emptyArea2;
        }
        else if (DetermineArea() == 3)
        {
            if (planetNext + 1 < planetSprites_3.Length)
            {
                planetsImages[0].sprite = planetSprites_3[planetNext];
                planetsImages[1].sprite = planetSprites_3[planetNext + 1];

                planetNext++;
            }
            else
            {
                planetsImages[0].sprite = planetSprites_3[planetNext];
                planetNext = 0;
                planetsImages[1].sprite = planetSprites_3[planetNext];
            }

            current_Scv = area_3_Scv;
            background.sprite = bgArea3;
            foreach (Image min in minerals)
            {
                min.sprite = mineralsArea3;
            }
            foreach (Image cld in clouds)
            {
                cld.sprite = cloudsArea3;
                cld.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            }
            foreach (GameObject go in cloudsShadow)
            {
                go.SetActive(false);
            }
            foreach (Animator anim in planetCloudsAnim)
            {
                anim.SetTrigger("idle");
            }
            foreach (Image glow in planetGlow)
            {
                glow.sprite = glowArea3;
            }
            emptyPlanet.sprite = emptyArea3;
        }
        else if (DetermineArea() == 4)
        {
            if (planetNext + 1 < planetSprites_4.Length)
            {
                planetsImages[0].sprite = planetSprites_4[planetNext];
                planetsImages[1].sprite = planetSprites_4[planetNext + 1];

                planetNext++;
            }
            else
            {
                planetsImages[0].sprite = planetSprites_4[planetNext];
                planetNext = 0;
                planetsImages[1].sprite = planetSprites_4[planetNext];
            }

            current_Scv = area_4_Scv;
            background.sprite = bgArea4;

            foreach (Image min in minerals)
            {
                min.sprite = mineralsArea4;
            }

            foreach (Image cld in clouds)
            {
                cld.sprite = cloudsArea4;
                cld.transform.localScale = new Vector3(1.35f, 1.35f, 1.35f) ;
            }
            foreach (GameObject go in cloudsShadow)
            {
                go.SetActive(false);
            }
            foreach (Animator anim in planetCloudsAnim)
            {
                anim.SetTrigger("idle");
            }
            foreach (Image glow in planetGlow)
            {
                glow.sprite = glowArea4;
            }

            emptyPlanet.sprite = emptyArea4;
        }
        
    }

    /// <summary>
    /// The first yield delays the planet-number check by one frame. By then GoToNewPlanet has run
    /// AddPlanetNr, so the check sees the new planet number. Only planets 11, 21, 31 and 41 start
    /// an area change.
    /// </summary>
    IEnumerator AreaJustChanged()
    {
        yield return null;
        if (GameHandler.instance.PlanetNr == 11)
        {
            
            planetsImages[1].sprite = planetSprites_1[planetNext];
            clouds[1].sprite = cloudsArea1;
            clouds[1].transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            // Reskins only the second half of the minerals, one per frame. With 6 minerals,
            // indexes 3, 4 and 5 change.
            for (int i = minerals.Length / 2; i < minerals.Length; i++)
            {
                yield return null;
                minerals[i].sprite = mineralsArea1;
            }
            planetGlow[1].sprite = glowArea1;
            //Alpha stuff here
            newAreaBg.sprite = bgArea1;
            newAreaBg.color = new Color(newAreaBg.color.r, newAreaBg.color.g, newAreaBg.color.b, 0);
            cloudsShadow[1].SetActive(false);
            planetCloudsAnim[1].SetTrigger("idle");

            // iTween interpolates the overlay colour from alpha 0 to 1 over 1.9 s and passes each
            // value to MoveGuiElement. The waits below total 2.05 s, so the main background is
            // swapped after the fade has finished.
            iTween.ValueTo(newAreaBg.gameObject, iTween.Hash("from", newAreaBg.color, "to", new Color(newAreaBg.color.r, newAreaBg.color.g, newAreaBg.color.b, 1), "time", 1.9f, "easeType", "easeInSine", "onupdatetarget", this.gameObject, "onupdate", "MoveGuiElement"));
            yield return new WaitForSeconds(0.4f);

            yield return new WaitForSeconds(0.6f);
            planetCloudsAnim[0].SetTrigger("idle");
            yield return new WaitForSeconds(1.05f);
            clouds[0].transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            background.sprite = bgArea1;
        }

        if (GameHandler.instance.PlanetNr == 21)
        {
            
            planetsImages[1].sprite = planetSprites_2[planetNext];
            clouds[1].sprite = cloudsArea2;
            clouds[1].transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

            for (int i = minerals.Length / 2; i < minerals.Length; i++)
            {
                yield return null;
                minerals[i].sprite = mineralsArea2;
            }

            planetGlow[1].sprite = glowArea2;

            //alpha stuff here
            newAreaBg.sprite = bgArea2;
            newAreaBg.color = new Color(newAreaBg.color.r, newAreaBg.color.g, newAreaBg.color.b, 0);
            cloudsShadow[1].SetActive(false);
            planetCloudsAnim[1].SetTrigger("idle");
            iTween.ValueTo(newAreaBg.gameObject, iTween.Hash("from", newAreaBg.color, "to", new Color(newAreaBg.color.r, newAreaBg.color.g, newAreaBg.color.b, 1), "time", 1.9f, "easeType", "easeInSine", "onupdatetarget", this.gameObject, "onupdate", "MoveGuiElement"));
            yield return new WaitForSeconds(0.4f);

            yield return new WaitForSeconds(0.6f);
            planetCloudsAnim[0].SetTrigger("idle");
            yield return new WaitForSeconds(1.05f);

            background.sprite = bgArea2;
        }

        if (GameHandler.instance.PlanetNr == 31)
        {

            planetsImages[1].sprite = planetSprites_3[planetNext];
            clouds[1].sprite = cloudsArea3;
            clouds[1].transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

            for (int i = minerals.Length / 2; i < minerals.Length; i++)
            {
                yield return null;
                minerals[i].sprite = mineralsArea3;
            }

            planetGlow[1].sprite = glowArea3;

            //alpha stuff here
            newAreaBg.color = new Color(newAreaBg.color.r, newAreaBg.color.g, newAreaBg.color.b, 0);

            newAreaBg.sprite = bgArea3;
            cloudsShadow[1].SetActive(false);
            planetCloudsAnim[1].SetTrigger("idle");
            iTween.ValueTo(newAreaBg.gameObject, iTween.Hash("from", newAreaBg.color, "to", new Color(newAreaBg.color.r, newAreaBg.color.g, newAreaBg.color.b, 1), "time", 1.9f, "easeType", "easeInSine", "onupdatetarget", this.gameObject, "onupdate", "MoveGuiElement"));
            yield return new WaitForSeconds(0.4f);

            yield return new WaitForSeconds(0.6f);
            planetCloudsAnim[0].SetTrigger("idle");
            yield return new WaitForSeconds(1.05f);

            background.sprite = bgArea3;
        }

        if (GameHandler.instance.PlanetNr == 41)
        {

            planetsImages[1].sprite = planetSprites_4[planetNext];
            clouds[1].sprite = cloudsArea4;
            clouds[1].transform.localScale = new Vector3(1.35f, 1.35f, 1.35f);

            for (int i = minerals.Length / 2; i < minerals.Length; i++)
            {
                yield return null;
                minerals[i].sprite = mineralsArea4;
            }
            planetGlow[1].sprite = glowArea4;


            //alpha stuff here
            newAreaBg.sprite = bgArea4;
            newAreaBg.color = new Color(newAreaBg.color.r, newAreaBg.color.g, newAreaBg.color.b, 0);
            cloudsShadow[1].SetActive(false);
            planetCloudsAnim[1].SetTrigger("idle");
            iTween.ValueTo(newAreaBg.gameObject, iTween.Hash("from", newAreaBg.color, "to", new Color(newAreaBg.color.r, newAreaBg.color.g, newAreaBg.color.b, 1), "time", 1.9f, "easeType", "easeInSine", "onupdatetarget", this.gameObject, "onupdate", "MoveGuiElement"));
            yield return new WaitForSeconds(0.4f);

            yield return new WaitForSeconds(0.6f);
            planetCloudsAnim[0].SetTrigger("idle");
            yield return new WaitForSeconds(1.05f);

            background.sprite = bgArea4;
        }
    }

    /// <summary>
    /// iTween's onupdate callback for AreaJustChanged; it receives each interpolated Color.
    /// </summary>
    public void MoveGuiElement(Color position)
    {
        newAreaBg.color = position;
    }

    /// <summary>
    /// The coroutine is started first, but its area check runs a frame later, after the number
    /// increments below. happenedOnce is cleared so the next planet can trigger the empty flow
    /// again.
    /// </summary>
    public void GoToNewPlanet()
    {
        StartCoroutine(AreaJustChanged());
        happenedOnce = false;
        GameUI.instance.mineralsLeftInPlanet.color = Color.white;
        GameUI.instance.PlanetEmptyButtonFade();
        // Bots are removed from the planet, the planet level and number go up, and the highest
        // planet reached is tracked. The minerals are refilled to PlanetMineralsMax after
        // IncreasePlanetLevel.
        GameHandler.instance.SetBotsInPlanets(0);
        GameHandler.instance.IncreasePlanetLevel(GameHandler.instance.PlanetMineralsMaxMultiplier);

        GameHandler.instance.AddPlanetNr(1);
        FacebookManager.instance.LogComeToPlanetEvent(GameHandler.instance.PlanetNr);

        if (GameHandler.instance.PlanetNr > GameHandler.instance.MaxPlanetReached)
        {
            GameHandler.instance.SetMaxPlanet(GameHandler.instance.PlanetNr);
        }

        cargoObj.BotsAmountChanged();
        GameHandler.instance.SetCurrentPlanetMinerals(GameHandler.instance.PlanetMineralsMax);
        // The manager is owned per planet, so it is reset here and the manual collect and buy
        // buttons return.
        GameHandler.instance.PlanetManagerChange(false);
        GameUI.instance.collectMineralsBtn.gameObject.SetActive(true);
        GameUI.instance.planetManagerBtn.gameObject.SetActive(true);
        GameUI.instance.planetManagerImage.gameObject.SetActive(false);
        planet1.SetActive(true);
        SwitchPlanet();
        AudioHandler.instance.SwitchPlanetSfx();
        GameUI.instance.UpdateUI();
    }

    /// <summary>
    /// Refreshing first makes the cached upgrade values match the mode and level before any
    /// purchase.
    /// </summary>
    public void OpenBotsUpgradePanel()
    {
        UpdateBotsUpgradeUI();
        GameUI.instance.WorldButtonClick();
    }

    /// <summary>
    /// Maps planet numbers to areas: 10 or less (zero and negatives included) is area 0, 11–20 is
    /// 1, 21–30 is 2, 31–40 is 3, and 41 or more is 4. Planet 25 is area 2.
    /// </summary>
    int DetermineArea()
    {
        int currentArea = 0;
        if (GameHandler.instance.PlanetNr > 0)
        {
            currentArea = 0;
        }
        if (GameHandler.instance.PlanetNr >= 11)
        {
            currentArea = 1;
        }
        if (GameHandler.instance.PlanetNr >= 21)
        {
            currentArea = 2;
        }
        if (GameHandler.instance.PlanetNr >= 31)
        {
            currentArea = 3;
        }
        if (GameHandler.instance.PlanetNr >= 41)
        {
            currentArea = 4;
        }
        return currentArea;
    }
}
