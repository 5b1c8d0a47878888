/*
 * Gathers the Inspector references of a reload missions screen and exposes them through getters.
 * There is one buttons object and one ReloadButtonConfig per mix of the Buy, Vid, Fb and Change
 * flags, plus hostess and balloon tweens, landing labels, a loading object and a countdown label.
 * On its first read, ButtonsConfigs builds a dictionary keyed by four concatenated True or False
 * words, which picks the config for a given flag mix. ReloadButtonConfig is a separate component
 * holding one config's labels, buttons object and analytics event type.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReloadMissionUIController : MonoBehaviour
{
    #region Serialize Variables

    /// <summary>
    /// Root object of the whole reload missions view.
    /// </summary>
    [SerializeField] private GameObject uiReloadMissionsRoot;
    
    // buyVideoFacebook
    [SerializeField] private GameObject buttonsBuyVidFb;

    // buyV
    [SerializeField] private GameObject buttonsBuyNVid;

    // buyF
    [SerializeField] private GameObject buttonsBuyNFb;

    // buy
    [SerializeField] private GameObject buttonsBuy;

    // buyVideo Change
    [SerializeField] private GameObject buttonsBuyVidChange;

    // buyF Change 
    [SerializeField] private GameObject buttonsBuyFbChange;

    // buyChange 
    [SerializeField] private GameObject buttonsBuyNChange;

    // videoFacebook
    [SerializeField] private GameObject buttonsVidNFb;

    // facebook
    [SerializeField] private GameObject buttonsFb;

    // video
    [SerializeField] private GameObject buttonsVid;
    
    // videoFacebook Change
    [SerializeField] private GameObject buttonsVidFbChange;

    // facebook Change 
    [SerializeField] private GameObject buttonsFbNChange;

    // video Change 
    [SerializeField] private GameObject buttonsVidNChange;

    // change
    [SerializeField] private GameObject buttonsChange;
    
     /// <summary>
     /// Tweens for the hostess and balloon elements; this class stores them for other code and
     /// plays none of them.
     /// </summary>
     [SerializeField] private TweenPosition hostessTweenPosition;
    [SerializeField] private TweenAlpha hostessTweenAlpha;
    [SerializeField] private TweenPosition balloonTweenPosition;
    [SerializeField] private TweenAlpha balloonTweenAlpha;
    [SerializeField] private UILabel nextLandingLabel;
    [SerializeField] private UILabel unlockLandingsLabel;

    /// <summary>
    /// There is one config per flag mix. LoadConfigs places each of them in the ButtonsConfigs
    /// table, and buyVidFbConfig goes in under two keys.
    /// </summary>
    [SerializeField] private ReloadButtonConfig buyVidFbConfig;
    [SerializeField] private ReloadButtonConfig buyVidConfig;
    [SerializeField] private ReloadButtonConfig buyFbConfig;
    [SerializeField] private ReloadButtonConfig buyConfig;
    [SerializeField] private ReloadButtonConfig buyVidChangeConfig;
    [SerializeField] private ReloadButtonConfig buyFbChangeConfig;
    [SerializeField] private ReloadButtonConfig buyChangeConfig;
    [SerializeField] private ReloadButtonConfig vidFbConfig;
    [SerializeField] private ReloadButtonConfig fbConfig;
    [SerializeField] private ReloadButtonConfig vidConfig;
    [SerializeField] private ReloadButtonConfig vidFbChangeConfig;
    [SerializeField] private ReloadButtonConfig fbChangeConfig;
    [SerializeField] private ReloadButtonConfig vidChangeConfig;
    [SerializeField] private ReloadButtonConfig changeConfig;
    [SerializeField] private GameObject  loadingUI;
    [SerializeField] private UILabel countdownVideo;
    
    #endregion

    #region Getters

    public GameObject UIReloadMissionsRoot {
        get { return uiReloadMissionsRoot; }
    }

    public GameObject ButtonsBuyVidFb {
        get { return buttonsBuyVidFb; }
    }

    public GameObject ButtonsBuyNVid {
        get { return buttonsBuyNVid; }
    }

    public GameObject ButtonsBuyNFb {
        get { return buttonsBuyNFb; }
    }

    public GameObject ButtonsBuy {
        get { return buttonsBuy; }
    }

    public GameObject ButtonsBuyVidChange {
        get { return buttonsBuyVidChange; }
    }

    public GameObject ButtonsBuyFbChange {
        get { return buttonsBuyFbChange; }
    }

    public GameObject ButtonsBuyNChange {
        get { return buttonsBuyNChange; }
    }

    public GameObject ButtonsVidNFb {
        get { return buttonsVidNFb; }
    }

    public GameObject ButtonsFb {
        get { return buttonsFb; }
    }

    public GameObject ButtonsVid {
        get { return buttonsVid; }
    }

    public GameObject ButtonsVidFbChange {
        get { return buttonsVidFbChange; }
    }

    public GameObject ButtonsFbNChange {
        get { return buttonsFbNChange; }
    }

    public GameObject ButtonsVidNChange {
        get { return buttonsVidNChange; }
    }

    public GameObject ButtonsChange {
        get { return buttonsChange; }
    }

    public TweenPosition HostessTweenPosition {
        get { return hostessTweenPosition; }
    }

    public TweenAlpha HostessTweenAlpha {
        get { return hostessTweenAlpha; }
    }

    public TweenPosition BalloonTweenPosition {
        get { return balloonTweenPosition; }
    }

    public TweenAlpha BalloonTweenAlpha {
        get { return balloonTweenAlpha; }
    }

    public UILabel NextLandingLabel {
        get { return nextLandingLabel; }
    }

    public UILabel UnlockLandingsLabel {
        get { return unlockLandingsLabel; }
    }

    public ReloadButtonConfig BuyVidFbConfig {
        get { return buyVidFbConfig; }
    }

    public ReloadButtonConfig BuyVidConfig {
        get { return buyVidConfig; }
    }

    public ReloadButtonConfig BuyFbConfig {
        get { return buyFbConfig; }
    }

    public ReloadButtonConfig BuyConfig {
        get { return buyConfig; }
    }

    public ReloadButtonConfig BuyVidChangeConfig {
        get { return buyVidChangeConfig; }
    }

    public ReloadButtonConfig BuyFbChangeConfig {
        get { return buyFbChangeConfig; }
    }

    public ReloadButtonConfig BuyChangeConfig {
        get { return buyChangeConfig; }
    }

    public ReloadButtonConfig VidFbConfig {
        get { return vidFbConfig; }
    }

    public ReloadButtonConfig FbConfig {
        get { return fbConfig; }
    }

    public ReloadButtonConfig VidConfig {
        get { return vidConfig; }
    }

    public ReloadButtonConfig VidFbChangeConfig {
        get { return vidFbChangeConfig; }
    }

    public ReloadButtonConfig FbChangeConfig {
        get { return fbChangeConfig; }
    }

    public ReloadButtonConfig VidChangeConfig {
        get { return vidChangeConfig; }
    }

    public ReloadButtonConfig ChangeConfig {
        get { return changeConfig; }
    }

    public GameObject LoadingUI {
        get { return loadingUI; }
    }

    public UILabel CountdownVideo {
        get { return countdownVideo; }
    }

    /// <summary>
    /// This field stays null until ButtonsConfigs is first read, and then holds the cached table.
    /// </summary>
    private Dictionary<string, ReloadButtonConfig> buttonsConfigs;

    public Dictionary<string, ReloadButtonConfig> ButtonsConfigs {
        get {
            // The table is built once and reused. It holds the config references read at first
            // access, so configs reassigned afterwards are not picked up.
            return buttonsConfigs ?? (buttonsConfigs = LoadConfigs ());
        }
    }

    /// <summary>
    /// Each key is four words in the fixed order Buy, Vid, Fb, Change, spelled as bool.ToString()
    /// writes them. For example, Buy true, Vid false, Fb true, Change false gives
    /// TrueFalseTrueFalse, which selects BuyFbConfig. Lookups use the default case-sensitive string
    /// comparison.
    /// </summary>
    private Dictionary<string, ReloadButtonConfig> LoadConfigs ()
    {
        // Dictionary.Add throws on a repeated key, so a duplicated line below fails on the first
        // read of ButtonsConfigs.
        Dictionary<string, ReloadButtonConfig> configs = new Dictionary<string, ReloadButtonConfig> ();
        configs.Add ("TrueTrueTrueFalse", BuyVidFbConfig);
        // With all four flags true the table reuses BuyVidFbConfig, since no field holds a config
        // for that mix.
        configs.Add ("TrueTrueTrueTrue", BuyVidFbConfig);
        configs.Add ("TrueFalseTrueFalse", BuyFbConfig);
        configs.Add ("TrueTrueFalseFalse", BuyVidConfig);
        configs.Add ("TrueFalseFalseFalse", BuyConfig);
        configs.Add ("TrueFalseTrueTrue", BuyFbChangeConfig);
        configs.Add ("TrueTrueFalseTrue", BuyVidChangeConfig);
        configs.Add ("TrueFalseFalseTrue", BuyChangeConfig);
        configs.Add ("FalseTrueTrueFalse", VidFbConfig);
        configs.Add ("FalseFalseTrueFalse", FbConfig);
        configs.Add ("FalseTrueFalseFalse", VidConfig);
        configs.Add ("FalseTrueTrueTrue", VidFbChangeConfig);
        configs.Add ("FalseFalseTrueTrue", FbChangeConfig);
        configs.Add ("FalseTrueFalseTrue", VidChangeConfig);
        // FalseFalseFalseFalse is the one four-word combination with no entry, so indexing the
        // table with it throws KeyNotFoundException; 15 of the 16 mixes are covered.
        configs.Add ("FalseFalseFalseTrue", ChangeConfig);
        return configs;
    }
    #endregion
}

/// <summary>
/// Per-mix settings component holding labels for landing count, price, like and watch text, the
/// object holding that mix's buttons, and its analytics event type. All of these are read-only
/// through the getters.
/// </summary>
public class ReloadButtonConfig : MonoBehaviour
{
    #region Configurations
    
    [SerializeField] private UILabel buyLandingsLabel;
    [SerializeField] private UILabel buyPriceLabel;
    [SerializeField] private UILabel buyPriceLabelThaiLeft;
    [SerializeField] private UILabel buyPriceLabelThaiRight;
    [SerializeField] private UILabel likeLabel;
    [SerializeField] private UILabel watchLabel;
    [SerializeField] private GameObject buttonsGameObject;
    /// <summary>
    /// This value is chosen per config in the Inspector, so each flag mix can report its own event
    /// type.
    /// </summary>
    [SerializeField] private AnalyticsMinorUnlockSceneryEventSet analyticsType;

    #endregion

    #region Getters

    public UILabel BuyLandingsLabel {
        get { return buyLandingsLabel; }
    }

    public UILabel BuyPriceLabel {
        get { return buyPriceLabel; }
    }

    public UILabel BuyPriceLabelThaiLeft {
        get { return buyPriceLabelThaiLeft; }
    }

    public UILabel BuyPriceLabelThaiRight {
        get { return buyPriceLabelThaiRight; }
    }

    public UILabel LikeLabel {
        get { return likeLabel; }
    }

    public UILabel WatchLabel {
        get { return watchLabel; }
    }

    public GameObject ButtonsGameObject {
        get { return buttonsGameObject; }
    }

    public AnalyticsMinorUnlockSceneryEventSet AnalyticsType {
        get { return analyticsType; }
    }

    #endregion
}
