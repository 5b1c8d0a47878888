using UnityEngine;

/// <summary>
/// Controls the view command of the airplane.
/// </summary>
public class ViewCommandController : GameplayActionCommandController
{
    /// <summary>
    /// Called when the action was triggered.
    /// </summary>
    public override void OnActionClicked()
    {
        base.OnActionClicked();
        gameplayController.InGameUIController.OnCameraButtonClicked();
    }
}
