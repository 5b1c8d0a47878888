using UnityEngine;

/// <summary>
/// Controls operations made by Input events of UGUI.
/// </summary>
public class UIActionInputHandler : InputHandler<ActionCommandController>
{
    #region UI Command Events

    /// <summary>
    /// UI events reach the command only while this handler is enabled; disabled events are dropped,
    /// not queued.
    /// </summary>
    public void OnUIActionClicked()
    {
        if (IsEnabled)
        {
            Command.OnActionClicked();
        }
    }

    public void OnUIActionPressed(bool isPressed)
    {
        if (IsEnabled)
        {
            Command.OnActionPressed(isPressed);
        }
    }

    public void OnUIActionValueChanged()
    {
        if (IsEnabled)
        {
            Command.OnActionValueChanged();
        }
    }

    /// <summary>
    /// Gets the input method from which the handler is associated.
    /// </summary>
    /// <value>The input method.</value>
    protected override InputMethodSet InputMethod
    {
        get { return InputMethodSet.UI; }
    }

    #endregion UI Command Events
}
