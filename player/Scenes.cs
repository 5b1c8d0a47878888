// What the scenes hold, built when the game loads them: the player keeps, per scene name, the
// shortest code that creates the root objects the game looks up there. References the scene
// would wire are wired by Engine.Wire (the scene's own object of a game type, else a blank
// placeholder); values a job needs (tags, delays, scene names) are set here as the scene did.
using System;
using System.Collections.Generic;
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
        foreach (string failure in new[] { "windFailureDistance", "altitudeFailureDistance", "engineFailureDistance",
            "flapsDistance", "gearDistance", "pathFailureDistance" })
        {
            Set(building, failure + "RangeMin", 1000f);
            Set(building, failure + "RangeMax", 3000f);
        }
        PlayerLevelConfigs level = new PlayerLevelConfigs();
        level.levelMin = 0;
        level.levelMax = 1000000;
        foreach (DifficultyLevelSet difficulty in new[] { DifficultyLevelSet.Easy, DifficultyLevelSet.Normal, DifficultyLevelSet.Hard })
        {
            DifficultyConfigs configs = new DifficultyConfigs();
            configs.difficulty = difficulty;
            configs.damageRatingMin = difficulty == DifficultyLevelSet.Hard ? 2 : 1;
            configs.damageRatingMax = difficulty == DifficultyLevelSet.Easy ? 1 : 2;
            level.difficultyConfigs.Add(configs);
        }
        Set(Singleton<PlayerStatisticsController>(), "playerLevelConfigs", new List<PlayerLevelConfigs> { level });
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
        WeatherTagConfigs sun = new WeatherTagConfigs();
        sun.weatherTagSet = WeatherTagSet.Sun;
        sun.weight = 1f;
        weather.weatherTagConfigs.Add(sun);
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
            typeof(InternetUnreachableUIController), typeof(GenericTutorialHintController));
        GameObject controlled = Build("Controlled Components", null, null, typeof(MainMenuCoordinator), typeof(MissionCoordinator),
            typeof(MissionPackCoordinator), typeof(ShopUICoordinator), typeof(OptionsMenuCoordinator),
            typeof(GameMain.PlayerProfileCoordinator));
        controlled.transform.SetParent(root.transform, false);
        controlled.SetActive(true);
        Set(root.GetComponent<MainMenuController>(), "controlledComponents", controlled.transform);
        MissionPackCoordinator packs = controlled.GetComponentsInChildren<MissionPackCoordinator>(true)[0];
        Set(packs, "missionPackPrefab", Prefab(root, typeof(MissionPackUIController), typeof(UIWidget)));
        Set(packs, "newMissionsPackPrefab", Prefab(root, typeof(NewMissionsPackUIController), typeof(UIWidget)));
        Set(controlled.GetComponentsInChildren<ShopUICoordinator>(true)[0], "shopPackPrefab", Prefab(root, typeof(LockedPackController)));
        Set(root.GetComponentsInChildren<MissionPackConfigsController>(true)[0], "missionPackConfigsSets", new List<MissionPackConfigsSet> {
            Pack(MissionPackSet.SanFrancisco), Pack(MissionPackSet.Thailand) });
        Activate(root);
    }

    // The pack settings the menu scene held: each pack flies in the scenario of its name.
    public static MissionPackConfigsSet Pack(MissionPackSet pack)
    {
        MissionPackConfigsSet set = new MissionPackConfigsSet();
        set.missionPackSet = pack;
        set.missionPackConfigs = new MissionPackConfigs();
        set.missionPackConfigs.scenarioName = pack.ToString();
        set.missionPackConfigs.packNameKey = "MissionPack" + pack;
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
