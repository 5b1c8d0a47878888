// What the scenes hold, built when the game loads them: the player keeps, per scene name, the
// shortest code that creates the root objects the game looks up there. References the scene
// would wire are wired by Engine.Wire (the scene's own object of a game type, else a blank
// placeholder); values a job needs (tags, delays, scene names) are set here as the scene did, and
// each control's On Click is wired to its handlers under the object that the game shows and hides.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    public const string LoadingSceneName = "Loading";
    public const string MainMenuTag = "MainMenu";

    // A fresh world with every scene registered and the boot scene built.
    public static GameObject Start(string dataPath)
    {
        Engine.Reset(dataPath);
        GameConstants constants = GameConstants.MainConstants;
        SceneManager.RegisterScene(LoadingSceneName, () => Loader(true, false));
        SceneManager.RegisterScene(constants.DebriefingSceneName, () => Loader(false, true));
        SceneManager.RegisterScene(constants.MainMenuSceneName, MainMenu);
        RegisterTutorial();
        RegisterFlight();
        Prefabs();
        return Boot();
    }

    // The values the singletons' prefabs held; SingletonUtilities finds these live objects.
    private static void Prefabs()
    {
        MissionBuildingController building = Singleton<MissionBuildingController>();
        Set(building, "scenarioWeatherConfigs", new List<ScenarioWeatherConfigs> {
            Weather(MissionPackSet.SanFrancisco), Weather(MissionPackSet.Thailand) });
        foreach (string failure in new[] { "pitchFailureDelay", "rollFailureDelay" })
        {
            Set(building, failure + "RangeMin", 3f);
            Set(building, failure + "RangeMax", 6f);
        }
        // Distances are shares of the glidepath flown (0..1): failures come in its middle, then
        // the flaps, then the gear.
        foreach (string failure in new[] { "windFailureDistance", "altitudeFailureDistance", "engineFailureDistance",
            "pathFailureDistance" })
        {
            Set(building, failure + "RangeMin", 0.2f);
            Set(building, failure + "RangeMax", 0.5f);
        }
        Set(building, "flapsDistanceRangeMin", 0.5f);
        Set(building, "flapsDistanceRangeMax", 0.6f);
        Set(building, "gearDistanceRangeMin", 0.7f);
        Set(building, "gearDistanceRangeMax", 0.8f);
        // Two brackets of experience with the same difficulty configs: the first 10000 points, then the rest.
        PlayerLevelConfigs level = new PlayerLevelConfigs();
        level.playerLevelSet = PlayerLevelSet.Level1;
        level.levelMin = 0;
        level.levelMax = 9999;
        foreach (DifficultyLevelSet difficulty in new[] { DifficultyLevelSet.Easy, DifficultyLevelSet.Normal, DifficultyLevelSet.Hard })
        {
            DifficultyConfigs configs = new DifficultyConfigs();
            configs.difficulty = difficulty;
            configs.damageRatingMin = difficulty == DifficultyLevelSet.Hard ? 2 : 1;
            configs.damageRatingMax = difficulty == DifficultyLevelSet.Easy ? 1 : 2;
            level.difficultyConfigs.Add(configs);
        }
        PlayerLevelConfigs next = new PlayerLevelConfigs();
        next.playerLevelSet = PlayerLevelSet.Level2;
        next.levelMin = 10000;
        next.levelMax = 1000000;
        next.difficultyConfigs = level.difficultyConfigs;
        Set(Singleton<PlayerStatisticsController>(), "playerLevelConfigs", new List<PlayerLevelConfigs> { level, next });
        LoaderPrefabs(Singleton<GameplayLoader>());
        // An ad network for each game zone that asks for ads, on the network the remote settings
        // name by default (none).
        AdvertisementController ads = Singleton<AdvertisementController>();
        Set(ads, "interstitialAdGameZones", new List<AdGameZoneSet> { AdGameZoneSet.LoadingFront, AdGameZoneSet.LoadingBack });
        Set(ads, "videoAdGameZones", new List<AdGameZoneSet> { AdGameZoneSet.LoadingRetry, AdGameZoneSet.Recharge });
        List<AdvertisementNetwork> networks = new List<AdvertisementNetwork>();
        foreach (AdGameZoneSet zone in new[] { AdGameZoneSet.LoadingFront, AdGameZoneSet.LoadingBack, AdGameZoneSet.LoadingRetry, AdGameZoneSet.Recharge })
        {
            AdvertisementNetwork network = Child(ads.gameObject, typeof(HeyzapAdvertisementNetwork)).GetComponent<AdvertisementNetwork>();
            typeof(AdvertisementNetwork).GetField("adGameZone", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(network, zone);
            networks.Add(network);
        }
        Set(ads, "adGameZoneNetworks", networks);
    }

    private static T Singleton<T>() where T : Component
    {
        GameObject singleton = new GameObject(typeof(T).Name);
        UnityEngine.Object.DontDestroyOnLoad(singleton);
        return singleton.AddComponent<T>();
    }

    private static ScenarioWeatherConfigs Weather(MissionPackSet pack)
    {
        ScenarioWeatherConfigs weather = new ScenarioWeatherConfigs();
        weather.missionPackSet = pack;
        foreach (WeatherTagSet tag in new[] { WeatherTagSet.Sun, WeatherTagSet.Rain })
        {
            WeatherTagConfigs configs = new WeatherTagConfigs();
            configs.weatherTagSet = tag;
            configs.weight = tag == WeatherTagSet.Sun ? 0.7f : 0.3f;
            weather.weatherTagConfigs.Add(configs);
        }
        return weather;
    }

    public static GameObject Boot()
    {
        GameObject boot = Build("Bootstrap", null, typeof(BootstrapController));
        Set(boot.GetComponent<BootstrapController>(), "changeSceneOnUpdate", true);
        Set(boot.GetComponent<RunSceneHelper>(), "selectedSceneName", LoadingSceneName);
        return Activate(boot);
    }

    // The loader goes on loading the menu after its own scene is gone, so the scene keeps its
    // object across loads; a later loading scene replaces it.
    private static void Loader(bool isInitialLoading, bool isAdZone)
    {
        UnityEngine.Object.Destroy(GameObject.Find("Loading"));
        GameObject loading = Build("Loading", null, typeof(MainMenuLoader));
        UnityEngine.Object.DontDestroyOnLoad(loading);
        MainMenuLoader loader = loading.GetComponent<MainMenuLoader>();
        Set(loader, "initialDelay", 0.1f);
        Set(loader, "startMainMenuDelay", 0.5f);
        Set(loader, "mainMenuTag", MainMenuTag);
        Set(loader, "isInitialLoading", isInitialLoading);
        Set(loader, "isAdZone", isAdZone);
        Activate(loading);
    }

    private static void MainMenu()
    {
        GameObject root = Build("Main Menu", MainMenuTag, typeof(MainMenuController),
            typeof(MainMenuUIController), typeof(MissionBoardUIController), typeof(MissionGridUIController),
            typeof(MissionPackStatusBarController), typeof(BalloonSpawner), typeof(PlayerProfileUIController),
            typeof(OptionsMenuUIController), typeof(InputCalibrationUIController), typeof(MissionPackConfigsController),
            typeof(LicenseCoordinator), typeof(LicenseUIController), typeof(RatingUICoordinator), typeof(RatingUIController),
            typeof(PilotRankUICoordinator), typeof(PilotRankUIController), typeof(ReloadMissionCoordinator),
            typeof(ReloadMissionUIController), typeof(ExtraMissionController), typeof(VersionCheckUICoordinator),
            typeof(VersionCheckUIController), typeof(ReleaseNotesUIController), typeof(PushNotificationUIController),
            typeof(InternetUnreachableUIController));
        GameObject controlled = Build("Controlled Components", null, null, typeof(MainMenuCoordinator), typeof(MissionCoordinator),
            typeof(MissionPackCoordinator), typeof(ShopUICoordinator), typeof(OptionsMenuCoordinator),
            typeof(GameMain.PlayerProfileCoordinator));
        controlled.transform.SetParent(root.transform, false);
        controlled.SetActive(true);
        Set(root.GetComponent<MainMenuController>(), "controlledComponents", controlled.transform);
        Set(In<MissionPackCoordinator>(root), "missionPackPrefab", PackRow(root));
        GameObject newMissions = Prefab(root, typeof(NewMissionsPackUIController), typeof(UIWidget));
        Set(newMissions.GetComponent<NewMissionsPackUIController>(), "storeButton", Child(newMissions, typeof(UIAction)).GetComponent<UIAction>());
        Set(In<MissionPackCoordinator>(root), "newMissionsPackPrefab", newMissions);
        Set(In<MissionPackConfigsController>(root), "missionPackConfigsSets", new List<MissionPackConfigsSet> {
            Pack(MissionPackSet.SanFrancisco), Pack(MissionPackSet.Thailand), Pack(MissionPackSet.Bundle) });
        // The screens, one panel each, which the menu fades in and out.
        MainMenuUIController menu = In<MainMenuUIController>(root);
        GameObject main = Part(menu.gameObject, menu, "mainScreenPanel");
        GameObject profile = Part(menu.gameObject, menu, "playerProfilePanel");
        GameObject packs = Part(menu.gameObject, menu, "missionPackPanel");
        GameObject store = Part(menu.gameObject, menu, "storePanel");
        GameObject board = Part(menu.gameObject, menu, "missionBoardPanel");
        foreach (string handler in new[] { "OnStartButtonClicked", "OnStoreButtonClicked", "OnPlayerProfileButtonClicked" }) Button(main, menu, handler);
        OnClick(Part(main, menu, "soundToggle"), menu, "OnSoundToggled").AddComponent<UISprite>();
        Button(main, In<OptionsMenuUIController>(root), "OpenOptionsMenu");
        // Each board's bar: home and the other boards (the mission board goes back to the packs by its own button).
        GameObject[] bars = { profile, packs, store, board };
        string[] boards = { "OnPlayerProfileButtonClicked", "OnMissionPackButtonClicked", "OnStoreButtonClicked" };
        for (int i = 0; i < bars.Length; i++)
        {
            GameObject home = Button(bars[i], menu, "OnMainScreenButtonClicked");
            if (bars[i] == packs) OnClick(home, In<MissionPackCoordinator>(root), "OnMissionPackBoardCloseButtonClicked");
            foreach (string other in boards.Where((handler, j) => j != i && (bars[i] != board || j != 1))) Button(bars[i], menu, other);
        }
        Profile(In<PlayerProfileUIController>(root), profile);
        MissionBoard(root, board);
        PackBoard(root, packs);
        Shop(root, store);
        RechargePopup(root);
        Options(root);
        Balloons(root);
        Badge(In<PlayerProfileUIController>(root), "licenseLetterNext");
        Badge(In<LicenseUIController>(root), "labelLicenseRatingSmall");
        Activate(root);
        Popups(root);
        // The popups and notices the scene held hidden.
        foreach (GameObject hidden in new[] { In<ReleaseNotesUIController>(root).gameObject, In<InternetUnreachableUIController>(root).gameObject,
            In<PushNotificationUIController>(root).gameObject, In<ReloadMissionUIController>(root).UIReloadMissionsRoot,
            In<VersionCheckUIController>(root).UIRoot, In<LicenseUIController>(root).LicenseUIRoot, In<PilotRankUIController>(root).RankUIRoot.gameObject,
            In<MainMenuController>(root).ValidationErrorRoot.gameObject, In<ShopUICoordinator>(root).PurchaseErrorUI.gameObject,
            In<GameMain.PlayerProfileCoordinator>(root).PurchaseErrorUI.gameObject, In<OptionsMenuCoordinator>(root).PurchaseErrorUI.gameObject,
            In<OptionsMenuUIController>(root).RestoreHint, In<ScreenshotViewerController>(root).gameObject, Field(In<ExtraMissionController>(root), "uiRoot") })
        {
            hidden.SetActive(false);
        }
        In<RatingUIController>(root).EnableRatingUI(false);
    }

    // The pilot's profile on its panel: a key for each rank, the license's buy description (its
    // price) and play description on a localized label, the opaque colours of the buttons' skin.
    private static void Profile(PlayerProfileUIController profile, GameObject panel)
    {
        profile.transform.SetParent(panel.transform, false);
        List<DriverClassLocalizationSet> ranks = new List<DriverClassLocalizationSet>();
        foreach (DriverClassSet rank in Enum.GetValues(typeof(DriverClassSet)))
        {
            DriverClassLocalizationSet key = new DriverClassLocalizationSet();
            key.driverClassSet = rank;
            key.driverClassKey = "DriverClass" + rank;
            ranks.Add(key);
        }
        Set(profile, "driverClassLocalizationSets", ranks);
        Set(profile, "licenseBuyDescriptionKey", "LicenseBuyPrice");
        Set(profile, "licensePlayDescriptionKey", "LicensePlay");
        Set(profile, "buyLicenseButtonColor", new Color(0.2f, 0.7f, 0.2f, 1f));
        Set(profile, "playLicenseButtonColor", new Color(0.2f, 0.5f, 0.9f, 1f));
        Set(profile, "licenseBuyPrice", Child(profile.gameObject, typeof(UILabel), typeof(UILocalize)).GetComponent<UILabel>());
    }

    // The buttons of the profile (buy and play under their skin) and of the popups, under the
    // roots that their controllers show.
    private static void Popups(GameObject root)
    {
        MissionCoordinator missions = In<MissionCoordinator>(root);
        PlayerProfileUIController profile = In<PlayerProfileUIController>(root);
        GameMain.PlayerProfileCoordinator pilot = In<GameMain.PlayerProfileCoordinator>(root);
        Under(profile.LicenseBuyButtonSkin.gameObject, profile, pilot, "licenseBuyButton OnLicenseBuyButtonClicked", "licensePlayButton OnLicensePlayButtonClicked");
        Under(null, profile, pilot, "forwardButton OnLicenseForwardButtonPressed", "backwardButton OnLicenseBackwardButtonPressed");
        LicenseUIController license = In<LicenseUIController>(root);
        Under(license.LicenseUIRoot, license, license, "btnPlay OnPlayButtonPress", "btnLater OnLaterButtonPress", "btnOK OnOKButtonPress");
        Under(null, license, missions, "btnLater OnLicenseLockedLaterButtonClicked", "btnOK OnLicenseUnlockedOkButtonClicked");
        OnClick(Button(In<PilotRankUIController>(root).RankUIRoot.gameObject, In<PilotRankUICoordinator>(root), "OnOKButtonClicked"), missions, "OnRankUnlockedOkButtonClicked");
        RatingUIController rating = In<RatingUIController>(root);
        Under(Field(rating, "ratingUI"), rating, rating, "rateButton OnRateButtonPressed", "laterButton OnLaterButtonPressed",
            "neverButton OnNeverButtonPressed", "noButton OnNoButtonPressed");
        VersionCheckUIController version = In<VersionCheckUIController>(root);
        Under(version.UIRoot, version, version, "buttonUpdate OnUpdateButtonClicked", "buttonLater OnUpdateLaterButtonClicked",
            "buttonMandatory OnUpdateMandatoryButtonClicked");
        MainMenuController controller = root.GetComponent<MainMenuController>();
        Button(controller.ValidationErrorRoot.gameObject, controller, "DismissValidationError");
        ReleaseNotesUIController notes = In<ReleaseNotesUIController>(root);
        Button(notes.gameObject, notes, "OnConfirmButtonClicked");
        PushNotificationUIController push = In<PushNotificationUIController>(root);
        Button(Field(push, "uiRoot"), push, "OnConfirmButtonClicked");
        InternetUnreachableUIController offline = In<InternetUnreachableUIController>(root);
        Under(null, offline, offline, "connectionButton OnConfirmButtonPressed");
        ExtraMissionController extra = In<ExtraMissionController>(root);
        Button(Field(extra, "uiRoot"), extra, "OnPlayButtonClicked");
        ScreenshotViewerController viewer = In<ScreenshotViewerController>(root);
        Button(viewer.gameObject, viewer, "OnBackButtonPressed");
    }

    // The owner's buttons ("field Handler"), moved under the root that shows them (if any), each
    // calling the target's handler.
    private static void Under(GameObject shown, MonoBehaviour owner, MonoBehaviour target, params string[] buttons)
    {
        foreach (string button in buttons)
        {
            string[] names = button.Split(' ');
            GameObject control = Field(owner, names[0]);
            if (shown != null) control.transform.SetParent(shown.transform, false);
            OnClick(control, target, names[1]);
        }
    }

    // A hint of the boards: its controller under the widget the game shows, a balloon text and a
    // forward button, which also calls the coordinator's handler where the scene wired one.
    private static void Hint(GameObject parent, object owner, string widget, MonoBehaviour coordinator, string field, string handler)
    {
        GameObject shown = HiddenIn(parent, owner, widget);
        GenericTutorialHintController hint = Child(shown, typeof(GenericTutorialHintController)).GetComponent<GenericTutorialHintController>();
        Set(hint, "uiRoot", shown.GetComponent<UIWidget>());
        Set(hint, "balloonText", Child(hint.gameObject, typeof(UILabel), typeof(UILocalize)).GetComponent<UILabel>());
        GameObject forward = Button(shown, hint, "OnButtonForwardPressed");
        if (handler != null) OnClick(forward, coordinator, handler);
        Set(coordinator, field, hint);
    }

    // The pack board: the rows' table in its scroll panel, and the hint after the tutorial.
    private static void PackBoard(GameObject root, GameObject packs)
    {
        MissionPackCoordinator coordinator = In<MissionPackCoordinator>(root);
        GameObject table = Part(Part(packs, coordinator, "missionPacksScrollPanel"), coordinator, "missionPacksTable");
        Set(coordinator, "missionPacksScrollTable", table.GetComponent<UITable>());
        Hint(packs, coordinator, "tutorialPassedUI", coordinator, "tutorialPassedController", null);
    }

    // The shop: the cards' grid in its scroll view, each card with its buttons, and the extra
    // mission hint.
    private static void Shop(GameObject root, GameObject store)
    {
        ShopUICoordinator shop = In<ShopUICoordinator>(root);
        Part(Part(store, shop, "packScrollView"), shop, "packGrid");
        GameObject card = Prefab(root, typeof(LockedPackController));
        LockedPackController pack = card.GetComponent<LockedPackController>();
        Under(null, pack, pack, "buyButton OnBuyButtonPress", "screenshotButton OnScreenshotButtonPress", "replayButton OnReplayButtonPress");
        Set(shop, "shopPackPrefab", card);
        Button(HiddenIn(store, shop, "extraMissionHintRoot"), shop, "OnExtraMissionHintContinueButtonClicked");
    }

    private static T In<T>(GameObject root) where T : Component
    {
        return root.GetComponentsInChildren<T>(true)[0];
    }

    // A label the scene held inside a badge, which the game reaches through the label's parent.
    private static void Badge(Component owner, string label)
    {
        Set(owner, label, Child(Child(owner.gameObject, typeof(UISprite)), typeof(UILabel)).GetComponent<UILabel>());
    }

    // The options: the main buttons and the unit selectors (each quantity's first unit the
    // default), two containers the menu fades in turn under its root; the autopilot switch, kept
    // under its key; the calibration screen, with its save and back buttons.
    private static void Options(GameObject root)
    {
        OptionsMenuUIController options = In<OptionsMenuUIController>(root);
        GameObject shown = Part(options.gameObject, options, "optionsRoot");
        GameObject buttons = Part(shown, options, "mainOptionsMenuContainer");
        GameObject units = Part(shown, options, "measurementUnitsMenuContainer");
        foreach (string handler in new[] { "OnLeaderboardButtonClicked", "OnAchievementsButtonClicked", "OnCalibrationOptionButtonClicked",
            "OnMeasurementUnitsButtonClicked", "CloseOptionsMenu" })
        {
            Button(buttons, options, handler);
        }
        OnClick(Part(buttons, options, "restoreButton"), options, "OnRestorePurchaseButtonClicked");
        Button(units, options, "CloseOptionsMenu");
        List<UIOptionSelector> selectors = new List<UIOptionSelector>();
        foreach (MeasurementCategorySet category in new[] { MeasurementCategorySet.Speed, MeasurementCategorySet.Altitude, MeasurementCategorySet.Wind })
        {
            UIOptionSelector selector = Child(units, typeof(UIOptionSelector)).GetComponent<UIOptionSelector>();
            List<MeasurementUnits> choices = category == MeasurementCategorySet.Altitude
                ? new List<MeasurementUnits> { MeasurementUnits.M, MeasurementUnits.FT }
                : new List<MeasurementUnits> { MeasurementUnits.KMH, MeasurementUnits.MPH, MeasurementUnits.KN };
            Set(selector, "measurementCategorySet", category);
            Set(selector, "options", choices);
            Set(selector, "defaultValue", choices[0]);
            OnClick(selector.gameObject, selector, "OptionButtonWasPressed");
            selectors.Add(selector);
        }
        Set(options, "optionSelectors", selectors);
        AutopilotSwitch(buttons);
        GameObject calibration = HiddenIn(options.gameObject, options, "inputCalibrationRoot");
        InputCalibrationUIController calibrate = In<InputCalibrationUIController>(root);
        calibrate.transform.SetParent(calibration.transform, false);
        MainMenuUIController menu = In<MainMenuUIController>(root);
        OnClick(Button(calibration, calibrate, "OnInputCalibrationButtonClicked"), menu, "OnMainMenuCalibrateSaveButtonClicked");
        OnClick(Button(calibration, calibrate, "OnBackButtonPressed"), menu, "OnMainMenuCalibrateExitButtonClicked");
    }

    // The autopilot switch under the parent, on at first, kept under the options' key.
    private static UICustomButtonToggle AutopilotSwitch(GameObject parent)
    {
        UICustomButtonToggle autopilot = Child(parent, typeof(UICustomButtonToggle)).GetComponent<UICustomButtonToggle>();
        Set(autopilot, "disabledKey", "autopilotDisabled");
        Set(autopilot, "startingActive", true);
        OnClick(autopilot.gameObject, autopilot, "OnButtonToggleClicked");
        return autopilot;
    }

    // The board's news balloons: three of each mood, each text writer marking a smiley, a key for
    // each mood; four places across the 1280-wide UI (three on a narrower one).
    private static void Balloons(GameObject root)
    {
        BalloonSpawner spawner = In<BalloonSpawner>(root);
        foreach (string mood in new[] { "Generic", "Unhappy", "Angry", "Saved", "Disaster" })
        {
            List<BalloonController> balloons = new List<BalloonController>();
            for (int i = 0; i < 3; i++)
            {
                BalloonController balloon = Child(spawner.gameObject, typeof(BalloonController)).GetComponent<BalloonController>();
                UISpriteWriter writer = Child(balloon.gameObject, typeof(UISpriteWriter)).GetComponent<UISpriteWriter>();
                EmoticonConfigs smiley = new EmoticonConfigs();
                smiley.text = ":)";
                smiley.sprites = new List<UISprite>();
                smiley.spriteNames = new List<string>();
                Set(writer, "emoticons", new List<EmoticonConfigs> { smiley });
                Set(balloon, "uiSpriteWriter", writer);
                Set(balloon, "textLabel", writer.Label);
                balloons.Add(balloon);
            }
            Set(spawner, mood.ToLower() + "Balloons", balloons);
            Set(spawner, mood.ToLower() + "LocalizationKeys", new List<string> { "Balloon" + mood });
        }
        Set(spawner, "casualCategories", new List<BalloonCasualCategorySet> { BalloonCasualCategorySet.Generic,
            BalloonCasualCategorySet.Unhappy, BalloonCasualCategorySet.Angry });
        foreach (int places in new[] { 4, 3 })
        {
            List<BalloonContainerConfigs> containers = new List<BalloonContainerConfigs>();
            for (int i = 0; i < places; i++)
            {
                BalloonContainerConfigs container = new BalloonContainerConfigs();
                container.container = Child(spawner.gameObject, typeof(UIWidget)).GetComponent<UIWidget>();
                containers.Add(container);
            }
            Set(spawner, places == 4 ? "balloonContainersMax" : "balloonContainersMin", containers);
        }
        Set(spawner, "balloonWidth", 320f);
    }

    // A pack row of the pack board: its own status bar, Play and Reload buttons that tell their pack,
    // and its replay and leaderboard buttons.
    private static GameObject PackRow(GameObject scene)
    {
        GameObject row = Child(scene, typeof(MissionPackUIController), typeof(UIWidget));
        MissionPackUIController controller = row.GetComponent<MissionPackUIController>();
        GameObject play = Child(row, typeof(UIAction), typeof(MissionPackID));
        GameObject reload = Child(row, typeof(UIAction), typeof(MissionPackID));
        Set(controller, "playButton", play.GetComponent<UIAction>());
        Set(controller, "missionPackID", play.GetComponent<MissionPackID>());
        Set(controller, "reloadMissionButton", reload.GetComponent<UIAction>());
        Set(controller, "reloadMissionPackID", reload.GetComponent<MissionPackID>());
        Set(controller, "missionPackStatusBarController", Child(row, typeof(MissionPackStatusBarController)).GetComponent<MissionPackStatusBarController>());
        Button(row, controller, "OnReplayButtonClicked");
        Button(row, controller, "OnLeaderboardsButtonClicked");
        Engine.Wire(row);
        return Engine.Prefab(row);
    }

    // The recharge popup: each offer layout (buy, video, Facebook, change airport) has its own
    // buttons under the popup's root, beside its close; the message tells when the next landing comes.
    private static void RechargePopup(GameObject root)
    {
        ReloadMissionUIController popup = In<ReloadMissionUIController>(root);
        ReloadMissionCoordinator recharge = In<ReloadMissionCoordinator>(root);
        GameObject shown = Part(popup.gameObject, popup, "uiReloadMissionsRoot");
        Button(shown, recharge, "OnCloseButtonClicked");
        foreach (string layout in new[] { "buyVidFb BuyVidFb", "buyVid BuyNVid", "buyFb BuyNFb", "buy Buy", "buyVidChange BuyVidChange",
            "buyFbChange BuyFbChange", "buyChange BuyNChange", "vidFb VidNFb", "fb Fb", "vid Vid", "vidFbChange VidFbChange",
            "fbChange FbNChange", "vidChange VidNChange", "change Change" })
        {
            string[] names = layout.Split(' ');
            GameObject buttons = Child(shown, typeof(ReloadButtonConfig));
            Set(buttons.GetComponent<ReloadButtonConfig>(), "buttonsGameObject", buttons);
            Set(popup, names[0] + "Config", buttons.GetComponent<ReloadButtonConfig>());
            Set(popup, "buttons" + names[1], buttons);
            Set(buttons.GetComponent<ReloadButtonConfig>(), "analyticsType", AnalyticsMinorUnlockSceneryEventSet.AllPopup);
            foreach (string offer in new[] { "Buy Buy", "Vid Video", "Fb Facebook", "Change ChangeAirport" })
            {
                if (names[1].Contains(offer.Split(' ')[0])) Button(buttons, recharge, "On" + offer.Split(' ')[1] + "ButtonClicked");
            }
        }
        Set(recharge, "messageKey", "ReloadNextLanding");
        ContentProductEntry product = new ContentProductEntry();
        Set(product, "productId", ContentStoreCoordinator.RechargeProductId);
        Set(recharge, "contentProductEntry", product);
    }

    // The departure board on its panel: its slots on the board sprite, each with a play button that
    // tells the board its index; the back button and the board's three hints; the random delays
    // (seconds) between the slots' status changes.
    private static void MissionBoard(GameObject root, GameObject panel)
    {
        MissionCoordinator coordinator = In<MissionCoordinator>(root);
        MissionGridUIController grid = In<MissionGridUIController>(root);
        MissionBoardUIController boardUI = In<MissionBoardUIController>(root);
        GameObject board = boardUI.gameObject;
        board.transform.SetParent(panel.transform, false);
        grid.transform.SetParent(Part(board, boardUI, "missionBoard").transform, false);
        Button(Part(board, boardUI, "back"), In<MainMenuUIController>(root), "OnMissionPackFromMissionBoardButtonClicked");
        Hint(board, boardUI, "tutorialMissions", coordinator, "tutorialMissionsController", null);
        Hint(board, boardUI, "tutorialRank", coordinator, "tutorialRankController", "OnRankCongratsButtonClicked");
        Hint(board, boardUI, "tutorialLicense", coordinator, "tutorialLicenseController", "OnLicenzeCongratsButtonClicked");
        List<MissionSlotUIController> slots = new List<MissionSlotUIController>();
        for (int i = 0; i < 6; i++)
        {
            MissionSlotUIController slot = Child(grid.gameObject, typeof(MissionSlotUIController)).GetComponent<MissionSlotUIController>();
            GameObject play = Child(slot.gameObject, typeof(UIButton), typeof(UIAction), typeof(MissionUIIndex));
            Set(slot, "playMission", play.GetComponent<UIButton>());
            Set(slot, "missionUIIndex", play.GetComponent<MissionUIIndex>());
            play.GetComponent<UIAction>().AddTarget(board, "OnPlayMissionButtonClicked", UIAction.UIEventCategory.Click);
            play.SetActive(false);
            slots.Add(slot);
        }
        Set(grid, "missionSlots", slots);
        Set(coordinator, "postMissionStatuses", new List<MissionStatusSet> { MissionStatusSet.Landed, MissionStatusSet.Completed, MissionStatusSet.Failed });
        foreach (string delay in new[] { "missionMayday", "emptySlot", "missionDeparted", "missionPlayed", "spawningMaydayMissions",
            "spawningEmptySlots", "spawnBalloon", "resetBalloonMissionStatus" })
        {
            Set(coordinator, delay + "DelayRangeMin", 2f);
            Set(coordinator, delay + "DelayRangeMax", 6f);
        }
    }

    // The pack settings the menu scene held: each pack flies in the scenario of its name.
    public static MissionPackConfigsSet Pack(MissionPackSet pack)
    {
        MissionPackConfigsSet set = new MissionPackConfigsSet();
        set.missionPackSet = pack;
        set.missionPackConfigs = new MissionPackConfigs();
        set.missionPackConfigs.scenarioName = pack.ToString();
        set.missionPackConfigs.packNameKey = "MissionPack" + pack;
        set.missionPackConfigs.priceDescriptionKey = "StorePrice";
        return set;
    }

    // The root holds the first component (if any); every other one stands on a child of its own.
    private static GameObject Build(string name, string tag, Type first, params Type[] children)
    {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        if (tag != null) root.tag = tag;
        if (first != null) root.AddComponent(first);
        foreach (Type type in children)
        {
            Child(root, type);
        }
        return root;
    }

    // An object under the parent holding these components, named after the first.
    private static GameObject Child(GameObject parent, params Type[] components)
    {
        GameObject child = new GameObject(components[0].Name);
        child.transform.SetParent(parent.transform, false);
        foreach (Type type in components) child.AddComponent(type);
        return child;
    }

    // The control's On Click as the inspector wired it: the target's handler, on the control's UIButton.
    private static GameObject OnClick(GameObject control, MonoBehaviour target, string handler)
    {
        UIButton button = control.GetComponent<UIButton>() ?? control.AddComponent<UIButton>();
        button.onClick.Add(new EventDelegate(target, handler));
        return control;
    }

    // A button under the parent, named after its handler, whose On Click calls the target's handler.
    private static GameObject Button(GameObject parent, MonoBehaviour target, string handler)
    {
        GameObject button = new GameObject(handler);
        button.transform.SetParent(parent.transform, false);
        return OnClick(button, target, handler);
    }

    // A prefab the scene refers to: a wired object that the game instantiates.
    private static GameObject Prefab(GameObject scene, params Type[] components)
    {
        GameObject prefab = Child(scene, components);
        Engine.Wire(prefab);
        return Engine.Prefab(prefab);
    }

    private static GameObject Activate(GameObject root)
    {
        Engine.Wire(root);
        root.SetActive(true);
        return root;
    }

    // The object a serialized field refers to: the scene's, else the placeholder Engine.Wire made.
    private static GameObject Field(object owner, string field)
    {
        object value = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
        return value as GameObject ?? ((Component)value).gameObject;
    }

    // A new object under the parent that the owner's field refers to: the object itself, or its
    // component of the field's type.
    private static GameObject Part(GameObject parent, object owner, string field)
    {
        FieldInfo info = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        GameObject part = new GameObject(field);
        part.transform.SetParent(parent.transform, false);
        info.SetValue(owner, info.FieldType == typeof(GameObject) ? part : (object)part.AddComponent(info.FieldType));
        return part;
    }

    // An object under the parent that the game shows and hides, hidden until it does, in the
    // owner's field: a button, when it has a handler, whose On Click calls the target's handler.
    private static GameObject HiddenIn(GameObject parent, object owner, string field, MonoBehaviour target = null, string handler = null)
    {
        GameObject shown = Part(parent, owner, field);
        if (target != null) OnClick(shown, target, handler);
        shown.SetActive(false);
        return shown;
    }

    // Sets a serialized field as the scene's inspector did.
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .SetValue(target, value);
    }

    private static bool mainScreenShown;

    // Tells when the main screen comes up after a command.
    public static void Report()
    {
        MainMenuUIController menu = UnityEngine.Object.FindObjectOfType<MainMenuUIController>();
        bool shown = menu != null && menu.IsMainPanelActive;
        if (shown && !mainScreenShown)
        {
            Console.WriteLine("Main screen shown");
        }
        mainScreenShown = shown;
    }
}
