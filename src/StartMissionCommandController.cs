using UnityEngine;

/// <summary>
/// Controls the start mission command of the airplane.
/// </summary>
public class StartMissionCommandController : ActionCommandController
{
    [SerializeField]
    private BriefingController briefingController;

    #region ActionCommand Implementation

    /// <summary>
    /// Starts the mission through the briefing's play button handler, so the key behaves like
    /// clicking Play.
    /// </summary>
    public override void OnActionClicked()
    {
        base.OnActionClicked();
        briefingController.OnPlayButtonClicked();
    }

    #endregion ActionCommand Implementation
}
