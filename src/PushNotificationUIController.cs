/*
 * Shows a push notification prompt only while GameThriveController.MainController.GTPushToken is
 * null or empty. The confirm button plays the menu select sound, raises
 * OnConfirmNotificationButtonClicked, reports a PushView analytics event and hides the prompt
 * again.
 */
using UnityEngine;
using System;

public class PushNotificationUIController : MonoBehaviour
{
    #region Serialized Variables

    [SerializeField] private GameObject uiRoot;
    [SerializeField] private AudioSource uiAudioSource;

    #endregion

   
    #region Behaviour Functions

    public void ShowPopUp ()
    {
        if (!string.IsNullOrEmpty (GameThriveController.MainController.GTPushToken))
            return;

        uiRoot.SetActive (true);
    }

    #endregion

    #region Button Callbacks

    public event Action OnConfirmNotificationButtonClicked;

    public void OnConfirmButtonClicked ()
    {
        AudioController.MainController.PlayAudioSample (AudioSampleSet.MainMenuSelect, uiAudioSource);

        // Subscribers run before the analytics call and before the prompt is hidden.
        EventUtilities.NotifyAction (OnConfirmNotificationButtonClicked);

        AnalyticsController.MainController.NotifyAnalyticEvent (
                AnalyticsMainEventSet.SceneriesMenu,
                AnalyticsMinorSceneriesMenuEventSet.PushView
            );

        uiRoot.SetActive (false);
    }

    #endregion
}
