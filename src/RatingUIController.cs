/*
 * Shows a rating prompt in which a hostess and a speech balloon tween in. In rate mode it offers
 * rate and no buttons; in follow-up mode it offers later and never buttons. The balloon text is
 * chosen by the same mode flag. Each button handler only raises an event that carries this
 * controller, and subscribers decide what the press means.
 */
using UnityEngine;
using System;

public class RatingUIController : MonoBehaviour {

	// member variables ******************************************************************************************************
	//
	[SerializeField]
	private UIWidget ratingUI;
	
	[SerializeField]
	private TweenPosition hostessTweenPosition;

	[SerializeField]	
	private TweenAlpha hostessTweenAlpha;

	[SerializeField]
	private TweenPosition balloonTweenPosition;

	[SerializeField]
	private UIButton rateButton;
	
	[SerializeField]
	private UIButton laterButton;

	[SerializeField]
	private UIButton neverButton;

	[SerializeField]
	private UIButton noButton;

	[SerializeField]
	private UILabel balloonLabel;

	[SerializeField]
	private string ratingLocalization;

	[SerializeField]
	private string laterLocalization;

	// member event delegates ********************************************************************************** events handling
	//	
	public event Action<RatingUIController> CommitRateButtonPressed;	
	public event Action<RatingUIController> CommitLaterButtonPressed;
	public event Action<RatingUIController> CommitNeverButtonPressed;
	public event Action<RatingUIController> CommitNoButtonPressed;

	// methods ********************************************************************************************************* methods

    /// <summary>
    /// Enables this Object
    /// </summary>
    public void EnableRatingUI(bool uiEnabled) {
		
		this.ratingUI.gameObject.SetActive(uiEnabled);
	}

    /// <summary>
    /// Plays appearing animation.
    /// </summary>
    /// <param name="rate"></param>
    public void PlayAppearingAnimation(bool rate) {

		// The two modes use disjoint pairs of buttons: true shows rate and no, false shows later
		// and never, so exactly two of the four are visible.
		this.rateButton.gameObject.SetActive(rate);		
		this.laterButton.gameObject.SetActive(!rate);		

		this.noButton.gameObject.SetActive(rate);
		this.neverButton.gameObject.SetActive(!rate);
		
		this.balloonLabel.text = GetLocalizedText(rate);
		
		// Resetting before PlayForward replays the tweens from their start, for example when the
		// no button switches an already visible prompt into follow-up mode.
		this.hostessTweenPosition.ResetToBeginning();
		this.hostessTweenAlpha.ResetToBeginning();
		this.balloonTweenPosition.ResetToBeginning();

		this.hostessTweenPosition.PlayForward();
		this.hostessTweenAlpha.PlayForward();
		this.balloonTweenPosition.PlayForward();
	}

	private string GetLocalizedText(bool rate) {

		// In rate mode the localized text is a format string whose arguments 0 and 1 receive
		// missions passed and saved passengers from player statistics entry 0; follow-up text is
		// used unformatted.
		string keyphrase = rate ? this.ratingLocalization : this.laterLocalization;
				
		string localizedText = LocalizationUtilities.GetLocalizedString(keyphrase);
		
		if (rate) {

			PlayerStatistics ps = PlayerStatisticsController.MainController.GetPlayerStatistics(0);

			int missionsPassed = ps.MissionsPassed;
			int savedPassengers = ps.SavedPassengers;

			localizedText = string.Format(localizedText, missionsPassed, savedPassengers);
		}

		return localizedText;
	}

    /// <summary>
    /// Checks for rate button pressed.
    /// </summary>
    public void OnRateButtonPressed() {

        // Each handler forwards to EventUtilities.NotifyAction with this controller as the
        // argument and does nothing else.
        EventUtilities.NotifyAction(CommitRateButtonPressed, this);
    }
	
	/// <summary>
	/// Checks for later button pressed.
	/// </summary>
	public void OnLaterButtonPressed() {
		
		EventUtilities.NotifyAction(CommitLaterButtonPressed, this);
	}

    /// <summary>
    /// Checks for never button pressed.
    /// </summary>
    public void OnNeverButtonPressed() {

        EventUtilities.NotifyAction(CommitNeverButtonPressed, this);
    }

    /// <summary>
    /// Checks for no button pressed.
    /// </summary>
    public void OnNoButtonPressed() {

        EventUtilities.NotifyAction(CommitNoButtonPressed, this);
    }
}
