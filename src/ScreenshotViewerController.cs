using System;
using UnityEngine;

/// <summary>
/// The shop's full-screen viewer of a pack screenshot, closed by its back button.
/// </summary>
public class ScreenshotViewerController : MonoBehaviour
{
    public event Action<ScreenshotViewerController> BackButtonPressed;

    [SerializeField]
    private UITexture screenshotTexture;

    /// <summary>
    /// Shows the named screenshot; its picture is not shipped, so the texture stays blank.
    /// </summary>
    public void ShowScreenshot(string screenshotName)
    {
        Texture2D screenshot = new Texture2D();
        screenshot.name = screenshotName;
        screenshotTexture.mainTexture = screenshot;
    }

    public void OnBackButtonPressed()
    {
        EventUtilities.NotifyAction<ScreenshotViewerController>(BackButtonPressed, this);
    }
}
