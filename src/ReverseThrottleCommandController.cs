using UnityEngine;

/// <summary>
/// Controls the reverse throttle command of the airplane.
/// </summary>
public class ReverseThrottleCommandController : GameplayActionCommandController
{
    #region ActionCommand Implementation

    /// <summary>
    /// Called when the action was triggered.
    /// </summary>
    /// <param name="isPressed">If set to <c>true</c> is pressed.</param>
    public override void OnActionPressed(bool isPressed)
    {
        base.OnActionPressed(isPressed);

        // Presses are forwarded only while the reverse button is enabled, so a key cannot reverse
        // throttle while the on-screen button is unavailable.
        if (gameplayController.InGameUIController.IsReverseButtonEnabled)
        {
            gameplayController.InGameUIController.OnReverseThrottleButtonPressed(isPressed);
        }
    }

    #endregion ActionCommand Implementation
}
