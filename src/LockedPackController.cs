/*
 * Backs one mission pack's store card. It holds the card's widgets for other code to fill,
 * forwards buy and screenshot clicks as events, and plays a replay video for the pack on request.
 * Each LateUpdate it sets the environment sprite's atlas from IsBought: grayscale once bought,
 * standard otherwise. The replay path checks store reachability, plays a click sound if an audio
 * source was assigned, and reports a view-video analytics event. It then asks RemoteConfiguration
 * for a random replay video matching the pack's localized name and shows it through
 * KamcordAdaptor. The pack itself comes from the inspector or the LockedPack setter.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Unity GUI controller for store IAP products.
/// </summary>
public class LockedPackController : MonoBehaviour {

    /// <summary>
    /// Carries only this controller; the pack it concerns can be read from LockedPack.
    /// </summary>
    public event Action<LockedPackController> BuyButtonDidClick;

    /// <summary>
    /// The string is the name of the button object that was clicked, so several screenshot buttons
    /// can share one handler and still be told apart.
    /// </summary>
    public event Action<LockedPackController, string> ScreenshotButtonDidClick;

    #region Fields
    /// <summary>
    /// Mission pack
    /// </summary>
    [SerializeField]
    private MissionPackSet lockedPack;

    [SerializeField]
    private UIButton buyButton;

    [SerializeField]
    private GameObject buyContainer;

    [SerializeField]
    private UILabel labelBought;

    [SerializeField]
    private UILabel labelPrice;

    [SerializeField]
    private UILabel labelPriceThaiLeft;

    [SerializeField]
    private UILabel labelPriceThaiRight;

    [SerializeField]
    private UILabel packName;

    [SerializeField]
    private UILabel storeDescription1;

    [SerializeField]
    private UILabel storeDescription2;

    [SerializeField]
    private UILabel storeDescription3;

    [SerializeField]
    private UILabel description;

    [SerializeField]
    private UISprite packSkyline;

    [SerializeField]
    private UISprite packSkylineSliced;

    [SerializeField]
    private UISprite packEnvironment;

    /// <summary>
    /// The two atlases that UpdateUI switches between for packEnvironment.
    /// </summary>
    [SerializeField]
    private UIAtlas standardAtlas;

    [SerializeField]
    private UIAtlas grayscaleAtlas;

    [SerializeField]
    private UISprite packSkinBought;

    [SerializeField]
    private UIButton screenshotButton;

    [SerializeField]
    private UIButton replayButton;

    [SerializeField]
    private UITexture replayImage;

    [SerializeField]
    private UILabel replayLabel;

    /// <summary>
    /// Not serialized, so it stays null unless assigned through UIAudioSource; while it is null,
    /// the replay handler skips its sound.
    /// </summary>
    private AudioSource uiAudioSource;

    [SerializeField]
    private UISprite bundleAlert;

    [SerializeField]
    private UILabel bundleDiscount;

    [SerializeField]
    private UILabel bundleDiscountPercentage;

    [SerializeField]
    private UISprite bundleDiscountLine;

    [SerializeField]
    private UILabel bundleBuyPrice;

    [SerializeField]
    private UILabel bundleBuyPriceThaiLeft;

    [SerializeField]
    private UILabel bundleBuyPriceThaiRight;

    [SerializeField]
    private GameObject newPackContainer;

    [SerializeField]
    private UILabel newPackLabel;
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the mission pack.
    /// </summary>
    /// <value>The mission pack.</value>
    public MissionPackSet LockedPack {
        get {
            return lockedPack;
        }

        set {
            lockedPack = value;
        }
    }

    public UIButton BuyButton {
        get {
            return buyButton;
        }
    }

    public GameObject BuyContainer {
        get {
            return buyContainer;
        }
    }

    public UILabel LabelBought {
        get {
            return labelBought;
        }
    }

    public UILabel LabelPrice {
        get {
            return labelPrice;
        }
    }

    public UILabel LabelPriceThaiLeft {
        get {
            return labelPriceThaiLeft;
        }
    }

    public UILabel LabelPriceThaiRight {
        get {
            return labelPriceThaiRight;
        }
    }

    public UILabel PackName {
        get {
            return packName;
        }
    }

    public UILabel StoreDescription1 {
        get {
            return storeDescription1;
        }
    }

    public UILabel StoreDescription2 {
        get {
            return storeDescription2;
        }
    }

    public UILabel StoreDescription3 {
        get {
            return storeDescription3;
        }
    }

    public UILabel Description {
        get {
            return description;
        }
    }

    public UISprite PackSkyline {
        get {
            return packSkyline;
        }
    }

    public UISprite PackSkylineSliced {
        get {
            return packSkylineSliced;
        }
    }

    public UISprite PackEnvironment {
        get {
            return packEnvironment;
        }
    }

    public UIAtlas StandardAtlas {
        get {
            return standardAtlas;
        }
    }

    public UIAtlas GrayscaleAtlas {
        get {
            return grayscaleAtlas;
        }
    }

    public UISprite PackSkinBought {
        get {
            return packSkinBought;
        }
    }

    public UIButton ScreenshotButton {
        get {
            return screenshotButton;
        }
    }

    public UIButton ReplayButton {
        get {
            return replayButton;
        }
    }

    public UITexture ReplayImage {
        get {
            return replayImage;
        }
    }

    public UILabel ReplayLabel {
        get {
            return replayLabel;
        }
    }

    /// <summary>
    /// Not serialized and false by default, so the environment sprite uses the standard atlas until
    /// someone sets it.
    /// </summary>
    public bool IsBought { get; set; }

    public AudioSource UIAudioSource {
        get {
            return uiAudioSource;
        }

        set {
            uiAudioSource = value;
        }
    }

    public UISprite BundleAlert {
        get {
            return bundleAlert;
        }
    }

    public UILabel BundleDiscount {
        get {
            return bundleDiscount;
        }
    }

    public UILabel BundleDiscountPercentage {
        get {
            return bundleDiscountPercentage;
        }
    }

    public UISprite BundleDiscountLine {
        get {
            return bundleDiscountLine;
        }
    }

    public UILabel BundleBuyPrice {
        get {
            return bundleBuyPrice;
        }
    }

    public UILabel BundleBuyPriceThaiLeft {
        get {
            return bundleBuyPriceThaiLeft;
        }
    }

    public UILabel BundleBuyPriceThaiRight {
        get {
            return bundleBuyPriceThaiRight;
        }
    }

    public GameObject NewPackContainer {
        get {
            return newPackContainer;
        }
    }

    public UILabel NewPackLabel {
        get {
            return newPackLabel;
        }
    }

    /// <summary>
    /// Despite its name, this checks store reachability; it gates the replay button.
    /// </summary>
    private bool IsInternetReachable {
        get {
            return ConnectionUtilities.IsStoreReachable();
        }
    }
    #endregion

    #region Unity Start & Update

    /// <summary>
    /// Runs after every Update in the frame, so an IsBought change made during Update shows in the
    /// same frame.
    /// </summary>
    public void LateUpdate() {
        UpdateUI();
    }
    #endregion

    private void UpdateUI() {
        // If any of the three references is missing, the swap is skipped and the atlas is left as
        // it was.
        if (packEnvironment != null && StandardAtlas != null && GrayscaleAtlas != null) {
            packEnvironment.atlas = IsBought ? GrayscaleAtlas : StandardAtlas;
        }
    }

    #region Analytics

    /// <summary>
    /// Sent with the current pack and a value of 0.
    /// </summary>
    private void NotifyAnalyticsWatchVideo() {
        AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Store, AnalyticsMinorStoreEventSet.ViewVideo, lockedPack, 0f);
    }
    #endregion

    public void OnBuyButtonPress() {
        EventUtilities.NotifyAction(BuyButtonDidClick, this);
    }

    public void OnScreenshotButtonPress() {
        // UIButton.current is the button whose click is being handled, so its name must be read
        // during this call.
        EventUtilities.NotifyAction(ScreenshotButtonDidClick, this, (UIButton.current as UIButton).name);
    }

    public void OnReplayButtonPress() {
        // While the store is unreachable the click does nothing at all: no sound, no analytics
        // event and no video.
        if (!IsInternetReachable) {
            return;
        }

        if (uiAudioSource != null) {
            AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, uiAudioSource, false);
        }

        // The analytics event is sent before the lookup, so it is recorded even when no video is
        // returned.
        NotifyAnalyticsWatchVideo();

        object videoID = GetRandomVideo();
        // A null result ends the handler without showing anything.
        if (videoID != null) {
            DebugLog.ForceLog("M2 [MissionPackUIController]: OnReplayButtonPress videoID " + videoID + " lockedPack " + lockedPack.ToString());
            KamcordAdaptor.SharedAdaptor.ShowVideo(videoID);
        }
    }

    /// <summary>
    /// Returns whatever RemoteConfiguration picks for this pack, as an object that is passed on to
    /// ShowVideo unchanged.
    /// </summary>
    private object GetRandomVideo() {
        MissionPackSet missionPack = LockedPack;

        List<MissionPackGenericConfigs> missionPackConfigs = GameConstants.MainConstants.MissionPackGenericConfigs;

        string packNameKey = string.Empty;

        // The loop has no break, so if several configs share the pack, the last match's key wins;
        // with no match the key stays empty.
        foreach (MissionPackGenericConfigs itemConfigs in missionPackConfigs) {
            if (itemConfigs.missionPackSet == missionPack) {
                packNameKey = itemConfigs.missionPackNameKey;
            }
        }

        string packName = LocalizationUtilities.GetLocalizedString(packNameKey);

        // The localized text, not the key, is passed, so the lookup depends on the current
        // language's string for the pack.
        return RemoteConfiguration.MainController.GetRandomReplayVideo(packName);
    }
}
