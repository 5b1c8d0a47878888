/*
 * Sends the device accelerometer vector to the bound axis command once per frame, from FixedUpdate
 * or Update as the fixedUpdate flag picks, and only while acceleration input is configured.
 */
using UnityEngine;


public class AccelerationAxisInputHandler : InputHandler<AxisCommandController>
{
	protected override InputMethodSet InputMethod
	{
		get
		{
			return InputMethodSet.Acceleration;
		}
	}
	
	public void FixedUpdate()
	{
		if (!this.fixedUpdate)
			return;
		
		if (!this.IsEnabled)
			return;
		
		this.UpdateAxis();
	}
	
	public void Update()
	{
		if (this.fixedUpdate)
			return;
		
		if (!this.IsEnabled)
			return;
		
		this.UpdateAxis();
	}
	
	private void UpdateAxis()
	{
		this.Command.Execute(Input.acceleration);
	}
}
