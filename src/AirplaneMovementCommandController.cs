/*
 * Copies the input axis into the gameplay input controller and sets its neutral pitch angle, doing
 * nothing while gameplay cannot execute or the autopilot is active.
 */
using UnityEngine;

using System.Linq;

public class AirplaneMovementCommandController : GameplayAxisCommandController
{
	private bool UseNeutralAngle
	{
		get
		{
			return InputConfiguration.InputMethods.Contains(InputMethodSet.Acceleration);
		}
	}
	
	public override void Execute(Vector3 axis)
	{
		if (!this.CanExecute || this.gameplayController.AirplaneController.AutopilotActive)
			return;
		
		this.gameplayController.InputController.InputAxis = axis;
		
		float neutralPitch = PlayerPrefsUtilities.GetFloat("NeutralPitchAngle", GameConstants.MainConstants.NeutralPitchAngleValue);
		
		// With accelerometer input the stored preference is used, falling back to the game
		// constant; with any other input 180 is written instead.
		this.gameplayController.InputController.NeutralPitchAngle = this.UseNeutralAngle ? neutralPitch : 180f;
	}
}
