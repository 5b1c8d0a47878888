using UnityEngine;

/// <summary>
/// Controls the pause command of the airplane.
/// </summary>
public class PauseCommandController : GameplayActionCommandController
{
    /// <summary>
    /// Called when the action was triggered.
    /// </summary>
    public override void OnActionClicked()
    {
        base.OnActionClicked();

        // The pause state is read before the UI toggles it, so pause == false means the game is
        // being paused now and the recorder is paused to match.
        bool pause = gameplayController.Pause;
        gameplayController.InGameUIController.OnPauseButtonClicked();

        if (pause == false)
        {
            gameplayController.RecorderCoordinator.OnPauseKamcordButtonClicked();
        }
        else
        {
            gameplayController.RecorderCoordinator.OnResumeKamcordButtonClicked();
        }
    }
}
