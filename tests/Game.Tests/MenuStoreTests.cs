/*
 * Runs the store, recharge, profile, receipt, social and remote configuration paths of the menu,
 * both offline through Pilot and online through Online, which feeds a configuration file to the
 * start. The StoreService and ReceiptServer stubs are primed per product before a purchase, so
 * each test decides whether payment is taken and whether the receipt is accepted. Results are
 * checked through pack statistics, license lists, the validation queue in the player prefs, active
 * UI roots and the captured log. Reachability set by a test stays in force for the later boots of
 * that same test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// A configuration of another version, landings and recharge, shop, profile and licenses, remote
// configuration, receipts, social services. Offline, every buy button stops at the game's own
// reachability check; online, the store takes no payment and nothing is unlocked.
public class MenuStoreTests : MenuWorld
{
    // A start of the player online, the configuration server answering these values.
    private MainMenuUIController Online(string configuration)
    {
        // The file lives in the temp directory and is named after the last segment of Folder plus
        // .json.
        string file = Path.Combine(Path.GetTempPath(), Path.GetFileName(Folder) + ".json");
        File.WriteAllText(file, configuration);
        // The variable is set only for the duration of Pilot. The finally clears it and deletes
        // the file even when Pilot throws, so later boots never read it through the variable.
        Environment.SetEnvironmentVariable("REMOTE_CONFIGURATION", file);
        // Reachability is switched to the local network before the start and is not restored
        // afterwards; a test that needs to be offline again sets it itself.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        try { return Pilot(); }
        finally { Environment.SetEnvironmentVariable("REMOTE_CONFIGURATION", null); File.Delete(file); }
    }

    private static ContentProductInfo Product(string productId)
    {
        // Only the id is set; the store stubs are primed with the same id strings.
        ContentProductInfo product = new ContentProductInfo();
        product.ProductId = productId;
        return product;
    }

    [Fact]
    public void NoLandingsLeftOpensTheRechargePopupAndBuyingUnlocksNothing()
    {
        MainMenuUIController menu = Pilot();
        // Zeroing the landings before the start makes the pack row show reload instead of play.
        Statistics(MissionPackSet.SanFrancisco).LandingsUnlocked = 0;
        menu.OnStartButtonClicked();
        Engine.RunFrames(2);
        MissionPackUIController row = Live<MissionPackUIController>();
        Assert.False(row.PlayButton.gameObject.activeSelf);
        Assert.True(row.ReloadMissionButton.gameObject.activeSelf);

        OpenBoard(menu);
        ReloadMissionUIController popup = Live<ReloadMissionUIController>();
        Assert.True(popup.UIReloadMissionsRoot.activeSelf);
        Assert.True(popup.ButtonsBuy.activeSelf);
        // With no landings left, the board builds no missions.
        Assert.Empty(MissionBuildingController.MainController.Missions);
        Engine.RunFrames(1);
        // After one more frame the label reports offline. The buy press below starts no purchase
        // and adds no landing.
        Assert.Contains("offline", popup.NextLandingLabel.text);
        Live<ReloadMissionCoordinator>().OnBuyButtonClicked();
        Assert.False(ContentStoreCoordinator.SharedCoordinator.PurchaseInProgress);
        Assert.Equal(0, Statistics(MissionPackSet.SanFrancisco).LandingsUnlocked);
        Live<ReloadMissionCoordinator>().OnCloseButtonClicked();
        Assert.False(popup.UIReloadMissionsRoot.activeSelf);
        // Closing the popup returns to the pack panel, not to the main panel.
        Assert.True(menu.IsMissionPackPanelActive);
    }

    [Fact]
    public void TheServersTimeSetsTheClockAndALandingComesBackAfterTheRechargeTime()
    {
        // The recharge takes 60 seconds, and the countdown starts at Now after the server has set
        // the clock.
        MainMenuUIController menu = Online("{\"LandingRechargeSeconds\": 60}");
        Assert.True(TimeRef.SharedRef.IsAppStartTimeSet);
        MissionPackStatistics pack = Statistics(MissionPackSet.SanFrancisco);
        pack.LandingsUnlocked = 0;
        pack.CountdownStartTime = TimeRef.SharedRef.Now;
        menu.OnStartButtonClicked();
        // 59 * 30 = 1770 frames, which at 30 frames a second is 59 seconds, one short of the 60
        // configured. The 31 more frames make 1801, past 60 seconds, and one landing returns along
        // with the play button.
        Engine.RunFrames(59 * 30);
        Assert.Equal(0, pack.LandingsUnlocked);
        Engine.RunFrames(31);
        Assert.Equal(1, pack.LandingsUnlocked);
        Assert.True(Live<MissionPackUIController>().PlayButton.gameObject.activeSelf);
    }

    [Fact]
    public void AConfigurationWithAMandatoryUpdateShowsTheNotice()
    {
        Online("{\"UpdateAvailable\": true, \"UpdateMandatory\": true}");
        VersionCheckUIController notice = Live<VersionCheckUIController>();
        Assert.True(notice.UIRoot.activeSelf);
        // A mandatory update shows the mandatory button in place of the later button.
        Assert.True(notice.ButtonMandatory.activeSelf);
        Assert.False(notice.ButtonLater.activeSelf);
    }

    [Fact]
    public void AConfigurationKeptFromAnOnlineStartHoldsTheBoardOfAnOfflineStartAtTheGate()
    {
        Online("{\"ShouldCheckConnection\": true, \"AdsEnabled\": true}");
        // The first start kept the configuration. The second start goes offline, and the kept
        // ShouldCheckConnection leaves the board empty, the unreachable hint shown and no server
        // time set.
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.Empty(OpenBoard(Pilot()));
        Assert.True(Live<MissionCoordinator>().InternetUnreachableHint.gameObject.activeSelf);
        Assert.False(TimeRef.SharedRef.IsAppStartTimeSet);
    }

    [Fact]
    public void ShopListsPacksAndAPurchaseTheStoreRefusesShowsTheErrorAndUnlocksNothing()
    {
        MainMenuUIController menu = Pilot();
        menu.OnStoreButtonClicked();
        LockedPackController[] cards = UnityEngine.Object.FindObjectsOfType<LockedPackController>();
        // The cards, ordered by object name, must be exactly these three packs.
        Assert.Equal(new[] { MissionPackSet.Bundle, MissionPackSet.SanFrancisco, MissionPackSet.Thailand }, cards.OrderBy(c => c.name).Select(c => c.LockedPack));
        Assert.Equal(1f, menu.StorePanel.alpha);
        LockedPackController thailand = cards.First(c => c.LockedPack == MissionPackSet.Thailand);
        // Offline, the price label uses the no-internet colour, and the buy press starts no
        // purchase.
        Assert.Equal(GameConstants.MainConstants.NoInternetLabelColor, thailand.LabelPrice.color);
        thailand.OnBuyButtonPress();
        Assert.False(ContentStoreCoordinator.SharedCoordinator.PurchaseInProgress);

        // Calling Purchase directly skips the reachability check. With no payment primed, the
        // store refuses, the error panel shows and the pack stays locked.
        ContentStoreCoordinator.SharedCoordinator.Purchase(Product("Thailand"));
        Assert.True(Live<ShopUICoordinator>().PurchaseErrorUI.gameObject.activeSelf);
        Assert.Null(Statistics(MissionPackSet.Thailand));
        Assert.False(thailand.IsBought);
    }

    [Fact]
    public void AShopPurchaseTheStoreTakesAndTheServerAcceptsUnlocksThePackAndOpensItsBoard()
    {
        MainMenuUIController menu = Online("{}");
        menu.OnStoreButtonClicked();
        // Both stubs are primed for Thailand before the press: the payment is taken and the
        // receipt accepted. The 30 frames let the purchase settle, unlock the pack and open its
        // board.
        StoreService.PayNextPurchase("Thailand");
        ReceiptServer.AcceptNextReceipt("Thailand");
        UnityEngine.Object.FindObjectsOfType<LockedPackController>().First(c => c.LockedPack == MissionPackSet.Thailand).OnBuyButtonPress();
        Engine.RunFrames(30);
        Assert.True(Statistics(MissionPackSet.Thailand).IsBought);
        Assert.True(menu.IsMissionPackPanelActive);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<MissionPackID>(), id => id.MissionPackSet == MissionPackSet.Thailand);
    }

    [Fact]
    public void TheProfileShowsTheStoresPriceOfTheShownLicense()
    {
        Online("{}").OnPlayerProfileButtonClicked();
        // The expected text is "Buy" plus the store's formatted price for LicenseD, the license
        // shown when the profile opens.
        Assert.Equal("Buy " + StoreService.FormattedPrice("LicenseD"), Live<PlayerProfileUIController>().LicenseBuyPrice.text);
    }

    // Buy and Play sit under their skin, which the profile shows only for a license for sale or ready to play.
    [Fact]
    public void TheProfileShowsBuyOnTheLicenseForSaleAndNeitherButtonOnALockedOne()
    {
        Online("{}").OnPlayerProfileButtonClicked();
        Engine.RunFrames(10);
        // Pressing the buy button by name on the opening license logs a failed LicenseD purchase.
        Assert.Contains("Purchase of LicenseD failed", Log(() => Program.Press("GameMain.PlayerProfileCoordinator.OnLicenseBuyButtonClicked", null)));
        Live<GameMain.PlayerProfileCoordinator>().OnLicenseForwardButtonPressed();
        string log = Log(() =>
        {
            Program.Press("GameMain.PlayerProfileCoordinator.OnLicenseBuyButtonClicked", null);
            Program.Press("GameMain.PlayerProfileCoordinator.OnLicensePlayButtonClicked", null);
        });
        // Splitting on the phrase gives one more piece than there are matches, so 2 means both
        // presses on the locked license found no button; neither reached the pilot log.
        Assert.Equal(2, log.Split("No button on the screen calls").Length - 1);
        Assert.DoesNotContain("Pilot:", log);
    }

    [Fact]
    public void ProfileCarouselSkipsTheFirstEntryAndBuyingALicenseUnlocksNothing()
    {
        MainMenuUIController menu = Pilot();
        menu.OnPlayerProfileButtonClicked();
        GameMain.PlayerProfileCoordinator profile = Live<GameMain.PlayerProfileCoordinator>();
        PlayerProfileUIController ui = Live<PlayerProfileUIController>();
        // The carousel opens on 2 / 5 with buy shown. A back press from 1 / 5 wraps to 5 / 5,
        // where forward hides, and the three further backs return to 2 / 5 (5, 4, 3, 2).
        Assert.Equal("2 / 5", ui.LicenseScrollPosition.text);
        Assert.True(ui.LicenseBuyButton.gameObject.activeSelf);
        profile.OnLicenseBackwardButtonPressed();
        Assert.Equal("1 / 5", ui.LicenseScrollPosition.text);
        Assert.False(ui.BackwardButton.gameObject.activeSelf);
        profile.OnLicenseBackwardButtonPressed();
        Assert.Equal("5 / 5", ui.LicenseScrollPosition.text);
        Assert.False(ui.ForwardButton.gameObject.activeSelf);
        profile.OnLicenseBackwardButtonPressed();
        profile.OnLicenseBackwardButtonPressed();
        profile.OnLicenseBackwardButtonPressed();
        profile.OnLicenseBuyButtonClicked();
        // Buying while offline leaves LicenseE as the only active license and LicenseD unbought;
        // play still selects the San Francisco pack.
        Assert.Equal(new[] { LicenseSet.LicenseE }, Player.ActiveLicenses);
        Assert.False(Player.isLicenseBought(LicenseSet.LicenseD));
        profile.OnLicensePlayButtonClicked();
        Assert.Equal(MissionPackSet.SanFrancisco, MissionBuildingController.MainController.MissionPackSet);
    }

    [Fact]
    public void ReceiptsKeptOfflineAreSettledOnTheNextStartOnlineTheAcceptedUnlocksTheRefusedShowsTheError()
    {
        BootToMainMenu();
        ContentStoreCoordinator.ValidationResult result = ContentStoreCoordinator.ValidationResult.Valid;
        // The handler keeps the last validation result delivered. Both products are paid while
        // offline, so after 30 frames that result is Unknown and nothing is unlocked.
        ContentStoreCoordinator.SharedCoordinator.PurchaseCompleted += (store, product, validation) => result = validation;
        foreach (string productId in new[] { "Thailand", "LicenseD" })
        {
            StoreService.PayNextPurchase(productId);
            ContentStoreCoordinator.SharedCoordinator.Purchase(Product(productId));
        }
        Engine.RunFrames(30);
        Assert.Equal(ContentStoreCoordinator.ValidationResult.Unknown, result);
        Assert.Null(Statistics(MissionPackSet.Thailand));

        // Only the Thailand receipt is accepted. The next online start settles both kept receipts:
        // Thailand is unlocked, LicenseD stays unbought, the validation queue is emptied to [] and
        // the error panel shows.
        ReceiptServer.AcceptNextReceipt("Thailand");
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        BootToMainMenu();
        Assert.True(Statistics(MissionPackSet.Thailand).IsBought);
        Assert.False(Player.isLicenseBought(LicenseSet.LicenseD));
        Assert.Equal("[]", PlayerPrefsUtilities.GetString("validation", ""));
        Assert.False(ContentStoreCoordinator.SharedCoordinator.PurchaseInProgress);
        Assert.True(Live<MainMenuController>().ValidationErrorRoot.gameObject.activeSelf);
    }

    [Fact]
    public void SignedOutTheLeaderboardsAndAchievementsAnswerNotSignedInAndADoubleTapOpensOneView()
    {
        Pilot().OnStartButtonClicked();
        OptionsMenuUIController options = Live<OptionsMenuUIController>();
        // The log captures the pack row's leaderboard press, two quick option taps, 30 frames and
        // then achievements.
        string log = Log(() =>
        {
            Live<MissionPackUIController>().OnLeaderboardsButtonClicked();
            options.OnLeaderboardButtonClicked();
            options.OnLeaderboardButtonClicked();
            Engine.RunFrames(30);
            options.OnAchievementsButtonClicked();
        });
        Assert.Contains("ShowLeaderboardsWithId(SanFrancisco): not signed in", log);
        // Exactly one line may report ShowLeaderboards, so the second tap must open no second
        // view.
        Assert.Single(log.Split('\n'), line => line.Contains("ShowLeaderboards: not signed in"));
        Assert.Contains("ShowAchievements: not signed in", log);
    }

    [Fact]
    public void AConfigurationKeyOfAnotherVersionIsSkippedAndTheKnownOnesApply()
    {
        // The unknown key must not stop the start: the main panel is up, and the known key still
        // sets 2 extra landings.
        MainMenuUIController menu = Online("{\"NoSuchKey\": 7, \"ExtraMissionLandings\": 2}");
        Assert.True(menu.IsMainPanelActive);
        Assert.Equal(2, RemoteConfiguration.MainController.CurrentConfig.ExtraMissionLandings);
    }
}
