// The engine's part of scenes 0 and 1: every object, component and inspector value the scripts reference, built in code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Set from --rewarded and --interstitial before scene 1 is built, and copied onto the
    /// GameHandler there.
    /// </summary>
    public static bool RewardedVersion;
    public static bool InterstitialVersion;
    /// <summary>
    /// Null keeps the BalanceReader's own serverUrl.
    /// </summary>
    public static string BalanceUrl;

    /// <summary>
    /// Number of bot objects on the planet; the same objects go to Planets.bots, as Animators, and
    /// to Cargo.bots.
    /// </summary>
    public const int Bots = 10;

    /// <summary>
    /// Program launches index 0; index 1 is the game scene.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene(0, BuildLoading);
        Host.RegisterScene(1, BuildGame);
    }

    static void BuildLoading()
    {
        // Scene 0 holds only the reader.
        BalanceReader reader = new GameObject("BalanceReader").AddComponent<BalanceReader>();
        if (BalanceUrl != null)
        {
            reader.serverUrl = BalanceUrl;
        }
    }

    /// <summary>
    /// SetParent with false keeps the new object's local position, rotation and scale instead of
    /// its world ones; a null parent leaves it at the root, and an inactive object stays so until a
    /// script activates it.
    /// </summary>
    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.SetActive(active);
        return go;
    }

    static T Child<T>(string name, Transform parent, bool active = true) where T : Component, new()
    {
        GameObject go = Obj(name, parent, active);
        // Reuses a component the new object already has, such as its Transform, instead of adding
        // a second one.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    // Creates what a null public (or [SerializeField]) field of a script refers to: a child object named after the field
    // holding that component, a GameObject, or blank placeholder art; arrays at the size the code indexes.
    static void Fill(object owner, Transform parent, Dictionary<string, int> sizes = null, Dictionary<string, Transform> parents = null, params string[] inactive)
    {
        // DeclaredOnly: fields of base classes are not filled.
        foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
            // Skips private fields without SerializeField and every field already set, so whatever
            // a builder assigns before calling Fill is kept; && binds before ||.
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || f.GetValue(owner) != null)
            {
                continue;
            }
            // A field listed in parents gets its object under that parent, every other field under
            // the given one.
            Transform at = parents != null && parents.TryGetValue(f.Name, out Transform p) ? p : parent;
            bool active = !inactive.Contains(f.Name);
            Type type = f.FieldType;
            if (type.IsArray)
            {
                // Arrays of scripts are left null, like single script fields.
                if (!Creatable(type.GetElementType()))
                {
                    continue;
                }
                // Each array field with a creatable element type needs an entry in sizes or the
                // lookup throws; elements are named after the field plus their index, e.g.
                // chipsImages0 to chipsImages3 for a size of 4.
                int n = sizes[f.Name];
                Array array = Array.CreateInstance(type.GetElementType(), n);
                for (int i = 0; i < n; i++)
                {
                    array.SetValue(Make(type.GetElementType(), f.Name + i, at, active), i);
                }
                f.SetValue(owner, array);
            }
            else if (Creatable(type))
            {
                f.SetValue(owner, Make(type, f.Name, at, active));
            }
        }
    }

    /// <summary>
    /// GameObject, Sprite, AudioClip and engine components qualify; MonoBehaviours do not, so
    /// references between scripts are set by hand in the builders.
    /// </summary>
    static bool Creatable(Type type)
    {
        return type == typeof(GameObject) || type == typeof(Sprite) || type == typeof(AudioClip) || typeof(Component).IsAssignableFrom(type) && !typeof(MonoBehaviour).IsAssignableFrom(type);
    }

    static object Make(Type type, string name, Transform parent, bool active)
    {
        // Sprites and clips are made by name only, with no object in the scene.
        if (type == typeof(Sprite))
        {
            return new Sprite(name);
        }
        if (type == typeof(AudioClip))
        {
            return new AudioClip(name);
        }
        GameObject go = Obj(name, parent, active);
        if (type == typeof(GameObject))
        {
            return go;
        }
        // Text is added and then fetched back, so the returned value is the component on the new
        // object.
        if (type == typeof(Text))
        {
            go.AddComponent<Text>();
            return go.GetComponent<Text>();
        }
        // For either transform type the object's own transform is returned, not a new component.
        if (type == typeof(RectTransform) || type == typeof(Transform))
        {
            return go.transform;
        }
        // Any other component: the one the object already has, else a new one.
        return go.GetComponent(type) ?? go.AddComponent(type);
    }

    static void BuildGame()
    {
        // The Canvas holds MainUI, the default parent of GameUI's filled fields, and Popups, the
        // parent of the pop-up panels.
        Transform canvas = Obj("Canvas", null).transform;
        Transform main = Obj("MainUI", canvas).transform;
        Transform popups = Obj("Popups", canvas).transform;

        GameObject handlerObj = Obj("GameHandler", null);
        GameHandler handler = handlerObj.AddComponent<GameHandler>();
        // Copied before any frame runs, so the scripts start with the command-line flags.
        handler.rewardedVersion = RewardedVersion;
        handler.interstitialVersion = InterstitialVersion;

        // Dialog panels: one child a GameUI.State, plus the overlay
        GameObject dialogs = Obj("DialogPanels", canvas);
        // One inactive child of DialogPanels per GameUI.State except Main, named after the state;
        // lookups such as panel["Shop"] below need states with those names, or they throw.
        Dictionary<string, Transform> panel = new Dictionary<string, Transform>();
        foreach (GameUI.State state in Enum.GetValues(typeof(GameUI.State)))
        {
            if (state != GameUI.State.Main)
            {
                panel[state.ToString()] = Obj(state.ToString(), dialogs.transform, false).transform;
            }
        }
        Image overlay = Child<Image>("OverlayImage", dialogs.transform, false);
        // Fully transparent black.
        overlay.color = new Color(0, 0, 0, 0);

        GameObject uiObj = Obj("GameUI", canvas);
        GameUI ui = uiObj.AddComponent<GameUI>();
        ui.DialogPanels = dialogs;
        ui.overlayImage = overlay;
        // Fill(ui) below keeps every field assigned before it, since Fill skips fields that are
        // already set.
        ui.ChipUsePrefab = ChipPrefab();
        ui.adNotLoaded = Child<RectTransform>("adNotLoaded", popups, false);
        // A Text named Message under the pop-up.
        Child<Text>("Message", ui.adNotLoaded);
        ui.specialOffers = new RectTransform[6];
        // Six offer pop-ups, each with an offerPanel holding Buy and an inactive checkMark; Fill
        // only creates objects for fields, so children that no field holds are built by hand.
        for (int i = 0; i < 6; i++)
        {
            ui.specialOffers[i] = Child<RectTransform>("specialOffer" + i, popups, false);
            Transform offer = Obj("offerPanel", ui.specialOffers[i]).transform;
            Obj("Buy", offer);
            Obj("checkMark", offer, false);
        }
        ui.boosterReviewPanel = Child<RectTransform>("boosterReviewPanel", popups, false);
        ui.textsOfBoosters = new GameObject[9];
        for (int i = 0; i < 9; i++)
        {
            // Nine Text objects under the booster review panel, stored as their GameObjects.
            ui.textsOfBoosters[i] = Child<Text>("textsOfBoosters" + i, ui.boosterReviewPanel).gameObject;
        }
        ui.turnOffline = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            // Ten Button objects under the Shop panel.
            ui.turnOffline[i] = Child<Button>("turnOffline" + i, panel["Shop"]).gameObject;
        }
        Transform shop = panel["Shop"], inventory = panel["Inventory"], prestige = panel["Prestige"], factory = panel["FactoryUpgrade"];
        Transform cargoPanel = panel["CargoShipUpgrade"], botPanel = panel["BotPanel"];
        // Field name to parent for Fill(ui): listed fields are created under their panel or under
        // Popups, all others under MainUI.
        Dictionary<string, Transform> uiParents = new Dictionary<string, Transform>
        {
            ["offlineTime"] = panel["WelcomeBackPanel"], ["offlineMoney"] = panel["WelcomeBackPanel"], ["getx2GoldAdBtn"] = panel["WelcomeBackPanel"],
            ["signText"] = ui.boosterReviewPanel, ["textsOfTimes"] = ui.boosterReviewPanel,
            ["skipOnePlanetBtn"] = panel["Boosters"], ["howMuchTakenSkipPlanetTxt"] = panel["Boosters"],
            ["noGold"] = popups, ["boosterAdded"] = popups, ["thanksForRate"] = popups, ["notEnoughCash"] = popups,
            ["youSureAboutPrestige"] = popups, ["LanguagePanel"] = popups,
        };
        foreach (string f in new[] { "shopContent", "instantCash12hTxt", "instantCash3dTxt", "cantConnectToShop", "offlineIdleHave", "idleHave", "priceGrandOffer", "priceStarterOffer", "price300", "price850", "price1700", "price3600", "price9500", "price20000", "price2xIncome", "price2xOffline", "priceDailyDelivery", "pricePremiumDelivery", "cashHolderDaily", "cashHolderPremium", "cashTxtDaily", "cashTxtPremium", "takeDailyBtnTxt", "takePremiumBtnTxt", "takeDailyBtn", "takePremiumBtn", "x2ChipPriceText", "getCashAdBtn" })
        {
            uiParents[f] = shop;
        }
        foreach (string f in new[] { "chipsContent", "noActiveBoostsPanel", "activeBoostsPanel", "totalBoostTxt", "boosterX2", "boosterX4", "boosterX10", "boosterX50", "boosterX2TimeTxt", "boosterx4TimeTxt", "boosterX10TimeTxt", "boosterX50TimeTxt" })
        {
            uiParents[f] = inventory;
        }
        foreach (string f in new[] { "currentPrestigePointsTxt", "nextPrestigePointsTxt", "totalWorthTxt", "getPrestigeBtnText", "getPrestigeBtn" })
        {
            uiParents[f] = prestige;
        }
        foreach (string f in new[] { "totalProductionTxt", "totalBundles", "speedTxt", "robotBundleTxt", "nextTotalProductionTxt", "nextTotalBundles", "nextSpeedTxt", "nextRobotBundleTxt", "expandBtn", "expandBtn10", "expandBtn50", "expandBtnMax", "upgradeBtn", "upgradeBtnTxt", "expandByTxt", "upgradePanelProgressTxt", "upgradePanelProgressBar", "currentLevel", "x1FactoryBtn", "x10FactoryBtn", "x50FactoryBtn", "xMaxFactoryBtn", "rewardFactoryBtn", "goldFactoryBtn" })
        {
            uiParents[f] = factory;
        }
        foreach (string f in new[] { "totalTransferTxt", "loadCapTxt", "cargoSpeedTxt", "loadingSpeedTxt", "nextTotalTransferTxt", "nextLoadCapTxt", "nextCargoSpeedTxt", "nextLoadingSpeedTxt", "cargoUpgradeBtn", "cargoUpgradeBtnTxt", "cargoBuyxWhatTxt", "x1CargoBtn", "x10CargoBtn", "x50CargoBtn", "xMaxCargoBtn", "cargoUpgradePanelProgressTxt", "cargoUpgradePanelProgressBar", "cargoCurrentLevel", "rewardCargoBtn" })
        {
            uiParents[f] = cargoPanel;
        }
        foreach (string f in new[] { "botsTotalMiningTxt", "botsloadCapTxt", "botsSpeedTxt", "botsDiggingSpeedTxt", "nextbotsTotalMiningTxt", "nextbotsloadCapTxt", "nextbotsSpeedTxt", "nextbotsDiggingSpeedTxt", "botsUpgradeBtn", "botsUpgradeBtnTxt", "botsBuyxWhatTxt", "x1Btn", "x10Btn", "x50Btn", "xMaxBtn", "botsUpgradePanelProgressTxt", "botsUpgradePanelProgressBar", "botsCurrentLevel" })
        {
            uiParents[f] = botPanel;
        }
        // Sizes of GameUI's arrays, the parents map, then the fields created inactive, such as the
        // pop-ups, the tutorial hands and the x10, x50 and xMax buttons.
        Fill(ui, main, new Dictionary<string, int> { ["chipsImages"] = 4, ["signText"] = 5, ["textsOfTimes"] = 6, ["tutorialHand"] = 10 }, uiParents,
            "noGold", "boosterAdded", "thanksForRate", "notEnoughCash", "youSureAboutPrestige", "LanguagePanel", "tutorialHand", "planetEmpty", "planetEmptyButton",
            "prestigeBtn", "boosterX2", "boosterX4", "boosterX10", "boosterX50", "rewardCargoBtn", "rewardFactoryBtn", "idleHave", "offlineIdleHave", "cantConnectToShop",
            "cashHolderDaily", "cashHolderPremium", "deliveredButton", "grandOfferIcon", "starterOfferIcon", "planetManagerImage", "cargoManagerImage",
            "x10Btn", "x50Btn", "xMaxBtn", "x10CargoBtn", "x50CargoBtn", "xMaxCargoBtn", "x10FactoryBtn", "x50FactoryBtn", "xMaxFactoryBtn", "activeBoostsPanel");
        // Fill leaves a new Text with no text; this one gets a price.
        ui.x2ChipPriceText.text = "70";
        // prestigeBtn is a GameObject field, so its Button is added here with GameUI.PrestigeOn as
        // listener.
        ui.prestigeBtn.AddComponent<Button>().onClick.AddListener(ui.PrestigeOn);

        GameObject audioObj = Obj("AudioHandler", null);
        AudioHandler audio = audioObj.AddComponent<AudioHandler>();
        audio.myAudioMusic = audioObj.AddComponent<AudioSource>();
        // Music plays from the handler's own object, sound effects from a Sfx child.
        audio.myAudioSfx = Child<AudioSource>("Sfx", audioObj.transform);
        // The handler's other fields go under the Menu panel.
        Fill(audio, panel["Menu"]);

        // These managers get bare components with no inspector values.
        Obj("LocalizationManager", null).AddComponent<LocalizationManager>();
        Obj("FacebookManager", null).AddComponent<FacebookManager>();
        Obj("EventSystem", null).AddComponent<EventSystem>();

        AdManager ads = Obj("AdManager", null).AddComponent<AdManager>();
        // Loader animator under the welcome-back panel; bottom panel under MainUI.
        ads.adLoaderAnim = Child<Animator>("adLoader", panel["WelcomeBackPanel"]);
        ads.bottomPanel = Child<RectTransform>("BottomPanel", main);

        Obj("Purchaser", null).AddComponent<Purchaser>();

        // The planet with its bots
        Transform world = Obj("World", canvas).transform;
        GameObject planetObj = Obj("Planet", world);
        Planets planets = planetObj.AddComponent<Planets>();
        // The planet's Animator gets a clip of length 1 with the name SwitchThePlanet paired with
        // 0.5.
        planets.planetAnim = planetObj.AddComponent<Animator>();
        planets.planetAnim.AddClip("nextPlanet", 1f, (0.5f, "SwitchThePlanet"));
        planetObj.AddComponent<PlanetSwitcher>();
        planets.playGoldAnimTxt = Child<Text>("playGoldAnimTxt", world);
        planets.playGoldAnimTxt.gameObject.AddComponent<Animator>();
        // Bot objects start inactive; each gets an Image, an Animator with DigOnce and Dig clips
        // of length 7.4 with pairs at 3.7 and 7.4, a BotBehaviour and its two sprites.
        planets.bots = new Animator[Bots];
        GameObject[] botObjects = new GameObject[Bots];
        for (int i = 0; i < Bots; i++)
        {
            botObjects[i] = Obj("Bot" + i, world, false);
            botObjects[i].AddComponent<Image>();
            planets.bots[i] = botObjects[i].AddComponent<Animator>();
            planets.bots[i].AddClip("DigOnce", 7.4f, (3.7f, "SwitchToDigPicture"), (7.4f, "DigAnimation"));
            planets.bots[i].AddClip("Dig", 7.4f, (3.7f, "SwitchToDigPicture"), (7.4f, "DigAnimation"));
            BotBehaviour bot = botObjects[i].AddComponent<BotBehaviour>();
            bot.botWithRes = new Sprite("botWithRes");
            bot.defaultSprite = new Sprite("defaultSprite");
        }
        planets.clouds = new Image[2];
        for (int i = 0; i < 2; i++)
        {
            // Two cloud images, each with a RotatePlanetClouds.
            planets.clouds[i] = Child<Image>("clouds" + i, world);
            planets.clouds[i].gameObject.AddComponent<RotatePlanetClouds>();
        }
        // bots, clouds, planetAnim and playGoldAnimTxt are already set, so Fill creates only the
        // rest; planetSprites to planetSprites_4 get five sprites each.
        Fill(planets, world, new Dictionary<string, int>
        {
            ["planetSprites"] = 5, ["planetSprites_1"] = 5, ["planetSprites_2"] = 5, ["planetSprites_3"] = 5, ["planetSprites_4"] = 5,
            ["planetsImages"] = 2, ["minerals"] = 4, ["planetGlow"] = 2, ["cloudsShadow"] = 2, ["planetCloudsAnim"] = 2,
        });

        // The cargo ship, its stops above the factory list, and the ship on the planet
        GameObject cargoObj = Obj("Cargo", canvas);
        Cargo cargo = cargoObj.AddComponent<Cargo>();
        // Planets and Cargo are linked, and Cargo gets the bot objects made above.
        planets.cargoObj = cargo;
        cargo.bots = botObjects;
        cargo.cargoShip = Child<RectTransform>("CargoShip", cargoObj.transform);
        cargo.cargoShip.gameObject.AddComponent<Animator>();
        cargo.cargoShip.gameObject.AddComponent<Button>();
        // The ship is turned 180 degrees and sits at y 50, the same anchored position as stop2;
        // stop1 is at y 150 and the portal at y 250, each 100 above the one before.
        cargo.cargoShip.eulerAngles = new Vector3(0, 0, 180);
        cargo.cargoShip.anchoredPosition = new Vector2(0, 50);
        cargo.cargoText = Child<Text>("cargoText", cargo.cargoShip);
        cargo.cargoImage = Child<Image>("cargoImage", cargo.cargoShip);
        cargo.stop2 = Child<RectTransform>("stop2", cargoObj.transform);
        cargo.stop2.anchoredPosition = new Vector2(0, 50);
        cargo.stop1 = Child<RectTransform>("stop1", cargoObj.transform);
        cargo.stop1.anchoredPosition = new Vector2(0, 150);
        cargo.portal = Child<RectTransform>("portal", cargoObj.transform);
        cargo.portal.anchoredPosition = new Vector2(0, 250);
        // Four cargo boxes and four planet boxes, all created inactive.
        Fill(cargo, cargoObj.transform, new Dictionary<string, int> { ["cargoBoxes"] = 4, ["cargoPlanetBoxes"] = 4 }, null, "cargoBoxes", "cargoPlanetBoxes");

        GameObject boostersObj = Obj("Boosters", null);
        Boosters boosters = boostersObj.AddComponent<Boosters>();
        // Boosters' fields go under the Boosters panel, except freeGoldBtn, which goes under
        // MainUI.
        Fill(boosters, panel["Boosters"], null, new Dictionary<string, Transform> { ["freeGoldBtn"] = main });
        // ui.skipOnePlanetBtn and ui.getPrestigeBtn were created by Fill(ui) above, so this wiring
        // needs that call first.
        foreach (Button b in new[] { boosters.doubleMineralsBtn, boosters.doubleFabricsBotsBtn, boosters.doubleCargoSpeedBtn, ui.skipOnePlanetBtn })
        {
            b.gameObject.AddComponent<AddFunctionToButton>();
        }
        boosters.doubleMineralsBtn.onClick.AddListener(boosters.DoubleMineralsPrice);
        boosters.doubleFabricsBotsBtn.onClick.AddListener(boosters.DoubleFabricsRobots);
        boosters.doubleCargoSpeedBtn.onClick.AddListener(boosters.DoubleCargoSpeed);
        ui.skipOnePlanetBtn.onClick.AddListener(boosters.AutoSkipOnePlanet);
        ui.getPrestigeBtn.onClick.AddListener(boosters.GetPrestigeClick);
        // A Button with no listener: BusinessHandler.OpenUpgradePanel clears and sets its listener
        // each time a factory opens its upgrade panel.
        ui.rewardFactoryBtn.AddComponent<Button>();
        // Each ad button plays a rewarded ad with its own placement name.
        ui.rewardCargoBtn.AddComponent<Button>().onClick.AddListener(() => ads.PlayRewardedAd("cargoUpgrade"));
        ui.getCashAdBtn.onClick.AddListener(() => ads.PlayRewardedAd("superCash"));
        ui.getx2GoldAdBtn.onClick.AddListener(() => ads.PlayRewardedAd("doubleIdleGold"));
        // Built here because no script field holds it; it closes the welcome-back panel.
        Child<Button>("collectBtn", panel["WelcomeBackPanel"]).onClick.AddListener(ui.CloseWelcomeBack);

        GameObject tutorialObj = Obj("Tutorial", canvas);
        tutorialObj.tag = "tutorial";
        Tutorial tutorial = tutorialObj.AddComponent<Tutorial>();
        // Tutorial fields go under its own object, cargoHand inactive.
        Fill(tutorial, tutorialObj.transform, null, null, "cargoHand");

        // Factories: the list panel and the prefabs PersistData spawns; the managers panel
        GameObject persistObj = Obj("PersistData", null);
        PersistData persist = persistObj.AddComponent<PersistData>();
        // GameFileName is a private instance field, so it is set by reflection.
        typeof(PersistData).GetField("GameFileName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(persist, "gameData.dat");
        persist.BusinessPanel = Obj("ListPanel", canvas);
        persist.BusinessPanel.tag = "ListPanel";
        persist.ManagerPanel = Obj("Managers", panel["ManagerPanel"]);
        persist.BusinessPrefab = BusinessPrefab();
        persist.ManagerPrefab = ManagerPrefab();
        persist.UpgradePanel = Obj("UpgradePanel", panel["UpgradePanel"]);
        // An empty object as the upgrade prefab.
        persist.UpgradePrefab = Host.MakePrefab(new GameObject("UpgradePrefab"));
    }

    static GameObject ChipPrefab()
    {
        GameObject chip = new GameObject("ChipUsePrefab");
        // A chip is a Button tagged Chip with a bar and its Text, a boosterIC image with a Text,
        // and a Use button with left and Text texts.
        chip.tag = "Chip";
        chip.AddComponent<Button>();
        Child<Text>("Text", Obj("bar", chip.transform).transform);
        Transform icon = Child<Image>("boosterIC", chip.transform).transform;
        Child<Text>("Text", icon);
        Transform use = Child<Button>("Use", chip.transform).transform;
        Child<Text>("left", use);
        Child<Text>("Text", use);
        return Host.MakePrefab(chip);
    }

    static GameObject BusinessPrefab()
    {
        GameObject prefab = new GameObject("BusinessPrefab");
        // Both scripts sit on one object; the purchase panel starts active and the purchased panel
        // inactive.
        BusinessHandler handler = prefab.AddComponent<BusinessHandler>();
        BusinessUI businessUI = prefab.AddComponent<BusinessUI>();
        GameObject purchase = Obj("PurchasePanel", prefab.transform);
        Transform buy = Child<Button>("BuyBusinessButton", Obj("Image", purchase.transform).transform).transform;
        Child<Text>("StoreCostText", buy);
        Child<Text>("StoreNameText", buy);
        GameObject purchased = Obj("PurchasedPanel", prefab.transform, false);
        Child<Text>("StoreNameText", purchased.transform);
        foreach (object script in new object[] { handler, businessUI })
        {
            // Each panel is set by name on whichever of the two scripts has a public field of that
            // name; ?. skips a script without one.
            script.GetType().GetField("purchasePanel")?.SetValue(script, purchase);
            script.GetType().GetField("purchasedPanel")?.SetValue(script, purchased);
            // Runs after the panels are set, so Fill keeps them and creates only the remaining
            // fields.
            Fill(script, prefab.transform);
        }
        // The buy button calls BuyButtonClick, which buys the first level; upgradeButton, made by
        // Fill on BusinessUI, opens the shared upgrade panel for this factory.
        buy.GetComponent<Button>().onClick.AddListener(handler.BuyButtonClick);
        businessUI.upgradeButton.onClick.AddListener(handler.OpenUpgradePanel);
        return Host.MakePrefab(prefab);
    }

    static GameObject ManagerPrefab()
    {
        GameObject prefab = new GameObject("ManagerPrefab");
        // Manager rows: a name text, a cost text and a hire button.
        Child<Text>("NameText", prefab.transform);
        Child<Text>("CostText", prefab.transform);
        Child<Button>("HireButton", prefab.transform);
        return Host.MakePrefab(prefab);
    }
}
