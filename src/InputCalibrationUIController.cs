/*
 * Shows a line that moves up and down with the device's tilt during calibration, and saves the
 * current tilt as the new neutral pitch when the player confirms. OnEnable resets the state, but
 * the line only moves after a caller invokes StartBehaviour. StopBehaviour or a confirm click
 * freezes the line. A confirm stores the angle in player prefs, plays a click sound and starts the
 * completion label's alpha and scale tweens. InputCalibrationButtonDidClick is raised with the
 * angle only when the scale tween finishes, and later confirm or back clicks are ignored until the
 * state is reset.
 */
using System;

using UnityEngine;

/// <summary>
/// Controls of input calibration UI.
/// </summary>
public class InputCalibrationUIController : MonoBehaviour {

    #region Events

    public event Action<InputCalibrationUIController, float> InputCalibrationButtonDidClick;

    public event Action<InputCalibrationUIController> BackButtonPressed;
    #endregion

    #region Fields

    [SerializeField]
    private GameObject calibrationLine;

    /// <summary>
    /// Behaviour is enabled (update will run)
    /// </summary>
    private bool behaviourEnabled;

    /// <summary>
    /// Set on the first confirm click and cleared by Initialize or StartBehaviour; while set,
    /// repeat confirms and the back event are blocked.
    /// </summary>
    private bool inputCalibrationReported;

    private float neutralAngle;

    [SerializeField]
    private UIPanel screenPanel;

    [SerializeField]
    private UILabel calibrationComplete;

    /// <summary>
    /// Created once and reused, so RemoveOnFinished receives the same instance that SetOnFinished
    /// registered.
    /// </summary>
    private EventDelegate calibrationCompleteDelegate;

    [SerializeField]
    private AudioSource uiAudioSource;

    #endregion
    public void OnEnable() {
        Initialize();
    }

    public void Update() {
        if (behaviourEnabled) {
            UpdateLine();
        }
    }

    private void Initialize() {
        behaviourEnabled = false;
        inputCalibrationReported = false;

        neutralAngle = 0.0f;
        calibrationComplete.gameObject.SetActive(false);

        if (calibrationCompleteDelegate == null) {
            calibrationCompleteDelegate = new EventDelegate(NotifyCalibrationComplete);
        }
    }

    public void StartBehaviour() {
        behaviourEnabled = true;
        inputCalibrationReported = false;

        neutralAngle = 0.0f;
        calibrationComplete.gameObject.SetActive(false);
    }

    private void UpdateLine() {
        float neutralPitchAngle = PlayerPrefsUtilities.GetFloat("NeutralPitchAngle", GameConstants.MainConstants.NeutralPitchAngleValue);
        // Pitch in degrees (radians times 180/π) from the accelerometer's y and z components; the
        // next line wraps it into the range 0 to 360.
        neutralAngle = -Mathf.Atan2(Input.acceleration.y, Input.acceleration.z) * 57.29578f;
        neutralAngle = neutralAngle < 0 ? neutralAngle + 360 : neutralAngle;
        // Offset from the saved neutral in units of 90 degrees. With a saved 45 and a current 0,
        // angleValue is 0.5, so on an 800-high view the line sits at y = 400 * 0.5 = 200.
        float angleValue = (neutralPitchAngle - neutralAngle) / 90f;

        Vector3 lineLocalPosition = calibrationLine.transform.localPosition;
        float halfViewSize = screenPanel.GetViewSize().y * 0.5f;
        float yValue = halfViewSize * angleValue;

        calibrationLine.transform.localPosition = new Vector3(lineLocalPosition.x, yValue, lineLocalPosition.z);
    }

    /// <summary>
    /// Called by external that it stop handling input.
    /// </summary>
    public void StopBehaviour() {
        behaviourEnabled = false;
        calibrationComplete.gameObject.SetActive(false);
    }

    public void OnInputCalibrationButtonClicked() {
        if (inputCalibrationReported) {
            return;
        }

        inputCalibrationReported = true;
        // Stopping first keeps Update from changing neutralAngle before the tween ends, so the
        // saved value and the value later sent with the event are the same.
        StopBehaviour();
        PlayerPrefsUtilities.SetFloat("NeutralPitchAngle", neutralAngle);
        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, uiAudioSource, false);

        calibrationComplete.gameObject.SetActive(true);
        TweenAlpha tweenAlpha = calibrationComplete.gameObject.GetComponent<TweenAlpha>();
        TweenScale tweenScale = calibrationComplete.gameObject.GetComponent<TweenScale>();
        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();
        tweenScale.ResetToBeginning();
        tweenScale.SetOnFinished(calibrationCompleteDelegate);
        tweenScale.PlayForward();
    }

    public void NotifyCalibrationComplete() {
        TweenScale tweenScale = calibrationComplete.gameObject.GetComponent<TweenScale>();
        // Detaching the delegate keeps a later replay of this tween from raising the event again.
        tweenScale.RemoveOnFinished(calibrationCompleteDelegate);
        EventUtilities.NotifyAction<InputCalibrationUIController, float>(InputCalibrationButtonDidClick, this, neutralAngle);
    }

    public void OnBackButtonPressed() {
        if (inputCalibrationReported) {
            return;
        }

        EventUtilities.NotifyAction<InputCalibrationUIController>(BackButtonPressed, this);
    }

}
