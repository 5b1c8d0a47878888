/*
 * Checks the player's and the pack's saved statistics. It covers a fresh player's defaults, and
 * values written through the controllers' update methods being read back as new objects after a
 * second boot.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Player and pack statistics saved across runs.
public class StatisticsTests : World
{
    [Fact]
    public void NewPlayerStartsWithTheTutorialLicense()
    {
        Boot();
        PlayerStatistics statistics = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
        // The last unlocked license is the first entry of LicenseSorting, and the only active one
        // is the second.
        Assert.Equal(GameConstants.MainConstants.LicenseSorting[0], statistics.LastUnlockedLicense);
        Assert.Equal(new List<LicenseSet> { GameConstants.MainConstants.LicenseSorting[1] }, statistics.ActiveLicenses);
        Assert.False(statistics.TutorialCompleted);
        Assert.Equal(DriverClassSet.Novice, statistics.Class);
    }

    [Fact]
    public void StatisticsAreReadBackOnANewStart()
    {
        BootToMainMenu();
        PlayerStatistics player = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
        player.TotalScorePoints = 1234;
        player.TutorialCompleted = true;
        player.ActiveLicenses.Add(LicenseSet.LicenseD);
        // The changes are written through the update calls before the second boot, and the asserts
        // read them back afterwards.
        PlayerStatisticsController.MainController.UpdateStatisticsForPlayer(player, 0);
        MissionPackStatistics pack = MissionPackStatisticsController.MainController.GetMissionPackStatisticsOrNewFromSet(MissionPackSet.SanFrancisco);
        pack.TotalStars = 7;
        MissionPackStatisticsController.MainController.UpdateStatisticsForMissionPack(pack, MissionPackSet.SanFrancisco);

        BootToMainMenu();

        PlayerStatistics playerAgain = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
        // NotSame shows that the player statistics were rebuilt from saved data, not the same
        // object handed back.
        Assert.NotSame(player, playerAgain);
        Assert.Equal(1234, playerAgain.TotalScorePoints);
        Assert.True(playerAgain.TutorialCompleted);
        Assert.Contains(LicenseSet.LicenseD, playerAgain.ActiveLicenses);
        Assert.Equal(7, MissionPackStatisticsController.MainController.GetMissionPackStatisticsFromSet(MissionPackSet.SanFrancisco).TotalStars);
    }
}
