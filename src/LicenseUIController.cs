/*
 * Holds the license screen's widgets and forwards its three button clicks as events. Its fields
 * are wired in the inspector and exposed through getters, so other code can fill in titles,
 * ratings, airplane sprites and the locked or unlocked layout. Only LabelLicenseTitle also has a
 * setter. Each click handler just raises its event with this controller, so what OK, Later and
 * Play do is decided entirely by the listeners.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Controls license UI.
/// </summary>
public class LicenseUIController : MonoBehaviour {

    #region Events

    /// <summary>
    /// Raised by the OK, Later and Play handlers below; each passes only this controller as the
    /// argument.
    /// </summary>
    public event Action<LicenseUIController> OKButtonDidPress;

    public event Action<LicenseUIController> LaterButtonDidPress;

    public event Action<LicenseUIController> PlayButtonDidPress;
    #endregion

    #region Fields
    [SerializeField]
    private GameObject licenseUIRoot;

    [SerializeField]
    private UISprite spriteLicense;

    /// <summary>
    /// These two sprite lists are set in the inspector. Their getters return the list objects
    /// themselves, so callers can change what the lists contain.
    /// </summary>
    [SerializeField]
    private List<UISprite> spriteAirplaneList;

    [SerializeField]
    private List<UISprite> spriteAirplaneNextList;

    /// <summary>
    /// This and the following labels hold the points title, the big and small rating, the points
    /// number and the locked title, all filled by other code through the matching getters.
    /// </summary>
    [SerializeField]
    private UILabel labelTitlePointsText;

    [SerializeField]
    private UILabel labelLicenseRatingBig;

    [SerializeField]
    private UILabel labelLicenseRatingSmall;

    [SerializeField]
    private UILabel labelTitlePointsNumber;

    [SerializeField]
    private UILabel labelTitleLocked;

    [SerializeField]
    private UIButton btnPlay;

    [SerializeField]
    private UIButton btnLater;

    [SerializeField]
    private GameObject containerTextLocked;

    [SerializeField]
    private UILabel labelTextLockedPoints;

    [SerializeField]
    private UILabel labelTitleUnlocked;

    [SerializeField]
    private UIButton btnOK;

    [SerializeField]
    private UILabel labelScope;

    [SerializeField]
    private UILabel labelPassengersNumber;

    [SerializeField]
    private UILabel labelAirplaneName;

    [SerializeField]
    private UILabel labelPointsAreAvailable;

    [SerializeField]
    private UILabel labelLicenseTitle;

    /// <summary>
    /// These three strings are set in the inspector and read only through their getters; this class
    /// never uses them itself.
    /// </summary>
    [SerializeField]
    private string labelLicenseTitleUnlockedKey;

    [SerializeField]
    private string labelLicenseTitleLockedKey;

    [SerializeField]
    private string labelLicensePointsLockedKey;

    /// <summary>
    /// These widgets are exposed through UnlockedPosition, LockedPosition and LicenseContainer;
    /// this class never moves or resizes anything itself.
    /// </summary>
    [SerializeField]
    private UIWidget unlockedPosition;

    [SerializeField]
    private UIWidget lockedPosition;

    [SerializeField]
    private UIWidget licenseContainer;
    #endregion

    #region Properties
    public GameObject LicenseUIRoot {
        get {
            return licenseUIRoot;
        }
    }

    public UISprite SpriteLicense {
        get {
            return spriteLicense;
        }
    }

    public List<UISprite> SpriteAirplaneList {
        get {
            return spriteAirplaneList;
        }
    }

    public List<UISprite> SpriteAirplaneNextList {
        get {
            return spriteAirplaneNextList;
        }
    }

    public UILabel LabelTitlePointsText {
        get {
            return labelTitlePointsText;
        }
    }

    public UILabel LabelLicenseRatingBig {
        get {
            return labelLicenseRatingBig;
        }
    }

    public UILabel LabelLicenseRatingSmall {
        get {
            return labelLicenseRatingSmall;
        }
    }

    public UILabel LabelTitlePointsNumber {
        get {
            return labelTitlePointsNumber;
        }
    }

    public UILabel LabelTitleLocked {
        get {
            return labelTitleLocked;
        }
    }

    public UIButton BtnPlay {
        get {
            return btnPlay;
        }
    }

    public UIButton BtnLater {
        get {
            return btnLater;
        }
    }

    public GameObject ContainerTextLocked {
        get {
            return containerTextLocked;
        }
    }

    public UILabel LabelTextLockedPoints {
        get {
            return labelTextLockedPoints;
        }
    }

    public UILabel LabelTitleUnlocked {
        get {
            return labelTitleUnlocked;
        }
    }

    public UIButton BtnOK {
        get {
            return btnOK;
        }
    }

    public UILabel LabelScope {
        get {
            return labelScope;
        }
    }

    public UILabel LabelPassengersNumber {
        get {
            return labelPassengersNumber;
        }
    }

    public UILabel LabelAirplaneName {
        get {
            return labelAirplaneName;
        }
    }

    public UILabel LabelPointsAreAvailable {
        get {
            return labelPointsAreAvailable;
        }
    }

    /// <summary>
    /// The only property with a setter, so callers can replace the title label reference itself,
    /// not just its text.
    /// </summary>
    public UILabel LabelLicenseTitle {
        get {
            return labelLicenseTitle;
        }

        set {
            labelLicenseTitle = value;
        }
    }

    public string LabelLicenseTitleUnlockedKey {
        get {
            return labelLicenseTitleUnlockedKey;
        }
    }

    public string LabelLicenseTitleLockedKey {
        get {
            return labelLicenseTitleLockedKey;
        }
    }

    public string LabelLicensePointsLockedKey {
        get {
            return labelLicensePointsLockedKey;
        }
    }

    public UIWidget UnlockedPosition {
        get {
            return unlockedPosition;
        }
    }

    public UIWidget LockedPosition {
        get {
            return lockedPosition;
        }
    }

    public UIWidget LicenseContainer {
        get {
            return licenseContainer;
        }
    }
    #endregion

    #region UIControls

    /// <summary>
    /// Each handler raises its event through EventUtilities.NotifyAction with this controller as
    /// the only argument. Nothing else happens here, so any change of screen or state belongs to
    /// the listeners.
    /// </summary>
    public void OnOKButtonPress() {
        EventUtilities.NotifyAction(OKButtonDidPress, this);
    }

    public void OnLaterButtonPress() {
        EventUtilities.NotifyAction(LaterButtonDidPress, this);
    }

    public void OnPlayButtonPress() {
        EventUtilities.NotifyAction(PlayButtonDidPress, this);
    }
    #endregion

}
