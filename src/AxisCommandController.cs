/*
 * Binds child axis input handlers to this controller when it is enabled.
 */
using UnityEngine;

public class AxisCommandController : CommandController
{
	public override void OnEnable()
	{
		this.SetupInputHandlers<AxisCommandController>(this);
		
		base.OnEnable();
	}
}
