/*
 * Each physics step during active, unpaused gameplay, takes the input axis, either the override or
 * the input controller's axis, and damps it. The result goes to the airplane with the neutral
 * pitch angle, and the UI is panned in the full view. At gameplay start it resets input, loads the
 * saved neutral pitch angle and subscribes to the calibration button, which replaces that angle.
 * Gameplay end unsubscribes.
 */
using System;
using UnityEngine;
using static GameConstants;

public class InputCoordinator : GameplayComponent
{
    [SerializeField]
    private InputController inputController;

    #region Voiced Properties

    /// <summary>
    /// When true, GetAxis returns AccelerationOverride instead of the serialized controller's axis.
    /// </summary>
    public bool InputOverrideEnabled { get; set; }

    public Vector3 AccelerationOverride { get; set; }

    #endregion

    #region GameplayComponent - Implementation

    public override void OnGameplayStarted()
    {
        base.OnGameplayStarted();

        // Resetting before each run clears the damping history, so the first damped sample is not
        // blended with values from a previous run.
        SetupInput();
        BeginListeningToInputEvents();
    }

    public void FixedUpdate()
    {
        if (IsGameplayStarted == false || IsGameplayPaused || IsEndGamePhase)
        {
            return;
        }

        UpdateInputAxis();
    }

    public override void OnGameplayEnded()
    {
        base.OnGameplayEnded();
        EndListeningToInputEvents();
    }

    #endregion

    private void UpdateInputAxis()
    {
        Vector3 inputAxis = GetAxis();
        // Damping also updates the jerk and stores this sample as the previous one, so it should
        // run once per physics step.
        Vector3 accelerationDamped = Controller.InputController.GetAccelerationDamped(inputAxis);

        Controller.AirplaneController.AccelerationActual = accelerationDamped;
        Controller.AirplaneController.NeutralPitchAngle = Controller.InputController.NeutralPitchAngle;

        if (Controller.InGameUIController.CurrentInGameView.Equals(InGameViewSet.Full))
        {
            Controller.UITransformationController.UpdateUIPanning(accelerationDamped, Controller.InputController.NeutralPitchAngle, Controller.WeatherController.WeatherShake, Controller.WeatherController.WeatherShakeMax);
        }
    }

    public Vector3 GetAxis()
    {
        if (InputOverrideEnabled)
        {
            return AccelerationOverride;
        }
        else
        {
            return GetAttributeAxis();
        }
    }

    public Vector3 GetAttributeAxis()
    {
        return inputController.InputAxis;
    }

    private void SetupInput()
    {
        Controller.InputController.ResetInput();

        // Reads the saved angle, with MainConstants.NeutralPitchAngleValue passed as the default.
        float neutralPitchAngle = PlayerPrefsUtilities.GetFloat("NeutralPitchAngle", MainConstants.NeutralPitchAngleValue);
        
        Controller.InputController.NeutralPitchAngle = neutralPitchAngle;
    }

    #region Listeners

    private void BeginListeningToInputEvents()
    {
        Controller.InputCalibrationController.InputCalibrationButtonDidClick += new Action<InputCalibrationUIController, float>(InputCalibrationButtonPressed);
    }

    private void InputCalibrationButtonPressed(InputCalibrationUIController sender, float neutralAngle)
    {
        Controller.InputController.NeutralPitchAngle = neutralAngle;
    }

    private void EndListeningToInputEvents()
    {
        // A newly created delegate still removes the earlier subscription, because delegate
        // equality compares the target and the method.
        Controller.InputCalibrationController.InputCalibrationButtonDidClick -= new Action<InputCalibrationUIController, float>(InputCalibrationButtonPressed);
    }

    #endregion
}
