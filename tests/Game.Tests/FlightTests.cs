/*
 * Each test plays a mission through the game's own controllers. Load seeds Random, boots to the
 * menu, builds a mission and hands it to the loader, and Start levels the phone and presses start.
 * The flight helpers then step the engine one frame at a time, each loop capped at a frame count,
 * so a flight that never touches down or never ends stops, and the test's assertions report it.
 * Gameplay and Airplane are looked up again on every read, so after a retry they name the new
 * controller and airplane. The tests steer through Input.acceleration, UI handler calls and player
 * prefs such as autopilotDisabled, and read the results from controllers, prefs and Player's
 * counters.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// A mission loaded from the menu, briefed, flown, landed or lost, reported and left; signed in,
// the landing's score on the pack's leaderboard.
public class FlightTests : World
{
    // The phone held at the calibrated angle (135 degrees): level flight.
    private static readonly Vector3 Level = new Vector3(0f, -0.707f, -0.707f);

    /// <summary>
    /// Looked up through Live on every read, so after a reload it gives the controller that is
    /// current at that moment.
    /// </summary>
    private static GameplayController Gameplay { get { return Live<GameplayController>(); } }
    /// <summary>
    /// Read through Gameplay each time. The retry test keeps its own reference to the crashed
    /// airplane so it can compare it with the new one.
    /// </summary>
    private static AirplaneController Airplane { get { return Gameplay.AirplaneController; } }

    // A UI text of a controller, as the screen shows it.
    private static string Text(object owner, string label)
    {
        return Field<UILabel>(owner, label).text;
    }

    // The player past the tutorial picks an easy SanFrancisco mission (or the one given) and the
    // loader brings it up to the briefing.
    private MissionConfigs Load(Func<MissionBuildingController, MissionConfigs> configure = null)
    {
        // Seeded before the boot so the game's draws from UnityEngine.Random repeat on every run.
        // A configure callback may reseed, as the rainy test does.
        UnityEngine.Random.InitState(7);
        BootToMainMenu();
        Player.TutorialCompleted = true;
        MissionBuildingController building = MissionBuildingController.MainController;
        MissionConfigs mission = configure != null ? configure(building)
            : building.ConfigureMissionByRating(Scenes.Pack(MissionPackSet.SanFrancisco), 0, DifficultyLevelSet.Easy);
        // Selected before LoadMission because the end-of-flight tests read the mission's status
        // back through MissionSelected.
        building.MissionSelected = mission;
        GameplayLoader.MainLoader.LoadMission(mission);
        // 120 frames bring the loader up to the briefing. The pause test gives it only 20 frames
        // and shows that a Start pressed that early is not acted on.
        Engine.RunFrames(120);
        return mission;
    }

    // The first of the game's draws (up to 50) that has what the test needs.
    private static MissionConfigs Draw(Func<MissionConfigs> draw, Predicate<MissionConfigs> wanted)
    {
        MissionConfigs mission = draw();
        // After the first draw the loop redraws at most 50 times. If none of the draws is wanted,
        // the last one is returned unchecked, and the caller's assertions decide the outcome.
        for (int i = 0; i < 50 && !wanted(mission); i++) mission = draw();
        return mission;
    }

    private static void Start()
    {
        // Tilt is set to Level before the click, so the first frames fly level whatever tilt an
        // earlier step left behind.
        Input.acceleration = Level;
        Live<StartMissionCommandController>().OnActionClicked();
    }

    // Holds the phone as it is and lets the autopilot bring the airplane down the glidepath,
    // lowering the gear when told to (if asked), until the wheels touch.
    private static void FlyToTouchdown(bool gear, Action eachFrame = null)
    {
        // Capped at 9000 frames. The loop also stops at the end-game phase, so a crash before
        // touchdown ends it with the wheels off the ground.
        for (int frame = 0; frame < 9000 && !Airplane.IsGrounded && !Gameplay.IsEndGamePhase; frame++)
        {
            Engine.RunFrame();
            // Checked on every frame and pressed whenever the button is enabled, so the loop does
            // not need to know when the game offers the gear.
            if (gear && Gameplay.InGameUIController.IsGearButtonEnabled) Live<GearDownCommandController>().OnActionClicked();
            if (eachFrame != null) eachFrame();
        }
    }

    private static void RunUntilEndGame()
    {
        // Capped at 3000 frames. Callers read the report afterwards, so a flight that never ends
        // shows up as a failed assertion.
        for (int frame = 0; frame < 3000 && !Gameplay.IsEndGamePhase; frame++) Engine.RunFrame();
    }

    [Fact]
    public void BoardMissionLoadsBriefingGameplayScenarioAndAircraftThenStarts()
    {
        // Seed 3 fixes which slots the board fills. The first slot whose play button is visible is
        // the one flown.
        UnityEngine.Random.InitState(3);
        MainMenuUIController menu = BootToMainMenu();
        Player.TutorialCompleted = true;
        Player.LastUnlockedLicense = LicenseSet.LicenseE;
        Player.UnlockedLicenses.Add(LicenseSet.LicenseE);
        // Marks the board's first-time hint as seen, so the slots are not hidden behind it. The
        // menu test that leaves this pref unset has to press the hint's forward button first.
        PlayerPrefsUtilities.SetInt("MissionBoardFirstTimeOpened", 1);
        menu.OnMissionBoardButtonClicked(MissionPackSet.SanFrancisco);
        Engine.RunFrames(300);
        // First throws if no slot shows a play button, which ends the test there.
        MissionSlotUIController slot = Live<MissionGridUIController>().MissionSlots.First(s => s.PlayMission.gameObject.activeSelf);
        slot.PlayMission.GetComponent<UIAction>().OnClick();
        Engine.RunFrames(120);

        Assert.NotNull(Live<BriefingController>());
        GlidepathController glidepath = Live<GlidepathController>();
        // The first glidepath checkpoint is at height 420 and 8000 units back along z. The camera
        // parent starts within 0.01 of it, so the briefing places the aircraft at the start of the
        // path.
        Assert.Equal(new Vector3(0f, 420f, -8000f), glidepath.CheckPoints[0].transform.position);
        Assert.True(Vector3.Distance(glidepath.CheckPoints[0].transform.position, Airplane.CameraParentInternal.position) < 0.01f);
        Assert.False(Gameplay.GameStarted);

        // Until this Start the flight has not begun, even though the mission is loaded and
        // briefed.
        Start();
        Engine.RunFrames(60);
        Assert.True(Gameplay.GameStarted);
        Assert.Null(Live<BriefingController>());
        // A z beyond -8000 shows the airplane moving forward along +z once the flight starts.
        Assert.True(Airplane.transform.position.z > -8000f);
        Assert.False(Gameplay.DebugUIController.DebugRoot.activeSelf);
    }

    [Fact]
    public void StartWaitsForTheLoadAndPauseHoldsTheFlight()
    {
        BootToMainMenu();
        MissionConfigs mission = MissionBuildingController.MainController.ConfigureMissionByRating(Scenes.Pack(MissionPackSet.Thailand), 0, DifficultyLevelSet.Easy);
        MissionBuildingController.MainController.MissionSelected = mission;
        GameplayLoader.MainLoader.LoadMission(mission);
        // Only 20 frames of loading. The Start pressed next is ignored even after 100 more frames,
        // so the second Start below is the one that begins the flight.
        Engine.RunFrames(20);
        Start();
        Engine.RunFrames(100);
        Assert.False(Gameplay.GameStarted);

        Start();
        Engine.RunFrames(30);
        PauseCommandController pause = Live<PauseCommandController>();
        pause.OnActionClicked();
        Vector3 held = Airplane.transform.position;
        Engine.RunFrames(60);
        Assert.True(Gameplay.Pause);
        // While paused, the position stays exactly equal over 60 frames.
        Assert.Equal(held, Airplane.transform.position);
        pause.OnActionClicked();
        Engine.RunFrames(30);
        // After unpausing, timeScale is back at 1, and 30 frames move the airplane more than 20
        // units.
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Vector3.Distance(held, Airplane.transform.position) > 20f);

        // Exit is pressed from the pause menu. Leaving this way records nothing: the status stays
        // None and no mission is counted.
        pause.OnActionClicked();
        Gameplay.InGameUIController.OnExitButtonPressed();
        Engine.RunFrames(300);
        Assert.NotNull(Live<MainMenuUIController>());
        Assert.Equal(MissionStatusSet.None, mission.Status);
        Assert.Equal(0, Player.TotalMissions);
    }

    [Fact]
    public void RainyWeatherBlowsTheAirplaneOffItsLine()
    {
        MissionConfigs mission = Load(building =>
        {
            // Reseeding with 9 inside the callback gives the rain search the same sequence on
            // every run, whatever Load's seed 7 has already used.
            UnityEngine.Random.InitState(9);
            return Draw(() => building.ConfigureMissionByRating(Scenes.Pack(MissionPackSet.SanFrancisco), 0, DifficultyLevelSet.Easy),
                drawn => drawn.Weather.WeatherTagSet == WeatherTagSet.Rain);
        });
        // Set before Start so the flight begins hand-flown.
        PlayerPrefs.SetInt("autopilotDisabled", 1);
        Start();
        Engine.RunFrames(300);
        Assert.True(mission.WindMagnitudeMax >= 10f);
        Assert.True(Gameplay.WeatherController.RainParticleController.ParticleEffect.maxParticles >= 200);
        Vector3 wind = Gameplay.WeatherController.WindZone.transform.forward;
        // x times the sign of wind.x is positive when the airplane has moved the way the wind
        // blows. For example, wind.x of -0.3 and x of -7 give 7, which is past the 5 required.
        Assert.True(Airplane.transform.position.x * Mathf.Sign(wind.x) > 5f);
    }

    [Fact]
    public void HardMissionStartsAnEngineFailureWithItsAlert()
    {
        // Hard missions are redrawn until the damage has a positive EngineTorqueAngleRangeMax.
        Load(building => Draw(() => building.ConfigureMissionByRating(Scenes.Pack(MissionPackSet.SanFrancisco), 0, DifficultyLevelSet.Hard),
            drawn => drawn.Damage.EngineTorqueAngleRangeMax > 0f));
        Start();
        // The failure begins some time into the flight, so up to 4000 frames run until the
        // EngineFailure component is enabled.
        for (int frame = 0; frame < 4000 && !Airplane.EngineFailure.enabled; frame++) Engine.RunFrame();
        Assert.True(Airplane.EngineFailure.enabled);
        Assert.Equal("AlertEngineFailure", Text(Gameplay.InGameUIController, "alertHUDLabel"));
    }

    [Fact]
    public void ThePauseMenuSwitchStopsAndResumesTheAutopilot()
    {
        Load();
        Start();
        Engine.RunFrames(30);
        PauseCommandController pause = Live<PauseCommandController>();
        pause.OnActionClicked();
        Live<UICustomButtonToggle>().OnButtonToggleClicked();
        // The switch is clicked between two pause clicks, so the flight is running again before
        // the tilt below.
        pause.OnActionClicked();
        // A tilt away from Level, held for 300 frames, that takes the airplane off its path. With
        // the autopilot off, the mission fails; with the autopilot on, the autopilot takes over.
        Input.acceleration = new Vector3(0f, -0.5f, -0.866f);
        Engine.RunFrames(300);
        // The switch writes 1 to autopilotDisabled, the same pref that other tests set directly.
        Assert.Equal(1, PlayerPrefs.GetInt("autopilotDisabled", 0));
        Assert.False(Airplane.AutopilotActive);

        pause.OnActionClicked();
        Live<UICustomButtonToggle>().OnButtonToggleClicked();
        pause.OnActionClicked();
        Engine.RunFrames(30);
        Assert.True(Airplane.AutopilotActive);
    }

    [Fact]
    public void CalibratingInThePauseMakesTheHeldTiltLevel()
    {
        Load();
        PlayerPrefs.SetInt("autopilotDisabled", 1);
        Start();
        Engine.RunFrames(30);
        Live<PauseCommandController>().OnActionClicked();
        // Calibration is opened from the pause menu. The tilt held when the calibrate button is
        // clicked becomes the new neutral.
        Gameplay.InGameUIController.OnCalibrationButtonPressed();
        Input.acceleration = new Vector3(0f, -0.866f, -0.5f);
        Engine.RunFrames(5);
        Live<InputCalibrationUIController>().OnInputCalibrationButtonClicked();
        Engine.RunFrames(60);
        Live<PauseCommandController>().OnActionClicked();
        Engine.RunFrames(60);
        // The tilt (0, -0.866, -0.5) is stored as a neutral pitch of 120, compared to one decimal
        // place, and holding it now gives a pitch of 0.
        Assert.Equal(120f, PlayerPrefsUtilities.GetFloat("NeutralPitchAngle", 0f), 1);
        Assert.Equal(0, Airplane.PitchValue);

        Input.acceleration = Level;
        Engine.RunFrames(60);
        // Level, which is 135 degrees, no longer reads as neutral after this calibration: it now
        // gives a pitch of -5.
        Assert.Equal(-5, Airplane.PitchValue);
        Input.acceleration = new Vector3(-0.4f, -0.866f, -0.5f);
        Engine.RunFrames(60);
        // Adding an x of -0.4 to the calibrated tilt gives a roll of 15.
        Assert.Equal(15, Airplane.RollValue);
    }

    [Fact]
    public void AutopilotTakesOverWhenThePlaneLeavesThePath()
    {
        // No autopilotDisabled pref is set here, so the same off-path tilt that fails the
        // hand-flown test hands control to the autopilot instead.
        Load();
        Start();
        Input.acceleration = new Vector3(0f, -0.5f, -0.866f);
        Engine.RunFrames(300);
        Assert.True(Airplane.AutopilotActive);
        Assert.True(Gameplay.GameOverCoordinator.AirplaneOutOfPathCrashDisabled);
        Engine.RunFrames(600);
        Assert.False(Gameplay.IsEndGamePhase);
        // With the off-path crash disabled, 900 frames pass with no end game, and the autopilot
        // has brought the airplane below its starting height of 420.
        Assert.True(Airplane.transform.position.y < 400f);
    }

    [Fact]
    public void LeavingThePathFailsTheMissionAndContinueRecordsTheFailure()
    {
        Load();
        PlayerPrefs.SetInt("autopilotDisabled", 1);
        Start();
        Input.acceleration = new Vector3(0f, -0.5f, -0.866f);
        RunUntilEndGame();

        EndGameUIController report = Gameplay.EndGameUIController;
        Assert.Equal(MissionFailedCauseSet.AbandonedFlightPath, report.FailedCause);
        Assert.Equal("MissionFailedAbandonedFlightPath", Text(report, "failedCauseLabel"));
        // The report for this cause hides the replay button. Continue records one failure, no
        // points and a Failed status on the selected mission.
        Assert.False(report.ReplayButtonFail.gameObject.activeSelf);
        report.OnMissionFailedContinueButtonClicked();
        Engine.RunFrames(300);
        Assert.NotNull(Live<MainMenuUIController>());
        Assert.Equal(1, Player.MissionsFailed);
        Assert.Equal(0, Player.TotalScorePoints);
        Assert.Equal(MissionStatusSet.Failed, MissionBuildingController.MainController.MissionSelected.Status);
    }

    [Fact]
    public void RetryLoadsTheMissionAgainAndCountsTheRetry()
    {
        MissionConfigs mission = Load();
        PlayerPrefs.SetInt("autopilotDisabled", 1);
        Start();
        Input.acceleration = new Vector3(0f, -0.5f, -0.866f);
        RunUntilEndGame();
        AirplaneController crashed = Airplane;
        Gameplay.EndGameUIController.OnMissionFailedRetryButtonClicked();
        Engine.RunFrames(120);

        // Retry builds a new airplane but keeps the same MissionConfigs instance selected. It
        // counts one retry and then waits for Start, as a first load does.
        Assert.NotSame(crashed, Live<AirplaneController>());
        Assert.Equal(1, GameplayStatusController.MainController.RetryCount);
        Assert.Same(mission, MissionBuildingController.MainController.MissionSelected);
        Assert.False(Gameplay.GameStarted);
        Start();
        Engine.RunFrames(30);
        Assert.True(Gameplay.GameStarted);
    }

    [Fact]
    public void SmoothLandingScoresStarsAndContinueRecordsIt()
    {
        Load();
        Start();
        FlyToTouchdown(true);
        ScoreCoordinator score = Gameplay.ScoreCoordinator;
        // Touchdown score is 2500 plus 1000 less the speed error, where the error is 50 points for
        // each 5 units of speed delta. For example, a delta of 10 costs 100 points, for a score of
        // 3400 and three stars.
        Assert.Equal(2500 + 10 * 100 - score.SpeedErrorPoints, score.ScorePoints);
        Assert.Equal(50 * (Mathf.Abs(score.SpeedDelta) / 5), score.SpeedErrorPoints);
        Assert.Equal(3, score.Stars);
        // Brakes pressed after touchdown bring the airplane down to 2 km/h or less before the end
        // game.
        Live<BrakesCommandController>().OnActionPressed(true);
        RunUntilEndGame();
        Assert.True(Airplane.SpeedInKmH <= 2f);
        Assert.Equal(MissionFailedCauseSet.None, Gameplay.EndGameUIController.FailedCause);
        // 400 more frames let the report finish before its score label is read.
        Engine.RunFrames(400);
        Assert.Equal(score.ScorePoints.ToString(), Gameplay.EndGameUIController.ScorePointsLabel.text);

        Gameplay.EndGameUIController.OnMissionCompletedContinueButtonClicked();
        Engine.RunFrames(300);
        Assert.NotNull(Live<MainMenuUIController>());
        Assert.Equal(1, Player.MissionsPassed);
        Assert.Equal(1, Player.Mission3StarsCount);
        Assert.Equal(score.ScorePoints, Player.TotalScorePoints);
        Assert.Equal(MissionStatusSet.Completed, MissionBuildingController.MainController.MissionSelected.Status);
    }

    [Fact]
    public void SkippingTheScoreReportWhileARowFadesInShowsEveryRowWhole()
    {
        Load();
        Start();
        FlyToTouchdown(true);
        Live<BrakesCommandController>().OnActionPressed(true);
        // Rows are collected once, right after braking. The loop then waits until some row's alpha
        // tween is running toward 0.5, which catches a row in mid fade.
        ScorePointUIReport[] rows = UnityEngine.Object.FindObjectsOfType<ScorePointUIReport>();
        Func<ScorePointUIReport, TweenAlpha> fade = row => Field<TweenAlpha>(row, "tweenAlpha");
        for (int frame = 0; frame < 3000 && !rows.Any(row => fade(row).enabled && fade(row).to == 0.5f); frame++) Engine.RunFrame();
        Live<EndGameCoordinator>().OnSkipScoreReportButtonClicked();
        Engine.RunFrames(60);
        // After the skip, every row's widget must be at full alpha 1, including the row that was
        // fading.
        Assert.All(rows, row => Assert.Equal(1f, fade(row).GetComponent<UIWidget>().alpha));
    }

    [Fact]
    public void SignedInALandingsScoreReachesThePacksLeaderboardThatTheOptionsShow()
    {
        // The sign-in stub succeeds only for the next Authenticate call, so it is armed before
        // Load boots the game.
        SignInService.SignInNextStart();
        Load();
        Start();
        FlyToTouchdown(true);
        int points = Gameplay.ScoreCoordinator.ScorePoints;
        Live<BrakesCommandController>().OnActionPressed(true);
        RunUntilEndGame();
        Gameplay.EndGameUIController.OnMissionCompletedContinueButtonClicked();
        Engine.RunFrames(300);
        // Log captures console output, and the GameService stub writes each leaderboard's best as
        // id then score. The landing's points must therefore appear as SanFrancisco's best.
        string log = Log(() => Live<OptionsMenuUIController>().OnLeaderboardButtonClicked());
        Assert.Contains("Leaderboards: SanFrancisco " + points, log);
    }

    [Fact]
    public void LandingWithTheGearUpFails()
    {
        Load();
        Start();
        // The gear is never lowered.
        FlyToTouchdown(false);
        RunUntilEndGame();
        Assert.Equal(MissionFailedCauseSet.LandedWithGearsUp, Gameplay.EndGameUIController.FailedCause);
    }

    [Fact]
    public void TouchingDownBankedOverTenDegreesFailsTheLanding()
    {
        Load();
        Start();
        // Below a height of 6, the tilt gains an x of 0.4, banking the airplane as it touches
        // down.
        FlyToTouchdown(true, () => { if (Airplane.transform.position.y < 6f) Input.acceleration = new Vector3(0.4f, -0.707f, -0.707f); });
        Assert.True(Mathf.Abs(Airplane.RollValue) > 10);
        // A touchdown banked more than 10 degrees scores 0 points and ends with DueRollAngle.
        Assert.Equal(0, Gameplay.ScoreCoordinator.ScorePoints);
        RunUntilEndGame();
        Assert.Equal(MissionFailedCauseSet.DueRollAngle, Gameplay.EndGameUIController.FailedCause);
    }

    [Fact]
    public void ViewButtonCyclesFullMinimalExternalAndIsRemembered()
    {
        Load();
        Start();
        ViewCommandController view = Live<ViewCommandController>();
        // Each click steps the view from Full to Minimal on the internal camera, then to the
        // external camera, then back to Full.
        view.OnActionClicked();
        Assert.Equal(InGameViewSet.Minimal, Gameplay.InGameUIController.CurrentInGameView);
        Assert.True(Gameplay.InGameCameraController.IsInternalCamera);
        view.OnActionClicked();
        Assert.False(Gameplay.InGameCameraController.IsInternalCamera);
        view.OnActionClicked();
        Assert.Equal(InGameViewSet.Full, Gameplay.InGameUIController.CurrentInGameView);
        view.OnActionClicked();
        // The fourth click lands on Minimal again, and that choice is saved as the CameraView
        // pref.
        Assert.Equal("Minimal", PlayerPrefsUtilities.GetString("CameraView", ""));
    }

    [Fact]
    public void TutorialFlightHintsWhenThePlaneFliesHigh()
    {
        // A license mission replaces the rated one. 150 frames at the off-level tilt bring up the
        // altitude hint.
        Load(building => building.ConfigureLicenseMission(MissionPackSet.SanFrancisco, LicenseSet.LicenseE));
        Start();
        Input.acceleration = new Vector3(0f, -0.5f, -0.866f);
        Engine.RunFrames(150);
        Assert.Equal("InFlightTutorialTutorialAltitudeP", Text(Live<IngameTutorialController>(), "tutorialHint"));
    }
}
