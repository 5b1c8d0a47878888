/*
 * Axis command that runs only during gameplay, or also while paused when updateOnPause is set.
 * GameplayBegan resets the axis input handlers, but this class does not subscribe it to any event
 * itself.
 */
using UnityEngine;

public class GameplayAxisCommandController : AxisCommandController
{
	[SerializeField]
	protected GameplayController gameplayController;
	
	[SerializeField]
	private bool updateOnPause;
	
	protected bool IsPlaying
	{
		get
		{
			return this.gameplayController != null && this.gameplayController.GameStarted && !this.gameplayController.Pause;	
		}
	}
	
	protected bool IsPaused
	{
		get
		{
			return this.gameplayController != null && this.gameplayController.GameStarted && this.gameplayController.Pause;
		}
	}
	
	public override bool CanExecute
	{
		get
		{
			return this.IsPlaying || (this.updateOnPause && this.IsPaused);
		}
	}
	
	public void GameplayBegan(GameplayController sender)
	{
		this.ResetInputHandlers<AxisCommandController>();
	}
}
