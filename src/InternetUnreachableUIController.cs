/*
 * Keeps the retry button on the internet-unreachable screen in step with the remote connectivity
 * check, and signals when the connection is back. Update polls reachability each frame and raises
 * InternetReached with the stored mission pack on every frame the check succeeds. It also
 * re-enables the button whenever no check is in progress.
 */
using System;

using UnityEngine;

/// <summary>
/// Unity GUI controller for the internet unreachable screen.
/// </summary>
public class InternetUnreachableUIController : MonoBehaviour {

    #region Events

    public event Action<MissionPackSet> InternetReached;
    #endregion

    #region Fields
    [SerializeField]
    private UIButton connectionButton;

    [SerializeField]
    private UILabel buttonLabel;

    [SerializeField]
    private UISprite loadingSprite;

    private MissionPackSet missionPackSet;

    #endregion
    
    #region Properties
    /// <summary>
    /// mission pack
    /// </summary>
    /// <value>The mission pack set.</value>
    public MissionPackSet MissionPackSet {
        get {
            return missionPackSet;
        }
        set {
            missionPackSet = value;
        }
    }
    #endregion

    private void Awake() {
        // Shows the loading state at once if a check started before this screen appeared.
        if (RemoteConfiguration.MainController.IsAlreadyCheckingInternet) {
            DeactivateButton();
        }
    }

    /// <summary>
    /// Executed anytime the button is clicked.
    /// </summary>
    public void OnConfirmButtonPressed() {
        // The button is disabled before the retry, so repeated clicks cannot start the check
        // again; Update re-enables it once the check ends.
        DeactivateButton();
        RemoteConfiguration.MainController.RetryInternetConnectivity();
    }

    private void Update() {
        if (ConnectionUtilities.IsInternetReachable()) {
            EventUtilities.NotifyAction(InternetReached, MissionPackSet);
        }

        if (!RemoteConfiguration.MainController.IsAlreadyCheckingInternet) {
            ActivateButton();
        }
    }

    private void DeactivateButton() {
        buttonLabel.gameObject.SetActive(false);
        loadingSprite.gameObject.SetActive(true);
        connectionButton.isEnabled = false;
    }

    private void ActivateButton() {
        buttonLabel.gameObject.SetActive(true);
        loadingSprite.gameObject.SetActive(false);
        connectionButton.isEnabled = true;
    }
}
