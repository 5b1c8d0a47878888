/*
 * Acts as the hub of a paged debug panel. It holds the panel's root objects, labels, buttons and
 * slider controllers, exposes them to other code as read-only properties, and turns button presses
 * into events. SetupUI shows the page at pageIndex and then initializes every slider. NextPage and
 * PrevPage cycle through pageList with wrap-around, and each move leaves one listed page active
 * and the page label in step. The press handlers keep no state; each one forwards to a single
 * event, so whatever a press does is decided by the subscribers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The serialized references below are expected to be assigned in the inspector. None of the
/// methods here check them for null before use.
/// </summary>
public class DebugUIController : GameplayComponent
{
	#region Properties.
	/// <summary>
	/// Each event passes this controller as its only argument, so a handler can reach the labels
	/// and sliders through the properties below. Each of the fifteen events is raised from the one
	/// matching On...Pressed method further down.
	/// </summary>
	public event Action<DebugUIController> DebugButtonDidPress;
	public event Action<DebugUIController> BackButtonDidPress;
	public event Action<DebugUIController> ReloadButtonDidPress;
	/// <summary>
	/// The six camera position events and the six look-at events cover the same six directions.
	/// Which way each one moves anything is up to the subscriber.
	/// </summary>
	public event Action<DebugUIController> CameraPositionUpButtonDidPress;
	public event Action<DebugUIController> CameraPositionDownButtonDidPress;
	public event Action<DebugUIController> CameraPositionLeftButtonDidPress;
	public event Action<DebugUIController> CameraPositionRightButtonDidPress;
	public event Action<DebugUIController> CameraPositionForwardButtonDidPress;
	public event Action<DebugUIController> CameraPositionBackwardButtonDidPress;
	public event Action<DebugUIController> CameraLookatUpButtonDidPress;
	public event Action<DebugUIController> CameraLookatDownButtonDidPress;
	public event Action<DebugUIController> CameraLookatLeftButtonDidPress;
	public event Action<DebugUIController> CameraLookatRightButtonDidPress;
	public event Action<DebugUIController> CameraLookatForwardButtonDidPress;
	public event Action<DebugUIController> CameraLookatBackwardButtonDidPress;

	/// <summary>
	/// These accessors have getters only, so code outside the class can read the inspector-assigned
	/// references but cannot replace them.
	/// </summary>
	public GameObject DebugRoot
	{
		get { return this.debugRoot; }
	}

	/// <summary>
	/// This class never activates or hides debugRoot or aircraftRoot itself, unlike the pages in
	/// pageList. Any showing or hiding of these roots happens in code that reads these properties.
	/// </summary>
	public GameObject AircraftRoot
	{
		get { return this.aircraftRoot; }
	}

	public UIButton DebugButton
	{
		get { return this.debugButton; }
	}

	public UIButton CheatButton
	{
		get { return this.cheatButton; }
	}

	/// <summary>
	/// Nothing in this class writes this label. Any title it shows comes from code holding this
	/// controller.
	/// </summary>
	public UILabel FogColorTitle 
	{
		get { return this.fogColorTitle; }
	}

	/// <summary>
	/// Nothing in this class writes these six coordinate labels either. Any text they show comes
	/// from code holding this controller, such as a handler of the camera events.
	/// </summary>
	public UILabel CameraPositionLabelX 
	{
		get { return this.cameraPositionLabelX; }
	}

	public UILabel CameraPositionLabelY 
	{
		get { return this.cameraPositionLabelY; }
	}

	public UILabel CameraPositionLabelZ 
	{
		get { return this.cameraPositionLabelZ; }
	}

	public UILabel CameraLookatLabelX 
	{
		get { return this.cameraLookatLabelX; }
	}

	public UILabel CameraLookatLabelY 
	{
		get { return this.cameraLookatLabelY; }
	}

	public UILabel CameraLookatLabelZ 
	{
		get { return this.cameraLookatLabelZ; }
	}
		
	/// <summary>
	/// Each slider property returns the same object that SetupControllers initializes. Reading
	/// CurrentValue on it gives the value last set by its slider or its +/- buttons, clamped to
	/// that slider's range.
	/// </summary>
	public DebugUISliderController AircraftController
	{
		get { return this.aircraftController; }
	}

	public DebugUISliderController ScenarioController
	{
		get { return this.scenarioController; }
	}

	public DebugUISliderController RunwayController
	{
		get { return this.runwayController; }
	}
		
	public DebugUISliderController GlidepathController
	{
		get { return this.glidepathController; }
	}

	public DebugUISliderController EngineCooldownController 
	{
		get { return this.engineCooldownController; }
	}

	public DebugUISliderController EngineAngleController 
	{
		get { return this.engineAngleController; }
	}

	public DebugUISliderController FlapsFailureController 
	{
		get { return this.flapsFailureController; }
	}

	public DebugUISliderController PitchFailureController 
	{
		get { return this.pitchFailureController; }
	}

	public DebugUISliderController RollFailureController 
	{
		get { return this.rollFailureController; }
	}

	public DebugUISliderController AltitudeFailureController 
	{
		get { return this.altitudeFailureController; }
	}

	public DebugUISliderController WindFailureController 
	{
		get { return this.windFailureController; }
	}

	public DebugUISliderController PathFailureDurationController 
	{
		get { return this.pathFailureDurationController; }
	}

	public DebugUISliderController PathFailureTriggerController 
	{
		get { return this.pathFailureTriggerController; }
	}

	public DebugUISliderController FogDensityController 
	{
		get { return this.fogDensityController; }
	}

	public DebugUISliderController FogStartDistanceController {
		get { return this.fogStartDistanceController; }
	}

	public DebugUISliderController FogEndDistanceController {
		get { return this.fogEndDistanceController; }
	}

	public DebugUISliderController RainDensityController 
	{
		get { return this.rainDensityController; }
	}

	public DebugUISliderController FogColorRController 
	{
		get { return this.fogColorRController; }
	}

	public DebugUISliderController FogColorGController 
	{
		get { return this.fogColorGController; }
	}

	public DebugUISliderController FogColorBController 
	{
		get { return this.fogColorBController; }
	}

	public DebugUISliderController GearFailureController 
	{
		get { return this.gearFailureController; }
	}

	public DebugUISliderController SkyDomeController 
	{
		get { return this.skyDomeController; }
	}

	public DebugUISliderController TurbulenceDelayController 
	{
		get { return this.turbulenceDelayController; }
	}

	public DebugUISliderController TurbulenceDurationController 
	{
		get { return this.turbulenceDurationController; }
	}

	public DebugUISliderController TurbulenceMinimumIntensityController 
	{
		get { return this.turbulenceMinimumIntensityController; }
	}

	public DebugUISliderController TurbulenceMaximumIntensityController 
	{
		get { return this.turbulenceMaximumIntensityController; }
	}

	public DebugUISliderController WindIntensityController 
	{
		get { return this.windIntensityController; }
	}

	public DebugUISliderController WindZoneBottomController 
	{
		get { return this.windZoneBottomController; }
	}

	public DebugUISliderController WindZoneTopController 
	{
		get { return this.windZoneTopController; }
	}

	public DebugUISliderController JerkFactorController
	{
		get { return this.jerkFactorController; }
	}

	public DebugUISliderController TimeToIncreaseController
	{
		get { return this.timeToIncreaseController; }
	}

	public DebugUISliderController TimeToCalmDownController
	{
		get { return this.timeToCalmDownController; }
	}

	public DebugUISliderController UpDownController
	{
		get { return this.upDownController; }
	}

	public DebugUISliderController LeftRightController
	{
		get { return this.leftRightController; }
	}

	public DebugUISliderController RotationXSmoothTimeController
	{
		get { return this.rotationXSmoothTimeController; }
	}

	public DebugUISliderController RotationYSmoothTimeController
	{
		get { return this.rotationYSmoothTimeController; }
	}

	public DebugUISliderController RotationZSmoothTimeController
	{
		get { return this.rotationZSmoothTimeController; }
	}

	public DebugUISliderController DistanceTakeoffController 
	{
		get { return this.distanceTakeoffController; }
	}

	public DebugUISliderController DistanceLandingController 
	{
		get { return this.distanceLandingController; }
	}
		
	public DebugUISliderController DistanceMaxController 
	{
		get { return this.distanceMaxController; }
	}

	public DebugUISliderController DistanceManualController 
	{
		get { return this.distanceManualController; }
	}

	public DebugUISliderController DistanceManualMaxController 
	{
		get { return this.distanceManualMaxController; }
	}

	public DebugUISliderController DistanceIncrementController 
	{
		get { return this.distanceIncrementController; }
	}

	public DebugUISliderController RotationManualController 
	{
		get { return this.rotationManualController; }
	}

	public DebugUISliderController AccelerometerScaleXController
	{
		get { return this.accelerometerScaleXController; }
	}

	public DebugUISliderController AccelerometerScaleYController
	{
		get { return this.accelerometerScaleYController; }
	}

	public DebugUISliderController LookAheadVerticalMinController
	{
		get { return this.lookAheadVerticalMinController; }
	}

	public DebugUISliderController LookAheadHorizontalMinController
	{
		get { return this.lookAheadHorizontalMinController; }
	}

	public DebugUISliderController LookAheadVerticalMaxController
	{
		get { return this.lookAheadVerticalMaxController; }
	}

	public DebugUISliderController LookAheadHorizontalMaxController
	{
		get { return this.lookAheadHorizontalMaxController; }
	}

	public DebugUISliderController MassController
	{
		get { return this.massController; }
	}

	public DebugUISliderController EngineForceController
	{
		get { return this.engineForceController; }
	}

	public DebugUISliderController BrakesController
	{
		get { return this.brakesController; }
	}

	public DebugUISliderController MaxReverseController
	{
		get { return this.maxReverseController; }
	}

	public DebugUISliderController ReverseIncrementController
	{
		get { return this.reverseIncrementController; }
	}

	public DebugUISliderController SpeedMassMultiplierController
	{
		get { return this.speedMassMultiplierController; }
	}

	public DebugUISliderController PreLandingTimeController
	{
		get { return this.preLandingTimeController; }
	}

	public DebugUISliderController PreLandingMassMultiplierController
	{
		get { return this.preLandingMassMultiplierController; }
	}

	public DebugUISliderController FlapsFailureMassMultiplierController
	{
		get { return this.flapsFailureMassMultiplierController; }
	}

	public DebugUISliderController StallMassThresholdController
	{
		get { return this.stallMassThresholdController; }
	}

	public DebugUISliderController SpeedMassMinThresholdController
	{
		get { return this.speedMassMinThresholdController; }
	}

	public DebugUISliderController SpeedMassMaxThresholdController
	{
		get { return this.speedMassMaxThresholdController; }
	}

	public DebugUISliderController LiftFactorController
	{
		get { return this.liftFactorController; }
	}

	public DebugUISliderController EngineSteerFactorController
	{
		get { return this.engineSteerFactorController; }
	}

	#endregion

	#region Fields.
	// General
	[SerializeField] private GameObject debugRoot;
	[SerializeField] private GameObject aircraftRoot;

	// Buttons
	[SerializeField] private UIButton debugButton;
	[SerializeField] private UIButton cheatButton;

	// Pages
	[SerializeField] private List<GameObject> pageList;
	/// <summary>
	/// This label shows "current/total" with a one-based current page, for example "2/5" when
	/// pageIndex is 1 and pageList holds five pages. UpdatePage rewrites it on every call.
	/// </summary>
	[SerializeField] private UILabel labelPageNum;

	// Sliders collection

	// Aircraft
	[SerializeField] private UILabel fogColorTitle;

	[SerializeField] private UILabel cameraPositionLabelX;
	[SerializeField] private UILabel cameraPositionLabelY;
	[SerializeField] private UILabel cameraPositionLabelZ;
	[SerializeField] private UILabel cameraLookatLabelX;
	[SerializeField] private UILabel cameraLookatLabelY;
	[SerializeField] private UILabel cameraLookatLabelZ;

	/// <summary>
	/// Every slider controller listed here gets SetupSlider in SetupControllers, in this same
	/// order. A new slider needs a field here, a property above and a line in SetupControllers
	/// before this class initializes it.
	/// </summary>
	[SerializeField] private DebugUISliderController aircraftController;
	[SerializeField] private DebugUISliderController scenarioController;
	[SerializeField] private DebugUISliderController runwayController;
	[SerializeField] private DebugUISliderController glidepathController;
	[SerializeField] private DebugUISliderController engineCooldownController;
	[SerializeField] private DebugUISliderController engineAngleController;
	[SerializeField] private DebugUISliderController flapsFailureController;
	[SerializeField] private DebugUISliderController pitchFailureController;
	[SerializeField] private DebugUISliderController rollFailureController;
	[SerializeField] private DebugUISliderController altitudeFailureController;
	[SerializeField] private DebugUISliderController windFailureController;
	[SerializeField] private DebugUISliderController pathFailureDurationController;
	[SerializeField] private DebugUISliderController pathFailureTriggerController;
	[SerializeField] private DebugUISliderController fogDensityController;
	[SerializeField] private DebugUISliderController fogStartDistanceController;
	[SerializeField] private DebugUISliderController fogEndDistanceController;
	[SerializeField] private DebugUISliderController rainDensityController;
	[SerializeField] private DebugUISliderController fogColorRController;
	[SerializeField] private DebugUISliderController fogColorGController;
	[SerializeField] private DebugUISliderController fogColorBController;
	[SerializeField] private DebugUISliderController gearFailureController;
	[SerializeField] private DebugUISliderController skyDomeController;
	[SerializeField] private DebugUISliderController turbulenceDelayController;
	[SerializeField] private DebugUISliderController turbulenceDurationController;
	[SerializeField] private DebugUISliderController turbulenceMinimumIntensityController;
	[SerializeField] private DebugUISliderController turbulenceMaximumIntensityController;
	[SerializeField] private DebugUISliderController windIntensityController;
	[SerializeField] private DebugUISliderController windZoneBottomController;
	[SerializeField] private DebugUISliderController windZoneTopController;
	[SerializeField] private DebugUISliderController jerkFactorController;
	[SerializeField] private DebugUISliderController timeToIncreaseController;
	[SerializeField] private DebugUISliderController timeToCalmDownController;
	[SerializeField] private DebugUISliderController upDownController;
	[SerializeField] private DebugUISliderController leftRightController;
	[SerializeField] private DebugUISliderController rotationXSmoothTimeController;
	[SerializeField] private DebugUISliderController rotationYSmoothTimeController;
	[SerializeField] private DebugUISliderController rotationZSmoothTimeController;
	[SerializeField] private DebugUISliderController distanceTakeoffController;
	[SerializeField] private DebugUISliderController distanceLandingController;
	[SerializeField] private DebugUISliderController distanceMaxController;
	[SerializeField] private DebugUISliderController distanceManualController;
	[SerializeField] private DebugUISliderController distanceManualMaxController;
	[SerializeField] private DebugUISliderController distanceIncrementController;
	[SerializeField] private DebugUISliderController rotationManualController;
	[SerializeField] private DebugUISliderController accelerometerScaleXController;
	[SerializeField] private DebugUISliderController accelerometerScaleYController;
	[SerializeField] private DebugUISliderController lookAheadVerticalMinController;
	[SerializeField] private DebugUISliderController lookAheadHorizontalMinController;
	[SerializeField] private DebugUISliderController lookAheadVerticalMaxController;
	[SerializeField] private DebugUISliderController lookAheadHorizontalMaxController;
	[SerializeField] private DebugUISliderController massController;
	[SerializeField] private DebugUISliderController engineForceController;
	[SerializeField] private DebugUISliderController brakesController;
	[SerializeField] private DebugUISliderController maxReverseController;
	[SerializeField] private DebugUISliderController reverseIncrementController;
	[SerializeField] private DebugUISliderController speedMassMultiplierController;
	[SerializeField] private DebugUISliderController preLandingTimeController;
	[SerializeField] private DebugUISliderController preLandingMassMultiplierController;
	[SerializeField] private DebugUISliderController flapsFailureMassMultiplierController;
	[SerializeField] private DebugUISliderController stallMassThresholdController;
	[SerializeField] private DebugUISliderController speedMassMinThresholdController;
	[SerializeField] private DebugUISliderController speedMassMaxThresholdController;
	[SerializeField] private DebugUISliderController liftFactorController;
	[SerializeField] private DebugUISliderController engineSteerFactorController;

	// Controls
	[SerializeField] private UIButton backButton;
	[SerializeField] private UIButton reloadButton;
	[SerializeField] private UIButton upButton;
	[SerializeField] private UIButton downButton;
	[SerializeField] private UIButton leftButton;
	[SerializeField] private UIButton rightButton;
	[SerializeField] private UIButton backwardButton;
	[SerializeField] private UIButton forwardButton;

	// Vars
	private int pageIndex = 0;
	#endregion

	#region Public methods.
	/// <summary>
	/// Shows the current page and then pushes each slider's stored value to its labels. If no page
	/// change has happened yet, pageIndex is 0, so the first page appears labelled "1/N". Each
	/// SetupSlider ends in SetSliderValue, which hands SliderValueDidChange to
	/// EventUtilities.NotifyAction. That means handlers subscribed before this call can get one
	/// notification per slider, and handlers added afterwards miss it.
	/// </summary>
	public void SetupUI()
	{
		this.UpdatePage();
		this.SetupControllers();
	}

	/// <summary>
	/// Hides every active page and then shows the one at pageIndex, so afterwards it is the only
	/// active entry of pageList. Preconditions: pageList must be non-empty with no null entries,
	/// and pageIndex must lie in 0..Count-1, or the loop or the indexer throws. NextPage and
	/// PrevPage keep the index in that range.
	/// </summary>
	private void UpdatePage()
	{
		foreach(GameObject page in this.pageList)
		{
			// Pages that are already hidden are left alone, so SetActive(false) is only called on
			// pages that actually change.
			if(page.activeSelf)
			{
				page.SetActive(false);
			}
		}

		// This runs after the loop. If the target page was already active, it is switched off and
		// straight back on, so its components get OnDisable followed by OnEnable.
		this.pageList[this.pageIndex].SetActive(true);

		// For example, pageIndex 0 with 4 pages gives "1/4", and pageIndex 3 gives "4/4".
		this.labelPageNum.text = (this.pageIndex + 1).ToString() + "/" + this.pageList.Count.ToString();
	}

	/// <summary>
	/// Moves forward one page and wraps from the last page to the first. With 3 pages the index
	/// goes 0→1→2→0 and the label reads 1/3, 2/3, 3/3, 1/3. With a single page the index stays 0
	/// and the page is simply refreshed.
	/// </summary>
	public void NextPage()
	{
		if(this.pageIndex != this.pageList.Count - 1)
		{
			++this.pageIndex;
			this.UpdatePage();
		}
		else
		{
			this.pageIndex = 0;
			this.UpdatePage();
		}
	}

	/// <summary>
	/// Mirror of NextPage: from the first page it wraps to the last, so with 3 pages the index goes
	/// 0→2→1→0. Both branches end in UpdatePage, so the label is refreshed even when the index does
	/// not change.
	/// </summary>
	public void PrevPage()
	{
		if(this.pageIndex != 0)
		{
			--this.pageIndex;
			this.UpdatePage();
		}
		else
		{
			this.pageIndex = this.pageList.Count - 1;
			this.UpdatePage();
		}
	}

	/// <summary>
	/// Calls SetupSlider on all 64 slider fields in declaration order, which is also the order
	/// their change notifications go out. Some lines go through the public properties and others
	/// through the fields; both return the same reference, so the mix makes no difference. Each
	/// call rereads that slider's range and stored value. Calling this again after using the
	/// sliders' MinSliderValue or MaxSliderValue setters reapplies the new range, clamps the value
	/// and updates the labels.
	/// </summary>
	public void SetupControllers()
	{
		this.aircraftController.SetupSlider();
		this.scenarioController.SetupSlider();
		this.runwayController.SetupSlider();
		this.glidepathController.SetupSlider();
		this.engineCooldownController.SetupSlider();
		this.engineAngleController.SetupSlider();
		this.flapsFailureController.SetupSlider();
		this.pitchFailureController.SetupSlider();
		this.rollFailureController.SetupSlider();
		this.altitudeFailureController.SetupSlider();
		this.windFailureController.SetupSlider();
		this.pathFailureDurationController.SetupSlider();
		this.pathFailureTriggerController.SetupSlider();
		this.fogDensityController.SetupSlider();
		this.fogStartDistanceController.SetupSlider();
		this.fogEndDistanceController.SetupSlider();
		this.rainDensityController.SetupSlider();
		this.fogColorRController.SetupSlider();
		this.fogColorGController.SetupSlider();
		this.fogColorBController.SetupSlider();
		this.gearFailureController.SetupSlider();
		this.skyDomeController.SetupSlider();
		this.turbulenceDelayController.SetupSlider();
		this.turbulenceDurationController.SetupSlider();
		this.turbulenceMinimumIntensityController.SetupSlider();
		this.turbulenceMaximumIntensityController.SetupSlider();
		this.windIntensityController.SetupSlider();
		this.windZoneBottomController.SetupSlider();
		this.windZoneTopController.SetupSlider();
		this.jerkFactorController.SetupSlider();
		this.timeToIncreaseController.SetupSlider();
		this.timeToCalmDownController.SetupSlider();
		this.upDownController.SetupSlider();
		this.leftRightController.SetupSlider();
		this.rotationXSmoothTimeController.SetupSlider();
		this.rotationYSmoothTimeController.SetupSlider();
		this.rotationZSmoothTimeController.SetupSlider();
		this.DistanceTakeoffController.SetupSlider();
		this.DistanceLandingController.SetupSlider();
		this.DistanceMaxController.SetupSlider();
		this.DistanceManualController.SetupSlider();
		this.DistanceManualMaxController.SetupSlider();
		this.DistanceIncrementController.SetupSlider();
		this.RotationManualController.SetupSlider();
		this.AccelerometerScaleXController.SetupSlider();
		this.AccelerometerScaleYController.SetupSlider();
		this.LookAheadVerticalMinController.SetupSlider();
		this.LookAheadHorizontalMinController.SetupSlider();
		this.LookAheadVerticalMaxController.SetupSlider();
		this.LookAheadHorizontalMaxController.SetupSlider();
		this.MassController.SetupSlider();
		this.EngineForceController.SetupSlider();
		this.BrakesController.SetupSlider();
		this.MaxReverseController.SetupSlider();
		this.ReverseIncrementController.SetupSlider();
		this.SpeedMassMultiplierController.SetupSlider();
		this.PreLandingTimeController.SetupSlider();
		this.PreLandingMassMultiplierController.SetupSlider();
		this.FlapsFailureMassMultiplierController.SetupSlider();
		this.StallMassThresholdController.SetupSlider();
		this.SpeedMassMinThresholdController.SetupSlider();
		this.SpeedMassMaxThresholdController.SetupSlider();
		this.LiftFactorController.SetupSlider();
		this.EngineSteerFactorController.SetupSlider();
	}

	/// <summary>
	/// Each press handler raises only its own event, with this controller as sender. Since nothing
	/// is stored, pressing a button twice raises its event twice.
	/// </summary>
	public void OnDebugButtonPressed()
	{
		EventUtilities.NotifyAction(this.DebugButtonDidPress, this);
	}

	public void OnBackButtonPressed()
	{
		EventUtilities.NotifyAction(this.BackButtonDidPress, this);
	}

	public void OnReloadButtonPressed()
	{
		EventUtilities.NotifyAction(this.ReloadButtonDidPress, this);
	}

	/// <summary>
	/// The position handlers and the look-at handlers use the same six directions. Only the event
	/// they raise differs, so a subscriber must attach to the right family.
	/// </summary>
	public void OnCameraPositionUpButtonPressed()
	{
		EventUtilities.NotifyAction(this.CameraPositionUpButtonDidPress, this);
	}

	public void OnCameraPositionDownButtonPressed()
	{
		EventUtilities.NotifyAction(this.CameraPositionDownButtonDidPress, this);
	}

	public void OnCameraPositionLeftButtonPressed()
	{
		EventUtilities.NotifyAction(this.CameraPositionLeftButtonDidPress, this);
	}

	public void OnCameraPositionRightButtonPressed()
	{
		EventUtilities.NotifyAction(this.CameraPositionRightButtonDidPress, this);
	}

	public void OnCameraPositionForwardButtonPressed()
	{
		EventUtilities.NotifyAction(this.CameraPositionForwardButtonDidPress, this);
	}

	public void OnCameraPositionBackwardButtonPressed()
	{
		EventUtilities.NotifyAction(this.CameraPositionBackwardButtonDidPress, this);
	}

	public void OnCameraLookatUpButtonPressed()
	{
		EventUtilities.NotifyAction(this.CameraLookatUpButtonDidPress, this);
	}

	public void OnCameraLookatDownButtonPressed()
	{
		EventUtilities.NotifyAction(this.CameraLookatDownButtonDidPress, this);
	}

	public void OnCameraLookatLeftButtonPressed()
	{
		EventUtilities.NotifyAction(this.CameraLookatLeftButtonDidPress, this);
	}

	public void OnCameraLookatRightButtonPressed()
	{
		EventUtilities.NotifyAction(this.CameraLookatRightButtonDidPress, this);
	}

	public void OnCameraLookatForwardButtonPressed()
	{
		EventUtilities.NotifyAction(this.CameraLookatForwardButtonDidPress, this);
	}

	public void OnCameraLookatBackwardButtonPressed()
	{
		EventUtilities.NotifyAction(this.CameraLookatBackwardButtonDidPress, this);
	}
	#endregion
}
