/*
 * Action command that runs only during gameplay, or also while paused when updateOnPause is set.
 * While enabled it subscribes to the gameplay controller's begin event and resets its action input
 * handlers there, which clears any pressed state left from earlier. OnEnable and OnDisable use
 * gameplayController without a null check, so it must be assigned before the component is enabled.
 */
using UnityEngine;


public class GameplayActionCommandController : ActionCommandController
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
			// IsPlaying and IsPaused both require GameStarted, so nothing runs before the game
			// starts, whatever updateOnPause says.
			return this.IsPlaying || (this.updateOnPause && this.IsPaused);
		}
	}
	
	public override void OnEnable()
	{
		base.OnEnable();
		
		this.BeginListeningToGameplayEvents();
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
		
		this.EndListeningToGameplayEvents();
	}
	
	private void BeginListeningToGameplayEvents()
	{
		gameplayController.GameplayDidBegin += GameplayBegan;
	}
	
	public void GameplayBegan(GameplayController sender)
	{
		this.ResetInputHandlers<ActionCommandController>();
	}
	
	private void EndListeningToGameplayEvents()
	{
		gameplayController.GameplayDidBegin -= GameplayBegan;
	}
}
