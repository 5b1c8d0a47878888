/*
 * Forwards each press and release of the brakes action to the in-game UI, but only while its
 * brakes button is enabled.
 */
using UnityEngine;


public class BrakesCommandController : GameplayActionCommandController
{
	public override void OnActionPressed(bool isPressed)
	{
		base.OnActionPressed(isPressed);
		
		if (this.gameplayController.InGameUIController.IsBreaksButtonEnabled)
		{
			this.gameplayController.InGameUIController.OnBrakesButtonPressed(isPressed);
		}
	}
}
