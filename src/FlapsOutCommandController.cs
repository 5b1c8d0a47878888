/*
 * Turns a click of the flaps action into the UI's flaps-out handler, but only while the flaps
 * button is enabled.
 */
using UnityEngine;


public class FlapsOutCommandController : GameplayActionCommandController
{
	public override void OnActionClicked()
	{
		base.OnActionClicked();
		
		if (this.gameplayController.InGameUIController.IsFlapsButtonEnabled)
		{
			this.gameplayController.InGameUIController.OnFlapsOutButtonClicked(null);
		}
	}
}
