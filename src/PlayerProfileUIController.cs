/*
 * Keeps Inspector-assigned labels, sprites, buttons and settings for a player profile and license
 * screen, and hands them out through read-only getters so other code can fill them in. Only a
 * little display work happens here. ResetUI hides the loading object and every sprite in
 * profileRankSprites. SetupPhoto finds the given rank in GameConstants.MainConstants.RankConfigs,
 * lets SetupRankSprite switch on that rank's sprites and writes the stars-to-next-rank text.
 * GetLocalizationKeyFromDriverClass maps a driver class to a localization key. SetupRankSprite
 * only ever activates sprites, so ResetUI is the one step here that hides them again.
 */
using UnityEngine;
using System.Collections.Generic;


public class PlayerProfileUIController : MonoBehaviour
{

    #region Serialize Variables

    // Level
    [SerializeField] private UILabel classStatusLabel;
    [SerializeField] private UILabel pointsStatusLabel;
    [SerializeField] private UILabel starsStatusLabel;

    // Statistics
    [SerializeField] private UILabel flightTotalTimeLabel;
    [SerializeField] private UILabel missionsTotalLabel;
    [SerializeField] private UILabel missionsPassedLabel;
    [SerializeField] private UILabel missionsFailedLabel;
    [SerializeField] private UILabel unlockedPacksLabel;
    [SerializeField] private UILabel passengersSavedLabel;

    // License

    //Airplane License Selected
    [SerializeField] private UISprite licenseBackground;
    [SerializeField] private List<UISprite> licenseAirplaneList;
    [SerializeField] private UILabel licenseLetterSelected;
    [SerializeField] private UILabel licenseSelectedAirplaneName;
    [SerializeField] private List<UILabel> licenseSelectedPassengers;
    [SerializeField] private UILabel licenseSelectedPassengersValue;
    [SerializeField] private List<UILabel> licenseSelectedPointsRemaining;
    [SerializeField] private UILabel licenseSelectedPointsRemainingValue;

    //Airplane License Next
    [SerializeField] private List<UISprite> licenseAirplaneNextList;
    [SerializeField] private UISprite licenseLetterBackgroundNext;
    [SerializeField] private UILabel licenseLetterNext;
    [SerializeField] private UILabel licenseNextPoints;
    [SerializeField] private UILabel licenseNextPointsValue;
    [SerializeField] private UILabel licenseNextPointsPoints;

    // Change License
    [SerializeField] private UILabel licenseScrollPosition;
    [SerializeField] private UILabel licenseBuyPrice;
    [SerializeField] private UILabel licenseBuyPriceThaiLeft;
    [SerializeField] private UILabel licenseBuyPriceThaiRight;
    [SerializeField] private UISprite licenseBuyButtonSkin;
    [SerializeField] private UIButton licenseBuyButton;
    [SerializeField] private UIButton licensePlayButton;
    /// <summary>
    /// These are localization keys and tints for the buy and play states of the license button;
    /// this class only exposes them and applies none of them itself.
    /// </summary>
    [SerializeField] private string licenseBuyDescriptionKey;
    [SerializeField] private string licensePlayDescriptionKey;
    [SerializeField] private Color buyLicenseButtonColor;
    [SerializeField] private Color playLicenseButtonColor;

    // Phase License
    [SerializeField] private string licenseIconToUnlockKey;
    [SerializeField] private string licenseIconActiveKey;
    /// <summary>
    /// Unity stores the Inspector value under this field name, so renaming licenseIconWatingKey
    /// drops the key already assigned in scenes and prefabs unless the old name is carried over.
    /// </summary>
    [SerializeField] private string licenseIconWatingKey;

    // Common Components
    [SerializeField] private UIButton forwardButton;
    [SerializeField] private UIButton backwardButton;
    /// <summary>
    /// This field may be left unassigned, because ResetUI checks it for null before hiding it.
    /// </summary>
    [SerializeField] private GameObject loadingGUI;


    /// <summary>
    /// GetLocalizationKeyFromDriverClass searches this list front to back, so when two entries
    /// share a driver class the earlier one wins.
    /// </summary>
    [SerializeField] private List<DriverClassLocalizationSet> driverClassLocalizationSets;	
    
    /// <summary>
    /// ResetUI deactivates every sprite in this list; an empty slot in the list makes that loop
    /// throw.
    /// </summary>
    [SerializeField] private List<UISprite> profileRankSprites;
    /// <summary>
    /// Each entry pairs a rank with the sprites to show for it; SetupRankSprite activates the
    /// sprites of the first entry whose rankSet matches.
    /// </summary>
    [SerializeField] private List<RankSpriteConfigs> rankSpriteConfigs;

    /// <summary>
    /// This is the one label this class writes itself, in SetupPhoto, and it is used there without
    /// a null check.
    /// </summary>
    [SerializeField] private UILabel starsToNextRankLabel;

    #endregion	

    #region Getters

    // Level
    public UILabel ClassStatusLabel
    {
        get { return classStatusLabel; }
    }
    public UILabel PointsStatusLabel {
        get { return pointsStatusLabel; }
    }
    public UILabel StarsStatusLabel {
        get { return starsStatusLabel; }
    }

    // Statistics

    public UILabel FlightTotalTimeLabel{
        get { return flightTotalTimeLabel; }
    }
    public UILabel MissionsTotalLabel{
        get { return missionsTotalLabel; }
    }
    public UILabel MissionsPassedLabel{
        get { return missionsPassedLabel; }
    }
    public UILabel MissionsFailedLabel {
        get { return missionsFailedLabel; }
    }
    public UILabel UnlockedPacksLabel {
        get { return unlockedPacksLabel; }
    }
    public UILabel PassengersSavedLabel {
        get { return passengersSavedLabel; }
    }

    // Licenses
    // Selected
    public UISprite LicenseBackground {
        get { return licenseBackground; }
    }
    /// <summary>
    /// The list getters return the serialized lists themselves, so a caller that adds or removes
    /// items changes this component's lists.
    /// </summary>
    public List<UISprite> LicenseAirplaneList {
        get { return licenseAirplaneList; }
    }
    public UILabel LicenseLetterSelected {
        get { return licenseLetterSelected; }
    }
    public UILabel LicenseSelectedAirplaneName {
        get { return licenseSelectedAirplaneName; }
    }
    public List<UILabel> LicenseSelectedPassengers {
        get { return licenseSelectedPassengers; }
    }
    public UILabel LicenseSelectedPassengersValue {
        get { return licenseSelectedPassengersValue; }
    }
    public List<UILabel> LicenseSelectedPointsRemaining {
        get { return licenseSelectedPointsRemaining; }
    }
    public UILabel LicenseSelectedPointsRemainingValue {
        get { return licenseSelectedPointsRemainingValue; }
    }

    // Next
    public List<UISprite> LicenseAirplaneNextList {
        get { return licenseAirplaneNextList; }
    }
    public UISprite LicenseLetterBackgroundNext {
        get { return licenseLetterBackgroundNext; }
    }
    public UILabel LicenseLetterNext {
        get { return licenseLetterNext; }
    }
    public UILabel LicenseNextPoints {
        get { return licenseNextPoints; }
    }
    public UILabel LicenseNextPointsValue {
        get { return licenseNextPointsValue; }
    }
    public UILabel LicenseNextPointsPoints {
        get { return licenseNextPointsPoints; }
    }
    // Change License
    public UILabel LicenseScrollPosition {
        get { return licenseScrollPosition; }
    }
    public UILabel LicenseBuyPrice {
        get { return licenseBuyPrice; }
    }
    public UILabel LicenseBuyPriceThaiLeft {
        get { return licenseBuyPriceThaiLeft; }
    }
    public UILabel LicenseBuyPriceThaiRight {
        get { return licenseBuyPriceThaiRight; }
    }
    public UISprite LicenseBuyButtonSkin {
        get { return licenseBuyButtonSkin; }
    }
    public UIButton LicenseBuyButton {
        get { return licenseBuyButton; }
    }
    public UIButton LicensePlayButton {
        get { return licensePlayButton; }
    }
    public string LicenseBuyDescriptionKey {
        get { return licenseBuyDescriptionKey; }
    }
    public string LicensePlayDescriptionKey {
        get { return licensePlayDescriptionKey; }
    }
    public Color BuyLicenseButtonColor {
        get { return buyLicenseButtonColor; }
    }
    public Color PlayLicenseButtonColor {
        get { return playLicenseButtonColor; }
    }

    // Phase
    public string LicenseIconToUnlockKey {
        get { return licenseIconToUnlockKey; }
    }
    public string LicenseIconActiveKey {
        get { return licenseIconActiveKey; }
    }
    public string LicenseIconWatingKey {
        get { return licenseIconWatingKey; }
    }

    // Common Components
    public UIButton ForwardButton {
        get { return forwardButton; }
    }
    public UIButton BackwardButton {
        get { return backwardButton; }
    }
    public GameObject LoadingGUI {
        get { return loadingGUI; }
    }
    public UILabel StarsToNextRankLabel {
        get { return starsToNextRankLabel; }
    }

    #endregion

    #region Behaviour Functions

    /// <summary>
    /// Returns the screen to a blank state before a rank is shown by switching off the loading
    /// object and all profile rank sprites.
    /// </summary>
    public void ResetUI ()
    {
        if (loadingGUI != null)
            loadingGUI.SetActive (false);

        foreach (UISprite sprite in profileRankSprites)
            sprite.gameObject.SetActive (false);
    }

    /// <summary>
    /// Loops over GameConstants.MainConstants.RankConfigs and stops at the first entry whose
    /// rankSet equals rank; that match both triggers the sprite setup and supplies the label text.
    /// </summary>
    public void SetupPhoto(DriverClassSet rank) {
        RankConfigs rankItem = null;
        foreach(var item in GameConstants.MainConstants.RankConfigs) {
            if (item.rankSet.Equals(rank)) {
                // Sprites are set up only for ranks listed in RankConfigs, so a rank present in
                // rankSpriteConfigs but missing from that table shows no sprite.
                SetupRankSprite(rank);
                rankItem = item;
                break;
            }
        }

        // With no matching entry, the label keeps whatever text it had before.
        if (rankItem == null)
            return;
        
        // nextRankStars is copied to the label as it is, without any formatting.
        starsToNextRankLabel.text = rankItem.nextRankStars;
    }

    /// <summary>
    /// Switches on every sprite of the first config that matches rank and then returns. Sprites of
    /// other ranks are left as they were, and a rank with no match changes nothing.
    /// </summary>
    public void SetupRankSprite(DriverClassSet rank) {
        foreach (var item in rankSpriteConfigs)
            if (item.rankSet.Equals(rank)) {
                foreach (UISprite sprite in item.rankUI) {
                    sprite.gameObject.SetActive(true);
                }
                return;
            }
    }

    /// <summary>
    /// Does a linear lookup and returns the first matching key, or null when the class has no
    /// entry. ReleaseNotesUIController passes this result straight to
    /// LocalizationUtilities.GetLocalizedString without checking it.
    /// </summary>
    public string GetLocalizationKeyFromDriverClass (DriverClassSet driverClassSet)
    {
        foreach (var entry in driverClassLocalizationSets)
            if (entry.driverClassSet.Equals (driverClassSet))
                return entry.driverClassKey;
        return null;
    }

    #endregion
}
