/*
 * Base for button-style commands: enabling it binds child action input handlers to this
 * controller, and the click, press and value-change hooks are empty for subclasses to override.
 */
using UnityEngine;


public class ActionCommandController : CommandController
{
	public override void OnEnable()
	{
		this.SetupInputHandlers<ActionCommandController>(this);
		
		base.OnEnable();
	}
	
	public virtual void OnActionClicked()
	{

	}
	
	public virtual void OnActionPressed(bool isPressed)
	{
		
	}
	
	public virtual void OnActionValueChanged()
	{

	}
}
