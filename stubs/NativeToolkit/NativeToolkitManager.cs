// Stand-in for the native toolkit plug-in's manager (alerts, AppiRater, IDFA, build version, back key): answers come from the player or a test.
using System;
using UnityEngine;

/// <summary>
/// SharedManager makes one persistent object on first use, and every answer comes only from calls
/// made here. AnswerAlert and PressBackKey raise their events, and the like page is dismissed at
/// once. The rater qualifies until Rate is pressed or three increments have been counted.
/// </summary>
public class NativeToolkitManager : MonoBehaviour
{
    private static NativeToolkitManager sharedManager;
    private int ratingCount;
    private bool rated;

    public event Action<string> AlertButtonClicked;
    public event Action KeyBackPressed;
    public event Action<NativeToolkitManager> FacebookLikePageDismissed;

    public static bool SharedManagerCreated { get { return sharedManager != null; } }

    public static NativeToolkitManager SharedManager
    {
        get
        {
            if (sharedManager == null)
            {
                GameObject managerObject = new GameObject("NativeToolkitManager");
                DontDestroyOnLoad(managerObject);
                sharedManager = managerObject.AddComponent<NativeToolkitManager>();
            }
            return sharedManager;
        }
    }

    public bool IsInitialized { get; private set; }

    // The version the device reports for this build.
    private const string BuildVersion = "1.3.0";

    // The rater stops asking once it has been shown this many times.
    private const int RatingCountLimit = 3;

    public void Initialize()
    {
        IsInitialized = true;
    }

    // Waits for AnswerAlert: "1" is the first button, "0" the second.
    public void ShowQuestionAlertView(string title, string message, string button0, string button1)
    {
        Debug.Log("Alert: " + title + " | " + message + " | 1 = " + button0 + ", 0 = " + button1 + " (NativeToolkitManager.AnswerAlert <index>)");
    }

    public void AnswerAlert(string buttonIndex)
    {
        if (AlertButtonClicked != null) AlertButtonClicked(buttonIndex);
    }

    public void PressBackKey()
    {
        if (KeyBackPressed != null) KeyBackPressed();
    }

    public void OpenFacebookLikeWebPage(string message, string description)
    {
        Debug.Log("Like page (not reachable here): " + message + " | " + description);
        if (FacebookLikePageDismissed != null) FacebookLikePageDismissed(this);
    }

    public bool AppiRaterRatingConditionsMet()
    {
        return !rated && ratingCount < RatingCountLimit;
    }

    public void AppiRaterIncrementRatingCount()
    {
        ratingCount++;
    }

    public void AppiRaterRateButtonPressed()
    {
        rated = true;
        Debug.Log("AppiRater: store page for build " + BuildVersion + " (not reachable here)");
    }

    public void AppiRaterNotNowButtonPressed()
    {
        Debug.Log("AppiRater: not now");
    }

    public string GetBuildVersion()
    {
        return BuildVersion;
    }

    public string GetIDFA()
    {
        return "";
    }

    public bool DeviceTypeIsTablet()
    {
        return false;
    }
}
