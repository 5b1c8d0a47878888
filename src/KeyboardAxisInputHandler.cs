using UnityEngine;

/// <summary>
/// Feeds keyboard axes to an axis command, either every frame or every physics step depending on
/// fixedUpdate; exactly one of FixedUpdate and Update does the work.
/// </summary>
public class KeyboardAxisInputHandler : InputHandler<AxisCommandController>
{
    [SerializeField]
    private string axisHorizontal;

    [SerializeField]
    private string axisVertical;

    #region InputHandler Implementation

    /// <summary>
    /// Gets the input method from which the handler is associated.
    /// </summary>
    /// <value>The input method.</value>
    protected override InputMethodSet InputMethod
    {
        get { return InputMethodSet.Keyboard; }
    }

    public void FixedUpdate()
    {
        if (fixedUpdate == false)
        {
            return;
        }

        // Skips the command while the handler is disabled or the command cannot run, so no axis
        // value is sent at all.
        if (IsEnabled == false || Command.CanExecute == false)
        {
            return;
        }

        UpdateAxis();
    }

    public void Update()
    {
        if (fixedUpdate)
        {
            return;
        }

        if (IsEnabled == false || Command.CanExecute == false)
        {
            return;
        }

        UpdateAxis();
    }

    /// <summary>
    /// Resets the handler
    /// </summary>
    public override void Reset()
    {
    }

    #endregion InputHandler Implementation

    /// <summary>
    /// Updates the axis with the action controller.
    /// </summary>
    private void UpdateAxis()
    {
        Command.Execute(GetAxisFromKeyboard());
    }

    /// <summary>
    /// Gets the axis values from keyboard.
    /// </summary>
    /// <returns>The axis values from keyboard.</returns>
    private Vector3 GetAxisFromKeyboard()
    {
        float horizontalAxis = Input.GetAxis(axisHorizontal);
        float verticalAxix = Input.GetAxis(axisVertical);

        // The z component is fixed at -1.1 rather than read from a key.
        return new Vector3(horizontalAxis, verticalAxix, -1.1f);
    }
}
