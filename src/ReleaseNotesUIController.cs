/*
 * Fills a release notes label with the player's localized driver class and forwards the confirm
 * click through ConfirmButtonClicked. PlayerProfileUIController must be set from outside before
 * SetupUI runs; otherwise the label is left alone.
 */
using System;
using UnityEngine;

public class ReleaseNotesUIController : MonoBehaviour
{
    #region Serialized Variables

    [SerializeField] private AudioSource uiAudioSource;
    [SerializeField] private UILabel releaseNotesLabel;

    #endregion

    #region Getters

    public AudioSource UIAudioSource {
        get { return uiAudioSource; }
    }
    public UILabel ReleaseNotesLabel {
        get { return releaseNotesLabel; }
    }
    public PlayerProfileUIController PlayerProfileUIController { get; set; }

    #endregion

    #region Behaviour Functions
    public void OnEnable()
    {
        // Cancelling first means repeated enables within 0.1 s still lead to a single SetupUI
        // call.
        CancelInvoke("SetupUI");
        Invoke("SetupUI", .1f);
    }

    private void SetupUI()
    {
        if (ReleaseNotesLabel != null && PlayerProfileUIController != null)
        {
            var playerStatistics = PlayerStatisticsController.MainController.GetPlayerStatistics(0);

            string localizationKey = PlayerProfileUIController.GetLocalizationKeyFromDriverClass(playerStatistics.Class);

            // The label's current text acts as a format string with {0} as the class name. The
            // result replaces that text, so a later run formats the already filled text, not the
            // original template.
            ReleaseNotesLabel.text = string.Format(ReleaseNotesLabel.text, LocalizationUtilities.GetLocalizedString(localizationKey));
        }
    }
    #endregion
    #region Button Callbacks

    public event Action ConfirmButtonClicked;

    public void OnConfirmButtonClicked ()
    {
        AudioController.MainController.PlayAudioSample (AudioSampleSet.MainMenuSelect, UIAudioSource);

        EventUtilities.NotifyAction (ConfirmButtonClicked);
    }

    #endregion
}
