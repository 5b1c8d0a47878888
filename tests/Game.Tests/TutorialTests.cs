/*
 * Walks the intro tutorial. OpenTutorial boots to the menu, presses start and returns the hint
 * controller after 30 frames, and each OnButtonForwardPressed moves one step. The steps are
 * checked through the hint text, the phone model's rotation and animator triggers, the selected
 * mission and the scenes requested for loading. One test flies the resulting tutorial flight to
 * its end.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The intro tutorial from the menu's start button to the tutorial flight handed to the loader.
public class TutorialTests : World
{
    private GenericTutorialHintController OpenTutorial()
    {
        BootToMainMenu().OnStartButtonClicked();
        Engine.RunFrames(30);
        return Live<GenericTutorialHintController>();
    }

    [Fact]
    public void StepsEndInTheLicenseETutorialMissionWithStatusMayday()
    {
        GenericTutorialHintController hints = OpenTutorial();
        TutorialQuadController phone = Live<TutorialQuadController>();
        string briefing = GameConstants.MainConstants.BriefingSceneName;
        List<string> loaded = Requested(briefing);
        // Opening the tutorial stores the build version under releaseNotesEnabled.
        Assert.Equal(NativeToolkitManager.SharedManager.GetBuildVersion(), PlayerPrefsUtilities.GetString("releaseNotesEnabled", ""));

        // Three steps bring up the roll hint with no scene requested and no mission chosen. The
        // fourth press picks the mission and requests the briefing scene exactly once.
        for (int step = 0; step < 3; step++)
        {
            hints.OnButtonForwardPressed();
            Engine.RunFrames(5);
        }
        Assert.Equal("TutorialRoll", hints.BalloonText.text);
        Assert.Empty(loaded);
        Assert.Null(MissionBuildingController.MainController.MissionSelected);

        hints.OnButtonForwardPressed();
        Engine.RunFrames(2);
        MissionConfigs mission = MissionBuildingController.MainController.MissionSelected;
        Assert.Equal(LicenseSet.LicenseE, mission.LicenseSet);
        Assert.Equal(MissionStatusSet.Mayday, mission.Status);
        Assert.Equal("SanFrancisco", mission.Scenario.Name);
        Assert.Equal(new[] { briefing }, loaded);
        Assert.False(phone.gameObject.activeSelf);
    }

    // The tutorial flight of a player 1000 points short of the second level, landed as asked.
    [Fact]
    public void ALandingIntoTheNextLevelSendsItsTag()
    {
        GenericTutorialHintController hints = OpenTutorial();
        for (int step = 0; step < 4; step++) hints.OnButtonForwardPressed();
        // The points are set after all four steps, then 200 frames run before the phone is tilted
        // and the mission started.
        Player.ExperiencePoints = 9000;
        Engine.RunFrames(200);
        Input.acceleration = new Vector3(0f, -0.707f, -0.707f);
        Live<StartMissionCommandController>().OnActionClicked();
        GameplayController gameplay = Live<GameplayController>();
        // The loop runs at most 9000 frames until the end phase. It lowers the gear whenever the
        // gear button is enabled and holds the brakes once the plane is grounded.
        for (int frame = 0; frame < 9000 && !gameplay.IsEndGamePhase; frame++)
        {
            Engine.RunFrame();
            if (gameplay.InGameUIController.IsGearButtonEnabled) Live<GearDownCommandController>().OnActionClicked();
            if (gameplay.AirplaneController.IsGrounded) Live<BrakesCommandController>().OnActionPressed(true);
        }
        // Continuing after the landing must raise the player to Level2 and log that level's push
        // tag.
        string log = Log(() => gameplay.EndGameUIController.OnMissionCompletedContinueButtonClicked());
        Assert.Equal(PlayerLevelSet.Level2, PlayerStatisticsController.MainController.GetPlayerLevel(0));
        Assert.Contains("Push tag Level = Level2", log);
    }

    // The phone model follows the tilt only on the axes the shown step allows, 90 degrees of tilt
    // from the pose held at the press giving 40 degrees of rotation.
    [Fact]
    public void StepAxisMasksTheTiltOfThePhoneModel()
    {
        GenericTutorialHintController hints = OpenTutorial();
        Transform phone = Live<TutorialQuadController>().transform;
        Vector3 flat = new Vector3(0f, 0f, -1f);
        Vector3 tilted = new Vector3(0.5f, -0.7071f, -0.7071f);

        // Each Tilt call presses forward once, so the three lines cover welcome, pitch and roll in
        // that order. The value 340 is 360 - 20, where 20 is the rotation a 45-degree tilt gives.
        Assert.Equal(new Vector3(0f, 0f, 0f), Tilt(hints, phone, flat, tilted));   // welcome: no axis
        Assert.Equal(new Vector3(340f, 0f, 0f), Tilt(hints, phone, flat, tilted)); // pitch: 45 degrees forward
        Assert.Equal(new Vector3(0f, 340f, 0f), Tilt(hints, phone, flat, tilted)); // roll: sideways only
        Assert.Equal(new[] { "Pitch", "Roll" }, phone.GetComponent<TutorialQuadController>().TutorialAnimator.Triggers);
    }

    private static Vector3 Tilt(GenericTutorialHintController hints, Transform phone, Vector3 neutral, Vector3 tilt)
    {
        // The neutral pose is set before the press so the step holds it as its reference. The tilt
        // follows, and 120 frames let the model settle.
        Input.acceleration = neutral;
        hints.OnButtonForwardPressed();
        Input.acceleration = tilt;
        Engine.RunFrames(120);
        Vector3 angles = phone.localEulerAngles;
        // Rounding before taking the remainder of 360 turns an angle such as 359.7, which rounds
        // to 360, into 0.
        return new Vector3((float)System.Math.Round(angles.x) % 360f, (float)System.Math.Round(angles.y) % 360f, (float)System.Math.Round(angles.z) % 360f);
    }
}
