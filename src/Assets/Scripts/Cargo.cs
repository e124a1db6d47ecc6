/*
 * Drives the cargo ship that collects produced bots from each business, carries them through a
 * portal and unloads them onto the planet, and runs that ship's upgrade panel. A trip starts
 * either from a player tap (CargoCollectBots) or automatically once the manager is owned. Both
 * paths run the AnimateCargoShip coroutine, which repeats while GameHandler.instance.CargoManager
 * stays true. UpdateCargoUpgradeUI computes the next upgrade's deltas into private fields that
 * UpgradeCargo later adds, so the panel must be refreshed before an upgrade is bought. All game
 * state is read and written through the GameHandler and GameUI singletons, and BotsAmountChanged
 * keeps the visible bots in line with the active bot count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System;

public class Cargo : MonoBehaviour 
{
    //NEAR BASE COMPONENTS
    public RectTransform cargoShip; //moves inside the scroll view
    public Text cargoText;
    public Image cargoImage;
    public RectTransform stop1;
    public RectTransform portal;
    public RectTransform stop2;
    /// <summary>
    /// Needs at least four entries, since AnimateCargoShip shows indexes 0 to 3 by fill ratio; all
    /// of them are hidden when the ship enters the portal.
    /// </summary>
    public GameObject[] cargoBoxes;
    /// <summary>
    /// Indexed from 0 by BotsAmountChanged; its Length is an upper bound on ActiveBots.
    /// </summary>
    public GameObject[] bots; 

    //ON PLANET COMPONENTS
    public Animator planetCargoShip; //trigger "GoToBase"/"LeaveBase"
    public Animator portalAnimator; //trigger "shine"
    /// <summary>
    /// Needs at least four entries: the first `boxes` (1 to 4) are shown at the portal and hidden
    /// one by one as the load is unloaded onto the planet.
    /// </summary>
    public GameObject[] cargoPlanetBoxes;

    /// <summary>
    /// Deltas for the next upgrade, written by UpdateCargoUpgradeUI and added to the GameHandler
    /// stats by UpgradeCargo; they hold old values until the panel has been refreshed.
    /// </summary>
    private float addCargoSpeed;
    private float addCargoLoadSpeed;
    private double addCargoTransferAmount;

    /// <summary>
    /// Set in Awake; with more than one Cargo in the scene, the last one to wake is the one reached
    /// through this field.
    /// </summary>
    public static Cargo instance; 
    
    /// <summary>
    /// True from the planet ship's GoToBase trigger until after the LeaveBase wait, while the load
    /// is being unloaded at the base.
    /// </summary>
    public bool cargoIsNearBase;

    /// <summary>
    /// Set at the start of each pass of AnimateCargoShip and cleared after a full return trip to
    /// stop2; UnlockCargoManager reads it before starting the coroutine.
    /// </summary>
    private bool checkCR;

    void Awake()
    {
        instance = this;
    }

	void Start () 
	{
        // Shows the cargo already on board from saved state, rounded to a whole number.
        cargoText.text = MoneyFormat.Default(Math.Round(GameHandler.instance.TakenCargo));

        cargoIsNearBase = false;

        // With the manager already owned, the tap button is locked and the trip loop starts at
        // once instead of waiting for CargoCollectBots.
        if(GameHandler.instance.CargoManager)
        {
            GameUI.instance.cargoRallyBtn.interactable = false;
            GameUI.instance.unlockCargoManager.gameObject.SetActive(false);
            GameUI.instance.cargoManagerImage.gameObject.SetActive(true);

            StartCoroutine(AnimateCargoShip());
        }

        BotsAmountChanged();
	}

    /// <summary>
    /// On regaining focus, schedules the bot refresh again and rebuilds businessHandlers from the
    /// children of the object tagged ListPanel; both the coroutine and the upgrade panel index that
    /// array.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            OnEnable();
            GameHandler.instance.businessHandlers = GameObject.FindGameObjectWithTag("ListPanel").GetComponentsInChildren<BusinessHandler>();
        }          
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            OnDisable();
        }       
    }

    void OnEnable()
    {
        // Invoke looks the method up by its string name, so renaming BotsAmountChanged stops this
        // call without an error; the call runs one second after enabling.
        Invoke("BotsAmountChanged", 1f);
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Buys the manager only when it is affordable and not yet owned; every other case, including
    /// already owned, falls through to the not-enough-gold message.
    /// </summary>
    public void UnlockCargoManager()
    {
        if (GameHandler.instance.CanBuy(GameHandler.instance.CargoManagerCost) && !GameHandler.instance.CargoManager)
        {
            GameHandler.instance.AddToMoneyBalance(-GameHandler.instance.CargoManagerCost);
            GameHandler.instance.CargoManagerChange(true);

            GameUI.instance.cargoRallyBtn.interactable = false;
            GameUI.instance.unlockCargoManager.gameObject.SetActive(false);
            GameUI.instance.cargoManagerImage.gameObject.SetActive(true);
            AudioHandler.instance.PlayOtherClickSfx();

            // checkCR is true while a trip coroutine is running; starting another then would move
            // the same ship from two coroutines.
            if(!checkCR)
            {
                StartCoroutine(AnimateCargoShip());
            }
        }
        else
        {
            GameUI.instance.ShowNotEnoughGold();
        }
    }

    /// <summary>
    /// Handles the upgrade button: does nothing but refresh the panel when the chosen jump would
    /// pass the last bonus threshold, otherwise applies the upgrade and charges NextCargoCost.
    /// </summary>
    public void UpgradeCargoShip() // upgrading function
    {
        AudioHandler.instance.PlayOtherClickSfx();
        //check MONEY and LEVEL!!!
        double cargoPrice = GameHandler.instance.NextCargoCost;
      
        // Example: thresholds ending at 200, level 195 and increment 10 give 205 > 200, so nothing
        // is bought.
        if (GameHandler.instance.CargoLevel + GameHandler.instance.cargoShipLevelIncrement > GameHandler.instance.BonusGiverCargo[GameHandler.instance.BonusGiverCargo.Length - 1])
        {
            Debug.Log("Max LEVEL");
            UpdateCargoUpgradeUI();
        }
        else if (GameHandler.instance.CanBuy(cargoPrice))
        {
            // UpgradeCargo adds the deltas cached by the last UpdateCargoUpgradeUI call; the price
            // was read before it, so the charge is for the level just bought, and the panel is
            // refreshed again after the charge so affordability reflects the new balance.
            UpgradeCargo();
            GameHandler.instance.AddToMoneyBalance(-cargoPrice);
            UpdateCargoUpgradeUI();
        }
        else
        {
            GameUI.instance.ShowNotEnoughGold();
        }
    }

	/// <summary>
	/// Applies one purchase: raises the level by the current increment, advances the bonus index
	/// past the thresholds now reached, then adds the cached stat deltas.
	/// </summary>
	public void UpgradeCargo() 
	{
        GameHandler.instance.AddCargoLevel(GameHandler.instance.cargoShipLevelIncrement);

        // Example: thresholds {25, 50, 100}, index 0, level goes from 20 to 60; the loop counts 25
        // and 50, bonusCount is 2, and since 0 + 2 < 3 the index moves to 2, the 100 threshold.
        if (GameHandler.instance.CargoLevel >= GameHandler.instance.BonusGiverCargo[GameHandler.instance.BonusGivingIndexCargo])
        {
            int bonusCount = 0;

            for (int i = GameHandler.instance.BonusGivingIndexCargo; i < GameHandler.instance.BonusGiverCargo.Length; i++)
            {

                if (GameHandler.instance.CargoLevel >= GameHandler.instance.BonusGiverCargo[i])
                {
                    bonusCount++; // levels after needed bonus changing
                }

            }

            if (bonusCount == 0)
            {
                bonusCount = 1;
            }

            // The index only advances while it would stay inside the array, so at the final
            // threshold it stays put.
            if (GameHandler.instance.BonusGiverCargo.Length > GameHandler.instance.BonusGivingIndexCargo + bonusCount)
            {
                GameHandler.instance.AddCargoBonusGivingLevelIndex(bonusCount);

            }
        }

        // These deltas already include the 2^bonusCount boost when UpdateCargoUpgradeUI saw a
        // threshold being reached.
        GameHandler.instance.AddCargoLoadSpeed(addCargoLoadSpeed);
        GameHandler.instance.AddCargoSpeed(addCargoSpeed);
        GameHandler.instance.AddCargoTransfer(addCargoTransferAmount);

        UpdateCargoUpgradeUI();
        
    }

    /// <summary>
    /// Maps button index 1 to 4 onto xWhatCargo values 1, 10, 50 and 999 and shows only the
    /// matching button; any other index changes nothing but still plays the sound and refreshes the
    /// panel.
    /// </summary>
    public void CargoXWhat(int i) //x1, x10, x50, xMax
    {

        AudioHandler.instance.PlayxChangeSfx();

        if (i == 1)
        {
            GameHandler.instance.xWhatCargo = 1;
            GameUI.instance.x10CargoBtn.SetActive(false);
            GameUI.instance.x50CargoBtn.SetActive(false);
            GameUI.instance.xMaxCargoBtn.SetActive(false);
            GameUI.instance.x1CargoBtn.SetActive(true);

        }

        else if (i == 2)
        {
            GameHandler.instance.xWhatCargo = 10;

            GameUI.instance.x10CargoBtn.SetActive(true);
            GameUI.instance.x50CargoBtn.SetActive(false);
            GameUI.instance.xMaxCargoBtn.SetActive(false);
            GameUI.instance.x1CargoBtn.SetActive(false);

        }
        else if (i == 3)
        {
            GameHandler.instance.xWhatCargo = 50;

            GameUI.instance.x10CargoBtn.SetActive(false);
            GameUI.instance.x50CargoBtn.SetActive(true);
            GameUI.instance.xMaxCargoBtn.SetActive(false);
            GameUI.instance.x1CargoBtn.SetActive(false);


        }

        else if (i == 4)
        {
            // The preview in UpdateCargoUpgradeUI handles 999 in its last branch, applying one
            // step per level of cargoShipLevelIncrement.
            GameHandler.instance.xWhatCargo = 999;

            GameUI.instance.x10CargoBtn.SetActive(false);
            GameUI.instance.x50CargoBtn.SetActive(false);
            GameUI.instance.xMaxCargoBtn.SetActive(true);
            GameUI.instance.x1CargoBtn.SetActive(false);

        }

        UpdateCargoUpgradeUI();
    }  //change 'xWhat' property

    /// <summary>
    /// Recomputes every figure on the upgrade panel from the current GameHandler stats, then
    /// previews the next upgrade and stores its deltas in addCargoSpeed, addCargoLoadSpeed and
    /// addCargoTransferAmount for UpgradeCargo to add.
    /// </summary>
    private void UpdateCargoUpgradeUI() 
	{
        //GRAPHIC CHANGES
        double cargoPrice = GameHandler.instance.NextCargoCost;
        int cargoLevelIncrement = GameHandler.instance.cargoShipLevelIncrement;

        if (cargoLevelIncrement == 0)
        {
            cargoLevelIncrement = 1;
        }

        double totalCycleTimeNow = 0;

        // Counts businesses holding at least one unit; the cycle-time terms scaled by
        // (activeBusinesses - 1) depend on it.
        int activeBusinesses = 0;
        foreach (BusinessHandler bh in GameHandler.instance.businessHandlers)
        {

            if (bh.BusinessInfo.BusinessCount > 0)
            {
                activeBusinesses++;
            }
        }

        // Estimated seconds per round trip: twice capacity over load speed, plus constant terms
        // and terms scaled by (activeBusinesses - 1), each divided by CargoSpeed, with the sum
        // divided by DoubleCargoSpeed. Example: capacity 100, load speed 10, CargoSpeed 1, one
        // active business, DoubleCargoSpeed 1 gives 20 + 2.625 + 3.6 + 2.1 + 8.25 = 36.575 s.
        totalCycleTimeNow = (GameHandler.instance.CargoTransferAmount / GameHandler.instance.CargoLoadSpeed * 2 + 4.305f / GameHandler.instance.CargoSpeed*(activeBusinesses-1) + 2.625f / GameHandler.instance.CargoSpeed + 3.6f / GameHandler.instance.CargoSpeed + 2.1f / GameHandler.instance.CargoSpeed + 8.25f / GameHandler.instance.CargoSpeed + 1.5f * (0.8f * (activeBusinesses-1)) / (GameHandler.instance.CargoSpeed)) / GameHandler.instance.DoubleCargoSpeed; 

        double transferAmount = GameHandler.instance.CargoTransferAmount;
        // Displayed load and travel speeds include the DoubleCargoSpeed factor; the stored stats
        // do not.
        double cargoLoadSpeed = GameHandler.instance.CargoLoadSpeed * GameHandler.instance.DoubleCargoSpeed;
        double currentSpeed = GameHandler.instance.CargoSpeed * GameHandler.instance.DoubleCargoSpeed;
        // Units moved per second; with the example above, 100 / 36.575 ≈ 2.73/s.
        double totalTransfer = GameHandler.instance.CargoTransferAmount / totalCycleTimeNow;

        GameUI.instance.loadCapTxt.text = MoneyFormat.Default(transferAmount);
        cargoText.text = MoneyFormat.Default(Math.Round(GameHandler.instance.TakenCargo));

        GameUI.instance.loadingSpeedTxt.text = MoneyFormat.Default(cargoLoadSpeed) + "/s";
        GameUI.instance.cargoSpeedTxt.text = MoneyFormat.Default(currentSpeed);
        GameUI.instance.totalTransferTxt.text = MoneyFormat.Default(totalTransfer) + "/s";

        GameUI.instance.cargoBuyxWhatTxt.text = "Level up x" + GameHandler.instance.cargoShipLevelIncrement;
        GameUI.instance.cargoCurrentLevel.text = LocalizationManager.instace.TranslateDynamicText("Dynamic.Level", ": " + GameHandler.instance.CargoLevel); 

        // Shows the threshold at BonusGivingIndexCargo; the bar fills between the previous
        // threshold and that one.
        GameUI.instance.cargoUpgradePanelProgressTxt.text = LocalizationManager.instace.TranslateDynamicText("Dynamic.NextBoost", " " + GameHandler.instance.BonusGiverCargo[GameHandler.instance.BonusGivingIndexCargo]);
        if (GameHandler.instance.BonusGivingIndexCargo > 0)
        {
            // Example: thresholds {25, 50, 100}, index 1, level 30 gives (30 - 25) / (50 - 25) =
            // 0.2.
            GameUI.instance.cargoUpgradePanelProgressBar.fillAmount = (float)(GameHandler.instance.CargoLevel - GameHandler.instance.BonusGiverCargo[GameHandler.instance.BonusGivingIndexCargo - 1]) / (GameHandler.instance.BonusGiverCargo[GameHandler.instance.BonusGivingIndexCargo] - GameHandler.instance.BonusGiverCargo[GameHandler.instance.BonusGivingIndexCargo - 1]);
        }
        else
        {
            // Before the first threshold the bar runs from zero, so level 10 of 25 gives 0.4.
            GameUI.instance.cargoUpgradePanelProgressBar.fillAmount = (float)GameHandler.instance.CargoLevel / GameHandler.instance.BonusGiverCargo[GameHandler.instance.BonusGivingIndexCargo];
        }
        // At or past the last threshold both buy buttons are hidden and every preview reads Max.
        if (GameHandler.instance.CargoLevel >= GameHandler.instance.BonusGiverCargo[GameHandler.instance.BonusGiverCargo.Length - 1])
        {
            GameUI.instance.cargoUpgradeBtn.gameObject.SetActive(false);
            GameUI.instance.cargoUpgradeBtnTxt.gameObject.SetActive(false);

            GameUI.instance.rewardCargoBtn.SetActive(false);

            GameUI.instance.nextCargoSpeedTxt.text = "Max";
            GameUI.instance.nextLoadCapTxt.text = "Max";
            GameUI.instance.nextLoadingSpeedTxt.text = "Max";
            GameUI.instance.nextTotalTransferTxt.text = "Max";
        }
        else
        {
            // In the rewarded version, when even one level is unaffordable, the reward button
            // replaces the buy button and the mode is forced to x1, so the shown price and preview
            // are for a single level.
            if (GameHandler.instance.rewardedVersion)
            {
                if (GameHandler.instance.CanBuy(GameHandler.instance.FirstLevelPriceCargo()))
                {
                    GameUI.instance.rewardCargoBtn.SetActive(false);
                    GameUI.instance.cargoUpgradeBtn.gameObject.SetActive(true);
                    GameUI.instance.cargoUpgradeBtnTxt.color = Color.white;
                }
                else
                {
                    GameUI.instance.rewardCargoBtn.SetActive(true);
                    GameUI.instance.cargoUpgradeBtn.gameObject.SetActive(false);
                    GameUI.instance.cargoUpgradeBtnTxt.color = new Color32(255,0,7,255);

                    GameHandler.instance.xWhatCargo = 1;
                    GameUI.instance.x10CargoBtn.SetActive(false);
                    GameUI.instance.x50CargoBtn.SetActive(false);
                    GameUI.instance.xMaxCargoBtn.SetActive(false);
                    GameUI.instance.x1CargoBtn.SetActive(true);
                    
                    cargoPrice = GameHandler.instance.FirstLevelPriceCargo();

                    GameHandler.instance.cargoShipLevelIncrement = 1;
                    cargoLevelIncrement = GameHandler.instance.cargoShipLevelIncrement;
                }
            }
            // Rounded price for the current mode, or the single-level price when it was forced
            // above.
            GameUI.instance.cargoUpgradeBtnTxt.text = MoneyFormat.Default(Math.Round(cargoPrice));

            double addedTransferAmount = 0;
            double addedloadSpeed = 0;
            double addedSpeed = 0;
            double addedTotalTransfer = 0;
            // The preview starts from the current stats: capacity and load speed are multiplied
            // once per level, and travel speed gains a fixed amount per level.
            addedTransferAmount = GameHandler.instance.CargoTransferAmount;
            addedloadSpeed = GameHandler.instance.CargoLoadSpeed;
            addedSpeed = GameHandler.instance.CargoSpeed;

            //GameHandler.instance.cargoShipLevelIncrement - насколько левелов увеличивает ккнопка upgrade Level++, multi - насколько увеличивает одно улучшение
            if (GameHandler.instance.xWhatCargo == 1)
            {
                addedTransferAmount = addedTransferAmount * GameHandler.instance.CargoTransferAmountMultiplier;
                addedloadSpeed = addedloadSpeed * GameHandler.instance.CargoLoadSpeedMultiplier;
                addedSpeed = addedSpeed + GameHandler.instance.CargoSpeedMultiplier;
            }
            else if (GameHandler.instance.xWhatCargo == 10)
            {
                for (int i = 0; i < GameHandler.instance.cargoShipLevelIncrement; i++)
                {
                    addedTransferAmount = addedTransferAmount * GameHandler.instance.CargoTransferAmountMultiplier;
                    addedloadSpeed = addedloadSpeed * GameHandler.instance.CargoLoadSpeedMultiplier;
                    addedSpeed = addedSpeed + GameHandler.instance.CargoSpeedMultiplier;

                }
            }
            else if (GameHandler.instance.xWhatCargo == 50)
            {
                for (int i = 0; i < GameHandler.instance.cargoShipLevelIncrement; i++)
                {
                    addedTransferAmount = addedTransferAmount * GameHandler.instance.CargoTransferAmountMultiplier;
                    addedloadSpeed = addedloadSpeed * GameHandler.instance.CargoLoadSpeedMultiplier;
                    addedSpeed = addedSpeed + GameHandler.instance.CargoSpeedMultiplier;
                }
            }
            else
            {
                for (int i = 0; i < GameHandler.instance.cargoShipLevelIncrement; i++)
                {
                    addedTransferAmount = addedTransferAmount * GameHandler.instance.CargoTransferAmountMultiplier;
                    addedloadSpeed = addedloadSpeed * GameHandler.instance.CargoLoadSpeedMultiplier;
                    addedSpeed = addedSpeed + GameHandler.instance.CargoSpeedMultiplier;
                }
            }

            // If the jump reaches the next threshold, each threshold reached doubles capacity and
            // load speed in the preview (2^bonusCount), while travel speed is not doubled.
            // Example: thresholds {25, 50, 100}, index 1, level 48, increment 10: 58 passes only
            // 50, so bonusCount is 1 and the factor is 2.
            if (GameHandler.instance.CargoLevel + GameHandler.instance.cargoShipLevelIncrement >= GameHandler.instance.BonusGiverCargo[GameHandler.instance.BonusGivingIndexCargo])
            {
                int bonusCount = 0;

                for (int i = GameHandler.instance.BonusGivingIndexCargo; i < GameHandler.instance.BonusGiverCargo.Length; i++)
                {

                    if (GameHandler.instance.CargoLevel + GameHandler.instance.cargoShipLevelIncrement >= GameHandler.instance.BonusGiverCargo[i])
                    {
                        bonusCount++; // levels after needed bonus changing
                    }

                }

                if (bonusCount == 0)
                {
                    bonusCount = 1;
                }

                // Gain in total transfer: the new throughput from the same cycle formula without
                // DoubleCargoSpeed, minus the current throughput with that factor divided out; the
                // labels below multiply it back in.
                addedTotalTransfer = addedTransferAmount / (addedTransferAmount / addedloadSpeed * 2 + 4.305f / addedSpeed * (activeBusinesses - 1) + 2.625f / addedSpeed + 3.6f / addedSpeed + 2.1f / addedSpeed + 8.25f / addedSpeed + 1.5f * (0.8f * (activeBusinesses - 1) / addedSpeed)) * Mathf.Pow(2, bonusCount) - totalTransfer / GameHandler.instance.DoubleCargoSpeed;
                // Cached deltas are differences from the stored stats, so UpgradeCargo can simply
                // add them.
                addCargoLoadSpeed = (float)(addedloadSpeed * Mathf.Pow(2,bonusCount)) - GameHandler.instance.CargoLoadSpeed;
                addCargoSpeed = (float)addedSpeed - GameHandler.instance.CargoSpeed;
                addCargoTransferAmount = addedTransferAmount* Mathf.Pow(2, bonusCount) - GameHandler.instance.CargoTransferAmount;
            }
            else
            {
                addedTotalTransfer = addedTransferAmount / (addedTransferAmount / addedloadSpeed * 2 + 4.305f / addedSpeed * (activeBusinesses - 1) + 2.625f / addedSpeed + 3.6f / addedSpeed + 2.1f / addedSpeed + 8.25f / addedSpeed + 1.5f * (0.8f * (activeBusinesses - 1)) / addedSpeed) - totalTransfer / GameHandler.instance.DoubleCargoSpeed;
                addCargoLoadSpeed = (float)addedloadSpeed - GameHandler.instance.CargoLoadSpeed;
                addCargoSpeed = (float)addedSpeed - GameHandler.instance.CargoSpeed;
                addCargoTransferAmount = addedTransferAmount - GameHandler.instance.CargoTransferAmount;
            }



            // Rate and speed previews are shown with the DoubleCargoSpeed factor, while the
            // capacity preview is shown as is.
            GameUI.instance.nextLoadCapTxt.text = "+" + MoneyFormat.Default(addCargoTransferAmount);
            GameUI.instance.nextLoadingSpeedTxt.text = "+" + MoneyFormat.Default(addCargoLoadSpeed * GameHandler.instance.DoubleCargoSpeed) + "/s";
            GameUI.instance.nextTotalTransferTxt.text = "+" + MoneyFormat.Default(addedTotalTransfer * GameHandler.instance.DoubleCargoSpeed) + "/s";
            GameUI.instance.nextCargoSpeedTxt.text = "+" + MoneyFormat.Default(addCargoSpeed * GameHandler.instance.DoubleCargoSpeed);
        }       
	}

    /// <summary>
    /// Refreshes the panel before opening it, which also caches the deltas that a following
    /// purchase will apply.
    /// </summary>
    public void OpenCargoShop() // opening shop and updating panel
    {
        UpdateCargoUpgradeUI();
        GameUI.instance.ShipShopButtonClick();
    }

    /// <summary>
    /// Tap handler for the ship: returns early when the planet has no minerals or no business has
    /// produced anything, marks the tutorial step if the tutorial hasn't been watched, then locks
    /// the button and starts one trip.
    /// </summary>
    public void CargoCollectBots() // GoTONearBase coroutine call, (bots = slime)
    {
        if(GameHandler.instance.CurrentPlanetMinerals <= 0)
        {
            Debug.Log("PLANET HAS NO MINERALS!!!");
            return;
        }
        else
        {
            if(!ThereIsSomethingProduced())
            {
                Debug.Log("NO BOTS IN BUSINESSES!!!");
                return;
            }

            if(!GameHandler.instance.TutorialWatched)
            {
                Tutorial tutorial = GameObject.FindGameObjectWithTag("tutorial").GetComponent<Tutorial>();
                tutorial.cargoClicked = true;
            }
        }

        // The button stays disabled until the trip returns to stop2, where it is re-enabled only
        // when no manager is owned.
        cargoShip.GetComponent<Button>().enabled = false;        
        StartCoroutine(AnimateCargoShip());        
    }

    /// <summary>
    /// True as soon as any business has BotsProduced above zero; with no businesses it returns
    /// false.
    /// </summary>
    private bool ThereIsSomethingProduced()
    {
        bool somethingIsProduced = false;

        for (int i = 0; i < GameHandler.instance.businessHandlers.Length; i++)
        {
            if (GameHandler.instance.businessHandlers[i].BusinessInfo.BotsProduced > 0)
            {
                somethingIsProduced = true;
                break;
            }
        }

        return somethingIsProduced;
    }
   
    /// <summary>
    /// One pass of the do-while is a full trip. The ship flies down past each business with
    /// produced bots and loads until capacity. Once the hold is full or no later business has bots,
    /// it returns through the portal, unloads on the planet and flies back to stop2. It repeats
    /// while CargoManager is true; otherwise a tap runs it once.
    /// </summary>
    private IEnumerator AnimateCargoShip() //main corotine
    {
        do
        {
            // Yielding a frame at the top of every pass keeps the manager loop from spinning
            // inside one frame when nothing can be collected.
            yield return null;

            float yAxis = cargoShip.anchoredPosition.y;
            // Anchored y positions of the business rows are the stop points; the ship moves
            // downward, so its y decreases.
            float interval = GameHandler.instance.businessHandlers[0].gameObject.GetComponent<RectTransform>().anchoredPosition.y;
            bool lastBus = false;

            checkCR = true;

            // Box count for the planet side; starts at 1 on each pass and is updated as cargo is
            // loaded.
            int boxes = 1;

            if (GameHandler.instance.CurrentPlanetMinerals > 0)
            {
                // proportionSpeed scales every animation and wait in the trip; CargoSpeed 3 with
                // DoubleCargoSpeed 1 gives proportionSpeed 0.5 and an animator speed of 2.
                float proportionSpeed = (1.5f / GameHandler.instance.CargoSpeed);
                cargoShip.GetComponent<Animator>().speed =  GameHandler.instance.DoubleCargoSpeed / proportionSpeed;

                for (int i = 0; i < GameHandler.instance.businessHandlers.Length; i++)
                {
                    // Visits a business only if it has at least one bot and the hold still has
                    // room.
                    if (GameHandler.instance.businessHandlers[i].BusinessInfo.BotsProduced >= 1 && GameHandler.instance.CargoTransferAmount > GameHandler.instance.TakenCargo)
                    {
                        ///fllllly away
                        cargoShip.GetComponent<Animator>().SetBool("fly", true);
                        interval = GameHandler.instance.businessHandlers[i].gameObject.GetComponent<RectTransform>().anchoredPosition.y;
                        // Moves CargoSpeed × DoubleCargoSpeed units down per physics step until
                        // the ship is at or below that business's row.
                        while (cargoShip.anchoredPosition.y >= interval)
                        {
                            yield return new WaitForFixedUpdate();

                            yAxis -= GameHandler.instance.CargoSpeed * GameHandler.instance.DoubleCargoSpeed;
                            cargoShip.anchoredPosition = new Vector2(cargoShip.anchoredPosition.x, yAxis);
                        }

                        //farm more slimes
                        if (GameHandler.instance.CargoTransferAmount - GameHandler.instance.TakenCargo >= GameHandler.instance.businessHandlers[i].BusinessInfo.BotsProduced)
                        {
                            cargoShip.GetComponent<Animator>().SetBool("fly", false);
                            // Loading time is bots over effective load speed, so 30 bots at load
                            // speed 10 with double 1 take 3 s; then all of them go into the hold
                            // and the business is reset to 0.
                            yield return new WaitForSeconds((float)GameHandler.instance.businessHandlers[i].BusinessInfo.BotsProduced / (GameHandler.instance.CargoLoadSpeed * GameHandler.instance.DoubleCargoSpeed));

                            GameHandler.instance.AddTakenCargo(GameHandler.instance.businessHandlers[i].BusinessInfo.BotsProduced);

                            GameHandler.instance.businessHandlers[i].SetBotsProduced(0); // leave 0
                        }
                        else //to not exceed the transferamount, we add only the kebab we need
                        {
                            cargoShip.GetComponent<Animator>().SetBool("fly", false);
                            // Partial load when the business holds more than the free space.
                            // Example: capacity 100, taken 70, business holds 50: waits for 30
                            // units, leaves 20 in the business and fills the hold to 100.
                            double transferAmount = GameHandler.instance.CargoTransferAmount;
                            yield return new WaitForSeconds((float)(transferAmount - GameHandler.instance.TakenCargo) / (GameHandler.instance.CargoLoadSpeed * GameHandler.instance.DoubleCargoSpeed));

                            // The business is reduced first because both calls use transferAmount
                            // - TakenCargo, which drops to zero once AddTakenCargo runs.
                            GameHandler.instance.businessHandlers[i].AddBotsProduced(-(transferAmount - GameHandler.instance.TakenCargo));
                            
                            GameHandler.instance.AddTakenCargo(transferAmount - GameHandler.instance.TakenCargo);
                        }

                        //make boxes on truck render
                        if (GameHandler.instance.TakenCargo / GameHandler.instance.CargoTransferAmount < 0.3f)
                        {
                            // The fill ratio picks 1 to 4 visible boxes with cut points 0.3, 0.6
                            // and 0.9, so 45 of 100 shows 2 boxes; boxes also sets how many planet
                            // boxes appear and how the unload is split.
                            cargoBoxes[0].SetActive(true);
                            cargoBoxes[1].SetActive(false);
                            cargoBoxes[2].SetActive(false);
                            cargoBoxes[3].SetActive(false);
                            boxes = 1;

                        }
                        else if (GameHandler.instance.TakenCargo / GameHandler.instance.CargoTransferAmount < 0.6f)
                        {
                            cargoBoxes[0].SetActive(true);
                            cargoBoxes[1].SetActive(true);
                            cargoBoxes[2].SetActive(false);
                            cargoBoxes[3].SetActive(false);
                            boxes = 2;

                        }
                        else if (GameHandler.instance.TakenCargo / GameHandler.instance.CargoTransferAmount < 0.9f)
                        {
                            cargoBoxes[0].SetActive(true);
                            cargoBoxes[1].SetActive(true);
                            cargoBoxes[2].SetActive(true);
                            cargoBoxes[3].SetActive(false);
                            boxes = 3;

                        } else
                        {
                            cargoBoxes[0].SetActive(true);
                            cargoBoxes[1].SetActive(true);
                            cargoBoxes[2].SetActive(true);
                            cargoBoxes[3].SetActive(true);
                            boxes = 4;
                        }
                        cargoText.text = MoneyFormat.Default(Math.Round(GameHandler.instance.TakenCargo));

                    }

                    // After this business is emptied or the hold is full, decides whether to head
                    // back: only with cargo on board, and only if the hold is full, this is the
                    // last business, or no later business has at least one bot.
                    if (GameHandler.instance.businessHandlers[i].BusinessInfo.BotsProduced == 0 || GameHandler.instance.CargoTransferAmount == GameHandler.instance.TakenCargo) 
                    {
                        if (GameHandler.instance.TakenCargo != 0)
                        {
                            if (GameHandler.instance.CargoTransferAmount > GameHandler.instance.TakenCargo)
                            {
                                // The scan stops at the first later business with bots, so lastBus
                                // ends true only if every later one has none; when i is the last
                                // index the scan checks nothing and the next test sets lastBus.
                                for (int j = i + 1; j < GameHandler.instance.businessHandlers.Length; j++)
                                {
                                    if (GameHandler.instance.businessHandlers[j].BusinessInfo.BotsProduced >= 1)
                                    {
                                        lastBus = false;
                                        break;
                                    }
                                    else
                                    {
                                        lastBus = true;
                                    }

                                }

                                if (i == GameHandler.instance.businessHandlers.Length - 1)
                                {
                                    lastBus = true;
                                }
                            }
                            else
                            {
                                lastBus = true;
                            }

                            if (lastBus)
                            {
                                cargoShip.GetComponent<Animator>().SetBool("fly", false);
                                // Turns the ship by a fixed step on each physics step until its z
                                // angle drops below 180, before it flies up to stop1.
                                while (cargoShip.eulerAngles.z >= 180)
                                {
                                    yield return new WaitForFixedUpdate();
                                    cargoShip.transform.Rotate(Vector3.forward, GameHandler.instance.CargoSpeed * GameHandler.instance.DoubleCargoSpeed);
                                }

                                cargoShip.GetComponent<Animator>().SetBool("fly", true);
                                // iTween animates the position and calls MoveGuiElement by name on
                                // each update; its speed scales with CargoSpeed and
                                // DoubleCargoSpeed through proportionSpeed.
                                iTween.ValueTo(cargoShip.gameObject, iTween.Hash("from", cargoShip.anchoredPosition, "to", stop1.anchoredPosition, "speed", 300 / proportionSpeed * GameHandler.instance.DoubleCargoSpeed, "easeType", "easeInExpo", "onupdatetarget", this.gameObject, "onupdate", "MoveGuiElement"));

                                // Waits until the tween is within 5 units below stop1 before
                                // starting the portal move.
                                while (cargoShip.anchoredPosition.y < stop1.anchoredPosition.y - 5)
                                {
                                    yield return null;
                                }

                                cargoShip.GetComponent<Animator>().SetTrigger("shrink");
                                // The portal leg lasts 1 × proportionSpeed / DoubleCargoSpeed
                                // seconds, and the wait below matches it, so the ship is hidden as
                                // it arrives.
                                iTween.ValueTo(cargoShip.gameObject, iTween.Hash("from", cargoShip.anchoredPosition, "to", portal.anchoredPosition, "time", 1 * proportionSpeed / GameHandler.instance.DoubleCargoSpeed, "easeType", "easeInExpo", "onupdatetarget", this.gameObject, "onupdate", "MoveGuiElement"));

                                portalAnimator.SetTrigger("shine");
                                portalAnimator.speed = GameHandler.instance.DoubleCargoSpeed / proportionSpeed;
                                yield return new WaitForSeconds(1 * proportionSpeed / GameHandler.instance.DoubleCargoSpeed);
                                cargoShip.GetComponent<Animator>().SetBool("fly", false);

                                // The near-base ship is hidden and its load is shown as planet
                                // boxes, the same count as were on the ship.
                                cargoImage.enabled = false;
                                cargoText.enabled = false;
                                foreach (GameObject box in cargoBoxes)
                                {
                                    box.SetActive(false);
                                }
                                for (int u = 0; u < boxes; u++)
                                {
                                    cargoPlanetBoxes[u].SetActive(true);
                                }

                                bool planetWasEmpty = false;
                                // Holds the load while the planet has no minerals; after such a
                                // wait an extra second passes before delivery.
                                while (GameHandler.instance.CurrentPlanetMinerals <= 0)
                                {
                                    yield return null;
                                    planetWasEmpty = true;
                                }

                                //if represented new planet, then the cargo fastly añade los minerales gastados antiguos(los que en este ciclo del cargo salió del planeta) to the new planet
                                if (planetWasEmpty)
                                {
                                    yield return new WaitForSeconds(1);
                                }

                                cargoIsNearBase = true;
                                // From here until the LeaveBase wait ends, cargoIsNearBase is
                                // true.
                                planetCargoShip.SetTrigger("GoToBase");
                                planetCargoShip.speed = GameHandler.instance.DoubleCargoSpeed / proportionSpeed;
                                yield return new WaitForSeconds(2 * proportionSpeed / GameHandler.instance.DoubleCargoSpeed);

                             

                                // Unloads box by box: each shown box waits its share of TakenCargo
                                // over the effective load speed and adds TakenCargo / boxes bots
                                // to the planet. Example: 120 cargo, 3 boxes, load speed 10,
                                // double 1: three 4 s waits, 40 bots each.
                                foreach (GameObject box in cargoPlanetBoxes)
                                {
                                    if (box.activeSelf)
                                    {
                                        yield return new WaitForSeconds((float)(GameHandler.instance.TakenCargo / (GameHandler.instance.CargoLoadSpeed * GameHandler.instance.DoubleCargoSpeed)) / boxes);
                                        box.SetActive(false);

                                        GameHandler.instance.AddBotsToPlanet(GameHandler.instance.TakenCargo / boxes);

                                        GameUI.instance.UpdatePlanetUI();
                                    }
                                }
                                // Each delivery adds one active bot, and BotsAmountChanged then
                                // clamps the count and updates the visible bots.
                                GameHandler.instance.AddActiveBots(1);
                                BotsAmountChanged();

                                // The hold is emptied only after all boxes are delivered, since
                                // the per-box amount reads TakenCargo.
                                GameHandler.instance.SetTakenCargo(0);
                                planetCargoShip.SetTrigger("LeaveBase");
                                yield return new WaitForSeconds(2.5f * proportionSpeed / GameHandler.instance.DoubleCargoSpeed);
                                cargoIsNearBase = false;
                                cargoText.text = MoneyFormat.Default(Math.Round(GameHandler.instance.TakenCargo));


                                // The ship reappears 25 units below the portal, facing 180°, and
                                // flies down until it passes stop2, its resting spot.
                                cargoShip.eulerAngles = new Vector3(0, 0, 180);
                                yAxis = portal.anchoredPosition.y - 25;
                                cargoShip.anchoredPosition = new Vector2(cargoShip.anchoredPosition.x, yAxis);
                                cargoText.enabled = true;
                                cargoImage.enabled = true;
                                cargoShip.GetComponent<Animator>().SetBool("fly", true);
                                while (cargoShip.anchoredPosition.y >= stop2.anchoredPosition.y)
                                {
                                    yield return new WaitForFixedUpdate();
                                    cargoShip.anchoredPosition = new Vector2(cargoShip.anchoredPosition.x, yAxis);

                                    yAxis -= GameHandler.instance.CargoSpeed * GameHandler.instance.DoubleCargoSpeed;
                                }

                                // Without a manager the ship stops and the tap button is
                                // re-enabled; with one, the do-while starts the next pass.
                                if (!GameHandler.instance.CargoManager)
                                {
                                    cargoShip.GetComponent<Animator>().SetBool("fly", false);

                                    cargoShip.GetComponent<Button>().enabled = true;
                                }
                               
                                checkCR = false;
                                // break leaves the business loop, so no further business is
                                // visited on this pass.
                                break;
                            }
                            else
                            {
                                // continue moves on to the next business, so the ship keeps going
                                // down.
                                continue;
                            }
                        }
                    }

                    // Runs after each business that didn't end the trip; stops the fly animation
                    // until the next visited business sets it again.
                    cargoShip.GetComponent<Animator>().SetBool("fly", false);
                }
            }
            else
            {
                // With no minerals the pass only stops the animation; with a manager the loop
                // checks again on the next frame.
                cargoShip.GetComponent<Animator>().SetBool("fly", false);
            }
        } while (GameHandler.instance.CargoManager);
    }

    /// <summary>
    /// Called by iTween through the onupdate name given in AnimateCargoShip; renaming it breaks
    /// both tweens.
    /// </summary>
    public void MoveGuiElement(Vector2 position) // for iTween
    {
        cargoShip.anchoredPosition = position;
    }

    /// <summary>
    /// Keeps ActiveBots within bots.Length and PlanetNr + 2, raises it to 1 when the planet still
    /// has minerals, and shows that many bots; PlanetNr 3, 8 bots and ActiveBots 7 cut it to 5.
    /// Bots past the count are not hidden here; only an empty planet hides them all.
    /// </summary>
    public void BotsAmountChanged()
    {
        int plusTwoToPlanet = GameHandler.instance.PlanetNr + 2;

        if (GameHandler.instance.ActiveBots > bots.Length)
        {
            GameHandler.instance.SetActiveBots(bots.Length);
        }

        if (GameHandler.instance.ActiveBots > plusTwoToPlanet)
        {
            GameHandler.instance.SetActiveBots(plusTwoToPlanet);
        }


        if (GameHandler.instance.CurrentPlanetMinerals > 0 && GameHandler.instance.ActiveBots == 0)
        {
            GameHandler.instance.SetActiveBots(1);
        }

        for (int i = 0; i < GameHandler.instance.ActiveBots; i++)
        {
            bots[i].SetActive(true);
        }

        // A BotsInPlanet of zero overrides the steps above: the count goes to 0 and every bot is
        // hidden.
        if (GameHandler.instance.BotsInPlanet == 0)
        {
            GameHandler.instance.SetActiveBots(0);
            foreach (GameObject bot in bots)
            {
                bot.SetActive(false);
            }        
        }

        // With the planet manager owned and minerals left, every active bot on the Planets side is
        // set to dig.
        if (GameHandler.instance.PlanetManager && GameHandler.instance.CurrentPlanetMinerals > 0)
        {
            foreach (Animator bot in Planets.instance.bots)
            {
                if (bot.gameObject.activeInHierarchy)
                {
                    bot.SetBool("Dig", true);
                }
            }
        }
    }
}
