/*
 * Turns a click of the gear action into the UI's gear-down handler, but only while the gear button
 * is enabled.
 */
using UnityEngine;


public class GearDownCommandController : GameplayActionCommandController
{
	public override void OnActionClicked()
	{
		base.OnActionClicked();	
		
		if (this.gameplayController.InGameUIController.IsGearButtonEnabled)
		{
			this.gameplayController.InGameUIController.OnGearDownButtonClicked(null);
		}
	}
}
