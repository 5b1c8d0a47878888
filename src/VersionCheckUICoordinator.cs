using UnityEngine;

/// <summary>
/// Drives the optional or mandatory update popup; it only subscribes to the controller's button
/// events while the popup is open.
/// </summary>
public class VersionCheckUICoordinator : MonoBehaviour
{
	#region Exposed Variables

	// Here we load up references to the different objects necessary for this Coordinator to work
	[SerializeField] private VersionCheckUIController versionCheckUIController;

	// The texts we'll use to put in our balloon
	[SerializeField] private string balloonTextUpdate;
	[SerializeField] private string balloonTextUpdateMandatory;

	#endregion

	#region Public Methods

	/// <summary>
	/// A mandatory update shows only the mandatory button, so the popup offers no way to close it.
	/// </summary>
	public void OpenPopup(bool updateMandatory)
	{
		// We activate our entire UI
		versionCheckUIController.UIRoot.SetActive(true);

		// We put specific texts depending on if we have an optional or mandatory update pending
		string balloonText = updateMandatory ? balloonTextUpdateMandatory : balloonTextUpdate;
		versionCheckUIController.BalloonLabel.text = LocalizationUtilities.GetLocalizedString(balloonText);

		// We finally activate our buttons depending on whether we have an optional (update, later) or mandatory (update)
		versionCheckUIController.ButtonUpdate.SetActive(!updateMandatory);
		versionCheckUIController.ButtonLater.SetActive(!updateMandatory);
		versionCheckUIController.ButtonMandatory.SetActive(updateMandatory);

		// Tween Hostess and Balloon Open
		versionCheckUIController.BalloonTweenPosition.enabled = false;
		// Disabling the tween before resetting stops it from advancing, so every open starts from
		// the first frame.
		versionCheckUIController.BalloonTweenPosition.ResetToBeginning();
		versionCheckUIController.BalloonTweenPosition.PlayForward();

		versionCheckUIController.HostessTweenPosition.enabled = false;
		versionCheckUIController.HostessTweenPosition.ResetToBeginning();
		versionCheckUIController.HostessTweenPosition.PlayForward();

		// Subscribing here and unsubscribing in ClosePopup keeps one subscription per open;
		// opening twice without closing would make each button fire its handler twice.
		BeginListeningToUIEvents();
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Unsubscribes first so that no button event arrives while the popup is being torn down.
	/// </summary>
	private void ClosePopup()
	{
		// We deactivate our buttons when closing
		EndListeningToUIEvents();

		versionCheckUIController.ButtonUpdate.SetActive(false);
		versionCheckUIController.ButtonLater.SetActive(false);
		versionCheckUIController.ButtonMandatory.SetActive(false);

		// We close our balloon and hostess, resetting them to the beginning of their tween animations
		versionCheckUIController.BalloonTweenPosition.enabled = false;
		// The tweens are only reset, not played in reverse, so the popup disappears at once when
		// the root is deactivated.
		versionCheckUIController.BalloonTweenPosition.ResetToBeginning();

		versionCheckUIController.HostessTweenPosition.enabled = false;
		versionCheckUIController.HostessTweenPosition.ResetToBeginning();

		// We deactivate our UI, confirming the Later or the Update/Mandatory have been triggered
		versionCheckUIController.UIRoot.SetActive(false);
	}

	private void BeginListeningToUIEvents()
	{
		versionCheckUIController.UpdateDidTrigger += OnUpdateTriggered;
		versionCheckUIController.UpdateLaterDidTrigger += OnUpdateLaterTriggered;
		versionCheckUIController.UpdateMandatoryDidTrigger += OnUpdateMandatoryTriggered;
	}

	private void EndListeningToUIEvents()
	{
		versionCheckUIController.UpdateDidTrigger -= OnUpdateTriggered;
		versionCheckUIController.UpdateLaterDidTrigger -= OnUpdateLaterTriggered;
		versionCheckUIController.UpdateMandatoryDidTrigger -= OnUpdateMandatoryTriggered;
	}

	#endregion

	#region Event Handlers

	public void OnUpdateTriggered(VersionCheckUIController sender)
	{
		// When we are triggering an update, we simply go to the App Store (by opening the AppiRater RateButton)
		NativeToolkitManager.SharedManager.AppiRaterRateButtonPressed();
	}

	public void OnUpdateLaterTriggered(VersionCheckUIController sender)
	{
		// If we are triggering a later, we simply close the PopUp
		ClosePopup();
	}

	/// <summary>
	/// The popup is never closed here, so a mandatory update keeps the player blocked when they
	/// come back from the store.
	/// </summary>
	public void OnUpdateMandatoryTriggered(VersionCheckUIController sender)
	{
		// When we are triggering a mandatory update, we simply go to the App Store (by opening the AppiRater RateButton), exactly the same as the optional update
		NativeToolkitManager.SharedManager.AppiRaterRateButtonPressed();
	}

	#endregion
}
