/*
 * Reads two named input axes, scales each by its factor and sends them to the axis command as a
 * vector. Polling runs in FixedUpdate or Update as fixedUpdate picks, only while gamepad input is
 * configured and the command can execute.
 */
using UnityEngine;


public class GamepadAxisInputHandler : InputHandler<AxisCommandController>
{
	[SerializeField]
	private string axisHorizontal;
	
	[SerializeField]
	private string axisVertical;
	
	[SerializeField]
	private float scaleFactorH = 1.00f;
	
	[SerializeField]
	private float scaleFactorV = 1.00f;
	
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
		
		this.UpdateAxis();
	}
	
	public void Update()
	{	
		if (this.fixedUpdate)
			return;
		
		if (!this.IsEnabled || !this.Command.CanExecute)
			return;
		
		this.UpdateAxis();
	}
	
	/// <summary>
	/// Overridden empty because this handler keeps no state between polls.
	/// </summary>
	public override void Reset()
	{
		
	}
	
	private void UpdateAxis()
	{
		this.Command.Execute(this.GetAxisFromThumbsticks());
	}
	
	private Vector3 GetAxisFromThumbsticks()
	{
		var inputH = Input.GetAxis(this.axisHorizontal) * this.scaleFactorH;
		var inputV = Input.GetAxis(this.axisVertical) * this.scaleFactorV;
		
		// Every sample gets the fixed z value -1.1; for example, axes 0.5 and -1 with both factors
		// at 1 give (0.5, -1, -1.1).
		return new Vector3(inputH, inputV, -1.1f);
	}
}
