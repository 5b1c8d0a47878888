/*
 * Polls named gamepad buttons and turns them into action command calls. A button-down gives a
 * click, a change in the held state of the press button gives a press or a release, and holding
 * the more or less buttons sends +1 or -1 on every poll. Each route calls the parameterless or
 * float Execute overload before its hook. Polling runs in FixedUpdate or Update as fixedUpdate
 * picks, only while gamepad input is configured and the command can execute.
 */
using UnityEngine;


public class GamepadActionInputHandler : InputHandler<ActionCommandController>
{
	[SerializeField]
	private string buttonClick;
	
	[SerializeField]
	private string buttonPress;
	
	[SerializeField]
	private string buttonValueChangeMore;
	
	[SerializeField]
	private string buttonValueChangeLess;
	
	/// <summary>
	/// Held state of buttonPress at the last poll; Reset clears it, so a button still held after a
	/// reset is reported as a new press.
	/// </summary>
	private bool lastIsPressed = false;
	
	protected override InputMethodSet InputMethod
	{
		get
		{
			return InputMethodSet.Gamepad;
		}
	}
	
	public void FixedUpdate()
	{
		if (!this.fixedUpdate)
			return;
		
		if (!this.IsEnabled || !this.Command.CanExecute)
			return;
		
		this.UpdateActionClick();
		this.UpdateActionPressed();
		this.UpdateActionValueChanged();
	}
	
	public void Update()
	{
		if (this.fixedUpdate)
			return;
		
		// Polling is skipped here and lastIsPressed is not updated, so a press or release made
		// meanwhile is reported on the next poll that runs.
		if (!this.IsEnabled || !this.Command.CanExecute)
			return;
		
		this.UpdateActionClick();
		this.UpdateActionPressed();
		this.UpdateActionValueChanged();
	}
	
	public override void Reset()
	{
		base.Reset();
		this.lastIsPressed = false;
	}
	
	private void UpdateActionClick()
	{
		if (!string.IsNullOrEmpty(this.buttonClick) && Input.GetButtonDown(this.buttonClick))
		{
			this.Command.Execute();
			this.Command.OnActionClicked();
		}
	}
	
	private void UpdateActionPressed()
	{
		bool isPressed = !string.IsNullOrEmpty(this.buttonPress) && Input.GetButton(this.buttonPress);
		
		// Reports only transitions: held false then true calls OnActionPressed(true) once, and
		// letting go calls OnActionPressed(false) once; an empty button name always reads as
		// released.
		if (isPressed != this.lastIsPressed)
		{
			this.Command.Execute();
			this.Command.OnActionPressed(isPressed);
		}
		
		this.lastIsPressed = isPressed;
	}
	
	private void UpdateActionValueChanged()
	{	
		if (!string.IsNullOrEmpty(this.buttonValueChangeMore) && Input.GetButton(this.buttonValueChangeMore))
		{
			this.Command.Execute(1);
			this.Command.OnActionValueChanged();
		}
		
		// The two directions are checked separately, so holding both buttons sends +1 and then -1
		// in the same poll.
		if (!string.IsNullOrEmpty(this.buttonValueChangeLess) && Input.GetButton(this.buttonValueChangeLess))
		{
			this.Command.Execute(-1);
			this.Command.OnActionValueChanged();
		}
	}
}
