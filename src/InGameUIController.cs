/*
 * Drives the in-flight HUD of an aircraft game. UI callbacks are turned into C# events through
 * EventUtilities.NotifyAction, and the game feeds airplane, weather and airstrip state back in so
 * labels, colours, sprites and tweens update each frame. Messages, alerts and orders are shown by
 * string-named Invoke timers that fade a label in, hold it for a time based on its length, fade it
 * out and then update shared state such as the queues, the pending flags and the current order.
 * ResetUI cancels those timers and restores every default, so it has to run before the HUD is
 * reused. Measurement units are read from player prefs on reset and fall back to lazy defaults.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// MonoBehaviour whose serialized fields are wired in the inspector. Several private methods
/// (DespawnMessage, OnAlertTweenFinished, StopBlinkingGearSprite and others) are only reached
/// through Invoke and CancelInvoke by their string names, so renaming any of them silently breaks
/// its timer.
/// </summary>
public class InGameUIController : MonoBehaviour
{
	#region Output Events

	// Throttle
	public event Action<InGameUIController, float> ThrottleSliderDidUpdate;
	
	// Flaps
	public event Action<InGameUIController> FlapsButtonDidToggle;
	
	// Gear
	public event Action<InGameUIController> GearButtonDidToggle;

	// Brakes
	public event Action<InGameUIController, bool> BrakesButtonDidPress;

	// Reverse throttle
	public event Action<InGameUIController, bool> ReverseThrottleButtonDidPress;
	
	// Pause
	public event Action<InGameUIController> PauseButtonDidToggle;

	// Game Over
	public event Action<InGameUIController> GameOverFadeDidFinish;
	/// <summary>
	/// Raised by the retry and exit buttons on the game over and mission completed screen.
	/// </summary>
	public event Action<InGameUIController> RetryButtonDidPress;
	public event Action<InGameUIController> ExitButtonDidPress;
	
	// Cheat
	public event Action<InGameUIController> CheatButtonDidPress;
	
	// Camera
	public event Action<InGameUIController, InGameViewSet> CameraButtonDidPress;
	
	// Calibration
	public event Action<InGameUIController> CalibrationButtonDidPress;

	#endregion
	
	#region Private/Protected Variables (Prefs, Consts and Inputs)

	/// <summary>
	/// Set by TogglePitchNRollGUI and cleared by ResetUI. SwitchCameraUI moves the pitch and roll
	/// displays only while this is true.
	/// </summary>
	private	bool rollNPitchEnabled;
	public bool RollNPitchEnabled{get{return this.rollNPitchEnabled;}}

	/// <summary>
	/// Both autopilot tweeners may be left unassigned. The autopilot methods return early when they
	/// are null.
	/// </summary>
	[SerializeField] private UITweener autopilotEngagedTweener;
	public UITweener AutopilotEngagedTweener{get{return this.autopilotEngagedTweener;}}

	[SerializeField] private UITweener autopilotMessageBlinkTweener;
	public UITweener AutopilotMessageBlinkTweener{get{return this.autopilotMessageBlinkTweener;}}

	#endregion
	
	#region Private/Protected Variables (For Cameras)

	/// <summary>
	/// Holds the enum default until SwitchCameraUI first stores a view. OnCameraButtonClicked works
	/// out the next view from this value.
	/// </summary>
	private InGameViewSet currentInGameView;
	
	/// <summary>
	/// Alpha roots per view. SwitchCameraUI gives the first-person root alpha 1 only in the Full
	/// view, gives the third-person root the opposite, and keeps the alpha root at 1.
	/// </summary>
	[SerializeField] private UIWidget firstPersonUIRoot;
	[SerializeField] private UIWidget thirdPersonUIRoot;
	[SerializeField] private UIWidget thirdPersonAlphaUIRoot;
	[SerializeField] private GameObject sightContainer;
	/// <summary>
	/// Markers whose local positions become the start of the passengers tween, chosen by whether
	/// the view is first person.
	/// </summary>
	[SerializeField] private GameObject passengersBackFrom;
	[SerializeField] private GameObject passengersBackTo;
	[SerializeField] private string throttle1stSpriteName;
	[SerializeField] private string throttle3rdSpriteName;
	[SerializeField] private string wind1stSpriteName;
	[SerializeField] private string wind3rdSpriteName;
	[SerializeField] private TweenPosition passengersTweener;

	#endregion
	
	#region Private/Protected Variables (For HUD) 

	/// <summary>
	/// Every object in this list is shown or hidden together by ToggleFlightHUD.
	/// </summary>
	[SerializeField] private List<GameObject> flyghtHUDObjects;
	
	[SerializeField] private UILabel heightLabel;
	[SerializeField] private UILabel pathOffsetLabel;
	[SerializeField] private UILabel speedLabel;
	[SerializeField] private UILabel speedOffsetLabel;
	
	[SerializeField] private UISprite heightDown;
	[SerializeField] private UISprite heightUp;
	[SerializeField] private UISprite speedDown;
	[SerializeField] private UISprite speedUp;
	
	[SerializeField] private UISprite speedBackground;
	[SerializeField] private UISprite heightBackground;
	[SerializeField] private UISprite arrowSpeedDown;
	[SerializeField] private UISprite arrowSpeedUp;
	[SerializeField] private UISprite arrowHeightDown;
	[SerializeField] private UISprite arrowHeightUp;
	[SerializeField] private GameObject altitudeHint;
	
	[SerializeField] private UILabel msgHUDLabel;
	[SerializeField] private UILabel alertHUDLabel;
	[SerializeField] private UILabel orderHUDLabel;
	
	/// <summary>
	/// True from the moment a message or alert starts fading in until its fade-out timer finishes,
	/// so only one of each is on screen at a time.
	/// </summary>
	private bool messagePending;
	private bool alertPending;
	
	[SerializeField] private UIWidget sightCross;
	/// <summary>
	/// Smoothing weights for the sight cross. Each update keeps this fraction of the previous
	/// position and takes the rest from the new target.
	/// </summary>
	[SerializeField] private float sightXFactor;
	[SerializeField] private float sightYFactor;
	
	/// <summary>
	/// Half-widths of the range the scaled acceleration is clamped to before smoothing.
	/// </summary>
	[SerializeField] private float sightXOffset;
	[SerializeField] private float sightYOffset;
	
	/// <summary>
	/// Smoothed sight position carried between UpdateSight calls. ResetUI sets it back to zero.
	/// </summary>
	private float sightXCurrent;
	private float sightYCurrent;
	
	/// <summary>
	/// Source for HUDMessageMap. Each Message value must be unique, or Dictionary.Add throws when
	/// the map is first built.
	/// </summary>
	[SerializeField] private List<InGameMessageConfigs> ingameMsgKeys;
	
	#endregion

	#region Private/Protected Variables (Properties of HUDs)
	
	[SerializeField] private UICustomSlider throttleSlider;
	[SerializeField] private UILabel throttlePercentageLabel;
	[SerializeField] private UISprite throttleSprite;
	[SerializeField] private BoxCollider throttleSliderCollider;
	[SerializeField] private UISprite sliderLevelSprite;
	[SerializeField] private UISprite sliderFrameSprite;
	
	[SerializeField] private UIButton flapsButton;
	[SerializeField] private UIButton gearButton;
	[SerializeField] private UISprite cockpit;
	
	/// <summary>
	/// The pressed flags follow the player's finger. The enabled flags follow whether the brakes
	/// and reverse controls are available at all.
	/// </summary>
	private bool isBrakesButtonPressed;
	private bool isReverseButtonPressed;
	[SerializeField] private UISprite brakesPressed;
	private bool isBrakesEnabled;
	[SerializeField] private UISprite reversePressed;
	private bool isReverseEnabled;
	
	[SerializeField] private UISprite flapsPressed;
	[SerializeField] private UISprite gearPressed;
	[SerializeField] private List<UITweener> flapsTweeners;
	[SerializeField] private List<UITweener> gearTweeners;
	[SerializeField] private List<UITweener> pitchNRollTweeners;
	[SerializeField] TweenPosition pitchNRollMainTweener;
	[SerializeField] private List<UITweener> breaksTweeners;
	[SerializeField] private List<UITweener> reverseTweeners;
	
	[SerializeField] private UIButton cheatButton;
	[SerializeField] private UIButton debugUIButton;
	[SerializeField] private GameObject pauseControlRoot;
	[SerializeField] private GameObject inputCalibrationRoot;
	
	[SerializeField] private UICustomButtonToggle autopilotToggle;
	public UICustomSlider ThrottleSlider{get{return this.throttleSlider;}}
	public bool IsBrakesButtonPressed{get{return this.isBrakesButtonPressed;}}
	public bool IsReverseButtonPressed{get{return this.isReverseButtonPressed;}}
	public bool BrakesPressedEnabled{get{return this.isBrakesEnabled;}}
	public bool ReversePressedEnabled{get{return this.isReverseEnabled;}}
	public GameObject InputCalibrationRoot{get{return this.inputCalibrationRoot;}}
	public UICustomButtonToggle AutopilotToggle{get{return this.autopilotToggle;}}

	#endregion

	#region Private/Protected Variables (Panic HUD)

	[SerializeField] private List<UISprite> panicIndicators;
	[SerializeField] private string lowPanicSpriteName;
	[SerializeField] private string midPanicSpriteName;
	[SerializeField] private string highPanicSpriteName;
	[SerializeField] private GameObject deadPassenger;
	[SerializeField] private GameObject hurtPassenger;
	/// <summary>
	/// Number of panic indicators painted on the previous update. A change plays the panic in or
	/// out sample.
	/// </summary>
	int lastPanicIndex;

	#endregion

	#region Private/Protected Variables (Failure HUD)

	[SerializeField] private FailureUIController gearFailure;
	[SerializeField] private FailureUIController engineFailure;
	[SerializeField] private FailureUIController flapsFailure;
	[SerializeField] private FailureUIController altitudeFailure;
	[SerializeField] private FailureUIController pathFailure;
	[SerializeField] private FailureUIController rollFailure;
	[SerializeField] private FailureUIController pitchFailure;
	[SerializeField] private FailureUIController windFailure;

	#endregion

	#region Private/Protected Variables (Measurement Units)

	[SerializeField] private string speedMeasurementUnitKey;
	[SerializeField] private string altitudeMeasurementUnitKey;
	[SerializeField] private string windMeasurementUnitKey;
	
	/// <summary>
	/// Filled from prefs by ResetUI. A null here makes the matching property below create a default
	/// with ratio 1.
	/// </summary>
	private MeasurementUnitsConfig speedMeasurementUnit;
	private MeasurementUnitsConfig altitudeMeasurementUnit;
	private MeasurementUnitsConfig windMeasurementUnit;

	#endregion

	#region Private/Protected Variables (Misc And Stuff)

	[SerializeField] private UISprite windMagnitude1st;
	[SerializeField] private UISprite windMagnitude3rd;
	[SerializeField] private UILabel windSpeedLabel;
	[SerializeField] private UISprite windFan;
	[SerializeField] private GameObject windIndicator;
	/// <summary>
	/// Previous smoothed wind angle, used as the start of LerpAngle so the arrow eases instead of
	/// snapping.
	/// </summary>
	private float lastWindIndicatorRotationZ;

	[SerializeField] private UILabel rollLabel;
	[SerializeField] private UILabel pitchLabel;
	[SerializeField] private UISprite pitchDisplayPlane;
	[SerializeField] private UISprite rollDisplayPlane;

	[SerializeField] private GameObject aircraftControlRoot;
	
	/// <summary>
	/// Availability flags exposed through the Is...ButtonEnabled properties. Each is set only
	/// together with the matching control.
	/// </summary>
	private bool isFlapsButtonEnabled;
	private bool isGearButtonEnabled;
	private bool isBreaksButtonEnabled;
	private bool isReverseButtonEnabled;
	
	[SerializeField] private UITweener fadingTweener;
	
	[SerializeField] private UIFlashReminder flapsFlash;
	[SerializeField] private UIFlashReminder gearFlash;
	[SerializeField] private UIFlashReminder brakesFlash;
	[SerializeField] private UIFlashReminder reverseFlash;
	
	[SerializeField] private Color greenHUD;
	[SerializeField] private Color yellowHUD;
	[SerializeField] private Color redHUD;

	[SerializeField] private UISprite gameoverFade;
	
	[SerializeField] private Color cockpitColorDark;
	[SerializeField] private Color cockpitColorLight;
	
	/// <summary>
	/// Orders whose raw key is printed with the localized altitude unit after it, instead of being
	/// localized as a whole.
	/// </summary>
	[SerializeField] private List<InGameMessageSet> altitudeOrders;
	private Dictionary<string, LanguageMessageConfigs> languageMessageMap;
	
	/// <summary>
	/// Orders that are never scheduled to fade out on their own. They leave only through
	/// DespawnSpecificOrder or when a higher priority order replaces them.
	/// </summary>
	[SerializeField] private List<InGameMessageSet> persistentOrders;
	
	private bool isAltitudeFailureEnabled;

	/// <summary>
	/// The order message whose fade-out is pending. OnOrderTweenFinished clears lastOrderShown only
	/// when that order's message equals this value.
	/// </summary>
	private InGameMessageSet despawnedOrder;

	private	List<InGameMessageConfigs> alertList;
	private List<InGameMessageConfigs> messageList;
	private InGameMessageConfigs lastOrderShown;
	/// <summary>
	/// Built lazily from ingameMsgKeys and never rebuilt. ResetUI does not clear it.
	/// </summary>
	private Dictionary<InGameMessageSet, InGameMessageConfigs> hudMessageMap;

	#endregion

	#region Private/Protected Variables (FF Elite)

	[SerializeField] private UIWidget pitchNRollTweenContainer;
	[SerializeField] private UIWidget pitchDisplayThirdOnly;
	[SerializeField] private UIWidget rollDisplayThirdOnly;
	[SerializeField] private UIWidget pitchDisplayThirdAlpha;
	[SerializeField] private UIWidget rollDisplayThirdAlpha;
	/// <summary>
	/// Target for the pitch and roll displays when they are shown. It is picked by view in
	/// SwitchCameraUI and is null until that first runs.
	/// </summary>
	private Transform pitchNRollToEnabled;
	[SerializeField] private Transform pitchNRollToDisabled;
	[SerializeField] private Transform pitchNRollToInternal;
	[SerializeField] private Transform pitchNRollToExternal;

	/// <summary>
	/// Airstrip light distance and scale ranges. SwitchCameraUI copies the internal pair in every
	/// view except External, which gets the external pair.
	/// </summary>
	[SerializeField] private float lightsMaxDistanceInternal;
	[SerializeField] private float lightsMinDistanceInternal;

	[SerializeField] private float lightsMaxScaleInternal;
	[SerializeField] private float lightsMinScaleInternal;
	
	[SerializeField] private float lightsMaxDistanceExternal;
	[SerializeField] private float lightsMinDistanceExternal;

	[SerializeField] private float lightsMaxScaleExternal;
	[SerializeField] private float lightsMinScaleExternal;

	[SerializeField] private UIWidget throttleThumbPivot;

	#endregion
	
	#region Private/Protected Behaviour Methods
	
	#region Output Events

	// Throttle
	public void OnThrottleSliderValueChanged()
	{
		// Forwards the slider's current value, a fraction such as 0.3 for 30%.
		EventUtilities.NotifyAction<InGameUIController, float>(ThrottleSliderDidUpdate, this, throttleSlider.value);
	}
	
	// Flaps
	public void OnFlapsOutButtonClicked(object sender)
	{
		EventUtilities.NotifyAction<InGameUIController>(FlapsButtonDidToggle, this);
	}
	
	// Gear
	public void OnGearDownButtonClicked(object sender)
	{
		EventUtilities.NotifyAction<InGameUIController>(GearButtonDidToggle, this);
	}

	// Brakes
	public void OnBrakesButtonPressed(bool isPressed)
	{
		// The flag is stored before listeners are told, so a handler that reads
		// IsBrakesButtonPressed already sees the new state.
		this.isBrakesButtonPressed = isPressed;
		EventUtilities.NotifyAction<InGameUIController, bool>(BrakesButtonDidPress, this, isPressed);
	}

	// Reverse Throttle
	public void OnReverseThrottleButtonPressed(bool isPressed)
	{
		// Same ordering as the brakes: the state is stored first, then listeners are notified.
		this.isReverseButtonPressed = isPressed;
		EventUtilities.NotifyAction<InGameUIController, bool>(ReverseThrottleButtonDidPress, this, isPressed);
	}
	
	// Game Over and Mission Completed
	public void OnRetryButtonPressed()
	{
		EventUtilities.NotifyAction<InGameUIController>(RetryButtonDidPress, this);
	}
	public void OnExitButtonPressed()
	{
		EventUtilities.NotifyAction<InGameUIController>(ExitButtonDidPress, this);
	}
	
	// Cheat
	public void OnCheatButtonPressed()
	{
		EventUtilities.NotifyAction<InGameUIController>(CheatButtonDidPress, this);
	}
	
	// Calibration
	public void OnCalibrationButtonPressed()
	{
		EventUtilities.NotifyAction<InGameUIController>(CalibrationButtonDidPress, this);
	}
	
	// Pause
	public void OnPauseButtonClicked()
	{
		EventUtilities.NotifyAction<InGameUIController>(PauseButtonDidToggle, this);
	}
	
	public void OnGameOverFadeAnimationFinished()
	{
		// Also fired by the timer PlayGameOverAnimation sets once the fade has ended.
		EventUtilities.NotifyAction<InGameUIController>(GameOverFadeDidFinish, this);
	}
	
	// Camera
	public void OnCameraButtonClicked()
	{
		// Cycles the view as (current + 1) mod 4, then clamps to 1..3. Traced: 0 gives 1, 1 gives
		// 2, 2 gives 3, and 3 wraps to 0 and clamps to 1, so the cycle is 1, 2, 3 and value 0 is
		// never requested. The controller only raises the event; the view changes when
		// SwitchCameraUI is called.
		int nextCameraView = (int) this.currentInGameView;
		nextCameraView ++;
		nextCameraView %= 4;
		nextCameraView = Mathf.Clamp(nextCameraView, 1, 3);
		
		InGameViewSet inGameViewSet = (InGameViewSet) nextCameraView;
		EventUtilities.NotifyAction<InGameUIController, InGameViewSet>(CameraButtonDidPress, this, inGameViewSet);
	}
	
	#endregion

	#endregion
	
	#region Public Behaviour Methods
	
	#region General
	/// <summary>
	/// Runs the three reset parts in order. The third reads the selected mission's license for the
	/// cockpit sprite, so the mission and player statistics controllers must already exist.
	/// </summary>
	public void ResetUI()
	{
		this.ResetUIFirstPart();
		this.ResetUISecondPart();
		this.ResetUIThirdPart();
	}
	
	private void ResetUIFirstPart()
	{
		// Cancels every string-named timer so fades, despawns or the game over event from a
		// previous run cannot fire after the reset.
		CancelInvoke("StopBlinkingFlapsSprite");
		CancelInvoke("StopBlinkingGearSprite");
		
		CancelInvoke("OnMessageTweenFinished");
		CancelInvoke("OnAlertTweenFinished");
		CancelInvoke("OnOrderTweenFinished");
		CancelInvoke("DespawnMessage");
		CancelInvoke("DespawnAlert");
		CancelInvoke("DespawnOrder");
		CancelInvoke("OnGameOverFadeAnimationFinished");
		
		this.sightXCurrent = 0f;
		this.sightYCurrent = 0f;
		
		// The cheat and debug buttons are always hidden on reset.
		bool shouldShowDebugUI = false;
		this.cheatButton.gameObject.SetActive(shouldShowDebugUI);
		this.debugUIButton.gameObject.SetActive(shouldShowDebugUI);
		
		this.aircraftControlRoot.SetActive(true);
		
		this.gameoverFade.gameObject.SetActive(false);
		
		this.rollNPitchEnabled = false;
		
		// Units are read again from prefs on each reset. A missing pref gives null, and the unit
		// properties replace null with their defaults.
		this.speedMeasurementUnit = this.GetMeasurementUnit(this.speedMeasurementUnitKey);
		this.altitudeMeasurementUnit = this.GetMeasurementUnit(this.altitudeMeasurementUnitKey);
		this.windMeasurementUnit = this.GetMeasurementUnit(this.windMeasurementUnitKey);
		
		this.isAltitudeFailureEnabled = false;
	}
	
	private void ResetUISecondPart()
	{
		// Button input is disabled but the pressed sprite stays visible.
		this.ToggleFlapsButton(false, true);
		this.ToggleGearButton(false, true);
		this.brakesPressed.enabled = false;
		this.reversePressed.enabled = false;
		
		this.isReverseButtonPressed = false;
		this.isBrakesButtonPressed = false;
		
		this.messagePending = false;
		this.alertPending = false;
		
		// Pitch and roll tweens are set to run from the hidden marker to the internal marker and
		// left stopped. The other lists are normalized by ResetTweeners.
		this.ResetPitchNRollTweeners(this.pitchNRollTweeners);
		this.ResetTweeners(this.flapsTweeners);
		this.ResetTweeners(this.gearTweeners);
		this.ResetTweeners(this.breaksTweeners);
		this.ResetTweeners(this.reverseTweeners);
		
		this.heightLabel.text = string.Empty;
		this.pathOffsetLabel.text = string.Empty;
		this.speedLabel.text = string.Empty;
		this.speedOffsetLabel.text = string.Empty;
		this.windSpeedLabel.text = "0";
		
		// Label and slider both start at 30% so they agree before the first UpdateThrottleUI.
		this.throttlePercentageLabel.text = "30%";
		this.throttleSlider.value = 0.3f;
		
		this.lastPanicIndex = 0;
		
		this.throttleSlider.enabled = true;
		this.throttleSliderCollider.enabled = true;
		
		// No order is pending removal after a reset.
		this.despawnedOrder = InGameMessageSet.None;
	}
	
	private void ResetUIThirdPart()
	{
		this.heightUp.gameObject.SetActive(false);
		this.heightDown.gameObject.SetActive(false);
		this.speedUp.gameObject.SetActive(false);
		this.speedDown.gameObject.SetActive(false);
		this.arrowHeightUp.gameObject.SetActive(false);
		this.arrowHeightDown.gameObject.SetActive(false);
		this.arrowSpeedUp.gameObject.SetActive(false);
		this.arrowSpeedDown.gameObject.SetActive(false);
		this.ToggleFlightHUD(true);
		this.EnablePauseUI(false);
		
		foreach (UISprite panicIndicator in this.panicIndicators)
		{
			panicIndicator.gameObject.SetActive(true);
		}
		
		// All three text labels are hidden, and both queues and the current order are dropped. The
		// lazy list properties recreate empty queues on next use.
		this.alertHUDLabel.alpha = 0f;
		this.msgHUDLabel.alpha = 0f;
		this.orderHUDLabel.alpha = 0f;
		this.alertList = null;
		this.messageList = null;
		this.lastOrderShown = null;
		
		// The cockpit sprite depends on the license of the selected mission and is refreshed on
		// every reset.
		this.cockpit.spriteName = this.GetCockpitSpriteName;
		(this.hurtPassenger.GetComponent<UISprite>() as UIWidget).alpha = 0f;
		(this.deadPassenger.GetComponent<UISprite>() as UIWidget).alpha = 0f;
		
		this.speedBackground.color = this.greenHUD;
		this.heightBackground.color = this.greenHUD;
		this.pathOffsetLabel.text = "0";
		this.speedOffsetLabel.text = "0";
		
		this.lastWindIndicatorRotationZ = 0f;
		
		this.isFlapsButtonEnabled = false;
		this.isGearButtonEnabled = false;
		this.isBreaksButtonEnabled = false;
		this.isReverseButtonEnabled = false;
		
		// Flash reminders are stopped. ToggleBrakesNReverseUI starts the brakes and reverse ones
		// again.
		this.flapsFlash.StopBehaviour();
		this.gearFlash.StopBehaviour();
		this.brakesFlash.StopBehaviour();
		this.reverseFlash.StopBehaviour();
	}


	#endregion

	#region Flaps/Gear/Breaks/Reverse

	public bool IsFlapsButtonEnabled
	{
		get { return this.isFlapsButtonEnabled; }
	}

	public bool IsGearButtonEnabled
	{
		get { return this.isGearButtonEnabled; }
	}

	public bool IsBreaksButtonEnabled
	{
		get { return this.isBreaksButtonEnabled; }
	}

	public bool IsReverseButtonEnabled
	{
		get { return this.isReverseButtonEnabled; }
	}
	
	public UIFlashReminder FlapsFlash
	{
		get { return this.flapsFlash; }
	}
	
	public UIFlashReminder GearFlash
	{
		get { return this.gearFlash; }
	}
	
	public UIFlashReminder BrakesFlash
	{
		get { return this.brakesFlash; }
	}
	
	public UIFlashReminder ReverseFlash
	{
		get { return this.reverseFlash; }
	}

	/// <summary>
	/// Disables the flaps button, blinks the pressed sprite in 0.5 s ping-pong alpha, and after 4 s
	/// StopBlinkingFlapsSprite ends it. Cancelling first makes a repeated call restart the 4 s
	/// window instead of stacking two stop timers.
	/// </summary>
	public void BlinkingFlapsSprite()
	{
		this.ToggleFlapsButton(false, true);
		TweenAlpha tweener = this.flapsPressed.GetComponent<TweenAlpha>() as TweenAlpha;
		tweener.style = UITweener.Style.PingPong;
		tweener.duration = 0.5f;
		tweener.ResetToBeginning();
		tweener.PlayForward();
		
		this.CancelInvoke("StopBlinkingFlapsSprite");
		this.Invoke("StopBlinkingFlapsSprite", 4f);
	}

	/// <summary>
	/// Gear counterpart of BlinkingFlapsSprite, with the same 0.5 s ping-pong and 4 s window.
	/// </summary>
	public void BlinkingGearSprite()
	{
		this.ToggleGearButton(false, true);
		TweenAlpha tweener = this.gearPressed.GetComponent<TweenAlpha>() as TweenAlpha;
		tweener.style = UITweener.Style.PingPong;
		tweener.duration = 0.5f;
		tweener.ResetToBeginning();
		tweener.PlayForward();

		this.CancelInvoke("StopBlinkingGearSprite");
		this.Invoke("StopBlinkingGearSprite", 4f);
	}

	/// <summary>
	/// Ends the blink: keeps the button disabled, tweens the flaps widgets downward, and rewinds
	/// the alpha tween.
	/// </summary>
	public void StopBlinkingFlapsSprite()
	{
		this.ToggleFlapsButton(false, true);
		this.ToggleFlapsTweenPosition(false);
		TweenAlpha tweener = this.flapsPressed.GetComponent<TweenAlpha>() as TweenAlpha;
		tweener.ResetToBeginning();
	}
	
	public void StopBlinkingGearSprite()
	{
		this.ToggleGearButton(false, true);
		this.ToggleGearTweenPosition(false);
		TweenAlpha tweener = this.gearPressed.GetComponent<TweenAlpha>() as TweenAlpha;
		tweener.ResetToBeginning();
	}
	
	#endregion
	
	#region Update Flight Outputs

	public void UpdateHeightLabel(float height)
	{
		// Height is scaled by the altitude unit ratio and rounded. With a ratio of 1, 152.6 shows
		// as 153.
		this.heightLabel.text = Mathf.RoundToInt(height * this.AltitudeMeasurementUnit.RatioWithDefaultUnit).ToString();
	}
	
	public void UpdateHeightOffsetLabel(float heightOffset)
	{
		this.pathOffsetLabel.text = Mathf.RoundToInt(heightOffset * this.AltitudeMeasurementUnit.RatioWithDefaultUnit).ToString();
	}
	
	/// <summary>
	/// Colours the height background in three bands of the limit. With a limit of 90 the bands end
	/// at 30 and 60. An offset of 15 lerps green to yellow at 15/30 = 0.5. An offset of 45 lerps
	/// yellow to red at 45/60 = 0.75, measured from zero rather than from the band start. An offset
	/// of 75 is fully red. A negative offset gives t below 0, which Color.Lerp clamps, so it shows
	/// green.
	/// </summary>
	public void UpdateHeightHint(float heightOffset, float heightOffsetLimit)
	{
		float offsetLimitFactor = heightOffsetLimit / 3;
		float maxLimitOffsetFactor = heightOffsetLimit * 2 / 3;
		
		Color outerBackground = this.greenHUD;
		Color middleBackground = this.yellowHUD;
		float limitOffsetFactor = offsetLimitFactor;
		
		if ((heightOffset > offsetLimitFactor) && (heightOffset <= maxLimitOffsetFactor))
		{
			outerBackground = this.yellowHUD;
			middleBackground = this.redHUD;
			limitOffsetFactor = maxLimitOffsetFactor;
		}
		
		if (heightOffset > maxLimitOffsetFactor)
		{
			outerBackground = this.redHUD;
			middleBackground = this.redHUD;
			limitOffsetFactor = heightOffsetLimit;
		}
		
		float lerpValue = heightOffset / limitOffsetFactor;
		Color heightColor = Color.Lerp(outerBackground, middleBackground, lerpValue);
		this.heightBackground.color = heightColor;
	}
	
	public void UpdateSpeedLabel(float speed)
	{
		this.speedLabel.text = Mathf.RoundToInt(speed * this.SpeedMeasurementUnit.RatioWithDefaultUnit).ToString();
	}
	
	/// <summary>
	/// Sets the rounded, unit-scaled offset label, then colours the background with the same
	/// three-band rule as UpdateHeightHint.
	/// </summary>
	public void UpdateSpeedOffsetLabel(float offset, float speedOffsetLimit)
	{
		this.speedOffsetLabel.text = 
			Mathf.RoundToInt(offset * this.SpeedMeasurementUnit.RatioWithDefaultUnit).ToString();
		
		float offsetLimitFactor = speedOffsetLimit / 3f;
		float maxLimitOffsetFactor = speedOffsetLimit * 2f / 3f;
		
		Color outerBackground = this.greenHUD;
		Color middleBackground = this.yellowHUD;
		float limitOffsetFactor = offsetLimitFactor;
		
		if ((offset > offsetLimitFactor) && (offset <= maxLimitOffsetFactor))
		{
			outerBackground = this.yellowHUD;
			middleBackground = this.redHUD;
			limitOffsetFactor = maxLimitOffsetFactor;
		}
		
		if (offset > maxLimitOffsetFactor)
		{
			outerBackground = this.redHUD;
			middleBackground = this.redHUD;
			limitOffsetFactor = speedOffsetLimit;
		}
		
		float lerpValue = offset / limitOffsetFactor;
		Color speedColor = Color.Lerp(outerBackground, middleBackground, lerpValue);
		this.speedBackground.color = speedColor;
	}
	
	/// <summary>
	/// The display sprite is turned about the screen's z axis by the airplane's local x rotation.
	/// The label flips the sign: a PitchValue of 5 shows "-5°", -5 shows "+5°", and 0 shows "0°".
	/// </summary>
	public void UpdatePitchDisplay(AirplaneController airplane)
	{
		float pitchRotation = airplane.LocalRotationX;
		Quaternion pitch = Quaternion.Euler(new Vector3(0f, 0f, pitchRotation));
		this.pitchDisplayPlane.transform.rotation = pitch;
		
		int pitchValue = airplane.PitchValue;
		string symbol = pitchValue > 0? "-": "+";
		symbol = pitchValue == 0? string.Empty: symbol;
		this.pitchLabel.text = string.Format("{0}{1}{2}", symbol, Mathf.Abs(pitchValue), '°');
	}
	
	/// <summary>
	/// Turns the roll sprite by the local z rotation. The label always uses "+" with the absolute
	/// value, so -7 and 7 both show "+7°", and 0 shows "0°".
	/// </summary>
	public void UpdateRollDisplay(AirplaneController airplane)
	{
		float rollRotation = airplane.LocalRotationZ;
		Quaternion roll = Quaternion.Euler(new Vector3(0f, 0f, rollRotation));
		this.rollDisplayPlane.transform.rotation = roll;
		
		int rollValue = airplane.RollValue;
		string symbol = "+";
		symbol = rollValue == 0? string.Empty: symbol;
		this.rollLabel.text = string.Format("{0}{1}{2}", symbol, Mathf.Abs(rollValue), '°');
	}

	/// <summary>
	/// Maps panic to a filled count in two bands of six. p = 9 gives r = 3, fill 0.5, so 5 of 10
	/// indicators are painted with the mid sprite. p = 15 gives r = 9, reduced to 3, so again 5 of
	/// 10, but painted high over mid. At p ≤ 6 none are painted, and at 12 or 18 all are.
	/// </summary>
	public void UpdatePanicDisplay(AudioSource inGamePanicAudioSource, int panicLevel)
	{
		float rPanicLevel = panicLevel;
		rPanicLevel -= 6f;
		if (rPanicLevel > 6f) rPanicLevel -= 6f;
		float normalValue = Mathf.Clamp(rPanicLevel, 0f, 6f) / 6f;
		int limitValue = Mathf.RoundToInt(normalValue * this.panicIndicators.Count);

		string paintedIndicator;
		string emptyIndicator;
		if (panicLevel > 12)
		{
			paintedIndicator = this.highPanicSpriteName;
			emptyIndicator = this.midPanicSpriteName;
		}
		else
		{
			paintedIndicator = this.midPanicSpriteName;
			emptyIndicator = this.lowPanicSpriteName;
		}


		// Vibration speed rises from 2 at panic 0 to 10 at panic 18 and above, since Mathf.Lerp
		// clamps t. Each indicator's height then pulses between 0.8 and 1, offset in phase by its
		// index.
		float vibrationSpeed = Mathf.Lerp(2f, 10f, panicLevel / 18f);

		for (int currentPanicIndicator = 0; currentPanicIndicator < this.panicIndicators.Count; currentPanicIndicator++)
		{	
			this.panicIndicators[currentPanicIndicator].spriteName = currentPanicIndicator < limitValue? paintedIndicator: emptyIndicator;
			this.panicIndicators[currentPanicIndicator].transform.localScale = 
				new Vector3(1f, 1 - 0.2f * Mathf.Abs(Mathf.Sin(vibrationSpeed * (Time.time + currentPanicIndicator))), 1f);
		}

		// A lower count plays PanicOut and a higher count plays PanicIn. There is no sound when
		// the count is unchanged.
		if (this.lastPanicIndex != limitValue)
		{
			AudioController.MainController.PlayAudioSample(
				(this.lastPanicIndex > limitValue)? AudioSampleSet.PanicOut: AudioSampleSet.PanicIn,
				inGamePanicAudioSource,
				false);
		}

		this.lastPanicIndex = limitValue;
	}

	/// <summary>
	/// Shrinks and raises the throttle sprite as power grows. At 50% the factor is 50 × 3 / 1000 =
	/// 0.15, so the scale is 0.85 and the sprite sits 150 × 0.15 = 22.5 units above the thumb
	/// pivot. The colour lerps from white to near black by percentage / 100 and keeps the sprite's
	/// alpha.
	/// </summary>
	public void UpdateThrottleUI(int percentage)
	{
		this.throttlePercentageLabel.text = string.Format("{0}{1}", percentage, "%");

		float percentageToFactor = (float) percentage * 3 / 1000;
		float scaleToApply = 1 - percentageToFactor;
		this.throttleSprite.transform.localScale = new Vector3(scaleToApply, scaleToApply, 1);

		float heightVictor = 150;
		float throttleSpritePatch = heightVictor * percentageToFactor;
		Vector3 throttlePosition = this.throttleThumbPivot.gameObject.transform.localPosition;
		throttlePosition = new Vector3(throttlePosition.x, throttlePosition.y + throttleSpritePatch, throttlePosition.z);
		this.throttleSprite.gameObject.transform.localPosition = throttlePosition;

		Color bottomLight = new Color(1f, 1f, 1f, this.throttleSprite.alpha);
		Color bottomDark = new Color(0.1f, 0.1f, 0.1f, this.throttleSprite.alpha);
		this.throttleSprite.color = Color.Lerp(bottomLight, bottomDark, percentage / 100f);
	}

	/// <summary>
	/// Scales acceleration by 10, clamps it to ±offset, then smooths it exponentially. With factor
	/// 0.8, a previous value of 0 and a target of 5, the cross moves to 0 × 0.8 + 5 × 0.2 = 1. A
	/// factor nearer 1 makes it follow more slowly.
	/// </summary>
	public void UpdateSight(AirplaneController airplane, Vector3 acceleration)
	{
		float sightX = Mathf.Clamp(acceleration.x * 10f, -this.sightXOffset, this.sightXOffset);
		float sightY = Mathf.Clamp(acceleration.y * 10f, -this.sightYOffset, this.sightYOffset);
		
		float tempSightX = this.sightXCurrent * this.sightXFactor + sightX * (1 - this.sightXFactor);
		float tempSightY = this.sightYCurrent * this.sightYFactor + sightY * (1 - this.sightYFactor);
		
		this.sightXCurrent = tempSightX;
		this.sightYCurrent = tempSightY;
		
		this.sightCross.gameObject.transform.localPosition = new Vector3(
			tempSightX, tempSightY, 0f);
	}
	
	#endregion
	
	#region Game Over

	/// <summary>
	/// The crash sample plays only on failure. The fade is black when the mission is completed and
	/// white after a crash. GameOverFadeDidFinish fires 0.1 s after the fade's duration, and any
	/// earlier pending timer is cancelled first.
	/// </summary>
	public void PlayGameOverAnimation(AudioSource inGameLandingAudioSource, bool completed)
	{
		if (!completed)
		{
			this.PlayCrashSample(inGameLandingAudioSource);
		}
		
		this.gameoverFade.color = completed? Color.black: Color.white;
		this.gameoverFade.gameObject.SetActive(true);
		
		TweenAlpha tweener = this.gameoverFade.gameObject.GetComponent<TweenAlpha>();
		tweener.ResetToBeginning();
		tweener.PlayForward();
		
		this.CancelInvoke("OnGameOverFadeAnimationFinished");
		this.Invoke("OnGameOverFadeAnimationFinished", tweener.duration + 0.1f);
	}
	
	public void PlayCrashSample(AudioSource inGameLandingAudioSource)
	{
		AudioController.MainController.PlayAudioSample(AudioSampleSet.PlaneCrahsed, inGameLandingAudioSource, false);
	}
	
	#endregion
	
	#region Camera
	
	public InGameViewSet CurrentInGameView{get{return this.currentInGameView;}}

	/// <summary>
	/// Applies a view change and persists its enum name under "CameraView", so renaming enum
	/// members changes the stored string. firstPersonMode is true only for Full, and
	/// thirdPersonMode is true for every view except External. In External the sight is hidden,
	/// pitch and roll widgets drop to alpha 0.5, and the airstrip gets the external light ranges.
	/// The slider parts are half transparent while the airplane is grounded.
	/// </summary>
	public void SwitchCameraUI(AirplaneController airplane, InGameViewSet currentView, AirstripController airstrip)
	{
		this.currentInGameView = currentView;
		PlayerPrefsUtilities.SetString("CameraView", this.currentInGameView.ToString());
		
		bool firstPersonMode = this.currentInGameView.Equals(InGameViewSet.Full);
		bool thirdPersonMode = !this.currentInGameView.Equals(InGameViewSet.External);
		this.firstPersonUIRoot.alpha = firstPersonMode? 1f: 0f;
		this.thirdPersonUIRoot.alpha = !firstPersonMode? 1f: 0f;
		this.thirdPersonAlphaUIRoot.alpha = 1f;
		this.sightContainer.SetActive(thirdPersonMode);
		
		this.ChangePassengersDisplayPositionFromView(firstPersonMode);
		
		this.throttleSprite.spriteName = this.throttle1stSpriteName;
		
		this.throttleSlider.alpha = 1f;
		this.sliderLevelSprite.alpha = airplane.IsGrounded? 0.5f: 1f;
		this.sliderFrameSprite.alpha = airplane.IsGrounded? 0.5f: 1f;

		this.windMagnitude1st.gameObject.SetActive(firstPersonMode);
		this.windMagnitude3rd.gameObject.SetActive(!firstPersonMode);
		
		float fadeAlpha = thirdPersonMode? 1f: 0.5f;
		
		this.pitchNRollTweenContainer.alpha = fadeAlpha;
		this.pitchDisplayThirdOnly.alpha = fadeAlpha;
		this.rollDisplayThirdOnly.alpha = fadeAlpha;
		this.pitchDisplayThirdAlpha.alpha = fadeAlpha;
		this.rollDisplayThirdAlpha.alpha = fadeAlpha;
						
		// The displays move only while they are enabled. The chosen target is stored below either
		// way so a later TogglePitchNRollGUI uses it.
		if (this.rollNPitchEnabled)
		{
			this.ChangePitchNRollPositionFromView(thirdPersonMode);
		}
		
		this.pitchNRollToEnabled = thirdPersonMode? this.pitchNRollToInternal: this.pitchNRollToExternal;
		
		// Lights distance changes
		airstrip.MaxDistance = thirdPersonMode? this.lightsMaxDistanceInternal: this.lightsMaxDistanceExternal;
		airstrip.MinDistance = thirdPersonMode? this.lightsMinDistanceInternal: this.lightsMinDistanceExternal;

		// Lights scale changes
		airstrip.MaxScale = thirdPersonMode? this.lightsMaxScaleInternal: this.lightsMaxScaleExternal;
		airstrip.MinScale = thirdPersonMode? this.lightsMinScaleInternal: this.lightsMinScaleExternal;
	}
	
	/// <summary>
	/// Sets the passengers tween to run from a view-specific marker to where the panel sits now,
	/// over 0.1 s with no delay. The tween is rewound and left disabled; this method does not play
	/// it.
	/// </summary>
	private void ChangePassengersDisplayPositionFromView(bool isFirstPersonView)
	{
		Vector3 position = isFirstPersonView? this.passengersBackFrom.transform.localPosition: this.passengersBackTo.transform.localPosition;
		
		this.passengersTweener.from = position;
		this.passengersTweener.to = this.passengersTweener.transform.localPosition;
		this.passengersTweener.enabled = false;
		this.passengersTweener.duration = 0.1f;
		this.passengersTweener.delay = 0f;
		this.passengersTweener.ResetToBeginning();
	}
	
	/// <summary>
	/// Called with thirdPersonMode: true targets the internal marker, false the external one. Each
	/// position tween runs 0.2 s from the widget's current place with no delay.
	/// </summary>
	private void ChangePitchNRollPositionFromView(bool isFirstPersonView)
	{
		Vector3 position = isFirstPersonView? this.pitchNRollToInternal.localPosition: this.pitchNRollToExternal.localPosition;
		
		foreach (UITweener tweener in this.pitchNRollTweeners)
		{
			TweenPosition tweenPos = tweener as TweenPosition;
			if (tweenPos != null)
			{
				tweenPos.duration = 0.2f;
				tweenPos.delay = 0f;
				tweenPos.from = tweenPos.transform.localPosition;
				tweenPos.to = position;
				tweenPos.enabled = false;
				tweenPos.ResetToBeginning();
				tweenPos.PlayForward();
			}
		}
	}
	
	#endregion
	
	#region Wind Indicator

	/// <summary>
	/// Expresses the wind zone's forward direction in the airplane's local space and takes its yaw
	/// as the arrow angle. When the rounded wind magnitude is 0 the target becomes 0. LerpAngle
	/// eases toward the target by deltaTime × 0.7 each frame, and the negated angle is applied
	/// about z.
	/// </summary>
	public void UpdateWindIndicator(WeatherController weatherController, AirplaneController airplane)
	{
		float windMagnitude = weatherController.WindActualIntensity;
		bool isCalm = Mathf.RoundToInt(windMagnitude) == 0f;
		
		Vector3 windDirection = airplane.transform.InverseTransformDirection(
			weatherController.WindZone.gameObject.transform.forward);
		
		float upAngle = Quaternion.LookRotation(windDirection).eulerAngles.y;
		float tempZRotation = isCalm? 0f: upAngle;
		upAngle = Mathf.LerpAngle(this.lastWindIndicatorRotationZ, tempZRotation, Time.deltaTime * 0.7f);
		
		this.windIndicator.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, -upAngle));
		this.lastWindIndicatorRotationZ = upAngle;
		
		// Multiplies by 3.6 into km/h, then by the wind unit ratio, so 10 becomes 36 at ratio 1.
		float kmhMagnitude = windMagnitude * 3.6f;
		float measurementUnitMagnitude = kmhMagnitude * this.WindMeasurementUnit.RatioWithDefaultUnit;
		this.windSpeedLabel.text = Mathf.RoundToInt(measurementUnitMagnitude).ToString();
		
		// The fan turns at magnitude × 4.5 degrees per second, so a magnitude of 10 spins it 45°
		// per second.
		float rpsFactor = 3f;
		float rps = windMagnitude * 1.5f * rpsFactor;
		this.windFan.transform.Rotate(Vector3.forward * (rps * Time.deltaTime), Space.World);
	}
	
	#endregion
	
	#region Brakes and Reverse Throttle

	/// <summary>
	/// Shows the brakes only when gearEnabled, tweening and flashing them in that case. Reverse is
	/// always enabled, tweened and flashed. Both button-available flags are then copied from the
	/// enabled state.
	/// </summary>
	public void ToggleBrakesNReverseUI(bool moveUp, bool gearEnabled)
	{
		this.isBrakesEnabled = gearEnabled;
		this.brakesPressed.enabled = gearEnabled;
		if (gearEnabled)
		{
			this.SetupTweenersPositionVertical(breaksTweeners, moveUp);
			this.PlayTweeners(this.breaksTweeners);
			this.brakesFlash.StartBehaviour();
		}
		
		this.isReverseEnabled = true;
		this.reversePressed.enabled = true;
		this.SetupTweenersPositionVertical(reverseTweeners, moveUp);
		this.PlayTweeners(this.reverseTweeners);
		this.reverseFlash.StartBehaviour();

		this.isBreaksButtonEnabled = this.isBrakesEnabled;
		this.isReverseButtonEnabled = this.isReverseEnabled;
	}

	public void ToggleBrakesSprite()
	{
		this.brakesPressed.enabled = !this.brakesPressed.enabled;
	}
	
	public void ToggleReverseSprite()
	{
		this.reversePressed.enabled = !this.reversePressed.enabled;
	}
	
	#endregion
	
	#region Failure
	
	public void ActivateGearFailureHUD()
	{
		this.gearFailure.Activate();
	}
	
	public void ActivateEngineFailureHUD()
	{
		this.engineFailure.Activate();
	}
	
	public void ActivateFlapsFailureHUD()
	{
		this.flapsFailure.Activate();
	}
	
	/// <summary>
	/// Clears the wind speed text before the failure overlay activates.
	/// </summary>
	public void ActivateWindFailureHUD()
	{
		this.windSpeedLabel.text = string.Empty;
		this.windFailure.Activate();
	}
	
	public void ActivatePathFailureHUD()
	{
		this.pathFailure.Activate();
	}
	
	/// <summary>
	/// Sets the flag read through IsAltitudeFailureEnabled, which ResetUI clears, blanks the height
	/// text and hides the altitude hint.
	/// </summary>
	public void ActivateAltitudeFailureHUD()
	{
		this.isAltitudeFailureEnabled = true;
		
		this.heightLabel.text = string.Empty;
		this.altitudeFailure.Activate();
		this.altitudeHint.SetActive(false);
	}
	
	public void ActivateRollFailureHUD()
	{
		this.rollLabel.text = string.Empty;
		this.rollFailure.Activate();
	}
	
	public void ActivatePitchFailureHUD()
	{
		this.pitchLabel.text = string.Empty;
		this.pitchFailure.Activate();
	}
	
	#endregion

	#region HUD Properties
	
	#region Throttle
	
	/// <summary>
	/// Forces the throttle to 0 and turns off slider input and its collider; ResetUI turns them
	/// back on. The widgets become half transparent only in the Full view while grounded.
	/// </summary>
	public void DisableThrottleSlider(AirplaneController airplane)
	{
		bool isFirstPersonMode = this.CurrentInGameView.Equals(InGameViewSet.Full);
		this.throttleSlider.alpha = isFirstPersonMode && airplane.IsGrounded? 0.5f: 1f;
		this.sliderLevelSprite.alpha = isFirstPersonMode && airplane.IsGrounded? 0.5f: 1f;
		this.sliderFrameSprite.alpha = isFirstPersonMode && airplane.IsGrounded? 0.5f: 1f;
		this.throttleSlider.value = 0f;
		this.throttleSlider.enabled = false;
		this.throttleSliderCollider.enabled = false;
	}
	
	#endregion
	
	#region Altitude and Speed
	
	public void EnableHeightHints(bool enableUp, bool enableDown)
	{
		this.heightUp.gameObject.SetActive(enableUp);
		this.heightDown.gameObject.SetActive(enableDown);
	}

	public void EnableSpeedHints(bool enableUp, bool enableDown)
	{
		this.speedUp.gameObject.SetActive(enableUp);
		this.speedDown.gameObject.SetActive(enableDown);
	}

	public void EnableHeightArrow(bool enableUp, bool enableDown)
	{
		this.arrowHeightUp.gameObject.SetActive(enableUp);
		this.arrowHeightDown.gameObject.SetActive(enableDown);
	}

	public void EnableSpeedArrow(bool enableUp, bool enableDown)
	{
		this.arrowSpeedUp.gameObject.SetActive(enableUp);
		this.arrowSpeedDown.gameObject.SetActive(enableDown);
	}

	#endregion

	#region Limits

	public void ToggleFlightHUD(bool enabled)
	{
		foreach (GameObject flyghtHUDObject in this.flyghtHUDObjects)
		{
			flyghtHUDObject.SetActive(enabled);
		}
	}
	
	public void EnablePauseUI(bool enabled)
	{
		this.pauseControlRoot.SetActive(enabled);
	}

	#endregion
	
	#region Panic

	/// <summary>
	/// Nothing happens without an audio source. Hurt and dead roots each add their tweeners when
	/// their count is positive. Each tweener then restarts from a random panic indicator and, for
	/// position tweens, slides 250 units down.
	/// </summary>
	public void HurtPassenger(AudioSource inGamePanicAudioSource, int injured, int dead)
	{
		if (inGamePanicAudioSource == null) return;

		List<UITweener> passengerTweeners = new List<UITweener>();
		this.DamagePassengers(injured, this.hurtPassenger, inGamePanicAudioSource, passengerTweeners);
		this.DamagePassengers(dead, this.deadPassenger, inGamePanicAudioSource, passengerTweeners);
		
		// The list is never null here. It is empty when both counts are zero or less or both roots
		// were skipped.
		if ((passengerTweeners == null) || (passengerTweeners.Count == 0)) return;

		foreach (UITweener tweener in passengerTweeners)
		{
			if (tweener == null) continue;
			
			this.SetupPassengerTweenPosition(tweener as TweenPosition);
			
			tweener.ResetToBeginning();
			tweener.PlayForward();
		}
	}
	
	private void DamagePassengers(int count, GameObject passengerRoot, AudioSource inGamePanicAudioSource, List<UITweener> tweeners)
	{
		// Skips a root when the count is not positive, the root is missing, or it has no child
		// label.
		if ((count <= 0) || (passengerRoot == null) || 
		    (passengerRoot.GetComponentInChildren<UILabel>() as UILabel == null) || 
		    (passengerRoot.GetComponents<UITweener>() == null))
		{
			return;
		}
		
		UILabel label = passengerRoot.GetComponentInChildren<UILabel>() as UILabel;
		// The label shows the count as "+3", and the same PassengerDead sample plays for both hurt
		// and dead passengers.
		label.text = "+" + count;
		tweeners.AddRange(passengerRoot.GetComponents<UITweener>());
		
		AudioController audioController = AudioController.MainController;
		if (audioController != null)
		{
			audioController.PlayAudioSample(AudioSampleSet.PassengerDead, inGamePanicAudioSource, false);
		}
	}
	
	private void SetupPassengerTweenPosition(TweenPosition tweenPos)
	{
		if ((tweenPos == null) || (this.panicIndicators == null) || (this.panicIndicators.Count <= 0))
		{
			return;
		}
		
		// Random.Range with integer bounds excludes the upper bound, so every index is valid.
		int randomIndicatorIndex = UnityEngine.Random.Range(0, this.panicIndicators.Count);
		UISprite panicIndicator = this.panicIndicators[randomIndicatorIndex];
		if (panicIndicator != null)
		{
			Vector3 indicatorWorldPos = panicIndicator.gameObject.transform.position;
			tweenPos.gameObject.transform.position = indicatorWorldPos;
			
			// The tween is set up after the world-space move so from and to are in the widget's
			// new local space, dropping 250 units.
			Vector3 tweenLocalPos = tweenPos.gameObject.transform.localPosition;
			tweenPos.from = new Vector3(tweenLocalPos.x, tweenLocalPos.y, tweenLocalPos.z);
			tweenPos.to = new Vector3(tweenLocalPos.x, tweenLocalPos.y - 250, tweenLocalPos.z);
		}
	}
	
	#endregion
	
	#region Messages and Alerts

	/// <summary>
	/// Queues a message once; a repeat of a queued one and any set missing from the map are
	/// ignored. It appears only when ActivateOnScreenMessage runs, which fades it in, schedules
	/// DespawnMessage, then OnMessageTweenFinished, which drops the head and clears the pending
	/// flag.
	/// </summary>
	public void ShowMessage(InGameMessageSet inGameMessageSet)
	{
		InGameMessageConfigs messageConfigs;
		if (HUDMessageMap.TryGetValue(inGameMessageSet, out messageConfigs))
		{
			if (!this.MessageList.Contains(messageConfigs))
			{
				this.MessageList.Add(messageConfigs);
			}
		}
	}
	
	public void ActivateOnScreenMessage()
	{
		if (this.messagePending) return;

		if (this.MessageList.Count <= 0) return;

		// The flag is set before the tweener check. If the label has no TweenAlpha, no timer
		// clears the flag, and later calls return until ResetUI.
		this.messagePending = true;

		TweenAlpha tweener = this.msgHUDLabel.GetComponent<TweenAlpha>() as TweenAlpha;
		if (tweener != null)
		{
			string localizedMessage = LocalizationUtilities.GetLocalizedString(this.MessageList[0].Key);
			this.msgHUDLabel.text = localizedMessage;
			
			tweener.from = 0f;
			tweener.to = 1f;
			tweener.ResetToBeginning();
			tweener.PlayForward();
			
			float chars = localizedMessage.Length;
			float charFactor = 1f;
			LanguageMessageConfigs languageMessageConfig;
			if (LanguageMessageMap.TryGetValue(LocalizationUtilities.LocalizationLanguage, out languageMessageConfig))
			{
				charFactor = languageMessageConfig.charFactor;
			}
			
			float charsFactorized = chars * charFactor;

			// Hold time is characters × language factor × 0.15 s, clamped to 1–3 s. At factor 1,
			// 12 characters hold 1.8 s, 4 hold the 1 s minimum, and 40 are capped at 3 s.
			float despawnForwardInSeconds = Mathf.Clamp(charsFactorized * 0.15f, 1f, 3f);
			CancelInvoke("DespawnMessage");
			Invoke("DespawnMessage", tweener.duration + despawnForwardInSeconds);
		}
	}

	/// <summary>
	/// Reverses the label fade and schedules the queue step for when the fade-out ends.
	/// </summary>
	private void DespawnMessage()
	{
		TweenAlpha tweener = this.msgHUDLabel.GetComponent<TweenAlpha>() as TweenAlpha;
		if (tweener != null)
		{
			tweener.from = 1f;
			tweener.to = 0f;
			tweener.ResetToBeginning();
			tweener.PlayForward();
			
			this.CancelInvoke("OnMessageTweenFinished");
			Invoke("OnMessageTweenFinished", tweener.duration);
		}
	}

	/// <summary>
	/// Removes the message just shown and frees the label for the next one.
	/// </summary>
	private void OnMessageTweenFinished()
	{
		if (this.MessageList.Count > 0)
		{
			this.MessageList.RemoveAt(0);
		}
		
		this.messagePending = false;
	}
	
	/// <summary>
	/// Created on first use because ResetUI sets the backing list to null.
	/// </summary>
	private List<InGameMessageConfigs> AlertList
	{
		get
		{
			if (this.alertList == null)
			{
				this.alertList = new List<InGameMessageConfigs>();
			}

			return this.alertList;
		}
	}
	
	private List<InGameMessageConfigs> MessageList
	{
		get
		{
			if (this.messageList == null)
			{
				this.messageList = new List<InGameMessageConfigs>();
			}

			return this.messageList;
		}
	}
	
	/// <summary>
	/// Same queue rules as ShowMessage, but a separate list and label, so an alert and a message
	/// can be on screen together.
	/// </summary>
	public void ShowAlert(InGameMessageSet inGameMessageSet)
	{
		InGameMessageConfigs messageConfigs;
		if (HUDMessageMap.TryGetValue(inGameMessageSet, out messageConfigs))
		{
			if (!this.AlertList.Contains(messageConfigs))
			{
				this.AlertList.Add(messageConfigs);
			}
		}
	}
	
	/// <summary>
	/// Alert counterpart of ActivateOnScreenMessage, with the same pending-flag rule and 1–3 s
	/// hold.
	/// </summary>
	public void ActivateOnScreenAlert()
	{
		if (this.alertPending) return;

		if (this.AlertList.Count <= 0) return;

		this.alertPending = true;

		TweenAlpha tweener = this.alertHUDLabel.GetComponent<TweenAlpha>() as TweenAlpha;
		if (tweener != null)
		{
			string localizedMessage = LocalizationUtilities.GetLocalizedString(
				this.AlertList[0].Key);
			this.alertHUDLabel.text = localizedMessage;
			
			tweener.from = 0f;
			tweener.to = 1f;
			tweener.ResetToBeginning();
			tweener.PlayForward();
			
			float chars = localizedMessage.Length;
			float charFactor = 1f;
			LanguageMessageConfigs languageMessageConfig;
			if (LanguageMessageMap.TryGetValue(LocalizationUtilities.LocalizationLanguage, out languageMessageConfig))
			{
				charFactor = languageMessageConfig.charFactor;
			}
			
			float charsFactorized = chars * charFactor;

			float despawnForwardInSeconds = Mathf.Clamp(charsFactorized * 0.15f, 1f, 3f);
			CancelInvoke("DespawnAlert");
			Invoke("DespawnAlert", tweener.duration + despawnForwardInSeconds);
		}
	}

	private void DespawnAlert()
	{
		TweenAlpha tweener = this.alertHUDLabel.GetComponent<TweenAlpha>() as TweenAlpha;
		if (tweener != null)
		{
			tweener.from = 1f;
			tweener.to = 0f;
			tweener.ResetToBeginning();
			tweener.PlayForward();
			
			this.CancelInvoke("OnAlertTweenFinished");
			Invoke("OnAlertTweenFinished", tweener.duration);
		}
	}

	private void OnAlertTweenFinished()
	{
		if (this.AlertList.Count > 0)
		{
			 this.AlertList.RemoveAt(0);
		}
		
		this.alertPending = false;
	}
	
	/// <summary>
	/// Orders are not queued. A set missing from the map is ignored, and a found one competes by
	/// priority with the order on screen.
	/// </summary>
	public void ShowOrder(AudioSource inGameMessageAudioSource, InGameMessageSet inGameMessageSet)
	{
		InGameMessageConfigs messageConfigs;
		if (HUDMessageMap.TryGetValue(inGameMessageSet, out messageConfigs))
		{
			ActivateOnScreenOrder(inGameMessageAudioSource, messageConfigs);
		}
	}
	
	public void ActivateOnScreenOrder(AudioSource inGameMessageAudioSource, InGameMessageConfigs order)
	{
		TweenAlpha tweener = this.orderHUDLabel.GetComponent<TweenAlpha>() as TweenAlpha;
		if (tweener == null) return;
		
		// With an order on screen, a new one of equal or lower priority is dropped, unless it is
		// the same message. In that case pending timers are cancelled, the fade is rewound and
		// stopped at its 1-to-0 start, and a non-persistent order gets a fresh 1 s despawn.
		if (this.lastOrderShown != null)
		{
			// If we try to show a lower priority order, ignore it
			if (order.Priority <= this.lastOrderShown.Priority)
			{
				// If we try to show an already shown order, force tween position
				if (order.Message.Equals(this.lastOrderShown.Message))
				{
					this.despawnedOrder = InGameMessageSet.None;
					
					this.CancelInvoke("DespawnOrder");
					this.CancelInvoke("OnOrderTweenFinished");
					
					tweener.enabled = false;
					tweener.from = 1f;
					tweener.to = 0f;
					tweener.ResetToBeginning();
					
					bool isPersistent = this.persistentOrders.Contains(order.Message);
					if (!isPersistent)
					{
						this.despawnedOrder = order.Message;
						this.CancelInvoke("OnOrderTweenFinished");
						this.CancelInvoke("DespawnOrder");
						this.Invoke("DespawnOrder", 1f);
					}
				}
				
				return;
			}
			
			// else, order.priority > this.lastOrder.priority -> Interrupting current inGameOrder and showing the higher priority
			this.CancelInvoke("DespawnOrder");
			this.CancelInvoke("OnOrderTweenFinished");
			
			tweener.from = 1f;
			tweener.to = 0f;
			tweener.ResetToBeginning();
			
			AudioController.MainController.StopAudioSource(inGameMessageAudioSource);
			
			this.lastOrderShown = null;
		}
		
		// Recorded before setup, so any order that arrives while this one shows is compared
		// against it.
		this.lastOrderShown = order;
		this.SetupOrder(inGameMessageAudioSource, tweener, order);
	}
	
	private void SetupOrder(AudioSource inGameMessageAudioSource, TweenAlpha tweener, InGameMessageConfigs order)
	{
		string localizedMessage = string.Empty;
		
		// For altitude orders the key text itself is printed, then a space and the localized
		// altitude unit name.
		if (this.altitudeOrders.Contains(order.Message))
		{
			// Final with measurement unit
			string measurementUnitKeyLocalized = 
				LocalizationUtilities.GetLocalizedString(this.AltitudeMeasurementUnit.LocalizationKey);
			
			localizedMessage = string.Format("{0} {1}", order.Key, measurementUnitKeyLocalized);
			this.orderHUDLabel.text = localizedMessage;
		}
		else
		{
			localizedMessage = LocalizationUtilities.GetLocalizedString(order.Key);
			this.orderHUDLabel.text = localizedMessage;
		}
		
		tweener.from = 0f;
		tweener.to = 1f;
		tweener.ResetToBeginning();
		tweener.PlayForward();
		
		// The hold uses the same 1–3 s length rule as messages and alerts.
		float chars = localizedMessage.Length;
		float charFactor = 1f;
		LanguageMessageConfigs languageMessageConfig;
		if (LanguageMessageMap.TryGetValue(LocalizationUtilities.LocalizationLanguage, out languageMessageConfig))
		{
			charFactor = languageMessageConfig.charFactor;
		}
		
		float charsFactorized = chars * charFactor;
		
		float despawnForwardInSeconds = Mathf.Clamp(charsFactorized * 0.15f, 1f, 3f);
		
		if (!order.AudioSample.Equals(AudioSampleSet.None))
		{
			// Meant to be played after tweener animations starts, looks more coherent, more human
			AudioController.MainController.PlayAudioSample(order.AudioSample, inGameMessageAudioSource, false);
		}
		
		// Only non-persistent orders get a despawn timer. Marking them in despawnedOrder lets the
		// finish handler clear lastOrderShown later.
		bool isPersistent = this.persistentOrders.Contains(order.Message);
		if (!isPersistent)
		{
			this.despawnedOrder = order.Message;
			this.CancelInvoke("OnOrderTweenFinished");
			this.CancelInvoke("DespawnOrder");
			Invoke("DespawnOrder", tweener.duration + despawnForwardInSeconds);
		}
	}
	
	/// <summary>
	/// Fades the order label out, then OnOrderTweenFinished decides whether the current order is
	/// cleared.
	/// </summary>
	public void DespawnOrder()
	{
		TweenAlpha tweener = this.orderHUDLabel.GetComponent<TweenAlpha>() as TweenAlpha;
		if (tweener == null) return;
		
		tweener.from = 1f;
		tweener.to = 0f;
		tweener.ResetToBeginning();
		tweener.PlayForward();
		
		this.CancelInvoke("OnOrderTweenFinished");
		Invoke("OnOrderTweenFinished", tweener.duration);
	}
	
	/// <summary>
	/// Removes an order only if it is the one on screen. Setting despawnedOrder first lets this
	/// clear persistent orders too.
	/// </summary>
	public void DespawnSpecificOrder(InGameMessageSet order)
	{
		if (this.lastOrderShown != null)
		{
			if (this.lastOrderShown.Message.Equals(order))
			{
				this.despawnedOrder = order;
				this.DespawnOrder();
			}
		}
	}

	/// <summary>
	/// Clears the current order only when it is the one marked for removal, so a newer order shown
	/// during the fade-out stays current.
	/// </summary>
	private void OnOrderTweenFinished()
	{
		if (this.lastOrderShown != null)
		{
			if (this.despawnedOrder.Equals(this.lastOrderShown.Message))
			{
				this.lastOrderShown = null;
			}
		}
	}
	
	#endregion

	#region Autopilot

	/// <summary>
	/// Plays the engaged tweener forward when showing and in reverse when hiding, and does the same
	/// to every tweener on the throttle sprite.
	/// </summary>
	public void SetAutopilotEngagedUIShown(bool show)
	{
		if (this.AutopilotEngagedTweener == null) return;

		this.AutopilotEngagedTweener.Play(show);
		foreach (UITweener tweener in this.throttleSprite.GetComponents<UITweener>()) tweener.Play(show);
	}

	/// <summary>
	/// Restarts the blink from its beginning on each call.
	/// </summary>
	public void StartBlinkingAutopilotMessage()
	{
		if (this.AutopilotMessageBlinkTweener == null) return;

		this.AutopilotMessageBlinkTweener.ResetToBeginning();
		this.AutopilotMessageBlinkTweener.PlayForward();
	}

	/// <summary>
	/// Rewinds the blink and disables the tweener so it stays at its start.
	/// </summary>
	public void StopBlinkingAutopilotMessage()
	{
		if (this.AutopilotMessageBlinkTweener == null) return;

		this.AutopilotMessageBlinkTweener.ResetToBeginning();
		this.AutopilotMessageBlinkTweener.enabled = false;
	}
	#endregion
	
	#endregion

	#region Tweener Positions

	/// <summary>
	/// Keeps input and the pressed sprite separate: ResetUI and the blink methods disable input
	/// while keeping the sprite shown.
	/// </summary>
	public void ToggleFlapsButton(bool buttonEnabled, bool pressedEnabled)
	{
		this.isFlapsButtonEnabled = buttonEnabled; 
		this.flapsButton.enabled = buttonEnabled;
		this.flapsPressed.enabled = pressedEnabled;
	}

	public void ToggleGearButton(bool buttonEnabled, bool pressedEnabled)
	{
		this.isGearButtonEnabled = buttonEnabled; 
		this.gearButton.enabled = buttonEnabled;
		this.gearPressed.enabled = pressedEnabled;
	}

	public void ToggleFlapsTweenPosition(bool moveUp)
	{
		this.SetupTweenersPositionVertical(this.flapsTweeners, moveUp);
		this.PlayTweeners(this.flapsTweeners);
	}

	public void ToggleGearTweenPosition(bool moveUp)
	{
		this.SetupTweenersPositionVertical(this.gearTweeners, moveUp);
		this.PlayTweeners(this.gearTweeners);
	}

	/// <summary>
	/// Stores the flag first so SwitchCameraUI knows whether later view changes should move the
	/// displays.
	/// </summary>
	public void TogglePitchNRollGUI(bool enabled, bool moveUp)
	{
		this.rollNPitchEnabled = enabled;
		this.ChangePitchNRollPositionFromLifetime(moveUp);
	}

	/// <summary>
	/// Moves the pitch and roll widgets to the view's enabled marker or to the hidden marker over
	/// 0.7 s, after a 2.2 s delay, starting from where they are now.
	/// </summary>
	private void ChangePitchNRollPositionFromLifetime(bool moveUp)
	{
		// Falls back to the internal marker before any SwitchCameraUI call has chosen one.
		if (this.pitchNRollToEnabled == null)
		{
			this.pitchNRollToEnabled = this.pitchNRollToInternal;
		}

		Vector3 position = moveUp? this.pitchNRollToEnabled.localPosition: this.pitchNRollToDisabled.localPosition;

		foreach (UITweener tweener in pitchNRollTweeners)
		{
			TweenPosition tweenPos = tweener as TweenPosition;
			if (tweenPos != null)
			{
				tweenPos.duration = 0.7f;
				tweenPos.delay = 2.2f;
				tweenPos.from = tweenPos.transform.localPosition;
				tweenPos.to = position;
				tweenPos.enabled = false;
				tweenPos.ResetToBeginning();
				tweenPos.PlayForward();
			}
		}
	}

	/// <summary>
	/// Rewinds and plays every tweener in the list forward.
	/// </summary>
	private void PlayTweeners(List<UITweener> tweeners)
	{
		foreach (UITweener tweener in tweeners)
		{
			tweener.ResetToBeginning();
			tweener.Play(true);
		}
	}

	private void SetupTweenersPositionVertical(List<UITweener> tweeners, bool moveUp)
	{
		foreach (UITweener tweener in tweeners)
		{
			this.SetupTweenerPositionVertical(tweener, moveUp);
		}
	}

	/// <summary>
	/// Reorders a position tween's existing y pair by direction. From y 10 and to y 40: moving up
	/// gives 10→40, moving down gives 40→10. Because only the pair is reused, repeated calls keep
	/// the same two heights. x and z come from the widget's current local position. Tweens of other
	/// kinds are left alone.
	/// </summary>
	private void SetupTweenerPositionVertical(UITweener tweener, bool moveUp)
	{
		TweenPosition tweenPos = tweener as TweenPosition;

		if (tweenPos == null) return;

		float min = 0;
		float max = 0;

		if (moveUp)
		{
			min = (tweenPos.to.y > tweenPos.from.y)? tweenPos.from.y: tweenPos.to.y;
			max = (tweenPos.to.y > tweenPos.from.y)? tweenPos.to.y: tweenPos.from.y;
		}
		else
		{
			min = (tweenPos.from.y > tweenPos.to.y)? tweenPos.from.y: tweenPos.to.y;
			max = (tweenPos.from.y > tweenPos.to.y)? tweenPos.to.y: tweenPos.from.y;
		}

		tweenPos.from = new Vector3(
			tweenPos.gameObject.transform.localPosition.x, min, 
			tweenPos.gameObject.transform.localPosition.z);

		tweenPos.to = new Vector3(
			tweenPos.gameObject.transform.localPosition.x, max, 
			tweenPos.gameObject.transform.localPosition.z);

		tweenPos.ResetToBeginning();
	}

	/// <summary>
	/// Points each pitch and roll position tween from the hidden marker to the internal marker and
	/// leaves it stopped.
	/// </summary>
	private void ResetPitchNRollTweeners(List<UITweener> tweeners)
	{
		foreach (UITweener tweener in tweeners)
		{
			TweenPosition tweenPos = tweener as TweenPosition;
			if (tweenPos != null)
			{
				Vector3 from = this.pitchNRollToDisabled.localPosition;
				Vector3 to = this.pitchNRollToInternal.localPosition;
				
				tweenPos.from = from;
				tweenPos.to = to;
				
				tweenPos.enabled = false;
				tweenPos.ResetToBeginning();
			}
		}
	}
	
	#endregion Tweener Positions
	
	#region Reset Tweeners
	
	/// <summary>
	/// Normalizes tweens to run low to high. Alpha tweens get min→max and their widget alpha set to
	/// 0. Position tweens get low y→high y, with x from the current position and each z kept.
	/// Tweens of other kinds are skipped.
	/// </summary>
	private void ResetTweeners(List<UITweener> tweeners)
	{
		foreach (UITweener tweener in tweeners)
		{
			TweenAlpha tweenAlpha = tweener as TweenAlpha;
			if (tweenAlpha != null)
			{
				float tempFrom = tweenAlpha.from;
				float tempTo = tweenAlpha.to;

				tweenAlpha.from = Mathf.Min(tempFrom, tempTo);
				tweenAlpha.to = Mathf.Max(tempFrom, tempTo);

				tweenAlpha.ResetToBeginning();

				tweenAlpha.gameObject.GetComponent<UIWidget>().alpha = 0f;

				continue;
			}

			TweenPosition tweenPos = tweener as TweenPosition;
			if (tweenPos != null)
			{
				float tempFromY = tweenPos.from.y;
				float tempToY = tweenPos.to.y;

				tweenPos.from = new Vector3(
					tweenPos.gameObject.transform.localPosition.x, 
					Mathf.Min(tempFromY, tempToY), 
					tweenPos.from.z);

				tweenPos.to = new Vector3(
					tweenPos.gameObject.transform.localPosition.x, 
					Mathf.Max(tempFromY, tempToY), 
					tweenPos.to.z);

				tweenPos.ResetToBeginning();

				continue;
			}
		}
	}
	
	#endregion
	
	#region Fading Tweener

	/// <summary>
	/// Starts the fading tween and, when the same object has a SelfDistructGameObject, enables it.
	/// </summary>
	public void PlayFadingTweener()
	{
		if (this.fadingTweener == null) return;

		this.fadingTweener.ResetToBeginning();
		this.fadingTweener.PlayForward();

		SelfDistructGameObject selfDist = 
			this.fadingTweener.GetComponent<SelfDistructGameObject>() as SelfDistructGameObject;

		if (selfDist != null)
		{
			selfDist.enabled = true;
		}
	}
	
	#endregion

	#region Measurement Units

	/// <summary>
	/// Uses -100 as the missing-pref marker and returns null for it or for a stored value with no
	/// matching entry in GameConstants. Null results are later replaced by the defaults below.
	/// </summary>
	public MeasurementUnitsConfig GetMeasurementUnit(string prefsKey)
	{
		int measurementInt = PlayerPrefsUtilities.GetInt(prefsKey, -100);
		if (measurementInt == -100)
		{
			return null;
		}
		
		MeasurementUnits unit = (MeasurementUnits) measurementInt;
		foreach (MeasurementUnitsConfig measurement in GameConstants.MainConstants.MeasurementUnits)
		{
			if (measurement.MeasurementUnit.Equals(unit))
			{
				return measurement;
			}
		}
		
		return null;
	}

	#region Diverse Getters/Setters
	
	/// <summary>
	/// Built on first use and kept for the component's lifetime. A duplicate Message in
	/// ingameMsgKeys throws on Add.
	/// </summary>
	private Dictionary<InGameMessageSet, InGameMessageConfigs> HUDMessageMap
	{
		get
		{
			if (this.hudMessageMap == null)
			{
				this.hudMessageMap = new Dictionary<InGameMessageSet, InGameMessageConfigs>();
				foreach (InGameMessageConfigs configs in this.ingameMsgKeys)
				{
					this.hudMessageMap.Add(configs.Message, configs);
				}
			}
			
			return this.hudMessageMap;
		}
	}

	/// <summary>
	/// Default speed unit: km/h with ratio 1, so values are shown unscaled.
	/// </summary>
	public MeasurementUnitsConfig SpeedMeasurementUnit
	{
		get
		{
			if (this.speedMeasurementUnit == null)
			{
				this.speedMeasurementUnit = new MeasurementUnitsConfig();
				this.speedMeasurementUnit.LocalizationKey = "OptionsUnitsKmh";
				this.speedMeasurementUnit.MeasurementUnit = MeasurementUnits.KMH;
				this.speedMeasurementUnit.RatioWithDefaultUnit = 1f;
			}

			return this.speedMeasurementUnit;
		}
	}

	/// <summary>
	/// Default altitude unit: metres with ratio 1.
	/// </summary>
	public MeasurementUnitsConfig AltitudeMeasurementUnit
	{
		get
		{
			if (this.altitudeMeasurementUnit == null)
			{
				this.altitudeMeasurementUnit = new MeasurementUnitsConfig();
				this.altitudeMeasurementUnit.LocalizationKey = "OptionsUnitsMt";
				this.altitudeMeasurementUnit.MeasurementUnit = MeasurementUnits.M;
				this.altitudeMeasurementUnit.RatioWithDefaultUnit = 1f;
			}

			return this.altitudeMeasurementUnit;
		}
	}

	/// <summary>
	/// Default wind unit: km/h with ratio 1, applied after the 3.6 factor in UpdateWindIndicator.
	/// </summary>
	public MeasurementUnitsConfig WindMeasurementUnit
	{
		get
		{
			if (this.windMeasurementUnit == null)
			{
				this.windMeasurementUnit = new MeasurementUnitsConfig();
				this.windMeasurementUnit.LocalizationKey = "OptionsUnitsKmh";
				this.windMeasurementUnit.MeasurementUnit = MeasurementUnits.KMH;
				this.windMeasurementUnit.RatioWithDefaultUnit = 1f;
			}
			
			return this.windMeasurementUnit;
		}
	}
	
	/// <summary>
	/// Reads the cockpit sprite name from the license configuration of the selected mission.
	/// </summary>
	private string GetCockpitSpriteName
	{
		get
		{
			LicenseSet licenseSet = MissionBuildingController.MainController.MissionSelected.LicenseSet;
			LicenseConfigs licenseConfigs = PlayerStatisticsController.MainController.GetLicenseConfigsFromSet(licenseSet);
			return licenseConfigs.cockpit;
		}
	}
	
	#endregion
	
	#endregion

	#region Cockpit

	/// <summary>
	/// Lightens the cockpit when the light crosses the airplane. Parallel or opposite forwards give
	/// 1 − |dot| = 0, fully dark. Perpendicular ones give 1, fully light. At 60° the dot is 0.5, so
	/// the colour sits halfway.
	/// </summary>
	public void UpdateCockpitLight(Transform airplane, Light light)
	{
		Vector3 planeDirection = airplane.forward;
		Vector3 lightDirection = light.transform.forward;
		float dotValue = 1f - Mathf.Abs(Vector3.Dot(planeDirection, lightDirection));

		this.cockpit.color = Color.Lerp(this.cockpitColorDark, this.cockpitColorLight, dotValue);
	}
	
	#endregion

	/// <summary>
	/// Keyed by language string and built once. A language without an entry keeps a factor of 1,
	/// and duplicate languages throw on Add.
	/// </summary>
	private Dictionary<string, LanguageMessageConfigs> LanguageMessageMap
	{
		get
		{
			if (this.languageMessageMap == null)
			{
				this.languageMessageMap = new Dictionary<string, LanguageMessageConfigs>();
				foreach (LanguageMessageConfigs configs in GameConstants.MainConstants.LanguageMessageConfigs)
				{
					this.languageMessageMap.Add(configs.language, configs);
				}
			}
			
			return this.languageMessageMap;
		}
	}

	/// <summary>
	/// Set by ActivateAltitudeFailureHUD and cleared by ResetUI.
	/// </summary>
	public bool IsAltitudeFailureEnabled
	{
		get
		{
			return this.isAltitudeFailureEnabled;
		}
	}
	#endregion
}
