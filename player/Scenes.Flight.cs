// The scenes of a mission (briefing, gameplay, scenario, aircraft), built when the game loads them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    /// <summary>
    /// BriefingTag and AircraftTag go on the roots built here and are handed to the loader.
    /// CheckPointTag marks the gate prefab and is the tag the aircraft's navigator reacts to.
    /// ObstacleTag is the tag its crash trigger reacts to.
    /// </summary>
    public const string BriefingTag = "UIRootBriefing";
    public const string AircraftTag = "Aircraft";
    public const string CheckPointTag = "CheckPoint";
    public const string ObstacleTag = "Obstacle";

    /// <summary>
    /// Maps each scene name from GameConstants.MainConstants to its builder. Briefing and Gameplay
    /// get one name each. Every active mission pack shares Scenario, and every license's aircraft
    /// scene shares Aircraft, so a pack or license missing from those lists gets no builder.
    /// </summary>
    private static void RegisterFlight()
    {
        GameConstants constants = GameConstants.MainConstants;
        SceneManager.RegisterScene(constants.BriefingSceneName, Briefing);
        SceneManager.RegisterScene(constants.GameplaySceneName, Gameplay);
        foreach (MissionPackSet pack in constants.ActiveMissionPacks)
        {
            // The pack's enum name is the scene name, so renaming a MissionPackSet value changes
            // the scene it registers.
            SceneManager.RegisterScene(pack.ToString(), Scenario);
        }
        foreach (LicenseConfigsSet license in constants.LicenseConfigsSets)
        {
            SceneManager.RegisterScene(license.licenseConfigs.aircraftSceneName, Aircraft);
        }
    }

    // The loader prefab: the briefing and aircraft tags and the glidepath's hint and checkpoint
    // prefabs. A checkpoint is a wide trigger gate across the path.
    private static void LoaderPrefabs(GameplayLoader loader)
    {
        Set(loader, "uiRootBriefingTag", BriefingTag);
        Set(loader, "aircraftTag", AircraftTag);
        // The two hint prefabs are built alike, as separate objects that each hold a
        // GlidepathHintController.
        Set(loader, "glidepathTriangleHintPrefab", Prefab(loader.gameObject, typeof(GlidepathHintController)));
        Set(loader, "glidepathCircleHintPrefab", Prefab(loader.gameObject, typeof(GlidepathHintController)));
        GameObject checkPoint = Prefab(loader.gameObject, typeof(BoxCollider));
        checkPoint.tag = CheckPointTag;
        BoxCollider gate = checkPoint.GetComponent<BoxCollider>();
        // As a trigger the gate doesn't block the airplane; passing through it raises an enter
        // event, which the navigator listens for.
        gate.isTrigger = true;
        // The gate is 1000 by 1000 across the path and 10 deep along its local z, so it reaches
        // 500 from its centre on x and y.
        gate.size = new Vector3(1000f, 1000f, 10f);
        Set(loader, "glidepathCheckPointPrefab", checkPoint);
        // A blank runway light, and on each airstrip type a run of them down the runway's middle.
        GameObject light = Prefab(loader.gameObject, typeof(AirstripLight));
        AirstripLightObjectConfigs lamp = new AirstripLightObjectConfigs();
        // The lamp's only config uses a child MeshRenderer's object as its light root; the main
        // and flash lists are empty, so neither names a mesh.
        lamp.lightRoot = Child(light, typeof(MeshRenderer));
        lamp.mainMeshes = new List<MeshRenderer>();
        lamp.flashMeshes = new List<MeshRenderer>();
        Set(light.GetComponent<AirstripLight>(), "lightsConfigs", new List<AirstripLightObjectConfigs> { lamp });
        Set(loader, "airstripLightPrefab", light);
        List<AirstripTypeConfigsSet> airstrips = new List<AirstripTypeConfigsSet>();
        // Every AirstripTypeSet value gets the same single run, so an airstrip type added to the
        // enum is covered without a change here.
        foreach (AirstripTypeSet type in Enum.GetValues(typeof(AirstripTypeSet)))
        {
            AirstripLightConfigs run = new AirstripLightConfigs();
            // The run spans 1600 along z, from -800 to 800. With nine lights and one at each end,
            // neighbours are 200 apart.
            run.positionFrom = new Vector3(0f, 0f, -800f);
            run.positionTo = new Vector3(0f, 0f, 800f);
            run.count = 9;
            AirstripTypeConfigsSet airstrip = new AirstripTypeConfigsSet();
            airstrip.airstripTypeSet = type;
            airstrip.airstripLightConfigs = new List<AirstripLightConfigs> { run };
            airstrips.Add(airstrip);
        }
        Set(loader, "airstripTypeConfigsSets", airstrips);
    }

    /// <summary>
    /// Builds the briefing root with BriefingTag, the tag the loader is given, then fills its label
    /// keys and wires its Start button. Activate is called only after every field and link is set.
    /// </summary>
    private static void Briefing()
    {
        GameObject root = Build("Briefing UI Root", BriefingTag, typeof(BriefingController));
        BriefingController briefing = root.GetComponent<BriefingController>();
        // For Mission this sets topMissionLabelKey to BriefingMissionTop and bottomMissionLabelKey
        // to BriefingMissionBottom; Tutorial and License follow the same pattern.
        foreach (string text in new[] { "Mission", "Tutorial", "License" })
        {
            Set(briefing, "top" + text + "LabelKey", "Briefing" + text + "Top");
            Set(briefing, "bottom" + text + "LabelKey", "Briefing" + text + "Bottom");
        }
        // The start command's input handler is a child of the command object, and the button's
        // clicks and presses go to this handler.
        GameObject start = Child(Child(root, typeof(StartMissionCommandController)), typeof(UIActionInputHandler));
        // The Start button, shown once the mission is loaded: a click or a press reaches the start command.
        Set(briefing, "startButton", Touches(Child(root, typeof(UIButton), typeof(UIAction)), start).GetComponent<UIButton>());
        Activate(root);
    }

    /// <summary>
    /// Builds four top-level objects: the root with the coordinators, the UI root, the camera and
    /// the commands. It then tunes them and links the HUD controls to the command handlers.
    /// Engine.Wire, the camera effects, activation and the throttle's change listener come last, in
    /// that order.
    /// </summary>
    private static void Gameplay()
    {
        GameObject root = Build("Gameplay", null, typeof(GameplayController),
            typeof(InGameUICoordinator), typeof(LandingCoordinator), typeof(ScoreCoordinator), typeof(GameOverCoordinator),
            typeof(EndGameCoordinator), typeof(InputCoordinator), typeof(CameraCoordinator), typeof(WeatherCoordinator),
            typeof(IngameTutorialCoordinator), typeof(RecorderCoordinator), typeof(AirplaneAutopilotController),
            typeof(DebugUIController), typeof(DebugUICoordinator));
        GameObject ui = Build("UI Root", null, null, typeof(InGameUIController), typeof(BriefingUIController),
            typeof(InputController), typeof(InputCalibrationUIController), typeof(UITransformationController),
            typeof(IngameTutorialController), typeof(EndGameUIController), typeof(WeatherController));
        GameObject camera = Build("Camera", null, typeof(InGameCameraController),
            typeof(CameraShake), typeof(CameraBump), typeof(FollowMe), typeof(CameraSpeedEffect));
        GameObject commands = Build("Commands", null, null);
        // The movement command takes its input from an acceleration axis handler; every other
        // command gets a UIActionInputHandler collected in handlers.
        Child(Child(commands, typeof(AirplaneMovementCommandController)), typeof(AccelerationAxisInputHandler));
        List<GameObject> handlers = new List<GameObject>();
        // The order of this list is the order of handlers, and the HUD wiring below relies on it:
        // 0 is throttle, 1 flaps and 2 gear.
        foreach (Type command in new[] { typeof(ThrottleCommandController), typeof(FlapsOutCommandController),
            typeof(GearDownCommandController), typeof(BrakesCommandController), typeof(ReverseThrottleCommandController),
            typeof(PauseCommandController), typeof(ViewCommandController) })
        {
            handlers.Add(Child(Child(commands, command), typeof(UIActionInputHandler)));
        }

        // idealHeightOffset and idealSpeedOffset are passed as ints, the other landing values as
        // floats.
        Set(In<LandingCoordinator>(root), "idealHeightOffset", 10);
        Set(In<LandingCoordinator>(root), "idealSpeedOffset", 15);
        Set(In<LandingCoordinator>(root), "speedOffsetLimit", 30f);
        Set(In<LandingCoordinator>(root), "massSpeedMinOffset", 10f);
        Set(In<LandingCoordinator>(root), "massSpeedMaxOffset", 40f);
        Set(In<GameOverCoordinator>(root), "airplaneCrashOffset", 100f);
        Set(In<GameOverCoordinator>(root), "returnToGlidepathOffset", 60f);
        Set(In<GameOverCoordinator>(root), "followGlidepathOffset", 30f);
        EndGameCoordinator endGame = In<EndGameCoordinator>(root);
        Set(endGame, "noPenalityKey", "EndGameNoPenality");
        Set(endGame, "passengerReportDuration", 1f);
        List<MissionFailedCauseConfigsSet> causes = new List<MissionFailedCauseConfigsSet>();
        // One entry per failure cause, keyed by its enum name: a cause named X gets title key
        // MissionFailedX and hint key MissionFailedHintX.
        foreach (MissionFailedCauseSet cause in Enum.GetValues(typeof(MissionFailedCauseSet)))
        {
            MissionFailedCauseConfigsSet keys = new MissionFailedCauseConfigsSet();
            keys.missionFailedCauseSet = cause;
            keys.titleKey = "MissionFailed" + cause;
            keys.hintKey = "MissionFailedHint" + cause;
            causes.Add(keys);
        }
        Set(endGame, "missionFailedKeys", causes);
        Camera(In<CameraCoordinator>(root));
        Autopilot(In<AirplaneAutopilotController>(root));
        List<InGameMessageSet> hints = new List<InGameMessageSet>();
        List<InGameMessageConfigs> messages = new List<InGameMessageConfigs>();
        // Every message gets a config keyed by its own name. Messages whose names begin with
        // InFlightTutorial are also collected for the tutorial coordinator.
        foreach (InGameMessageSet message in Enum.GetValues(typeof(InGameMessageSet)))
        {
            if (message.ToString().StartsWith("InFlightTutorial")) hints.Add(message);
            InGameMessageConfigs configs = new InGameMessageConfigs();
            configs.Message = message;
            configs.Key = message.ToString();
            // Priority is the enum value, so reordering InGameMessageSet reorders priorities.
            configs.Priority = (int)message;
            AudioSampleSet sample;
            // TryParse matches the exact, case-sensitive name; a message with no sample of the
            // same name gets AudioSampleSet.None.
            configs.AudioSample = Enum.TryParse(message.ToString(), out sample) ? sample : AudioSampleSet.None;
            messages.Add(configs);
        }
        Set(In<IngameTutorialCoordinator>(root), "tutorialMessages", hints);
        InGameUIController inGameUI = In<InGameUIController>(ui);
        // One object carries the slider, its collider and the UIAction that Touches reads, and it
        // fills both slider fields.
        GameObject slider = Child(inGameUI.gameObject, typeof(UICustomSlider), typeof(BoxCollider), typeof(UIAction));
        Set(inGameUI, "throttleSlider", slider.GetComponent<UICustomSlider>());
        Set(inGameUI, "throttleSliderCollider", slider.GetComponent<BoxCollider>());
        // The HUD's command controls in the commands' order: the throttle slider, the flaps and gear
        // buttons, then the brakes, reverse, pause and view buttons; a click or a press reaches the command.
        GameObject flaps = Child(inGameUI.gameObject, typeof(UIButton), typeof(UIAction));
        GameObject gear = Child(inGameUI.gameObject, typeof(UIButton), typeof(UIAction));
        Set(inGameUI, "flapsButton", flaps.GetComponent<UIButton>());
        Set(inGameUI, "gearButton", gear.GetComponent<UIButton>());
        // controls lines up with handlers 0 to 2. From index 3 on, each handler (brakes, reverse,
        // pause, view) gets a new UIAction child, so the 7 handlers take 3 given controls and 4
        // new ones.
        GameObject[] controls = { slider, flaps, gear };
        for (int i = 0; i < handlers.Count; i++)
        {
            Touches(i < controls.Length ? controls[i] : Child(inGameUI.gameObject, typeof(UIAction)), handlers[i]);
        }
        Set(inGameUI, "ingameMsgKeys", messages);
        Set(inGameUI, "persistentOrders", new List<InGameMessageSet> { InGameMessageSet.OrderFollowFlightPath,
            InGameMessageSet.OrderReturnToFlightPath, InGameMessageSet.OrderStall, InGameMessageSet.OrderBrakes,
            InGameMessageSet.OrderBrakesNGear, InGameMessageSet.OrderBrakesPull, InGameMessageSet.OrderReverse });
        // The runway lights grow from their size at 100 m to 20 times it at 5 km, in either view.
        foreach (string view in new[] { "Internal", "External" })
        {
            Set(inGameUI, "lightsMinDistance" + view, 100f);
            Set(inGameUI, "lightsMaxDistance" + view, 5000f);
            Set(inGameUI, "lightsMinScale" + view, 1f);
            Set(inGameUI, "lightsMaxScale" + view, 20f);
        }
        foreach (string quantity in new[] { "Speed", "Altitude", "Wind" })
        {
            // The lowered name leads the field and the capitalised one the key:
            // speedMeasurementUnitKey gets SpeedUnit, and Altitude and Wind follow.
            Set(inGameUI, quantity.ToLower() + "MeasurementUnitKey", quantity + "Unit");
        }
        // The pause menu, hidden in flight: retry, exit, calibration and the autopilot switch, kept
        // under the Options' key.
        GameObject pause = HiddenIn(inGameUI.gameObject, inGameUI, "pauseControlRoot");
        // One button under the pause root per handler name, each passed inGameUI with that name.
        foreach (string handler in new[] { "OnRetryButtonPressed", "OnExitButtonPressed", "OnCalibrationButtonPressed" }) Button(pause, inGameUI, handler);
        Set(inGameUI, "autopilotToggle", AutopilotSwitch(pause));
        // The calibration that the pause menu opens: its save and back buttons.
        GameObject calibration = HiddenIn(inGameUI.gameObject, inGameUI, "inputCalibrationRoot");
        // Each calibration button is made with the calibration controller's handler and is then
        // also given the in-game coordinator's handler, so one click reaches both.
        OnClick(Button(calibration, In<InputCalibrationUIController>(ui), "OnInputCalibrationButtonClicked"), In<InGameUICoordinator>(root), "OnInGameCalibrateSaveButtonClicked");
        OnClick(Button(calibration, In<InputCalibrationUIController>(ui), "OnBackButtonPressed"), In<InGameUICoordinator>(root), "OnInGameCalibrateExitButtonClicked");
        // The cheat and debug buttons, which the game hides, and the debug panel with its buttons.
        DebugUIController debug = In<DebugUIController>(root);
        // Both cheat buttons go to inGameUI.OnCheatButtonPressed and both debug buttons go to
        // debug.OnDebugButtonPressed, so each action runs the same from either panel.
        HiddenIn(inGameUI.gameObject, inGameUI, "cheatButton", inGameUI, "OnCheatButtonPressed");
        HiddenIn(inGameUI.gameObject, inGameUI, "debugUIButton", debug, "OnDebugButtonPressed");
        HiddenIn(debug.gameObject, debug, "debugButton", debug, "OnDebugButtonPressed");
        HiddenIn(debug.gameObject, debug, "cheatButton", inGameUI, "OnCheatButtonPressed");
        GameObject panel = HiddenIn(debug.gameObject, debug, "debugRoot");
        foreach (string handler in new[] { "Back", "Reload" }) Button(panel, debug, "On" + handler + "ButtonPressed");
        foreach (string part in new[] { "Position", "Lookat" })
        {
            // Twelve camera buttons, six directions each for Position and Lookat, for example
            // OnCameraPositionUpButtonPressed.
            foreach (string way in new[] { "Up", "Down", "Left", "Right", "Forward", "Backward" }) Button(panel, debug, "OnCamera" + part + way + "ButtonPressed");
        }
        Set(In<InputController>(ui), "accelerationLowPass", 0.2f);
        Weather(In<WeatherController>(ui));
        EndGameReport(In<EndGameUIController>(ui), endGame, In<RecorderCoordinator>(root));

        // The three parts are wired before the camera effects are set and before anything is
        // activated.
        foreach (GameObject part in new[] { ui, camera, commands }) Engine.Wire(part);
        CameraEffects(camera.GetComponent<InGameCameraController>());
        Activate(root);
        // The three parts are switched on only after the root's Activate call.
        foreach (GameObject part in new[] { ui, camera, commands }) part.SetActive(true);
        // Dragging the throttle slider reaches its command, as the slider's On Value Change did.
        inGameUI.ThrottleSlider.onChange.Add(new EventDelegate(handlers[0].GetComponent<UIActionInputHandler>().OnUIActionValueChanged));
    }

    // A command's control: its UIAction sends a click and a press to the command's input handler.
    private static GameObject Touches(GameObject control, GameObject handler)
    {
        UIAction action = control.GetComponent<UIAction>();
        action.AddTarget(handler, "OnUIActionClicked", UIAction.UIEventCategory.Click);
        action.AddTarget(handler, "OnUIActionPressed", UIAction.UIEventCategory.Press);
        // It returns the control it was given, so the Briefing's Start button reads its UIButton
        // in the same expression.
        return control;
    }

    // The touchdown shake and the rolling bump on each terrain.
    private static void Camera(CameraCoordinator camera)
    {
        // Every terrain gets the same shake: intensity 1, frequency 10.
        List<TerrainShakeConfigs> shakes = new List<TerrainShakeConfigs>();
        foreach (TerrainTypeSet terrain in Enum.GetValues(typeof(TerrainTypeSet)))
        {
            TerrainShakeConfigs shake = new TerrainShakeConfigs();
            shake.terrainType = terrain;
            shake.shakeIntensity = 1f;
            shake.shakeFrequency = 10f;
            shakes.Add(shake);
        }
        Set(camera, "terrainShakeConfigs", shakes);
        // The same list object fills both the primary and the secondary shake configs.
        Set(camera, "secondaryTerrainShakeConfigs", shakes);
        // The range without gear, 1 to 2, is the range with gear, 0.5 to 1, doubled at both ends.
        Set(camera, "landingShakeFactorGearMin", 0.5f);
        Set(camera, "landingShakeFactorGearMax", 1f);
        Set(camera, "landingShakeFactorNoGearMin", 1f);
        Set(camera, "landingShakeFactorNoGearMax", 2f);
        Set(camera, "decayDampingFactorGear", 0.9f);
        Set(camera, "decayDampingFactorNoGear", 0.95f);
        Set(camera, "secondaryShakeGearFactor", 0.5f);
        Set(camera, "secondaryShakeNoGearFactor", 1f);
    }

    // The touchdown shake moves the lens inside the camera that follows the airplane; the bump
    // moves the cockpit's look-at point.
    private static void CameraEffects(InGameCameraController view)
    {
        // With worldPositionStays false, Camera3D keeps its local position and rotation and takes
        // the same offset inside the controlled camera. The shake then moves this inner transform.
        view.Camera3D.transform.SetParent(view.ControlledCamera.transform, false);
        Set(view.CameraShake, "controlledTransform", view.Camera3D.transform);
        Set(view.CameraShake, "shakeDecayDamping", 1f);
        // Both effects get position factor 0.2 and rotation factor 1 on each of X, Y and Z, which
        // is six fields per effect.
        foreach (MonoBehaviour effect in new MonoBehaviour[] { view.CameraShake, view.CameraBump })
        {
            foreach (string axis in new[] { "X", "Y", "Z" })
            {
                Set(effect, "intensity" + axis + "PositionFactor", 0.2f);
                Set(effect, "intensity" + axis + "RotationFactor", 1f);
            }
        }
    }

    // Engages 30 m off the ideal point (up to 60 m with experience), hands back within 5 m.
    private static void Autopilot(AirplaneAutopilotController autopilot)
    {
        // Takeoff uses 30 and landing 20, with 60 as the cap; 0.05 is the per-level modifier.
        autopilot.ValidityDistanceTakeoff = 30f;
        autopilot.ValidityDistanceLanding = 20f;
        autopilot.ValidityDistanceMax = 60f;
        autopilot.ValidityDistanceLevelModifier = 0.05f;
        autopilot.InvalidityDistanceBase = 5f;
        autopilot.InvalidityDistanceMax = 10f;
        autopilot.InvalidityRotationThreshold = 0.2f;
        autopilot.SpeedDeltaReference = 10f;
        autopilot.ThrottleDampTime = 1f;
        // The scale stretches y tenfold and flips z; x passes through unchanged.
        autopilot.InputAccelerationBase = new Vector3(0f, -1f, 0f);
        autopilot.InputAccelerationScale = new Vector3(1f, 10f, -1f);
        autopilot.InputAccelerationLookAheadVerticalMin = 50f;
        autopilot.InputAccelerationLookAheadVerticalMax = 200f;
        autopilot.InputAccelerationLookAheadHorizontalMin = 200f;
        autopilot.InputAccelerationLookAheadHorizontalMax = 400f;
        autopilot.InputAccelerationDampTime = 0.5f;
        // minHeight is set through Set by field name, not through a property like the values
        // above.
        Set(autopilot, "minHeight", 10f);
    }

    // One sky dome for every sky, a shadow for every aircraft, lightning in the rain.
    private static void Weather(WeatherController weather)
    {
        // One dome prefab is shared by every SkySet entry.
        GameObject dome = Prefab(weather.gameObject, typeof(SkydomeController));
        List<SkyConfigs> skies = new List<SkyConfigs>();
        foreach (SkySet sky in Enum.GetValues(typeof(SkySet)))
        {
            SkyConfigs configs = new SkyConfigs();
            configs.skySet = sky;
            configs.skydomePrefab = dome;
            skies.Add(configs);
        }
        Set(weather, "skyConfigs", skies);
        List<ShadowConfigs> shadows = new List<ShadowConfigs>();
        // Shadows are keyed by LicenseSet, one per license, all with projector size 20.
        foreach (LicenseSet license in Enum.GetValues(typeof(LicenseSet)))
        {
            ShadowConfigs shadow = new ShadowConfigs();
            shadow.licenseSet = license;
            shadow.shadowProjectorSize = 20f;
            shadows.Add(shadow);
        }
        Set(weather, "shadowConfigs", shadows);
        GameObject projector = new GameObject("Shadow");
        projector.transform.SetParent(weather.transform, false);
        // The Projector sits on a child of a plain Shadow object under the weather controller, two
        // levels down.
        Set(weather, "shadowProjector", Child(projector, typeof(Projector)).GetComponent<Projector>());
        // Rain is the only weather listed with lightning.
        Set(weather, "weathersWithLighting", new List<WeatherIconSet> { WeatherIconSet.Rain });
        Set(weather, "minDifficultyMultiplierAngle", 0.5f);
        Set(weather, "difficultyMultiplier", 1.5f);
        Set(weather, "turbulenceRandomForceChance", 0.1f);
        Set(weather, "turbulenceRandomForceScale", 1f);
    }

    // The end report's rows: a passenger report of each kind, three stars and the six score rows;
    // its two views, each with Continue, Retry and replay (shown when recording is on) buttons, the
    // completed one's passenger and score pages each with its skip button.
    private static void EndGameReport(EndGameUIController endGame, EndGameCoordinator coordinator, RecorderCoordinator recorder)
    {
        Set(endGame, "safeReports", Children<PassengerUIReport>(endGame.gameObject, 1));
        Set(endGame, "hurtedReports", Children<PassengerUIReport>(endGame.gameObject, 1));
        Set(endGame, "deadReports", Children<PassengerUIReport>(endGame.gameObject, 1));
        Set(endGame, "starUIs", Children<StarUIReport>(endGame.gameObject, 3));
        ScorePointUITable table = Child(endGame.gameObject, typeof(ScorePointUITable)).GetComponent<ScorePointUITable>();
        Set(endGame, "scorePointUITable", table);
        foreach (string row in new[] { "safePassengersUI", "hurtedPassengersUI", "deadPassengersUI", "speedUI", "pitchUI", "rollUI" })
        {
            // Each row takes the first and only report from a fresh one-item list, so the six rows
            // are six separate children of the table.
            Set(table, row, Children<ScorePointUIReport>(table.gameObject, 1)[0]);
        }
        GameObject complete = HiddenIn(endGame.gameObject, endGame, "completeControlRoot");
        // The two skip buttons call the coordinator, not the UI controller.
        Button(HiddenIn(complete, endGame, "completeControlPassengersReport"), coordinator, "OnSkipPassengerReportButtonClicked");
        Button(HiddenIn(complete, endGame, "completeControlScoreReport"), coordinator, "OnSkipScoreReportButtonClicked");
        // The first word names the handlers, as in OnMissionCompletedContinueButtonClicked, and
        // the second ends the field name, as in replayButtonComplete. Complete reuses
        // completeControlRoot from above; Fail builds failControlRoot.
        foreach (string view in new[] { "Completed Complete", "Failed Fail" })
        {
            string[] names = view.Split(' ');
            GameObject shown = names[1] == "Complete" ? complete : HiddenIn(endGame.gameObject, endGame, "failControlRoot");
            Button(shown, endGame, "OnMission" + names[0] + "ContinueButtonClicked");
            Button(shown, endGame, "OnMission" + names[0] + "RetryButtonClicked");
            HiddenIn(shown, endGame, "replayButton" + names[1], recorder, "OnMission" + names[0] + "ShowKamcordButtonClicked");
        }
    }

    /// <summary>
    /// Adds count children to parent, each holding a T, and returns their T components in the order
    /// they were made; a count of 0 returns an empty list.
    /// </summary>
    private static List<T> Children<T>(GameObject parent, int count) where T : Component
    {
        List<T> children = new List<T>();
        for (int i = 0; i < count; i++) children.Add(Child(parent, typeof(T)).GetComponent<T>());
        return children;
    }

    /// <summary>
    /// Builds the scenario root with its scenario and airstrip controllers, and a glidepath child
    /// that holds the curve.
    /// </summary>
    private static void Scenario()
    {
        GameObject root = Build("Scenario", null, typeof(ScenarioController), typeof(AirstripController));
        Child(Child(root, typeof(GlidepathController)), typeof(GlidepathCurve));
        Activate(root);
    }

    // The airplane: the checkpoint navigator and the crash trigger (hitting anything tagged as an
    // obstacle) ride on it.
    private static void Aircraft()
    {
        GameObject root = Build("Aircraft", AircraftTag, typeof(AirplaneController), typeof(EngineFailure));
        // EngineFailure is on the airplane but starts disabled.
        In<EngineFailure>(root).enabled = false;
        // The navigator's CollidableTrigger fires when it enters anything tagged CheckPointTag,
        // the tag on the loader's gate prefab.
        CollidableTrigger navigator = Child(root, typeof(GlidepathNavigator)).GetComponent<CollidableTrigger>();
        navigator.FireOnEnter = true;
        navigator.CollidableGameObjectTag = CheckPointTag;
        GameObject crash = Child(root, typeof(MultipleCollidableTrigger));
        CollidableTrigger obstacle = Child(crash, typeof(CollidableTrigger)).GetComponent<CollidableTrigger>();
        obstacle.FireOnEnter = true;
        obstacle.CollidableGameObjectTag = ObstacleTag;
        // The crash group lists one trigger, the obstacle trigger built just above.
        Set(crash.GetComponent<MultipleCollidableTrigger>(), "collidableTriggers", new List<CollidableTrigger> { obstacle });
        Activate(root);
    }
}
