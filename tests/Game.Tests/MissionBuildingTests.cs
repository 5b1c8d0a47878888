/*
 * Checks that missions built by MissionBuildingController after a boot take their scenario,
 * damage, passenger and license values from the shipped configuration. Each test starts from
 * Initialized, which must run before any Configure call. One test edits the player level
 * configuration in place to force the damage fallback.
 */
using UnityEngine;
using Xunit;

// Missions are built from the shipped data.
public class MissionBuildingTests : World
{
    private MissionBuildingController Initialized()
    {
        Boot();
        MissionBuildingController building = MissionBuildingController.MainController;
        // Initialize is followed by 30 frames, after which the controller must report itself
        // initialized.
        building.Initialize();
        Engine.RunFrames(30);
        Assert.True(building.IsInitialized);
        return building;
    }

    [Fact]
    public void MissionByRatingComesFromTheData()
    {
        // This uses rating index 0 at easy in Thailand. The passengers must lie within the
        // license's min and max, both inclusive.
        MissionConfigs mission = Initialized().ConfigureMissionByRating(Scenes.Pack(MissionPackSet.Thailand), 0, DifficultyLevelSet.Easy);
        Assert.Equal("Thailand", mission.Scenario.Name);
        Assert.Equal("Runway_Island_1", mission.Scenario.AirstripName);
        Assert.Equal("Glidepath_0_easy", mission.Scenario.GlidepathName);
        Assert.Equal(1, mission.Damage.Rating);
        // The license limits are looked up from the mission's own license set, not a fixed one.
        LicenseConfigs license = PlayerStatisticsController.MainController.GetLicenseConfigsFromSet(mission.LicenseSet);
        Assert.InRange(mission.Passengers, license.passengersMin, license.passengersMax);
        Assert.Equal(MissionPackSet.Thailand, mission.MissionPackSet);
    }

    [Fact]
    public void LicenseMissionIsTheExamOfThatLicense()
    {
        MissionConfigs mission = Initialized().ConfigureLicenseMission(MissionPackSet.SanFrancisco, LicenseSet.LicenseB);
        Assert.True(mission.IsLicenseMission);
        Assert.Equal(LicenseSet.LicenseB, mission.LicenseSet);
        Assert.Equal("SanFrancisco", mission.Scenario.Name);
        Assert.Equal(DifficultyLevelSet.Easy, mission.DifficultyLevelSet);
    }

    [Fact]
    public void DamageFallsBackToTheHardestOfTheNextBandWhenNoneFits()
    {
        MissionBuildingController building = Initialized();
        foreach (DifficultyConfigs configs in PlayerStatisticsController.MainController.PlayerLevelConfigs[0].difficultyConfigs)
        {
            // The hard damage range of level configuration 0 is narrowed to exactly 3. A hard
            // mission built afterwards is expected to carry rating 2.
            if (configs.difficulty == DifficultyLevelSet.Hard) configs.damageRatingMin = configs.damageRatingMax = 3;
        }
        MissionConfigs mission = building.ConfigureMissionByRating(Scenes.Pack(MissionPackSet.SanFrancisco), 0, DifficultyLevelSet.Hard);
        Assert.Equal(2, mission.Damage.Rating);
    }
}
