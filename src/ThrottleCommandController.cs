using UnityEngine;

/// <summary>
/// Controls the throttle command of the airplane.
/// </summary>
public class ThrottleCommandController : GameplayActionCommandController
{
    #region Voiced properties

    /// <summary>
    /// Gets the throttle slider.
    /// </summary>
    /// <value>The throttle slider.</value>
    private UICustomSlider Throttle
    {
        get { return gameplayController.InGameUIController.ThrottleSlider; }
    }

    /// <summary>
    /// Gets the throttle increment for the current frame.
    /// </summary>
    /// <value>The throttle increment.</value>
    private float ThrottleIncrement
    {
        // Frame-rate independent: at 60 fps one frame adds 0.1 * 1/60, about 0.0017, so the slider
        // moves 0.1 per second of held input.
        get { return 0.1f * Time.deltaTime; }
    }

    #endregion Voiced properties

    #region ActionCommand Implementation

    /// <summary>
    /// incrementSign sets the direction, +1 raising and -1 lowering the throttle; the slider clamps
    /// the result to its own range.
    /// </summary>
    public override void Execute(float incrementSign)
    {
        if (CanExecute == false)
        {
            return;
        }
        Throttle.value += incrementSign * ThrottleIncrement;
    }

    /// <summary>
    /// Called when the action was triggered.
    /// </summary>
    public override void OnActionValueChanged()
    {
        base.OnActionValueChanged();
        gameplayController.InGameUIController.OnThrottleSliderValueChanged();
    }

    #endregion ActionCommand Implementation
}
