/*
 * Polls named input-manager buttons for keyboard input and turns them into action command calls. A
 * button-down gives a click, a change in the held state of keyPress gives a press or a release,
 * and holding the more or less keys sends +1 or -1 on every poll. Each call to a hook comes after
 * a matching Execute call. Polling runs in FixedUpdate or Update as fixedUpdate picks, only while
 * keyboard input is configured and the command can execute.
 */
using UnityEngine;


public class KeyboardActionInputHandler : InputHandler<ActionCommandController>
{
	[SerializeField]
	private string keyClick;
	
	[SerializeField]
	private string keyPress;
	
	[SerializeField]
	private string keyValueChangeMore;
	
	[SerializeField]
	private string keyValueChangeLess;
	
	/// <summary>
	/// Held state of keyPress at the last poll; Reset clears it so that a key still held after a
	/// reset is reported again as pressed.
	/// </summary>
	private bool lastIsPressed = false;
	
	protected override InputMethodSet InputMethod
	{
		get
		{
			return InputMethodSet.Keyboard;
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
		
		// A skipped poll leaves lastIsPressed unchanged, so a change made while the command cannot
		// execute is reported when polling resumes.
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
		if (!string.IsNullOrEmpty(this.keyClick) && Input.GetButtonDown(this.keyClick))
		{
			this.Command.Execute();
			this.Command.OnActionClicked();
		}
	}
	
	private void UpdateActionPressed()
	{
		bool isPressed = !string.IsNullOrEmpty(this.keyPress) && Input.GetButton(this.keyPress);
		
		// Only transitions call the command: pressing gives OnActionPressed(true) once, releasing
		// gives OnActionPressed(false) once; an empty key name always counts as released.
		if (isPressed != this.lastIsPressed)
		{
			this.Command.Execute();
			this.Command.OnActionPressed(isPressed);
		}
		
		this.lastIsPressed = isPressed;
	}
	
	private void UpdateActionValueChanged()
	{	
		if (!string.IsNullOrEmpty(this.keyValueChangeMore) && Input.GetButton(this.keyValueChangeMore))
		{
			this.Command.Execute(1);
			this.Command.OnActionValueChanged();
		}
		
		// Both keys are checked on their own, so holding both sends +1 and then -1 in the same
		// poll.
		if (!string.IsNullOrEmpty(this.keyValueChangeLess) && Input.GetButton(this.keyValueChangeLess))
		{
			this.Command.Execute(-1);
			this.Command.OnActionValueChanged();
		}
	}
}
