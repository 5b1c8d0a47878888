/*
 * Fills one mission slot in the mission grid from the mission at its index in
 * MissionBuildingController's list. RefreshSlot is the entry point: it stops the flash tween, then
 * fills the slot either as empty or with destination, license and weather details, then the status
 * label, the alert sprites and an optional flash. The Mission property re-reads the global list on
 * every access, so each step sees the current mission at that index. ConfigurePopulatedSlot must
 * run before ConfigureAlertSprites, because it copies the mission's difficulty into
 * difficultyLevel, which the alert step reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionSlotUIController : MonoBehaviour
{
    [SerializeField]
    private UILabel destination;

    [SerializeField]
    private List<UISprite> iconLicenseList;

    [SerializeField]
    private UISprite iconLicenseLetter;

    [SerializeField]
    private UILabel iconLicenseLabel;

    [SerializeField]
    private UISprite iconWeather;

    [SerializeField]
    private UILabel status;

    [SerializeField]
    private UILabel statusMayday;

    [SerializeField]
    private UIButton playMission;



    [SerializeField]
    private MissionUIIndex missionUIIndex;

    [SerializeField]
    private List<UISprite> alertSprites;


    private MissionPackConfigs missionPackConfigs;

    [SerializeField]
    private TweenColor flashTweener;

    private MissionGridUIController missionGrid;

    /// <summary>
    /// -1 means no mission is bound, so Mission returns null and RefreshSlot only rewinds the flash
    /// tween.
    /// </summary>
    private int missionIndex = -1;

    /// <summary>
    /// Set only for populated slots or through the DifficultyLevel setter, so an empty slot keeps
    /// whatever value it held before.
    /// </summary>
    DifficultyLevelSet difficultyLevel = DifficultyLevelSet.Easy;



    public UILabel Destination
    {
        get { return destination; }
    }

    public List<UISprite> IconLicenseList
    {
        get { return this.iconLicenseList; }
    }

    public UISprite IconLicenseLetter
    {
        get { return this.iconLicenseLetter; }
    }

    public UILabel IconLicenseLabel
    {
        get { return this.iconLicenseLabel; }
    }

    public UISprite IconWeather
    {
        get { return this.iconWeather; }
    }

    public UILabel Status
    {
        get { return this.status; }
    }

    public UILabel StatusMayday
    {
        get { return this.statusMayday; }
    }


    public UIButton PlayMission
    {
        get { return this.playMission; }
    }



    public MissionPackConfigs MissionPackConfigs
    {
        get { return this.missionPackConfigs; }
        set { this.missionPackConfigs = value; }
    }

    /// <summary>
    /// The setter also writes the index into the MissionUIIndex component, so missionUIIndex must
    /// be assigned in the inspector.
    /// </summary>
    public int MissionIndex
    {
        get { return this.missionIndex; }
        set
        {
            this.missionIndex = value;
            this.missionUIIndex.Index = this.missionIndex;
        }
    }

    /// <summary>
    /// Returns null for any index outside the list, for example index 5 when the list holds 5
    /// missions, or the default -1.
    /// </summary>
    public MissionConfigs Mission
    {
        get
        {
            List<MissionConfigs> missions = MissionBuildingController.MainController.Missions;
            if (this.missionIndex < 0 || missions.Count <= this.missionIndex)
            {
                return null;
            }
            return missions[this.missionIndex];
        }
    }

    public DifficultyLevelSet DifficultyLevel
    {
        get { return difficultyLevel; }
        set { this.difficultyLevel = value; }
    }

    /// <summary>
    /// Looked up in the scene on first use and cached; if no grid exists the field stays null and
    /// the search repeats on the next access.
    /// </summary>
    private MissionGridUIController MissionGrid
    {
        get
        {
            if (this.missionGrid == null)
            {
                this.missionGrid = FindObjectOfType<MissionGridUIController>();
            }
            return this.missionGrid;
        }
    }



    /// <summary>
    /// Rewinding the tween first means slots that no longer flash go back to the tween's starting
    /// state.
    /// </summary>
    public void RefreshSlot()
    {
        flashTweener.ResetToBeginning();

        if (this.Mission == null)
        {
            return;
        }

        if (this.Mission.Status.Equals(MissionStatusSet.Empty))
        {
            this.ConfigureEmptySlot();
        }
        else
        {
            this.ConfigurePopulatedSlot();
        }

        this.ConfigureMissionStatus();
        this.ConfigureAlertSprites();
        this.FlashSlotIfNeeded();
    }

    /// <summary>
    /// Clears every detail so a slot reused from an earlier mission shows nothing stale.
    /// </summary>
    private void ConfigureEmptySlot()
    {
        this.destination.text = string.Empty;
        foreach (UISprite sprite in this.iconLicenseList)
        {
            sprite.alpha = 0f;
        }
        this.iconLicenseLetter.enabled = false;
        this.iconLicenseLabel.text = string.Empty;
        this.iconWeather.spriteName = string.Empty;
    }

    private void ConfigurePopulatedSlot()
    {
        this.destination.text = string.IsNullOrEmpty(this.Mission.DepartureCityName)
            ? this.Mission.DepartureCityName
            : Localization.Get(this.Mission.DepartureCityName);

        LicenseConfigs assignedLicenseConfigs = PlayerStatisticsController.MainController.GetLicenseConfigsFromSet(this.Mission.LicenseSet);
        // A sprite stays visible only if its spriteName equals the license's icon name, so at most
        // the matching icons are shown.
        foreach (UISprite sprite in this.iconLicenseList)
        {
            string iconToEnable = assignedLicenseConfigs.licenseIconName;
            bool isTargetSpriteIcon = sprite.spriteName.Equals(iconToEnable);
            sprite.alpha = isTargetSpriteIcon
                ? 1f
                : 0f;
        }
        this.iconLicenseLetter.enabled = true;
        string letterOnLabel = assignedLicenseConfigs.letterKey;
        LocalizationUtilities.LocalizeLabel(this.iconLicenseLabel, letterOnLabel);

        // The weather set name is turned into a sprite name by the grid controller.
        this.iconWeather.spriteName = this.MissionGrid.GetWeatherIconFromSetName(this.Mission.Weather.WeatherIconSetName);
        this.difficultyLevel = this.Mission.DifficultyLevelSet;
    }

    /// <summary>
    /// Needs at least three alert sprites; with fewer the step is skipped and the sprites keep
    /// their state.
    /// </summary>
    private void ConfigureAlertSprites()
    {
        if (this.alertSprites.Count < 3)
        {
            return;
        }
        bool mayday = this.Mission.Status.Equals(MissionStatusSet.Mayday);
        bool maydayOver = this.Mission.Status.Equals(MissionStatusSet.MaydayOver);
        for (int i = 0; i < 3; i++)
        {
            // Only for Mayday or MaydayOver, the sprite at the difficulty's integer value minus
            // one is enabled; for example a value of 2 enables index 1 and hides the other two.
            bool enable = (mayday || maydayOver) && i == ((int)this.difficultyLevel - 1);
            this.alertSprites[i].gameObject.SetActive(enable);
        }
    }

    /// <summary>
    /// Uses the first status config whose missionStatusSet matches; if none matches, the labels and
    /// play button keep their previous state.
    /// </summary>
    private void ConfigureMissionStatus()
    {
        List<MissionStatusConfigsSet> missionStatuses = GameConstants.MainConstants.MissionStatusConfigsSets;
        foreach (MissionStatusConfigsSet status in missionStatuses)
        {
            if (status.missionStatusSet.Equals(this.Mission.Status))
            {
                bool mayday = this.Mission.Status.Equals(MissionStatusSet.Mayday);
                bool maydayOver = this.Mission.Status.Equals(MissionStatusSet.MaydayOver);
                bool maydayMission = mayday || maydayOver;
                // Mayday missions use the separate mayday label, and only one of the two labels is
                // active afterwards, though the color is always applied to the normal label.
                LocalizationUtilities.LocalizeLabel(maydayMission ? this.statusMayday : this.status, status.statusKey);
                this.statusMayday.gameObject.SetActive(maydayMission);
                this.status.gameObject.SetActive(!maydayMission);
                this.status.color = status.statusColor;
                // The play button is shown only when the status config marks the mission as
                // active.
                this.playMission.gameObject.SetActive(status.isActiveMission);
                break;
            }
        }
    }

    private void FlashSlotIfNeeded()
    {
        // Flashes for Mayday, Completed and Failed; MaydayOver does not flash.
        bool flash = this.Mission.Status.Equals(MissionStatusSet.Mayday) ||
            this.Mission.Status.Equals(MissionStatusSet.Completed) ||
                this.Mission.Status.Equals(MissionStatusSet.Failed);
        if (!flash)
        {
            return;
        }

        this.flashTweener.ResetToBeginning();
        this.flashTweener.PlayForward();
    }
}
