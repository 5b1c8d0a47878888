using System;
using System.Linq;
using UnityEngine;
using Xunit;

// J8 landings and recharge, J10 shop, J11 profile and licenses, J32 receipts, J36 social services.
// This machine is offline and the store lists nothing, so every buy button stops at the game's
// own store check and nothing is unlocked.
public class MenuStoreTests : MenuWorld
{
    [Fact]
    public void NoLandingsLeftOpensTheRechargePopupAndBuyingUnlocksNothing()
    {
        MainMenuUIController menu = Pilot();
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
        Assert.Empty(MissionBuildingController.MainController.Missions);
        Engine.RunFrames(1);
        Assert.Contains("offline", popup.NextLandingLabel.text);
        Live<ReloadMissionCoordinator>().OnBuyButtonClicked();
        Assert.False(ContentStoreCoordinator.SharedCoordinator.PurchaseInProgress);
        Assert.Equal(0, Statistics(MissionPackSet.SanFrancisco).LandingsUnlocked);
        Live<ReloadMissionCoordinator>().OnCloseButtonClicked();
        Assert.False(popup.UIReloadMissionsRoot.activeSelf);
        Assert.True(menu.IsMissionPackPanelActive);
    }

    [Fact]
    public void LandingsComeBackWithServerTimeOnly()
    {
        MainMenuUIController menu = Pilot();
        MissionPackStatistics pack = Statistics(MissionPackSet.SanFrancisco);
        pack.LandingsUnlocked = 0;
        pack.CountdownStartTime = DateTime.UtcNow.AddSeconds(-1230);
        menu.OnStartButtonClicked();
        Engine.RunFrames(2);
        Assert.Equal(0, pack.LandingsUnlocked);

        TimeRef.SharedRef.AppStartTime = DateTime.UtcNow;
        pack.CountdownStartTime = TimeRef.SharedRef.Now.AddSeconds(-630);
        Engine.RunFrames(2);
        Assert.Equal(1, pack.LandingsUnlocked);
        Assert.InRange((TimeRef.SharedRef.Now - pack.CountdownStartTime).TotalSeconds, 30, 31);
        Assert.True(Live<MissionPackUIController>().PlayButton.gameObject.activeSelf);
    }

    [Fact]
    public void ShopListsPacksAndAPurchaseTheStoreRefusesShowsTheErrorAndUnlocksNothing()
    {
        MainMenuUIController menu = Pilot();
        menu.OnStoreButtonClicked();
        LockedPackController[] cards = UnityEngine.Object.FindObjectsOfType<LockedPackController>();
        Assert.Equal(new[] { MissionPackSet.Bundle, MissionPackSet.SanFrancisco, MissionPackSet.Thailand }, cards.OrderBy(c => c.name).Select(c => c.LockedPack));
        Assert.Equal(1f, menu.StorePanel.alpha);
        LockedPackController thailand = cards.First(c => c.LockedPack == MissionPackSet.Thailand);
        Assert.Equal(GameConstants.MainConstants.NoInternetLabelColor, thailand.LabelPrice.color);
        thailand.OnBuyButtonPress();
        Assert.False(ContentStoreCoordinator.SharedCoordinator.PurchaseInProgress);

        ContentProductInfo product = new ContentProductInfo();
        product.ProductId = "Thailand";
        ContentStoreCoordinator.SharedCoordinator.Purchase(product);
        Assert.True(Live<ShopUICoordinator>().PurchaseErrorUI.gameObject.activeSelf);
        Assert.Null(Statistics(MissionPackSet.Thailand));
        Assert.False(thailand.IsBought);
    }

    [Fact]
    public void ProfileCarouselSkipsTheFirstEntryAndBuyingALicenseUnlocksNothing()
    {
        MainMenuUIController menu = Pilot();
        menu.OnPlayerProfileButtonClicked();
        GameMain.PlayerProfileCoordinator profile = Live<GameMain.PlayerProfileCoordinator>();
        PlayerProfileUIController ui = Live<PlayerProfileUIController>();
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
        Assert.Equal(new[] { LicenseSet.LicenseE }, Player.ActiveLicenses);
        Assert.False(Player.isLicenseBought(LicenseSet.LicenseD));
        profile.OnLicensePlayButtonClicked();
        Assert.Equal(MissionPackSet.SanFrancisco, MissionBuildingController.MainController.MissionPackSet);
    }

    [Fact]
    public void AReceiptTheServerCannotCheckIsKeptAndSentAgainOnTheNextStart()
    {
        BootToMainMenu();
        StoreService.PayNextPurchase("Thailand");
        ContentStoreCoordinator.ValidationResult result = ContentStoreCoordinator.ValidationResult.Valid;
        ContentStoreCoordinator.SharedCoordinator.PurchaseCompleted += (store, product, validation) => result = validation;
        ContentProductInfo thailand = new ContentProductInfo();
        thailand.ProductId = "Thailand";
        ContentStoreCoordinator.SharedCoordinator.Purchase(thailand);
        Engine.RunFrames(30);
        Assert.Equal(ContentStoreCoordinator.ValidationResult.Unknown, result);
        Assert.Null(Statistics(MissionPackSet.Thailand));
        Assert.Contains("\"storeSku\":\"Thailand\"", PlayerPrefsUtilities.GetString("validation", ""));

        string log = Log(() => BootToMainMenu());
        Assert.Contains("ValidateContext delayed - Thailand", log);
        Assert.Contains("\"storeSku\":\"Thailand\"", PlayerPrefsUtilities.GetString("validation", ""));
        Assert.Null(Statistics(MissionPackSet.Thailand));
    }

    [Fact]
    public void LeaderboardsAchievementsAndFacebookAnswerNotSignedIn()
    {
        MainMenuUIController menu = Pilot();
        menu.OnStartButtonClicked();
        OptionsMenuUIController options = Live<OptionsMenuUIController>();
        string log = Log(() =>
        {
            Live<MissionPackUIController>().OnLeaderboardsButtonClicked();
            options.OpenOptionsMenu();
            options.OnLeaderboardButtonClicked();
            Engine.RunFrames(30);
            options.OnAchievementsButtonClicked();
            SocialNetworkingController.MainController.GetMayday2PageLiked();
            Engine.RunFrames(30);
        });
        Assert.Contains("ShowLeaderboardsWithId(SanFrancisco): not signed in", log);
        Assert.Contains("ShowLeaderboards: not signed in", log);
        Assert.Contains("ShowAchievements: not signed in", log);
        Assert.Contains("GetMayday2PageLiked: no session", log);
        Assert.DoesNotContain("Exception:", log);
        Assert.False(SocialNetworkingController.MainController.IsMayday2PageLiked);
    }
}
