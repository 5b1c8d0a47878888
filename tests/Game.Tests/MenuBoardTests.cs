/*
 * The menu tests rest on MenuWorld. Its helpers set up a player past the tutorial and open the
 * SanFrancisco board with its hint already seen. Instead of flying, they set the selected
 * mission's status by hand and then load the debriefing scene. Tests then check which popups,
 * hints and panels appear, in what order, and what each button writes to player prefs, Player and
 * the mission builder. Random is seeded wherever the board's draws matter. Requested gives a list
 * that a test compares with the briefing scene's name after a play click, so the briefing is never
 * run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// What the menu tests share: a player past the tutorial, the board, a flight's return.
public abstract class MenuWorld : World
{
    protected static MissionPackStatistics Statistics(MissionPackSet pack)
    {
        // Gives null for a pack with no statistics, as the extra mission test asserts for
        // Thailand.
        return MissionPackStatisticsController.MainController.GetMissionPackStatisticsFromSet(pack);
    }

    // The menu of a player who has flown the tutorial, as the end of the LicenseE flight records it.
    protected MainMenuUIController Pilot()
    {
        MainMenuUIController menu = BootToMainMenu();
        Player.TutorialCompleted = true;
        Player.LastUnlockedLicense = LicenseSet.LicenseE;
        Player.UnlockedLicenses.Add(LicenseSet.LicenseE);
        return menu;
    }

    // The SanFrancisco board, its first-time hint already seen, with its slots filled.
    protected List<MissionConfigs> OpenBoard(MainMenuUIController menu)
    {
        // Without this pref the board opens behind its first-time hint. The slot test leaves it
        // unset and presses the hint's forward button itself.
        PlayerPrefsUtilities.SetInt("MissionBoardFirstTimeOpened", 1);
        menu.OnMissionBoardButtonClicked(MissionPackSet.SanFrancisco);
        // 300 frames let the board fill its slots before the builder's missions are read. When the
        // offline gate holds the board, the list comes back empty.
        Engine.RunFrames(300);
        return MissionBuildingController.MainController.Missions;
    }

    // The board's first mission flown with this result, back in the menu through the loader as a
    // flight ends.
    protected MissionConfigs Fly(MissionStatusSet result)
    {
        OpenBoard(Pilot());
        MissionConfigs mission = MissionBuildingController.MainController.SelectMission(0);
        // Setting the status by hand takes the place of a flight. Land then opens the debriefing,
        // which reacts to that status.
        mission.Status = result;
        return mission;
    }

    protected static void Land()
    {
        // The debriefing scene is where a finished flight returns. 300 frames let its popups come
        // up.
        SceneManager.LoadScene(GameConstants.MainConstants.DebriefingSceneName);
        Engine.RunFrames(300);
    }
}

// Pack board, mission board, extra mission, the shop's bundle, exam, rank, rating, offline gate.
public class MenuBoardTests : MenuWorld
{
    [Fact]
    public void PackBoardListsPlayablePacksAndPlayOpensTheirBoard()
    {
        MainMenuUIController menu = Pilot();
        menu.OnStartButtonClicked();
        Engine.RunFrames(10);
        MissionPackUIController[] rows = Object.FindObjectsOfType<MissionPackUIController>();
        // The pack list is compared exactly, so SanFrancisco must be the only playable pack for
        // this player.
        Assert.Equal(new[] { MissionPackSet.SanFrancisco }, rows.Select(r => r.MissionPackID.MissionPackSet));
        Assert.True(rows[0].PlayButton.gameObject.activeSelf);
        rows[0].PlayButton.OnClick();
        Engine.RunFrames(10);
        Assert.Equal(MissionPackSet.SanFrancisco, MissionBuildingController.MainController.MissionPackSet);
        // A player fresh from the license sees the tutorial missions on the first board.
        Assert.True(Live<MissionBoardUIController>().TutorialMissions.gameObject.activeSelf);
    }

    // With the store's offer on, the bundle card sells both packs under its own product for less
    // than the two apart.
    [Fact]
    public void ShopOffersTheBundleOfBothPacksAtItsDiscount()
    {
        // Online reachability makes the store stub's IsAvailable true. On a machine with no
        // network interface up, the default would be NotReachable.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        MainMenuUIController menu = Pilot();
        RemoteConfiguration.MainController.StoreOfferEnabled = true;
        RemoteConfiguration.MainController.IsStoreOfferVersion = true;
        menu.OnStoreButtonClicked();
        LockedPackController bundle = Object.FindObjectsOfType<LockedPackController>().First(c => c.LockedPack == MissionPackSet.Bundle);
        // 6.99 is the store stub's Bundle price. It matches the -30% shown because the two packs
        // cost 9.98 apart, and 6.99 is about 70% of that.
        Assert.Equal("$6.99", bundle.BundleBuyPrice.text);
        Assert.Equal("-30%", bundle.BundleDiscountPercentage.text);
        Assert.True(bundle.BundleDiscount.gameObject.activeSelf);
    }

    [Fact]
    public void ReleaseNotesShowOnceForABuildBefore130AndLeadToTheShop()
    {
        MainMenuUIController menu = Pilot();
        MissionPackCoordinator packs = Live<MissionPackCoordinator>();
        menu.OnStartButtonClicked();
        // The release notes appear on the first Start. Confirming them leads to the store panel at
        // full alpha, and reopening the pack board does not show them again.
        Assert.True(packs.ReleaseNotesHint.gameObject.activeSelf);
        packs.ReleaseNotesHint.OnConfirmButtonClicked();
        Assert.False(packs.ReleaseNotesHint.gameObject.activeSelf);
        Assert.Equal(1f, menu.StorePanel.alpha);
        menu.OnMissionPackButtonClicked();
        Assert.False(packs.ReleaseNotesHint.gameObject.activeSelf);
        // The comparison puts 1.2.9b below 1.3.0 despite its letter suffix.
        Assert.True(packs.IsVersionLessThan("1.2.9b", "1.3.0"));
    }

    [Fact]
    public void BoardFillsSlotsWithDistinctDifficultiesAndPlayingOneEndsTheMenu()
    {
        Random.InitState(3);
        MainMenuUIController menu = Pilot();
        menu.OnMissionBoardButtonClicked(MissionPackSet.SanFrancisco);
        // The board's hint pref is unset here, so the hint must be moved past before the slots are
        // read.
        Live<GenericTutorialHintController>().OnButtonForwardPressed();
        Engine.RunFrames(300);
        List<MissionConfigs> missions = MissionBuildingController.MainController.Missions;
        Assert.Equal(6, missions.Count);
        // Six slots, of which the first three carry three distinct difficulties.
        Assert.Equal(3, missions.Take(3).Select(m => m.DifficultyLevelSet).Distinct().Count());
        Assert.All(missions, m => Assert.Equal("SanFrancisco", m.Scenario.Name));
        List<string> briefing = Requested(GameConstants.MainConstants.BriefingSceneName);
        MissionSlotUIController slot = Live<MissionGridUIController>().MissionSlots.First(s => s.PlayMission.gameObject.activeSelf);
        slot.PlayMission.GetComponent<UIAction>().OnClick();
        Engine.RunFrames(2);
        Assert.Same(missions[slot.MissionIndex], MissionBuildingController.MainController.MissionSelected);
        // Only the briefing scene was requested, and the clicked slot's mission was selected
        // first.
        Assert.Equal(new[] { "Briefing" }, briefing);
        // The back key sent through the native toolkit leaves the pack panel inactive.
        NativeToolkitManager.SharedManager.PressBackKey();
        Assert.False(menu.IsMissionPackPanelActive);
    }

    [Fact]
    public void AfterTheTutorialThePackBoardsHintClosesOnItsForwardAndThePackBoardStays()
    {
        MainMenuUIController menu = Pilot();
        // This mimics the end of the tutorial flight: a LicenseE license mission is selected, and
        // its OK button opens the pack board's hint.
        MissionBuildingController.MainController.MissionSelected = MissionBuildingController.MainController.ConfigureLicenseMission(MissionPackSet.SanFrancisco, LicenseSet.LicenseE);
        Live<MissionCoordinator>().OnLicenseUnlockedOkButtonClicked();
        GenericTutorialHintController hint = Live<GenericTutorialHintController>();
        // Pressing the hint's forward button must log no exception, remove the hint and leave the
        // pack panel open.
        Assert.DoesNotContain("Exception", Log(hint.OnButtonForwardPressed));
        Assert.Null(Live<GenericTutorialHintController>());
        Assert.True(menu.IsMissionPackPanelActive);
    }

    [Fact]
    public void PopupsComeRatingThenRankThenExamThenBoard()
    {
        MissionConfigs flown = Fly(MissionStatusSet.Completed);
        // The rank-up flag, class, landings, points and an active LicenseD make the rating, rank
        // and exam popups all due after Land.
        flown.IsRankUp = true;
        Player.Class = DriverClassSet.RegionalPilot;
        Player.MissionsPassed = 10;
        Player.TotalScorePoints = 12000;
        Player.ActiveLicenses.Add(LicenseSet.LicenseD);
        Land();
        RatingUIController rating = Live<RatingUIController>();
        PilotRankUIController rank = Live<PilotRankUIController>();
        LicenseUIController license = Live<LicenseUIController>();
        MissionCoordinator board = Live<MissionCoordinator>();
        // The rank popup waits behind the rating popup and shows only after Later is pressed on
        // it.
        Assert.False(rank.RankUIRoot.gameObject.activeSelf);
        rating.OnLaterButtonPressed();
        Assert.True(rank.RankUIRoot.gameObject.activeSelf);
        Live<PilotRankUICoordinator>().OnOKButtonClicked();
        board.OnRankUnlockedOkButtonClicked();
        Assert.True(Live<MissionBoardUIController>().TutorialRank.gameObject.activeSelf);
        Assert.False(license.LicenseUIRoot.activeSelf);
        board.OnRankCongratsButtonClicked();
        Assert.True(license.LicenseUIRoot.activeSelf);
        license.OnLaterButtonPress();
        board.OnLicenseLockedLaterButtonClicked();
        Assert.False(license.LicenseUIRoot.activeSelf);
        // Putting off the exam with Later leaves the flown mission at MaydayOver, and the board is
        // then fully shown.
        Assert.Equal(MissionStatusSet.MaydayOver, flown.Status);
        Assert.Equal(1f, Live<MissionBoardUIController>().MissionBoard.alpha);
    }

    [Fact]
    public void ABalloonOnTheBoardTellsOfTheLandingJustMade()
    {
        Random.InitState(3);
        Fly(MissionStatusSet.Completed);
        Land();
        BalloonController shown = null;
        // Up to 1200 frames pass while waiting for any balloon to be showing.
        for (int frame = 0; frame < 1200 && shown == null; frame++)
        {
            Engine.RunFrame();
            shown = Object.FindObjectsOfType<BalloonController>().FirstOrDefault(b => b.IsShowing);
        }
        // BalloonSaved is what the showing balloon's writer holds after a completed landing.
        Assert.Equal("BalloonSaved", shown.UISpriteWriter.Localization);
    }

    // A balloon text with two kinds of smiley: each marker keeps its place but is not seen.
    [Fact]
    public void ABalloonHidesTheMarkersOfEveryEmoticonKind()
    {
        BootToMainMenu();
        UISpriteWriter writer = Object.FindObjectsOfType<BalloonController>()[0].UISpriteWriter;
        // The writer's own emoticons list is read through Field and given a second kind, ':('.
        List<EmoticonConfigs> emoticons = Field<List<EmoticonConfigs>>(writer, "emoticons");
        EmoticonConfigs frown = new EmoticonConfigs();
        frown.text = ":(";
        frown.sprites = new List<UISprite>();
        frown.spriteNames = new List<string>();
        emoticons.Add(frown);
        // Every emoticon in the list gets a sprite named by its text before SetupLabel runs.
        foreach (EmoticonConfigs emoticon in emoticons) emoticon.sprites.Add(new GameObject(emoticon.text).AddComponent<UISprite>());
        writer.Localization = "Late :( but landed :)";
        writer.SetupLabel();
        // Both markers come out wrapped the same way, so the added kind is handled like the one
        // already there.
        Assert.Contains("Late [FFFFFF00]:([-] but landed [FFFFFF00]:)[-]", writer.Label.text);
    }

    [Fact]
    public void ExamIsOfferedOncePointsActivateTheNextLicenseAndPlayLoadsIt()
    {
        Fly(MissionStatusSet.Completed);
        // 12000 points and an active LicenseD make the exam popup show with its points-available
        // label.
        Player.TotalScorePoints = 12000;
        Player.ActiveLicenses.Add(LicenseSet.LicenseD);
        Land();
        LicenseUIController license = Live<LicenseUIController>();
        Assert.True(license.LicenseUIRoot.activeSelf);
        Assert.True(license.LabelPointsAreAvailable.gameObject.activeSelf);
        List<string> briefing = Requested(GameConstants.MainConstants.BriefingSceneName);
        license.OnPlayButtonPress();
        Engine.RunFrames(2);
        MissionConfigs exam = MissionBuildingController.MainController.MissionSelected;
        Assert.True(exam.IsLicenseMission);
        Assert.Equal(LicenseSet.LicenseD, exam.LicenseSet);
        // Play builds a LicenseD license mission with status Mayday and requests only the
        // briefing.
        Assert.Equal(MissionStatusSet.Mayday, exam.Status);
        Assert.Equal(new[] { "Briefing" }, briefing);
    }

    [Fact]
    public void RatingIsAskedAfterEnoughLandingsAndEachAnswerSetsTheNextGap()
    {
        Fly(MissionStatusSet.Completed);
        Player.MissionsPassed = 10;
        Land();
        RatingUIController rating = Live<RatingUIController>();
        // At 10 landings the popup shows. No then Later stores the last prompt at 10 landings, a
        // gap of 20, and 0 for the build being rated.
        rating.OnNoButtonPressed();
        rating.OnLaterButtonPressed();
        Assert.Equal(20, PlayerPrefsUtilities.GetInt("RatingNextRateLandings", 0));
        Assert.Equal(10, PlayerPrefsUtilities.GetInt("RatingLastRateLandings", 0));
        Assert.Equal(0, PlayerPrefsUtilities.GetInt("RatingBuildRated", -1));

        // Each new Land needs a fresh Completed status on the selected mission, as a flight would
        // set it.
        MissionBuildingController.MainController.SelectMission(0).Status = MissionStatusSet.Completed;
        Player.MissionsPassed = 25;
        Land();
        // At 25 landings, 10 plus the gap of 20 is not yet reached, so only the board shows.
        Assert.Equal(1f, Live<MissionBoardUIController>().MissionBoard.alpha);

        MissionBuildingController.MainController.SelectMission(0).Status = MissionStatusSet.Completed;
        Player.MissionsPassed = 30;
        Land();
        // At 30 landings the popup returns, and Rate stores 1 for the build being rated.
        Live<RatingUIController>().OnRateButtonPressed();
        Assert.Equal(1, PlayerPrefsUtilities.GetInt("RatingBuildRated", 0));
    }

    [Fact]
    public void ExtraMissionIsOfferedOnceItsLandingsHaveElapsed()
    {
        Random.InitState(5);
        MainMenuUIController menu = Pilot();
        PlayerPrefsUtilities.SetInt("LandingsElapsedToExtraMission", 5);
        OpenBoard(menu);
        Engine.RunFrames(1500);
        ExtraMissionController extra = Live<ExtraMissionController>();
        // With 5 landings elapsed, the extra mission stays closed even after 1500 frames.
        Assert.False(extra.IsOpened);

        // The board is left and opened again so that the changed pref is read on the next opening.
        menu.OnMissionPackFromMissionBoardButtonClicked();
        PlayerPrefsUtilities.SetInt("LandingsElapsedToExtraMission", 6);
        OpenBoard(menu);
        Engine.RunFrames(1500);
        Assert.True(extra.IsOpened);
        List<string> briefing = Requested(GameConstants.MainConstants.BriefingSceneName);
        extra.OnPlayButtonClicked();
        Engine.RunFrames(2);
        MissionConfigs mission = MissionBuildingController.MainController.MissionSelected;
        Assert.True(mission.IsExtraMission);
        Assert.Equal(MissionPackSet.Thailand, mission.MissionPackSet);
        // Playing the extra mission selects a Thailand mission and resets the elapsed count to 0.
        Assert.Equal(0, PlayerPrefsUtilities.GetInt("LandingsElapsedToExtraMission", -1));
        Assert.Equal(new[] { "Briefing" }, briefing);
        Assert.Null(Statistics(MissionPackSet.Thailand));
    }

    [Fact]
    public void OfflineGateHoldsTheBoardOnlyWhileConnectionChecksAndAdsAreOn()
    {
        MainMenuUIController menu = Pilot();
        InternetUnreachableUIController gate = Live<MissionCoordinator>().InternetUnreachableHint;
        Assert.Equal(6, OpenBoard(menu).Count);
        // With the defaults, the board fills its 6 slots and the gate stays hidden.
        Assert.False(gate.gameObject.activeSelf);

        menu.OnMainScreenButtonClicked();
        RemoteConfiguration.MainController.ShouldCheckConnection = true;
        RemoteConfiguration.MainController.CurrentConfig.AdsEnabled = true;
        // With both the connection check and ads turned on, the board opens empty behind the gate.
        Assert.Empty(OpenBoard(menu));
        Assert.True(gate.gameObject.activeSelf);
        gate.OnConfirmButtonPressed();
        Engine.RunFrames(60);
        // Confirming the gate does not dismiss it: 60 frames later it is still up and the board
        // still has no missions.
        Assert.True(gate.gameObject.activeSelf);
        Assert.Empty(MissionBuildingController.MainController.Missions);
    }
}
