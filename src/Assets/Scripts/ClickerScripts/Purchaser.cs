// Standard Unity IAP require this namespace to be in your scripts.


using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;
using DG.Tweening;
using UnityEngine.UI;
using System;

// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// General product IDs: each is registered in InitializePurchasing, looked up with WithID for
    /// the price labels and compared ordinally in ProcessPurchase, so changing one string changes
    /// all three paths at once.
    /// </summary>
    public static string Product_Dollars1700 = "dollars_1700";
    public static string Product_Dollars20000 = "dollars_20000";
    public static string Product_Dollars300 = "dollars_300";
    public static string Product_Dollars3600 = "dollars_3600";
    public static string Product_Dollars800 = "dollars_800";
    public static string Product_Dollars9500 = "dollars_9500";

    /// <summary>
    /// Both grand offers are registered as consumables, so each purchase runs its ProcessPurchase
    /// grant again.
    /// </summary>
    public static string Product_GrandOffer_1 = "grand_offer_1";
    public static string Product_GrandOffer_2 = "grand_offer_2";

    /// <summary>
    /// Non-consumable boosters; their receipts let DelayedTextChanger re-apply the boosters at
    /// launch. The income product also sets the offline booster.
    /// </summary>
    public static string Product_x2OfflineForever = "x2_offline_forever";
    public static string Product_x2IncomeForever = "online_offline_forever";

    /// <summary>
    /// Subscription products; a purchase starts six remaining days that CheckDailyDelivery pays
    /// out, 100 per day for daily and 300 per day for premium.
    /// </summary>
    public static string Product_DailyDelivery = "everyday_100";
    public static string Product_PremiumDelivery = "everyday_300";

    /// <summary>
    /// Static, so they outlive this component; Start skips InitializePurchasing while the
    /// controller is already set, and IsInitialized needs both references to be non-null.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    /// <summary>
    /// Assigned in Awake; with several Purchaser objects, the last one to wake wins.
    /// </summary>
    public static Purchaser instance { get; set; }
    // Product identifiers for all products capable of being purchased: 

    // SUBSCRIPTIONS MUST HAVE SUBSCRIPTION BUILT IN. LOOK IN MONETAZATION IN SCENE

    // General product identifiers for the consumable, non-consumable, and subscription products.
    private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
    private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";
    /// <summary>
    /// Unity runs every Awake in a scene before any Start, so instance is set before other scripts'
    /// Start methods read it.
    /// </summary>
    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
        // Runs at once, independent of store initialization, because delivery payouts depend only
        // on saved GameHandler counters and timestamps; GameHandler.instance must already exist.
        CheckDailyDelivery();
        // Receipt restoration and price labels wait for the asynchronous store set-up, so they run
        // in a coroutine.
        StartCoroutine(DelayedTextChanger());
    }
    /// <summary>
    /// Polls for the store every second for up to 15 seconds, waits one more second, then
    /// re-applies owned boosters and subscriptions from receipts and fills every price label. If
    /// the store is still not ready, it does nothing and the labels keep their previous text.
    /// </summary>
    IEnumerator DelayedTextChanger()
    {
        yield return null;
        double timer = 0;
        // timer counts whole seconds, and the loop exits early on the first tick at which both
        // store references are set, so the worst case is one frame plus 15 seconds before the
        // final one-second wait.
        while(timer < 15)
        {
            yield return new WaitForSeconds(1);
            
            timer++;
            if (IsInitialized())
                break;
        }
        yield return new WaitForSeconds(1);
        if (IsInitialized())
        {
            // Without braces, this if governs only the foreach: in debug mode receipts are not
            // re-applied, but the price labels below are still set.
            if(!PersistData.instance.debug)
            foreach (Product prod in m_StoreController.products.all)
            {
                // Parses the receipt before hasReceipt is checked; matching uses the productId
                // inside the receipt's JSON rather than the product definition's ID.
                GooglePurchaseData gpd = new GooglePurchaseData(prod.receipt);
                if (prod.hasReceipt)
                {

                   
                    // Re-applies the permanent offline doubler and hides its offer, mirroring the
                    // ProcessPurchase branch for the same product.
                    if (gpd.json.productId == Product_x2OfflineForever)
                    {
                        Debug.Log("PRODUKTAS x2 OFFLINE");
                        GameHandler.instance.SetOfflineX2Booster(2);
                        GameUI.instance.turnOffline[4].SetActive(false);
                        GameUI.instance.offlineIdleHave.SetActive(true);
                    }
                    if (gpd.json.productId == Product_x2IncomeForever)
                    {
                        Debug.Log("PRODUKTAS x2 ONLINE/OFFLINE");
                        GameUI.instance.turnOffline[3].SetActive(false);
                        GameUI.instance.turnOffline[4].SetActive(false);
                        GameUI.instance.idleHave.SetActive(true);
                        GameUI.instance.offlineIdleHave.SetActive(true);

                        // Skips the setters when the income booster already equals 2; the UI
                        // changes above run either way.
                        if (GameHandler.instance.IncomeX2Booster != 2)
                        {
                            GameHandler.instance.Setx2IncomeBooster(2);
                            GameHandler.instance.SetOfflineX2Booster(2);
                        }
                    }
                    // An active subscription receipt refills the counter to six days only after it
                    // reaches zero, so remaining days from an earlier grant are not topped up
                    // early.
                    if (gpd.json.productId == Product_DailyDelivery)
                    {
                        Debug.Log("DAILY DELIVERY");
                        // Disables the daily delivery button whenever a receipt is present,
                        // regardless of the days left.
                        GameUI.instance.turnOffline[9].GetComponent<UnityEngine.UI.Button>().interactable = false;
                        if (GameHandler.instance.DaysLeftDailyDelivery <= 0)
                        {
                            GameHandler.instance.SetDaysLeftDailyDelivery(6);
                        }
                    }
                    if (gpd.json.productId == Product_PremiumDelivery)
                    {
                        Debug.Log("PREMIUM DELIVERY");
                        GameUI.instance.turnOffline[8].GetComponent<UnityEngine.UI.Button>().interactable = false;
                        if (GameHandler.instance.DaysLeftPremiumDelivery <= 0)
                        {
                            GameHandler.instance.SetDaysLeftPremiumDelivery(6);
                        }
                    }

                }
            }
            // These WithID lookups use IDs registered in InitializePurchasing. The second grand
            // offer's price goes to the starter-offer label.
            GameUI.instance.priceGrandOffer.text = m_StoreController.products.WithID(Product_GrandOffer_1).metadata.localizedPriceString;
            GameUI.instance.priceStarterOffer.text = m_StoreController.products.WithID(Product_GrandOffer_2).metadata.localizedPriceString;







            // Product_Dollars800 fills the price850 label.
            GameUI.instance.price300.text = m_StoreController.products.WithID(Product_Dollars300).metadata.localizedPriceString;
            GameUI.instance.price850.text = m_StoreController.products.WithID(Product_Dollars800).metadata.localizedPriceString;
            GameUI.instance.price1700.text = m_StoreController.products.WithID(Product_Dollars1700).metadata.localizedPriceString;
            GameUI.instance.price3600.text = m_StoreController.products.WithID(Product_Dollars3600).metadata.localizedPriceString;
            GameUI.instance.price9500.text = m_StoreController.products.WithID(Product_Dollars9500).metadata.localizedPriceString;
            GameUI.instance.price20000.text = m_StoreController.products.WithID(Product_Dollars20000).metadata.localizedPriceString;

            GameUI.instance.price2xIncome.text = m_StoreController.products.WithID(Product_x2IncomeForever).metadata.localizedPriceString;
            GameUI.instance.price2xOffline.text = m_StoreController.products.WithID(Product_x2OfflineForever).metadata.localizedPriceString;
            GameUI.instance.priceDailyDelivery.text = m_StoreController.products.WithID(Product_DailyDelivery).metadata.localizedPriceString;
            GameUI.instance.pricePremiumDelivery.text = m_StoreController.products.WithID(Product_PremiumDelivery).metadata.localizedPriceString;
        }
    }
    /// <summary>
    /// Pays out subscription days missed since the stored timestamp, then refreshes the delivery
    /// UI. Each block compares day-of-year only; each payout removes one remaining day and adds the
    /// plan's amount to its accumulated cash, stopping when no days remain.
    /// </summary>
    public void CheckDailyDelivery()
    {
        // Runs only when the last recorded day differs from today, so calling this again on the
        // same day pays nothing.
        if(GameHandler.instance.TimeStampDailyDelivery.DayOfYear != DateTime.Now.DayOfYear)
        {
            if (GameHandler.instance.DaysLeftDailyDelivery > 0)
            {
                int numberOfDays;
                // Stamp day 100 and today 103 give 3 days.
                if (GameHandler.instance.TimeStampDailyDelivery.DayOfYear < DateTime.Now.DayOfYear)
                {
                    numberOfDays = DateTime.Now.DayOfYear - GameHandler.instance.TimeStampDailyDelivery.DayOfYear;
                }
                else
                {
                    // A smaller current day is treated as a wrap into the next year: stamp day 360
                    // and today 3 give 365 - 360 + 3 = 8 days.
                    numberOfDays = 365 - GameHandler.instance.TimeStampDailyDelivery.DayOfYear + DateTime.Now.DayOfYear  ;
                }
                // The loop re-checks the remaining days on each pass: with 4 days left and 8 days
                // elapsed, only 4 payouts of 100 happen.
                if (numberOfDays > 1)
                {
                    for (int i = 0; i < numberOfDays; i++)
                    {
                        if (GameHandler.instance.DaysLeftDailyDelivery > 0)
                        {
                            GameHandler.instance.RemoveDaysLeftDailyDelivery(1);
                            GameHandler.instance.AddDailyDeliveryCash(100);
                        }
                    }
                }
                else
                {
                    // A numberOfDays of 1 or less pays once; the outer check already guarantees
                    // that a day remains.
                    GameHandler.instance.RemoveDaysLeftDailyDelivery(1);
                    GameHandler.instance.AddDailyDeliveryCash(100);
                }
            }
            // The timestamp moves to now even when no days remain, so a later check starts
            // counting from today.
            GameHandler.instance.SetTimeStampDailyDelivery(DateTime.Now);
        }
        // Same catch-up as the daily block, using the premium counters and 300 per day.
        if (GameHandler.instance.TimeStampPremiumDelivery.DayOfYear != DateTime.Now.DayOfYear)
        {
            if (GameHandler.instance.DaysLeftPremiumDelivery > 0)
            {
                int numberOfDays;
                if (GameHandler.instance.TimeStampPremiumDelivery.DayOfYear < DateTime.Now.DayOfYear)
                {
                    numberOfDays = DateTime.Now.DayOfYear - GameHandler.instance.TimeStampPremiumDelivery.DayOfYear;
                }
                else
                {
                    numberOfDays = 365 - GameHandler.instance.TimeStampPremiumDelivery.DayOfYear + DateTime.Now.DayOfYear;
                }
                if (numberOfDays > 1)
                {
                    for (int i = 0; i < numberOfDays; i++)
                    {
                        if (GameHandler.instance.DaysLeftPremiumDelivery > 0)
                        {
                            GameHandler.instance.RemoveDaysLeftPremiumDelivery(1);
                            GameHandler.instance.AddPremiumDeliveryCash(300);
                        }
                    }
                }
                else
                {
                    GameHandler.instance.RemoveDaysLeftPremiumDelivery(1);
                    GameHandler.instance.AddPremiumDeliveryCash(300);
                }
            }
            GameHandler.instance.SetTimeStampPremiumDelivery(DateTime.Now);
        }
        // A holder stays visible while cash is uncollected, even after the days run out; both
        // plans share deliveredButton, and nothing here hides either holder.
        if (GameHandler.instance.DaysLeftDailyDelivery > 0 || GameHandler.instance.DailyDeliveryCash > 0)
        {
            GameUI.instance.cashHolderDaily.SetActive(true);
            GameUI.instance.deliveredButton.SetActive(true);
            GameUI.instance.cashTxtDaily.text = GameHandler.instance.DailyDeliveryCash.ToString();
        }
        if (GameHandler.instance.DaysLeftPremiumDelivery > 0 || GameHandler.instance.PremiumDeliveryCash > 0)
        {
            GameUI.instance.cashHolderPremium.SetActive(true);
            GameUI.instance.deliveredButton.SetActive(true);
            GameUI.instance.cashTxtPremium.text = GameHandler.instance.PremiumDeliveryCash.ToString();
        }

    }

    /// <summary>
    /// Registers all twelve product IDs with their types and starts the asynchronous Unity
    /// Purchasing set-up; returns at once if both store references are already held.
    /// </summary>
    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(Product_Dollars1700, ProductType.Consumable);
        builder.AddProduct(Product_Dollars20000, ProductType.Consumable);
        builder.AddProduct(Product_Dollars300, ProductType.Consumable);
        builder.AddProduct(Product_Dollars3600, ProductType.Consumable);
        builder.AddProduct(Product_Dollars800, ProductType.Consumable);
        builder.AddProduct(Product_Dollars9500, ProductType.Consumable);

        builder.AddProduct(Product_GrandOffer_1, ProductType.Consumable);
        builder.AddProduct(Product_GrandOffer_2, ProductType.Consumable);

        builder.AddProduct(Product_x2OfflineForever, ProductType.NonConsumable);
        builder.AddProduct(Product_x2IncomeForever, ProductType.NonConsumable);

        builder.AddProduct(Product_DailyDelivery, ProductType.Subscription);
        builder.AddProduct(Product_PremiumDelivery, ProductType.Subscription);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }
    // SUBSCRIPTIONS MUST HAVE SUBSCRIPTION BUILT IN. LOOK IN MONETAZATION IN SCENE

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }



    /// <summary>
    /// Each public Buy method takes no arguments, so a UI Button OnClick can bind it in the
    /// inspector; each forwards one product ID to BuyProductID.
    /// </summary>
    public void BuyDollars1700()
    {
        BuyProductID(Product_Dollars1700);
    }
  

    public void BuyDollars20000()
    {
        
        BuyProductID(Product_Dollars20000);

    }
   

    public void BuyDollars300()
    {
       
        BuyProductID(Product_Dollars300);

    }
   
    public void BuyDollars3600()
    {
        
        BuyProductID(Product_Dollars3600);
    }
    

    public void BuyDollars800()
    {
       
        BuyProductID(Product_Dollars800);
    }
    

    public void BuyDollars9500()
    {
        
        BuyProductID(Product_Dollars9500);
    }

    public void BuyGrandOffer1()
    {
       
        BuyProductID(Product_GrandOffer_1);
    }
    

    public void BuyGrandOffer2()
    {
      
        BuyProductID(Product_GrandOffer_2);
    }

    public void BuyOfflinex2Forever()
    {

        BuyProductID(Product_x2OfflineForever);
    }

    public void BuyIncomex2Forever()
    {

        BuyProductID(Product_x2IncomeForever);
    }

    public void BuyDailyDelivery()
    {

        BuyProductID(Product_DailyDelivery);
    }
    public void BuyPremiumDelivery()
    {

        BuyProductID(Product_PremiumDelivery);
    }

    /// <summary>
    /// A request made before OnInitialized has stored the references is logged and dropped, not
    /// queued, so the player must try again. Grants happen only later, in ProcessPurchase.
    /// </summary>
    private void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }
 


    // SUBSCRIPTIONS MUST HAVE SUBSCRIPTION BUILT IN. LOOK IN MONETAZATION IN SCENE

    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// The references stay null, so IsInitialized stays false: Buy calls only log, and
    /// DelayedTextChanger skips receipts and prices after its polling ends.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Grants the content for a completed store purchase. Each recognized branch also gives a 50x
    /// chip with time 300 when the BoughtOnce flag is already 1, then sets the flag, so the first
    /// purchase ever gets no bonus: buying 300 first adds only 300 SuperCash, and a later 800 adds
    /// 800 plus one such chip.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // IDs are compared ordinally, so case must match exactly.
        if (string.Equals(args.purchasedProduct.definition.id, Product_Dollars1700, StringComparison.Ordinal))
        {
            GameHandler.instance.AddSuperCash(1700);
            // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install reads as never
            // bought.
            if (PlayerPrefs.GetInt("BoughtOnce") == 1)
            {

                AddChipx50();
            }
            PlayerPrefs.SetInt("BoughtOnce", 1);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, Product_Dollars20000, StringComparison.Ordinal))
        {
            GameHandler.instance.AddSuperCash(20000);
            if (PlayerPrefs.GetInt("BoughtOnce") == 1)
            {

                AddChipx50();
            }
            PlayerPrefs.SetInt("BoughtOnce", 1);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, Product_Dollars300, StringComparison.Ordinal))
        {
            GameHandler.instance.AddSuperCash(300);
            if (PlayerPrefs.GetInt("BoughtOnce") == 1)
            {

                AddChipx50();
            }
            PlayerPrefs.SetInt("BoughtOnce", 1);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, Product_Dollars3600, StringComparison.Ordinal))
        {
            GameHandler.instance.AddSuperCash(3600);
            if (PlayerPrefs.GetInt("BoughtOnce") == 1)
            {

                AddChipx50();
            }
            PlayerPrefs.SetInt("BoughtOnce", 1);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, Product_Dollars9500, StringComparison.Ordinal))
        {
            GameHandler.instance.AddSuperCash(9500);
            if (PlayerPrefs.GetInt("BoughtOnce") == 1)
            {

                AddChipx50();
            }
            PlayerPrefs.SetInt("BoughtOnce", 1);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, Product_Dollars800, StringComparison.Ordinal))
        {
            GameHandler.instance.AddSuperCash(800);
            if (PlayerPrefs.GetInt("BoughtOnce") == 1)
            {

                AddChipx50();
            }
            PlayerPrefs.SetInt("BoughtOnce", 1);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, Product_GrandOffer_2, StringComparison.Ordinal))
        {
            // Starter bundle: 2400 SuperCash plus five each of the 10x, 4x and 2x chips with time
            // 3600. AddChip merges into existing stacks, so each of the three stacks grows by 5.
            GameHandler.instance.AddSuperCash(2400);
            if (PlayerPrefs.GetInt("BoughtOnce") == 1)
            {
                
                AddChipx50();
            }
            PlayerPrefs.SetInt("BoughtOnce", 1);
            // Records in PlayerPrefs that this offer was bought.
            PlayerPrefs.SetInt("GO_2", 1);

            GameUI.instance.turnOffline[1].SetActive(false);
            GameUI.instance.starterOfferIcon.SetActive(false);

          

            // Transform.Find looks up direct children by name, so the offerPanel, Buy and
            // checkMark objects must keep these names, or Find returns null and the next call
            // throws.
            GameUI.instance.specialOffers[1].transform.Find("offerPanel").transform.Find("Buy").gameObject.SetActive(false);
            GameUI.instance.specialOffers[1].transform.Find("offerPanel").transform.Find("checkMark").gameObject.SetActive(true);

          
            for (int i = 0; i < 5; i++)
            {
                AddChip(10, 3600);
                AddChip(4, 3600);
                AddChip(2, 3600);
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, Product_GrandOffer_1, StringComparison.Ordinal))
        {
            // Grand bundle: 5000 SuperCash, one 50x chip with time 3600, and ten each of the 10x,
            // 4x and 2x chips. The 50x/3600 chip is a separate stack from the 50x/300 bonus chip
            // because AddChip matches on both fields.
            GameHandler.instance.AddSuperCash(5000);
            if (PlayerPrefs.GetInt("BoughtOnce") == 1)
            {

                AddChipx50();
            }
            PlayerPrefs.SetInt("BoughtOnce", 1);
            PlayerPrefs.SetInt("GO_1", 1);
            GameUI.instance.turnOffline[0].SetActive(false);
           

            GameUI.instance.specialOffers[0].transform.Find("offerPanel").transform.Find("Buy").gameObject.SetActive(false);
            GameUI.instance.specialOffers[0].transform.Find("offerPanel").transform.Find("checkMark").gameObject.SetActive(true);
            GameUI.instance.grandOfferIcon.SetActive(false);
            AddChip(50, 3600);
            for (int i = 0; i < 10; i++)
            {
                AddChip(10, 3600);
                AddChip(4, 3600);
                AddChip(2, 3600);
            }


        }
        else if (string.Equals(args.purchasedProduct.definition.id, Product_x2OfflineForever, StringComparison.Ordinal))
        {
            // Permanent offline doubler: sets the booster to 2, hides turnOffline[4] and marks
            // special offer 5 as owned.
            Debug.Log("X2 OFFLINE BOUGHT");
            GameHandler.instance.SetOfflineX2Booster(2);
            GameUI.instance.turnOffline[4].SetActive(false);
            GameUI.instance.offlineIdleHave.SetActive(true);
            GameUI.instance.specialOffers[5].transform.Find("offerPanel").transform.Find("Buy").gameObject.SetActive(false);
            GameUI.instance.specialOffers[5].transform.Find("offerPanel").transform.Find("checkMark").gameObject.SetActive(true);

            if (PlayerPrefs.GetInt("BoughtOnce") == 1)
            {

                AddChipx50();
            }
            PlayerPrefs.SetInt("BoughtOnce", 1);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, Product_x2IncomeForever, StringComparison.Ordinal))
        {
            // The income product sets both the income and offline boosters to 2 and hides both
            // booster offers in turnOffline.
            GameHandler.instance.Setx2IncomeBooster(2);
            GameHandler.instance.SetOfflineX2Booster(2);
            GameUI.instance.turnOffline[3].SetActive(false);
            GameUI.instance.offlineIdleHave.SetActive(true);
            GameUI.instance.turnOffline[4].SetActive(false);
            GameUI.instance.idleHave.SetActive(true);

            GameUI.instance.specialOffers[4].transform.Find("offerPanel").transform.Find("Buy").gameObject.SetActive(false);
            GameUI.instance.specialOffers[4].transform.Find("offerPanel").transform.Find("checkMark").gameObject.SetActive(true);


            if (PlayerPrefs.GetInt("BoughtOnce") == 1)
            {

                AddChipx50();
            }
            PlayerPrefs.SetInt("BoughtOnce", 1);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, Product_DailyDelivery, StringComparison.Ordinal))
        {
            // Six remaining days plus the 100 credited now make seven payouts of 100 in all;
            // setting the timestamp to now stops CheckDailyDelivery from paying again today.
            GameHandler.instance.SetDaysLeftDailyDelivery(6);
            GameHandler.instance.SetTimeStampDailyDelivery(DateTime.Now);
            GameHandler.instance.AddDailyDeliveryCash(100);
            GameUI.instance.turnOffline[9].GetComponent<UnityEngine.UI.Button>().interactable = false;


            GameUI.instance.cashHolderDaily.SetActive(true);
            GameUI.instance.cashTxtDaily.text = 100.ToString();
            GameUI.instance.specialOffers[3].transform.Find("offerPanel").transform.Find("Buy").gameObject.SetActive(false);
            GameUI.instance.specialOffers[3].transform.Find("offerPanel").transform.Find("checkMark").gameObject.SetActive(true);


            if (PlayerPrefs.GetInt("BoughtOnce") == 1)
            {

                AddChipx50();
            }
            PlayerPrefs.SetInt("BoughtOnce", 1);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, Product_PremiumDelivery, StringComparison.Ordinal))
        {
            // Same as the daily subscription with 300 per payout: 300 now plus six later days
            // gives 2100 in total.
            GameHandler.instance.SetDaysLeftPremiumDelivery(6);
            GameHandler.instance.SetTimeStampPremiumDelivery(DateTime.Now);
            GameHandler.instance.AddPremiumDeliveryCash(300);
            GameUI.instance.turnOffline[8].GetComponent<UnityEngine.UI.Button>().interactable = false;
            GameUI.instance.cashHolderPremium.SetActive(true);
            GameUI.instance.cashTxtPremium.text = 300.ToString();
            GameUI.instance.specialOffers[2].transform.Find("offerPanel").transform.Find("Buy").gameObject.SetActive(false);
            GameUI.instance.specialOffers[2].transform.Find("offerPanel").transform.Find("checkMark").gameObject.SetActive(true);

            if (PlayerPrefs.GetInt("BoughtOnce") == 1)
            {

                AddChipx50();
            }
            PlayerPrefs.SetInt("BoughtOnce", 1);
        }
        // Or ... an unknown product has been purchased by this user. Fill in additional products here....
        else
        {
            // Unknown IDs are only logged, yet Complete is still returned below, so the store
            // treats every purchase as delivered and will not replay it; every grant must finish
            // before this method returns.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }
   

    /// <summary>
    /// Nothing is granted before ProcessPurchase runs, so a failure needs no rollback; the log
    /// shows the store-specific ID, not the general one.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }


    /// <summary>
    /// Same as AddChip(50, 300): increments each list entry matching xWhat 50 and time 300, so
    /// duplicate matches are all incremented. With no match, or a null Chips list, it adds one new
    /// entry with amount 1.
    /// </summary>
    private void AddChipx50()
    {
        bool found = false;
        if(GameHandler.instance.Chips != null)
        {
            foreach (ChipsModel chip in GameHandler.instance.Chips)
            {
                if (chip.time == 300 && chip.xWhat == 50)
                {
                    chip.amount++;
                    found = true;
                }
            }
        }
        if (!found)
        {
            GameHandler.instance.AddChipsToList(new ChipsModel { xWhat = 50, time = 300, amount = 1 });
        }
    }
    /// <summary>
    /// chTime is compared with == as a float; the callers pass whole numbers such as 3600, which a
    /// float stores exactly, so matching stacks are found.
    /// </summary>
    private void AddChip(int xWhat, float chTime)
    {
        bool found = false;
        if (GameHandler.instance.Chips != null)
        {
            foreach (ChipsModel chip in GameHandler.instance.Chips)
            {
                if (chip.time == chTime && chip.xWhat == xWhat)
                {
                    chip.amount++;
                    found = true;
                }
            }
        }
        if (!found)
        {
            GameHandler.instance.AddChipsToList(new ChipsModel { xWhat = xWhat, time = chTime, amount = 1 });
        }
    }
}
